/*
 * Finds a target by casting a ray from the barrel's spawn point, up to shootingRange, against the
 * RocketItemCollider layer only. Aimed remembers the last hit so that GetTarget can hand it to
 * homing missiles.
 */
using UnityEngine;

public class GunTargetingRaycast : GunTargetingBase
{
	public float shootingRange;

	private Collider lastTarget = null;
	private Transform tSpawnPoint;

	#region Unity Methods
	void Awake()
	{
		this.tSpawnPoint = transform.FindChild("Barrel/SpawnPoint");
	}
	#endregion

	#region Public Methods
	public override bool Aimed()
	{
		var layerIndex = LayerMask.NameToLayer("RocketItemCollider");
		RaycastHit hit;
		bool targeted = Physics.Raycast(tSpawnPoint.position, tSpawnPoint.forward, out hit, shootingRange, 1 << layerIndex);

		// A miss keeps the previous target, so GetTarget can still return it after aim is lost.
		if (targeted)		// Remember last found target
			lastTarget = hit.collider;

		return targeted;
	}

	public override void SetTarget(Collider newTarget)
	{
		lastTarget = newTarget;
	}

	public override Transform GetTarget()
	{
		return lastTarget != null ? lastTarget.transform : null;
	}

	public override float GetAngleToTarget(Transform target)
	{
		// The angle is measured from the spawn point's forward direction, not from the gun's
		// transform.
		var target2sightDir = target.position - tSpawnPoint.position;

		return Vector3.Angle(tSpawnPoint.forward, target2sightDir);
	}
	#endregion
}
