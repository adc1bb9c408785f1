/*
 * Drives a flying enemy body: it accelerates forward up to a speed cap, takes hits first on a
 * shield and then on health, and on a kill breaks its MeshChunks child into physics pieces, plays
 * effects and throws coins. Awake prepares the chunk hierarchy and records each chunk. A kill
 * clears that record, and RecoverInPart refills it as chunks come back, restoring the pieces only
 * once all have returned. The Entity given to ActivateEntity holds the health, shield and running
 * state. Collisions are ignored until that Entity is set, and a kill sends OnKilled to sibling
 * components.
 */
using UnityEngine;
using System.Collections.Generic;
using static BuildScene;

public class EntityController : MonoBehaviour
{
	/// <summary>
	/// Forward force applied each physics step while below maxSpeed; Awake scales it to a random 80
	/// to 100 percent, so 10 becomes 8 to 10.
	/// </summary>
	public float acceler = 10.0f;
	public float maxSpeed = 10.0f;
	public Color shardsColor = Color.black;

	/// <summary>
	/// Scales collision speed into damage: a hit at relative speed 40 with durability 0.5 removes
	/// 20 health, or 10 from a charged shield.
	/// </summary>
	[Range(0.0f, 1.0f)]
	public float durability = 1.0f;
	public int coinsBurstCount = 5;
	public bool destructible = true;

	public AudioClip hitSound;
	public AudioClip shieldSound;

	private Entity entity;

	// Instantiated game objects
	GameObject healthBar;
	GameObject healthBarSwitch;
	Transform shield;
	Color origShieldColor;
	Vector3 origShieldScale;
	/// <summary>
	/// Seconds left of the shield flash; a shielded hit sets it to 0.5 and Update runs it down to
	/// zero.
	/// </summary>
	float shieldActiveTimer;

	// Not instatiated game objects
	Transform player;
	Transform fumes;

	// Other
	Pool pool;

	// Prefab control
	int chunksCount;
	/// <summary>
	/// Chunks currently in place in the MeshChunks hierarchy; it matches chunksCount when the
	/// pieces are assembled, is emptied on a kill and is refilled by RecoverInPart.
	/// </summary>
	List<EntityChunk> chunksRecovered;

	// Audio
	AudioSource explosionAudio;

	// Fire and smoke control
	int smokeAndFireCount;

