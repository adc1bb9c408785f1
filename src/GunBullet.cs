/*
 * A pooled projectile that turns each frame to face the main camera, using its velocity as the up
 * direction. It goes back to its pool on its first collision.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(PoolItem))]
public class GunBullet : MonoBehaviour
{
	private PoolItem poolItem;
	private Transform cameraTransform;
	
	void Start()
	{
		poolItem = GetComponent<PoolItem>();
		cameraTransform = Camera.main.transform;
	}

	void Update()
	{
		transform.LookAt(cameraTransform.position, GetComponent<Rigidbody>().velocity);
	}

	// Don't return to pool OnDisable due to Bullet.OnCollisionEnter
    void OnCollisionEnter(Collision collision)
    {
		poolItem.ReturnToPool();
    }

	public Pool GetPool()
	{
		return poolItem.pool;
	}
}
