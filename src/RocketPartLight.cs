/*
 * Switches a rocket part's light cone on in dark scenes and pays for it from a generator canister
 * each frame. Start caches the cone and the Game object. Update runs only while the part has a
 * parent. It turns the cone on when the ambient light factor is at most 0.5 and Burn finds a
 * non-empty "Generator" under the rocket's Meshes. Prepare sets the per-second amount that Burn
 * charges; until Prepare is called, that amount is zero.
 */
using UnityEngine;

public class RocketPartLight : RocketPartBase {
    private void Start()
    {
        // Disable light cone
        lightCone = transform.FindChild("LightCone").gameObject;
        lights = gRocket.transform.FindChild("Lights/Spot").gameObject;
        lightCone.SetActive(false);

        // Get additional gameobjects
        camControl = Camera.main.GetComponent<CameraController>();
        game = GameObject.Find("Game").GetComponent<Game>();
    }

    private void Update()
    {
        // A part with no parent counts as detached, so its cone is hidden and no fuel is drawn.
        if (transform.parent == null)
        {
            if (lightCone.activeSelf)
            {
                lightCone.SetActive(false);
            }
            return;
        }
        
        // Example: an ambient factor of exactly 0.5 still enables the light, while 0.51 does not.
        bool lightEnabled = game.GetAmbientLightFactor() <= 0.5f;
        if (lightEnabled)
        {
            // SetActive is only called when the state changes, not on every frame.
            bool burnSuccess = Burn(Time.deltaTime);
            if (!burnSuccess && lightCone.activeSelf)
            {
                lightCone.SetActive(false);
            }
            else if (burnSuccess && !lightCone.activeSelf)
            {
                lightCone.SetActive(true);
            }
        }
        else if (lightCone.activeSelf)
        {
            lightCone.SetActive(false);
        }
    }
    public override void Damage(float damage)
    {
        base.Damage(damage);
        // Hides the cone once the base damage has left health at zero.
        if (health == 0)
        {
            lightCone.SetActive(false);
        }
    }

    public void Prepare(float amount)
    {
        this.burnValue = amount;
    }
    
    /// <summary>
    /// Charges burnValue times dt to the first generator child that is not empty and returns true.
    /// Empty generators are skipped, and false means no usable generator was found. Example:
    /// burnValue 2 and dt 0.02 burn 0.04.
    /// </summary>
    public bool Burn(float dt)
    {
        Transform meshes = gRocket.transform.Find("Meshes");
        for (var i = 0; i < meshes.childCount; ++i)
        {
            GameObject child = meshes.GetChild(i).gameObject;
            if (child.name == "Generator")
                {
                    RocketPartCanister generator = child.transform.GetComponent<RocketPartCanister>();
                    if (generator.IsEmpty())
                        continue;
                    generator.Burn(burnValue * dt);
                return true;
            }
        }
        return false;
    }

    private GameObject lightCone, lights;
    private float burnValue;
    private CameraController camControl;
    private Game game;
}
