/*
 * Builds a trigger sphere child on the TargetingSystem layer and treats whatever collider enters
 * it as the target. Aimed and GetTarget report that collider, and GetAngleToTarget measures from
 * this object's forward axis.
 */
using UnityEngine;

public class GunTargetingSphere : GunTargetingBase
{
	public float diameter = 0.0f;
	private Collider target = null;

	#region Unity Methods
	void Awake()
	{
		var go = new GameObject("TargetingSphere");
		var collider = go.AddComponent<SphereCollider>();
		collider.isTrigger = true;
		collider.radius = diameter;

		go.transform.parent = transform;
		go.transform.localPosition = Vector3.zero;
		// Only colliders whose layers collide with TargetingSystem raise the trigger events below.
		go.layer = LayerMask.NameToLayer("TargetingSystem");
	}
	#endregion

	#region Public Methods
	public override bool Aimed()
	{
		return this.target != null;
	}

	public override void SetTarget(Collider newTarget)
	{
		this.target = newTarget;
	}

	public override Transform GetTarget()
	{
		return (target != null) ? target.transform : null;
	}

	public override float GetAngleToTarget(Transform target)
	{
		var target2sightDir = target.position - transform.position;

		return Vector3.Angle(this.transform.forward, target2sightDir.normalized);
	}
	#endregion

	#region Unity Helpers
	void OnDrawGizmos()
	{
		Gizmos.color = Color.green;
		Gizmos.DrawWireSphere(transform.position, diameter);
	}

	void OnTriggerEnter(Collider other)
	{
		// Only the latest entrant is kept, and only its exit clears it.
		target = other;
	}

	void OnTriggerExit(Collider other)
	{
		// Only the tracked collider's exit clears the target, so an earlier entrant leaving does
		// not drop a newer one.
		if (other == target)
			target = null;
	}
	#endregion
}
