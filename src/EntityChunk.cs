/*
 * A detached chunk that has gravity added as acceleration on every physics step. Every 5 seconds
 * it hands itself to its prefab's EntityController.RecoverInPart, then unparents any SmokeAndFire
 * child so that the child no longer moves with the chunk.
 */
using UnityEngine;

public class EntityChunk : MonoBehaviour {
	public Transform prefab;
	public Transform parentedTo;
	public Vector3 origLocalPos;
	public Quaternion origLocalRot;

	float delay = 5;

    void FixedUpdate() {
		GetComponent<Rigidbody>().AddForce(Physics.gravity, ForceMode.Acceleration);
    }

	void Update() {
		delay -= Time.deltaTime;
		if(delay < 0) {
			delay = 5;

			prefab.GetComponent<EntityController>().RecoverInPart(this);
            Transform smokeFire = transform.Find("SmokeAndFire");
            if(smokeFire != null)
                smokeFire.parent = null;
		}
	}
}
