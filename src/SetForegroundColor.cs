/*
 * Greys this object's material each frame by the main camera's fade factor: 1 gives white, 0 gives
 * black, and alpha stays 1.
 */
using UnityEngine;

public class SetForegroundColor : MonoBehaviour
{
    private GameObject mainCam;

    private void Awake()
    {
        mainCam = GameObject.Find("CameraMain");
    }
    
    void Update()
    {
        float fadeOut = mainCam.GetComponent<CameraController>().GetFadeFactor();
        GetComponent<Renderer>().material.color = new Color(fadeOut, fadeOut, fadeOut, 1);
    }
}
