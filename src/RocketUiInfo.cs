/*
 * Drives the rocket's HUD bars for health, fuel, ammo, nitro, distance and throttle. Prepare must
 * run before any setter, because it looks up each bar's controller and shows or hides the ammo and
 * nitro groups. The setters pass values on to those controllers. DisableBar hides a whole bar
 * group by deactivating the controller's parent.
 */
using UnityEngine;

public class RocketUiInfo : MonoBehaviour {
    
    public enum Bar { Health = 0, Fuel = 1, Ammo = 2, Nitro = 3 }
    
    private void Awake()
    {
        rocket = GameObject.FindGameObjectWithTag("Player");
    }

    /// <summary>
    /// Each lookup follows a "Group/Bar" child path, so the group objects are the parents that
    /// DisableBar later deactivates.
    /// </summary>
    public void Prepare(bool ammoVisible, bool nitroVisible)
    {
        health = transform.FindChild("Health/Bar").GetComponent<HealthBarController>();    
        fuel = transform.FindChild("Fuel/Bar").GetComponent<HealthBarController>();
        ammo = transform.FindChild("Ammo/Bar").GetComponent<HealthBarController>();
        nitro = transform.FindChild("Nitro/Bar").GetComponent<HealthBarController>();
        transform.Find("Ammo").gameObject.SetActive(ammoVisible);
        transform.Find("Nitro").gameObject.SetActive(nitroVisible);
        distance = transform.FindChild("Distance/Bar").GetComponent<HealthBarController>();
        throttle = transform.FindChild("Throttle/Bar").GetComponent<HealthBarController>();
    }

    public void SetHealth(float v)
    {
        // Only the health setter checks whether its controller is enabled; the other setters
        // always pass the value on.
        if (health.enabled)
        {
            health.SetHealth(v);
        }
    }

    public void SetFuel(float v)
    {
        fuel.SetHealth(v);
    }

    public void SetAmmo(float v)
    {
        ammo.SetHealth(v);
    }

    public void SetNitro(float v)
    {
        nitro.SetHealth(v);
    }

    /// <summary>
    /// Write-only: assigning a Bar hides that group, and distance and throttle have no case here.
    /// </summary>
    public Bar DisableBar
    {
        set
        {
            switch (value)
            {
                case Bar.Health:
                    health.transform.parent.gameObject.SetActive(false);
                    break;
                case Bar.Fuel:
                    fuel.transform.parent.gameObject.SetActive(false);
                    break;
                case Bar.Ammo:
                    ammo.transform.parent.gameObject.SetActive(false);
                    break;
                case Bar.Nitro:
                    nitro.transform.parent.gameObject.SetActive(false);
                    break;
            }
        }
    }

    private HealthBarController health, fuel, ammo, nitro, distance, throttle;
    private GameObject rocket;
}
