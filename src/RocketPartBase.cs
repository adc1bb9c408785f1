/*
 * Base for rocket parts that can take damage. Awake looks up Global, the Player-tagged rocket and,
 * when one exists, the Pool. Damage lowers health and, once it reaches zero, breaks the part off
 * in flames and reports it to the rocket.
 */
using UnityEngine;

public class RocketPartBase : MonoBehaviour {
	/* Parents */

	protected GameObject gRocket;
	protected Rocket rocket;
	protected Pool pool;
	private Global global;

	/* Public Variables */

	[Range(0, 100)]
	public float health = 100;
	[Range(0, 1)]
	public float durability = 0.5f;

	/* MonoBehaviour */
	
	public void Awake() {
		global = GameObject.Find("Global").GetComponent<Global>();

		gRocket = GameObject.FindGameObjectWithTag("Player");
		rocket = gRocket.GetComponent<Rocket>();

		GameObject gPool = GameObject.FindGameObjectWithTag("Pool");
		if (gPool != null) {
			pool = gPool.GetComponent<Pool>();
		}
	}

	/* Methods */
	
	public virtual void Damage(float damage) {
		// Durability absorbs that share of the damage: 40 damage at durability 0.5 costs 20
		// health, and health never goes below 0.
		health = Mathf.Max(0, health - damage * (1 - durability));

		// Clearing the parent below makes this block run only once per part, even if damage keeps
		// coming.
		if (health == 0 && transform.parent != null) {
			// Start a fire
			transform.parent = null;

			// Explosions
			GameObject fire = pool.Fetch("SmokeAndFire");
			fire.transform.position = transform.position;
			fire.transform.parent = transform;
			fire.GetComponent<ParticleSystem>().Play();

			// Shards
			GameObject gShards = pool.Fetch("ShardsBurst");
			gShards.transform.position = transform.position;
			gShards.transform.parent = transform;
			gShards.GetComponent<ParticleSystem>().GetComponent<Renderer>().material.color = Color.yellow;
			gShards.GetComponent<ParticleSystem>().Play();

			// Detach the rocket part
			Vector3 shake = new Vector3(Random.Range(-5f, 5f), Random.Range(-5f, 5f), Random.Range(-5f, 5f)); //add a "shake" offset.
			gameObject.AddComponent<Rigidbody>().AddExplosionForce(25f, transform.position + shake, 0, 0.0F, ForceMode.Impulse);
			gRocket.GetComponent<Rocket>().PartDetached(gameObject);
			if (!rocket.isDead) {
				global.AudioMgr.PlaySound("Explosion000");
			}
		}
	}
}
