using UnityEngine;

public class RocketPartHeat : RocketPartBase {
    private void Start()
    {
        // Part should not interfere with gameplay
        Destroy(GetComponent<Collider>());
        gameObject.layer = LayerMask.NameToLayer("TransparentFX");

        // Replace effect material
        GetComponent<Renderer>().material = Resources.Load<Material>("Materials/Heat");

        // Remember original color and make it invisible
        origColor = GetComponent<Renderer>().material.color;
        // Alpha starts at zero so the part stays invisible until heat builds up.
        GetComponent<Renderer>().material.color = new Color(origColor.r, origColor.g, origColor.b, 0);
    }

    private void Update()
    {
        // Set settings of the effect
        bool fastVelocity = rocket.GetComponent<Rigidbody>().velocity.magnitude > rocket.speedScope.max;
        bool inFrontOf = Vector3.Dot(rocket.GetComponent<Rigidbody>().velocity.normalized, rocket.transform.up) > 0.8f;
        if (fastVelocity && inFrontOf)
        {
            // Heat rises at 0.1 per second and is capped at 0.5, so reaching the cap from zero
            // takes five seconds of fast forward flight.
            heat = Mathf.Min(heat + 0.1f * Time.deltaTime, 0.5f);
        }
        else
        {
            // Heat falls three times faster than it rises and never goes below zero.
            heat = Mathf.Max(0, heat - 0.3f * Time.deltaTime);
        }

        // Set value of the effect
        if (heat != 0)
        {
            Color color = origColor;
            // Above 0.4 heat the alpha and green jitter every frame to give a flicker; at full
            // heat alpha ranges from 0.5 to 0.9.
            color.a = heat + (heat > 0.4f ? Random.Range(0, 0.4f) : 0);
            color.g = origColor.g + (heat > 0.4f ? Random.Range(0, 0.3f) : 0);
            GetComponent<Renderer>().material.color = color;
        }
    }

    public override void Damage(float amount)
    {
        // Not affected by damage
    }

    private float heat;
    private Color origColor;
}