	private void Awake()
	{
		player = GameObject.FindGameObjectWithTag("Player").transform;
		fumes = transform.FindChild("Fumes");
		
		if(GameObject.FindGameObjectWithTag("Pool") != null)
			pool = GameObject.FindGameObjectWithTag("Pool").GetComponent<Pool>();		

		// An AudioSource at Game/Audio/ with this object's name is played on a kill in place of a
		// random explosion clip.
		GameObject g = GameObject.Find("Game/Audio/" + name);
		if(g != null)
			explosionAudio = g.GetComponent<AudioSource>();

		chunksRecovered = new List<EntityChunk>();
		GetComponent<Rigidbody>().velocity = transform.forward * maxSpeed;

		acceler *= Random.Range(0.8f, 1.0f);

		if(destructible)
		{
			// Entity HealthBar
			float h = transform.FindChild("Mesh").GetComponent<Renderer>().bounds.size.y;
			// The health bar is parented to the body and offset upward by the mesh height, so it
			// floats above the model.
			healthBar = (GameObject)Instantiate(Resources.Load<GameObject>("Prefabs/HealthBar"));
			healthBar.transform.position = transform.position;                                 
			healthBar.transform.parent = transform;
			healthBar.SendMessage("SetOffset", Vector3.up * h);
			healthBarSwitch = healthBar.transform.FindChild("Mesh").gameObject;

			// Look for a shield
			shield = transform.Find("Shield");
			if(shield)
			{
				origShieldColor = shield.GetComponent<Renderer>().material.color;
				origShieldScale = shield.localScale;
			}

			// Look for prefab
			Transform prefab = transform.FindChild("MeshChunks");
			// PrepareInParts gives the root a Rigidbody, so this check skips a hierarchy that is
			// already prepared.
			if(prefab != null && prefab.GetComponent<Rigidbody>() == null)
			{
				// Activated first because GetComponentsInChildren skips inactive objects by
				// default; the count includes the MeshChunks root, and PrepareInParts records the
				// root too, so the pieces count as assembled after Awake.
				prefab.gameObject.SetActive(true);
				chunksCount = prefab.GetComponentsInChildren<Transform>().Length;
				
				PrepareInParts(prefab);

				prefab.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Recursively turns each node into a light physics piece on the ExplosionParts layer and
	/// records its parent and local pose, so RecoverInPart can put it back.
	/// </summary>
	private void PrepareInParts(Transform node)
	{
		node.gameObject.AddComponent<Rigidbody>().mass *= 0.05f;
		node.gameObject.AddComponent<SphereCollider>().radius *= 0.6f;
		node.gameObject.layer = LayerMask.NameToLayer("ExplosionParts");
		
		EntityChunk chunk = node.gameObject.AddComponent<EntityChunk>();
		chunk.prefab = transform;
		chunk.parentedTo = node.parent;
		chunk.origLocalPos = node.localPosition;
		chunk.origLocalRot = node.localRotation;
		chunksRecovered.Add(chunk);
		
		for(int i = 0; i < node.childCount; i ++)
		{
			PrepareInParts(node.GetChild(i));
		}
	}

	/// <summary>
	/// Detaches the hierarchy bottom-up: each recursive call unparents its node, so repeatedly
	/// taking child 0 drains the list. Every piece then gets an impulse from a random point up to
	/// 20 units off the body on each axis.
	/// </summary>
	private void TriggerInParts(Transform node)
	{
		while(node.childCount != 0)
		{
			TriggerInParts(node.GetChild(0));
		}
		
		node.parent = null;
		float range = 20;
		Vector3 offset = new Vector3(Random.Range(-range, range),
		                             Random.Range(-range, range),
		                             Random.Range(-range, range));
		
		float force = Random.Range(1.5f, 2.0f);
		node.GetComponent<Rigidbody>().AddExplosionForce(force, transform.position + offset, 0, 0.0f, ForceMode.Impulse);

		// Prefab fire and smoke control
		if(smokeAndFireCount < 2)
		{
			// Only the first two pieces get a smoke-and-fire effect; the counter keeps rising and
			// is reset when the pieces are recovered.
			GameObject psGameObject = pool.Fetch("SmokeAndFire");
			psGameObject.transform.position = node.position;
			psGameObject.transform.rotation = node.rotation;
			psGameObject.transform.parent = node;
			psGameObject.GetComponent<ParticleSystem>().Play();
		}

		smokeAndFireCount ++;
	}

	/// <summary>
	/// Returns at once for indestructible bodies, so they neither accelerate nor show a health bar.
	/// </summary>
	private void FixedUpdate()
	{
		// Destructible stuff
		if(!destructible)
			return;

		// Gravity
		if(entity != null && GetComponent<Rigidbody>() != null)
		{
			// While useGravity is on, an extra Physics.gravity force is added on top of the
			// engine's own gravity, so a falling body drops faster.
			if(GetComponent<Rigidbody>().useGravity)
				GetComponent<Rigidbody>().AddForce(Physics.gravity);
		}
		
		// Acceleration
		if(GetComponent<Rigidbody>().velocity.magnitude < maxSpeed)
		{
			GetComponent<Rigidbody>().AddRelativeForce(Vector3.forward * acceler);
		}

		// Health bar
		healthBarSwitch.SetActive(transform.position.z - player.position.z < 25);
	}
	
	void Update()
	{
		// Shield
		if(shieldActiveTimer != 0.0f)
		{
			// The flash fades with the timer: with 0.25 s left, alpha is raised by 0.25 and scale
			// is 1.05 times the original, and both return to their originals at zero.
			shieldActiveTimer = Mathf.Max(0.0f, shieldActiveTimer - Time.deltaTime);
			
			Color col = origShieldColor;
			col.a = Mathf.Lerp(origShieldColor.a, origShieldColor.a + 0.5f, shieldActiveTimer / 0.5f);
			shield.GetComponent<Renderer>().material.color = col;
			shield.localScale = Vector3.Lerp(origShieldScale, origShieldScale * 1.1f, shieldActiveTimer / 0.5f);
		}
	}
	
	private void OnCollisionEnter(Collision collision)
	{
		if(entity == null)
			return;

		// some collider impulse 
		float magnitude = collision.relativeVelocity.magnitude;
		
		// Shield
		if(shield != null)
		{
			// A charged shield takes the hit at half damage and ends the handling here, so speed
			// 20 with durability 1 costs 10 shield. Once the shield is at zero, the next hit hides
			// it and goes on to health.
			if(entity.shield != 0.0f)
			{
				entity.shield = Mathf.Max(0.0f, entity.shield - magnitude * durability * 0.5f);
				shieldActiveTimer = 0.5f;

				AudioSource.PlayClipAtPoint(shieldSound, collision.contacts[0].point);
				return;
			}
			else if(shield.gameObject.activeSelf)
			{
				shield.gameObject.SetActive(false);
			}
		}
		
		// Burst of particles depending on the type of the element being hit
		if(collision.collider.name == "Bullet" || magnitude > 30.0f)
		{
			// Shards fly at 35 percent of the hit speed, so a hit at 40 gives 14.
			PropagatePs("ShardsBurst", 
			            collision.contacts[0].point,
			            shardsColor,
			            magnitude * 0.35f);
		}
		
		// Health decrement
		if(destructible)	
			entity.health = Mathf.Max(0.0f, entity.health - magnitude * durability);
		
		// Health at zero means a kill, once. A non-destructible entity keeps its health, so it is
		// only killed if its health is already zero.
		if(entity.health == 0.0f && entity.running)
		{
			// Clearing running right after means this block runs once per entity.
			transform.SendMessage("OnKilled", entity, SendMessageOptions.DontRequireReceiver);

			// Entity expired
			entity.running = false;
			// Gravity on and drag off make the wreck fall freely; isFalling reads this flag.
			GetComponent<Rigidbody>().useGravity = true;
			GetComponent<Rigidbody>().angularDrag = 0;
			GetComponent<Rigidbody>().drag = 0;

			// Destroy entity...
			Transform prefab = transform.FindChild("MeshChunks");
			if(prefab != null)
			{
				// Explosion audio
				if(explosionAudio != null)	
					explosionAudio.Play();
				else
				{
					// Random.Range with ints excludes its upper bound, so index 0 to 3 is picked
					// and formatted as three digits.
					AudioClip audioExplosion = 
						(AudioClip)Resources.Load(string.Format("Audio/Sounds/Explosion{0:000}", Random.Range(0,4)));
					AudioSource.PlayClipAtPoint(audioExplosion, collision.contacts[0].point);
				}

				entity.RemoveFromScene();
				
				prefab.gameObject.SetActive(true);
				TriggerInParts(prefab);
				
				// Explosion
				PropagatePs("Explosion");

				// Burst of particles
				for(int i = 0; i < 6; i ++)
				{
					PropagatePs("ShardsBurst",
					            transform.position,
					            shardsColor,
					            40.0f);
				}

				// Clear list
				chunksRecovered.Clear();
				
				// Coins...
				for(int i = 0; i < coinsBurstCount; i ++)
				{
					// Coins scatter in the XY plane only, at up to 75 units per second on each
					// axis.
					GameObject c = pool.Fetch("Coin", Random.Range(5.0f, 7.0f));
					c.transform.position = transform.position;
					Vector3 dir = new Vector3(Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f), 0.0f);
					c.GetComponent<Rigidbody>().velocity = dir * 75.0f;
				}
			}
			
			// Conside combo hit only when this entity is killed by player bullet
			if(collision.collider.name == "Bullet" &&
			   string.Equals(collision.collider.GetComponent<GunBullet>().GetPool().transform.root.tag, "Player"))
			{
				// A kill counts toward the combo only when the bullet came from a pool whose root
				// object is tagged Player.
				int comboHit = GameObject.Find("Ui/ComboHit").GetComponent<ComboHit>().IncreaseCombo();
				GameObject.Find("Ui/Results").GetComponent<FlightResults>().SetComboHit(comboHit);
			}
		}
		else
		{
			// Entity hit
			if(hitSound != null)
			{
				// A hit that does not kill plays hitSound if set; otherwise only destructible
				// bodies play the default clang.
				AudioSource.PlayClipAtPoint(hitSound, collision.contacts[0].point);
			}
			else if(destructible)
			{
				AudioClip audioClang = (AudioClip)Resources.Load("Audio/Sounds/Clang");
				AudioSource.PlayClipAtPoint(audioClang, collision.contacts[0].point);
			}
		}

		if(destructible)
			healthBar.GetComponent<HealthBarController>().SetHealth(entity.health);
	}
	
	private void PropagatePs(string psPrefabName)
	{
		GameObject e = pool.Fetch(psPrefabName);
		e.transform.parent = null;
		e.transform.position = transform.position;
		e.transform.rotation = transform.rotation;
		e.GetComponent<ParticleSystem>().Play();
	}
	
	private void PropagatePs(string psPrefabName, Vector3 position, Color color, float speed)
	{
		GameObject e = pool.Fetch(psPrefabName);
		
		ParticleSystem ps = e.GetComponent<ParticleSystem>();
		ps.startSpeed = speed;
		ps.GetComponent<Renderer>().material.color = shardsColor;
		
		e.transform.parent = null;
		e.transform.position = position;
		ps.Play();
	}
	
	/// <summary>
	/// Stores the entity and syncs the body to it: a non-running entity falls under gravity and
	/// hides its fumes, and the shield shows only while it has charge.
	/// </summary>
	private void ActivateEntity(Entity entity)
	{
		this.entity = entity;
		
		GetComponent<Rigidbody>().useGravity = !entity.running;

		if(destructible)
		{
			healthBar.SendMessage("SetHealth", entity.health);
		}

		if(fumes != null)
			fumes.gameObject.SetActive(entity.running);

		if(shield != null)
		{
			shield.gameObject.SetActive(entity.shield != 0);
		}
	}
	
	private void DeactivateEntity(Entity entity)
	{

	}

	public bool IsPrefabReady()
	{
		return chunksRecovered.Count == chunksCount;
	}

	/// <summary>
	/// Each returning chunk is hidden. When the last one arrives, all are stopped, reparented and
	/// given back their original local pose, then the hierarchy is hidden and the smoke counter
	/// reset for the next kill.
	/// </summary>
	public void RecoverInPart(EntityChunk chunk)
	{
		chunksRecovered.Add(chunk);
		chunk.gameObject.SetActive(false);

		if(IsPrefabReady())
		{
			for(int i = 0; i < chunksRecovered.Count; i ++)
			{
				EntityChunk c = chunksRecovered[i];
				c.GetComponent<Rigidbody>().velocity = Vector3.zero;
				c.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
				c.GetComponent<Rigidbody>().Sleep();

				c.gameObject.SetActive(true);
				c.transform.parent = c.parentedTo;
				c.transform.localPosition = c.origLocalPos;
				c.transform.localRotation = c.origLocalRot;
			}
			
			transform.FindChild("MeshChunks").gameObject.SetActive(false);
			smokeAndFireCount = 0;
		}
	}

	/// <summary>
	/// Gravity is on only for a body whose entity is not running, so this is true for a dead or
	/// inactive body.
	/// </summary>
	public bool isFalling()
	{
		return GetComponent<Rigidbody>() != null &&
				GetComponent<Rigidbody>().useGravity;
	}

	/// <summary>
	/// Bodies with a Shield child start with a shield of 100.
	/// </summary>
	public void OnEntityCreated(Entity entity)
	{
		if(transform.FindChild("Shield"))
			entity.shield = 100.0f;
	}

}
