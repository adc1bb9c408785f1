/*
 * Pulls configured pickups toward a rocket part while they stay inside its sphere trigger. Awake
 * builds a table from item name to force out of the serialized entries. OnTriggerStay looks up the
 * other collider's name in that table and applies an impulse that grows as the pickup gets closer.
 * Ammo, nitro and fuel pickups are skipped while the rocket cannot take that resource. Enable and
 * Disable switch the pull through a private flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RocketPartMagnet : RocketPartBase
{
    [Serializable]
    public class Entry
    {
        public GameObject item;
        public float force;

        public Entry(GameObject item, float force)
        {
            this.item = item;
            this.force = force;
        }
    }
    
    public Entry[] entries;

    private void Awake()
    {
        base.Awake();
        enabled = true;
        sphereCollider = GetComponent<SphereCollider>();
        multipliers = new Dictionary<string, float>();
        for (int i = 0; i < entries.Length; ++i)
        {
            // Dictionary.Add throws on a duplicate key, so each entry's item needs a distinct
            // name.
            multipliers.Add(entries[i].item.name, entries[i].force);
        }
    }

    private void OnTriggerStay(Collider other)
    {
        if (!enabled)
            return;
        if (other.name.Equals("AmmoBox") && !rocket.IsAmmoAvailable())
            return;
        if (other.name.Equals("Nitro") && !rocket.IsNitroAvailable())
            return;
        if (other.name.Equals("Fuel") && !rocket.IsFuelAvailable())
            return;
        // Only the configured items are pulled.
        float multiplier;
        if (!multipliers.TryGetValue(other.name, out multiplier))
            return;
        
        Vector3 direction = transform.position - other.transform.position;
        // Power falls linearly from 1 at the magnet's centre to 0 at the sphere radius. Example:
        // radius 4 and distance 1 give 0.75; anything at or beyond the radius gives 0.
        float power = 1 - Mathf.Min(direction.magnitude / sphereCollider.radius, 1);
        float force = power * multiplier;
        // Multiplying by deltaTime makes each frame's impulse proportional to the frame's length.
        other.GetComponent<Rigidbody>().AddForce(direction.normalized * force * Time.deltaTime, ForceMode.Impulse);
    }

    public void Enable()
    {
        enabled = true;
    }

    public void Disable()
    {
        enabled = false;
    }

    /// <summary>
    /// Hides Behaviour.enabled, so toggling this flag leaves the component running and only makes
    /// OnTriggerStay return early.
    /// </summary>
    private new bool enabled;
    private SphereCollider sphereCollider;
    private Dictionary<string, float> multipliers;
}
