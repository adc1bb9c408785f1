/*
 * Blinks a pooled coin's mesh every 0.05 s while its pool item's time is below 2 seconds, and
 * keeps the mesh shown otherwise. Update does nothing until OnPoolItemInitalized has cached the
 * pool item and the mesh object.
 */
using UnityEngine;

public class CoinFlickering : MonoBehaviour {
	static float FlickPace = 0.05f;
	static float FlickStartTime = 2f;

	PoolItem poolItem;
	GameObject meshFilter;
	float t = FlickPace;

	void OnPoolItemInitalized(Pool pool) {
		poolItem = GetComponent<PoolItem>();
		meshFilter = GetComponentInChildren<MeshFilter>().gameObject;
	}

	void Update() {
		if(poolItem == null)
			return;

		if(poolItem.time < FlickStartTime) {
			t -= Time.deltaTime;
			if(t < 0) {
				meshFilter.SetActive(!meshFilter.activeSelf);
				t = FlickPace;
			}
		} else if(!meshFilter.activeSelf) {
			meshFilter.SetActive(true);
		}
	}
}
