/*
 * Renders the camera into a temporary render texture at full or half screen size, optionally with
 * a 24-bit depth buffer, and releases the texture on destroy.
 */
using UnityEngine;

public class SetupRTInCamera : MonoBehaviour {
    public bool depthBuffer;
    public bool halfScreen;

    void Start()
    {
        // Example: a 1920 by 1080 screen at half size gives 960 by 540.
        int width = (int)(halfScreen ? Screen.width / 2.0f : Screen.width);
        int height = (int)(halfScreen ? Screen.height / 2.0f : Screen.height);
        GetComponent<Camera>().targetTexture = RenderTexture.GetTemporary(width, height, (depthBuffer) ? 24 : 0);
        GetComponent<Camera>().targetTexture.filterMode = FilterMode.Point;
    }

    void OnDestroy()
    {
        RenderTexture.ReleaseTemporary(GetComponent<Camera>().targetTexture);
    }
}
