using UnityEngine;

/// <summary>
/// Target-finding strategy used by Gun; GetTarget may return null when there is no target.
/// </summary>
public abstract class GunTargetingBase : MonoBehaviour
{
	#region Properties

	// Property to check if sight is aimed to target
	// Target could be either destroyed or 'null' depenging on specific implementation
	public abstract bool Aimed();
	public abstract void SetTarget(Collider newTarget);

	public abstract Transform GetTarget();

	public abstract float GetAngleToTarget(Transform target);
	#endregion
}
