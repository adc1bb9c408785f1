// The flight's world: the prefabs BuildScene places (enemy craft, gunned craft, thunder clouds, a
// radar antenna) besides the items, and the list of entries it places them from.
using UnityEngine;

public static partial class Host
{
	/// <summary>
	/// RegisterAssets calls this last. The craft factories load the weapon prefabs registered at
	/// its top and the GunShell registered before it.
	/// </summary>
	static void RegisterWorldAssets()
	{
		EngineHost.Asset("Prefabs/Weapons/EnemyBullet", () =>
		{
			GameObject go = Model("EnemyBullet", null, Box(0.2f, 0.2f, 0.6f));
			go.AddComponent<SphereCollider>().radius = 0.3f;
			go.AddComponent<GunBullet>();
			go.GetComponent<Rigidbody>().mass = 0.02f;
			go.GetComponent<Rigidbody>().useGravity = false;
			return go;
		});
		// Tagged "Missile", with a trail particle system driven by FixedTimePs, mass 0.1 and no
		// gravity.
		EngineHost.Asset("Prefabs/Weapons/Missile", () =>
		{
			GameObject go = Model("Missile", null, Box(0.3f, 0.3f, 1.5f));
			go.tag = "Missile";
			go.AddComponent<SphereCollider>().radius = 0.5f;
			go.AddComponent<GunHomingMissile>();
			Particles("Trail", go.transform).gameObject.AddComponent<FixedTimePs>();
			go.GetComponent<Rigidbody>().mass = 0.1f;
			go.GetComponent<Rigidbody>().useGravity = false;
			return go;
		});
		// The 002 variants differ: Plane002 adds PlaneAcrobatic, and Ufo002 fires homing missiles
		// instead of bullets.
		EngineHost.Asset("Prefabs/Enemies/Plane001", () => Plane("Plane001", false));
		EngineHost.Asset("Prefabs/Enemies/Plane002", () => Plane("Plane002", true));
		EngineHost.Asset("Prefabs/Enemies/Ufo001", () => Gunned("Ufo001", false));
		EngineHost.Asset("Prefabs/Enemies/Ufo002", () => Gunned("Ufo002", true));
		EngineHost.Asset("Prefabs/Enemies/Cloud001", () =>
		{
			// A trigger box the same 20 by 8 by 10 as its mesh, with a Thunder child animated by
			// AnimatedTexture at _uvTieX 4 and _uvTieY 2.
			GameObject go = Node("Cloud001", null, typeof(BoxCollider));
			go.GetComponent<BoxCollider>().size = new Vector3(20, 8, 10);
			go.GetComponent<BoxCollider>().isTrigger = true;
			Model("Mesh", go.transform, Box(20, 8, 10));
			GameObject bolt = Model("Thunder", go.transform, Box(2, 10, 0));
			AnimatedTexture sheet = bolt.AddComponent<AnimatedTexture>();
			sheet._uvTieX = 4;
			sheet._uvTieY = 2;
			go.AddComponent<EntityThunderCloud>();
			return go;
		});
		EngineHost.Asset("Prefabs/Enemies/Radar001", () =>
		{
			// The Wave sits under the Dish, which sits under Mesh.
			GameObject go = Node("Radar001", null);
			Transform dish = Model("Dish", Node("Mesh", go.transform).transform, Box(4, 4, 1)).transform;
			Model("Wave", dish, Box(2, 2, 0));
			go.AddComponent<RadarAntennaController>();
			return go;
		});
	}

	// The body every craft shares: Mesh, MeshChunks that burst apart, and what drives it.
	static GameObject Craft(string name)
	{
		// On the Targetable layer, with a 6 by 2 by 6 collider that matches its mesh, no gravity
		// and mass 1. MeshChunks, a body with its wing, stays inactive beside the Mesh.
		GameObject go = Node(name, null, typeof(BoxCollider), typeof(Rigidbody));
		go.layer = LayerMask.NameToLayer("Targetable");
		go.GetComponent<BoxCollider>().size = new Vector3(6, 2, 6);
		go.GetComponent<Rigidbody>().useGravity = false;
		go.GetComponent<Rigidbody>().mass = 1;
		Model("Mesh", go.transform, Box(6, 2, 6));
		GameObject chunks = Node("MeshChunks", go.transform);
		Model("Wing", Model("Body", chunks.transform, Box(2, 1, 4)).transform, Box(4, 0.2f, 1));
		chunks.SetActive(false);
		return go;
	}

