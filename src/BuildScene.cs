using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Places the entries in the band above the camera as the rocket climbs, each only between its
/// begin and end share of worldHeight, and takes out what falls far below. What is taken out is
/// kept to be placed again.
/// </summary>
public class BuildScene : MonoBehaviour
{
	// World units from the ground to the moon.
	public static float worldHeight = 10000.0f;

	public EntityEntry[] entries;
	public float rowHeight = 40.0f;
	public float spawnAhead = 300.0f;
	public float removeBelow = 300.0f;
	public float width = 80.0f;
	public float depthDistance = 150.0f;

	private Transform cameraTransform;
	private float nextRow;
	private List<Entity> entities = new List<Entity>();
	private List<Entity> removed = new List<Entity>();

	public class Entity
	{
		public float health = 100.0f;
		public float shield = 0.0f;
		public bool running = true;

		private BuildScene scene;
		internal readonly EntityEntry entry;
		internal readonly GameObject gameObject;

		internal Entity(BuildScene scene, EntityEntry entry, GameObject gameObject)
		{
			this.scene = scene;
			this.entry = entry;
			this.gameObject = gameObject;
		}

		public void RemoveFromScene()
		{
			scene.Remove(this);
		}
	}

	void Start()
	{
		cameraTransform = Camera.main.transform;
		nextRow = rowHeight;
	}

	void Update()
	{
		while (nextRow < cameraTransform.position.y + spawnAhead)
		{
			Spawn(nextRow);
			nextRow += rowHeight;
		}

		float bottom = cameraTransform.position.y - removeBelow;
		for (int i = entities.Count - 1; i >= 0; i--)
		{
			if (entities[i].gameObject.transform.position.y < bottom)
				entities[i].RemoveFromScene();
		}
	}

	void Spawn(float height)
	{
		float share = height / worldHeight * 100.0f;
		List<EntityEntry> fitting = new List<EntityEntry>();
		foreach (EntityEntry entry in entries)
		{
			if (entry.begin <= share && share <= entry.end)
				fitting.Add(entry);
		}
		if (fitting.Count == 0)
			return;

		EntityEntry chosen = fitting[Random.Range(0, fitting.Count)];
		Vector3 position = new Vector3(cameraTransform.position.x + Random.Range(-width, width), height, chosen.depth ? depthDistance : 0.0f);

		GameObject go = Reuse(chosen);
		if (go != null)
		{
			go.transform.position = position;
			go.transform.rotation = chosen.prefab.transform.rotation;
			Rigidbody body = go.GetComponent<Rigidbody>();
			if (body != null)
			{
				// As a new one starts: a craft at full speed along its heading, with the drag a
				// kill took off.
				EntityController controller = go.GetComponent<EntityController>();
				Rigidbody original = chosen.prefab.GetComponent<Rigidbody>();
				body.velocity = controller != null ? go.transform.forward * controller.maxSpeed : Vector3.zero;
				body.angularVelocity = Vector3.zero;
				body.drag = original.drag;
				body.angularDrag = original.angularDrag;
			}
			go.SetActive(true);
		}
		else
		{
			go = (GameObject)Instantiate(chosen.prefab);
			// Scripts tell items and craft apart by name.
			go.name = chosen.prefab.name;
			go.transform.position = position;
		}

		Entity entity = new Entity(this, chosen, go);
		entities.Add(entity);
		go.SendMessage("OnEntityCreated", entity, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("ActivateEntity", entity, SendMessageOptions.DontRequireReceiver);
	}

	GameObject Reuse(EntityEntry entry)
	{
		for (int i = 0; i < removed.Count; i++)
		{
			Entity old = removed[i];
			EntityController controller = old.gameObject.GetComponent<EntityController>();
			// A burst craft waits until its chunks are back.
			if (old.entry == entry && (controller == null || controller.IsPrefabReady()))
			{
				removed.RemoveAt(i);
				return old.gameObject;
			}
		}
		return null;
	}

	void Remove(Entity entity)
	{
		if (!entities.Remove(entity))
			return;
		entity.gameObject.SendMessage("DeactivateEntity", entity, SendMessageOptions.DontRequireReceiver);
		entity.gameObject.SetActive(false);
		removed.Add(entity);
	}
}
