/*
 * Copies the world and light cameras' render textures into this material's _MainTex and _Detail
 * slots every frame, so a target texture assigned after Start is still used.
 */
using UnityEngine;

public class SetupRenderers : MonoBehaviour {
    private Camera worldCam;
    private Camera lightCam;

    void Start()
    {
        worldCam = GameObject.FindWithTag("WorldCamera").GetComponent<Camera>();
        lightCam = GameObject.FindWithTag("LightCamera").GetComponent<Camera>();
    }

    void Update()
    {
        GetComponent<Renderer>().material.SetTexture("_MainTex", worldCam.targetTexture);
        GetComponent<Renderer>().material.SetTexture("_Detail", lightCam.targetTexture);
    }
}
