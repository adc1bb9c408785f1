/*
 * Holds a BuildScene.Entity and forwards removal to it. ActivateEntity must run before
 * RemoveFromScene, otherwise entity is still null.
 */
using UnityEngine;

public class LayerEntityBase : MonoBehaviour
{
	void ActivateEntity(BuildScene.Entity entity) {
		this.entity = entity;
	}
	
	void RemoveFromScene(GameObject broadcaster) {
		entity.RemoveFromScene();
	}
	
	BuildScene.Entity entity;
}