	static GameObject Plane(string name, bool acrobatic)
	{
		GameObject go = Craft(name);
		// The propeller turns at rotateSpeed 720, and the smoke's ParticleSystemFreeze has emit
		// on.
		Model("Propeller", go.transform, Box(2, 2, 0.1f)).AddComponent<ObjectRotateForward>().rotateSpeed = 720;
		ParticleSystem smoke = Particles("Smoke", go.transform);
		smoke.gameObject.AddComponent<ParticleSystemFreeze>().emit = true;
		EntityController controller = go.AddComponent<EntityController>();
		controller.maxSpeed = 20;
		// Thrust of 8 to 10 holds the craft about maxSpeed against the drag, so the path turns
		// with the nose.
		go.GetComponent<Rigidbody>().drag = 0.4f;
		// durability 0.5 and maxSpeed 20, against the gunned craft's maxSpeed 8.
		controller.durability = 0.5f;
		go.AddComponent<EntityFollowAiTarget>();
		go.AddComponent<EntityPropelled>();
		go.AddComponent<MoveSideways>();
		if (acrobatic)
			go.AddComponent<PlaneAcrobatic>();
		return go;
	}

	// A craft with two guns: bullets aimed by a ray, or homing missiles aimed by a sphere.
	static GameObject Gunned(string name, bool missiles)
	{
		GameObject go = Craft(name);
		// Heading down across the rocket's climb, the barrels with it.
		go.transform.rotation = Quaternion.Euler(90, 0, 0);
		go.GetComponent<Rigidbody>().drag = 1;
		Model("Shield", go.transform, Box(8, 4, 8));
		GameObject[] guns = new GameObject[2];
		// Gun0 stands at x -2 and Gun1 at x 2, both 3 ahead in z. Each barrel's SpawnPoint is 1
		// further along it, and BarrelBacked is 0.3 behind the gun.
		for (int i = 0; i < 2; i++)
		{
			guns[i] = At(Node("Gun" + i, go.transform), i == 0 ? -2 : 2, 0, 3);
			Transform barrel = Model("Barrel", guns[i].transform, Box(0.3f, 0.3f, 1)).transform;
			At(Node("SpawnPoint", barrel), 0, 0, 1);
			At(Node("BarrelBacked", guns[i].transform), 0, 0, -0.3f);
		}
		EntityController controller = go.AddComponent<EntityController>();
		controller.maxSpeed = 8;
		// Only the gunned craft set coinsBurstCount; Plane leaves it as EntityController has it.
		controller.coinsBurstCount = 8;
		EntityGunned gunned = go.AddComponent<EntityGunned>();
		gunned.guns = guns;
		if (missiles)
		{
			// The missile variant aims with a sphere of diameter 60 on the craft itself. It sets
			// shootingForce 100, delayBetweenShots 3 and bulletLifetime 0.
			GunTargetingSphere sphere = go.AddComponent<GunTargetingSphere>();
			sphere.diameter = 60;
			gunned.targeting = sphere;
			gunned.bulletPrefab = Resources.Load<GameObject>("Prefabs/Weapons/Missile");
			gunned.bulletLifetime = 0;
			gunned.shootingForce = 100;
			gunned.delayBetweenShots = 3;
		}
		else
		{
			// The bullet variant aims along a ray on Gun0 with range 150 and keeps EntityGunned's
			// own lifetime, force and delay. It also adds the GunShell prefab.
			GunTargetingRaycast ray = guns[0].AddComponent<GunTargetingRaycast>();
			ray.shootingRange = 150;
			gunned.targeting = ray;
			gunned.bulletPrefab = Resources.Load<GameObject>("Prefabs/Weapons/EnemyBullet");
			gunned.shellPrefab = Resources.Load<GameObject>("Prefabs/GunShell");
		}
		return go;
	}

	static EntityEntry Entry(string prefab, float begin, float end, bool depth)
	{
		EntityEntry entry = new EntityEntry();
		// Loaded when the flight is built, so the prefab path must already be registered, as
		// RegisterAssets does in Host.Start.
		entry.prefab = Resources.Load<GameObject>(prefab);
		entry.begin = begin;
		entry.end = end;
		entry.depth = depth;
		return entry;
	}

	/// <summary>
	/// Each item runs 1 to 100, and each enemy runs from a later begin to 100: clouds 3, Plane001
	/// 5, Plane002 10, Ufo001 15, Ufo002 20. Radar001 alone runs 0 to 10, and it is the only entry
	/// with depth true.
	/// </summary>
	static EntityEntry[] WorldEntries()
	{
		return new EntityEntry[]
		{
			Entry("Prefabs/Items/Coin", 1, 100, false), Entry("Prefabs/Items/RepairKey", 1, 100, false),
			Entry("Prefabs/Items/AmmoBox", 1, 100, false), Entry("Prefabs/Items/Nitro", 1, 100, false),
			Entry("Prefabs/Items/Fuel", 1, 100, false), Entry("Prefabs/Enemies/Cloud001", 3, 100, false),
			Entry("Prefabs/Enemies/Plane001", 5, 100, false), Entry("Prefabs/Enemies/Plane002", 10, 100, false),
			Entry("Prefabs/Enemies/Ufo001", 15, 100, false), Entry("Prefabs/Enemies/Ufo002", 20, 100, false),
			Entry("Prefabs/Enemies/Radar001", 0, 10, true)
		};
	}
}
