/*
 * Marks an object as belonging to a Pool. Pool.Fetch with a return time sets time, Update counts
 * it down, and ReturnToPool then hides the object, reparents it under the pool and pushes it back.
 */
using UnityEngine;

public class PoolItem : MonoBehaviour
{
	[System.NonSerialized]
	public Pool pool;

	private Listener listener = null;

	[System.NonSerialized]
	public float time = -1;

	#region Unity Methods
	void Update()
	{
		// -1 means no timed return. Ready and returned items both carry it.
		if (time == -1)
			return;

		time -= Time.deltaTime;

		if (time <= 0)
			ReturnToPool();
	}
	#endregion

	public void ReturnToPool()
	{
		if (listener != null)
			listener.OnReturnToPool();

		this.time = -1;
		this.gameObject.SetActive(false);
		this.gameObject.transform.parent = this.pool.transform;

		this.pool.Return(this.gameObject);
	}

	public void SetListener(Listener listener)
	{
		this.listener = listener;
	}

	public interface Listener
	{
		void OnReturnToPool();
	}
}
