/*
 * Builds a rocket from part meshes in the "Models/Rocket" resource and runs its flight: speed,
 * steering, fuel, nitro boosters, guns, health and collision damage. For each part it picks the
 * mesh variant that matches the controller's upgrade level. Start finds the RocketController,
 * parents it under the rocket, and calls its Prepare and then Setup. CreateMesh and RefreshMesh
 * both read the controller's upgrade levels, so the controller must be assigned before either
 * runs. Part components report a lost part through PartDetached, which keeps the part lists, the
 * gun index and the UI bars in step. Each gameplay value is read from a TwoValuesCurved scope at
 * the upgrade level rescaled to 0..1.
 */
using UnityEngine;
using System.Collections.Generic;

public class Rocket : MonoBehaviour
{
	/// <summary>
	/// Highest upgrade level. It rescales part levels to 0..1 and turns binding levels into
	/// durability.
	/// </summary>
	public const int MaxLevel = 7;
	/// <summary>
	/// Each scope is sampled through GetValueAt at GetRescaledUpgradeFactor of the matching part's
	/// level.
	/// </summary>
	public TwoValuesCurved hullStrengthScope;
	public TwoValuesCurved viewScope;
	public TwoValuesCurved burnScope;
	public TwoValuesCurved speedScope;
	public TwoValuesCurved fuelTankScope;
	public TwoValuesCurved generatorScope;
	public TwoValuesCurved electricityBurnScope;
	public TwoValuesCurved steerScope;
	public TwoValuesCurved ammoAmountScope;
	public TwoValuesCurved gunPowerScope;
	public TwoValuesCurved shootDelayScope;
	public TwoValuesCurved boosterSpeedScope;
	GameObject heat;
	GameObject hull;
	List<GameObject> window;
	List<GameObject> engine;
	List<GameObject> gun;
	/// <summary>
	/// CreatePart returns null when the chosen level has no such part, so these lists may be null.
	/// </summary>
	public List<GameObject> ammo;
	List<GameObject> wing;
	public List<GameObject> generator;
	public List<GameObject> fuelTank;
	List<GameObject> booster;
	public RocketController controller;
	Joystick joystick = null;
	Transform engineParticles;
	public float speed;
	public GameObject tMeshes = null;
	public bool isDead;
	/// <summary>
	/// Index into gun of the next gun to fire. Shoot advances it round-robin, and PartDetached
	/// keeps it pointing at the same gun when the list shrinks.
	/// </summary>
	int currentGunToShoot = 0;
	/// <summary>
	/// Seconds until the next shot. Update counts it down and clamps it at 0, and Shoot fires only
	/// when it is exactly 0.
	/// </summary>
	float shootDelay = 0;
	public bool targetAimed;
	Transform tGunLight;
	Global global;
	public float health = 100;
	/// <summary>
	/// Immobilize sets this to 5, and FixedUpdateRef applies thrust only while it is exactly 0.
	/// </summary>
	public float immobilizeTime = 0;
	/// <summary>
	/// After CreateMesh, second holds the number of wings built and first the number still
	/// attached. GetSteer scales steering by first / second.
	/// </summary>
	TwoValues wingsCount = new TwoValues();
	RocketUiInfo uiInfo;
	public bool liftOff = false;

	void Awake()
	{
		joystick = GameObject.Find("Joystick") != null ? GameObject.Find("Joystick").GetComponent<Joystick>() : null;
		// Found in Awake so that CreateMesh can later move the fumes to the engine and the gun
		// light to the guns.
		engineParticles = transform.FindChild("Fumes");
		tGunLight = transform.FindChild("Lights/Gun");
	}

	// Use this for initialization
	void Start()
	{
		global = GameObject.Find("Global").GetComponent<Global>();
		// The controller is renamed, given the rocket's pose and parented to it. Prepare loads
		// saved levels before Setup receives the rocket.
		controller = GameObject.Find("Game/RocketController").GetComponent<RocketController>();
		controller.name = "Controller";
		controller.transform.position = this.transform.position;
		controller.transform.rotation = this.transform.rotation;
		controller.transform.parent = this.transform;
		controller.Prepare();
		controller.Setup(this);

		GameObject uiInfoGo = GameObject.Find("Ui/Info");
		if (uiInfoGo != null)
		{
			uiInfo = uiInfoGo.GetComponent<RocketUiInfo>();
			// Tells the UI whether ammo and nitro bars apply. If no mesh was built before Start,
			// both lists are null and both flags are false.
			uiInfo.Prepare(ammo != null && ammo.Count != 0, generator != null && generator.Count != 0);
		}
	}

	void Update()
	{
		shootDelay = Mathf.Max(0f, shootDelay - Time.deltaTime);
	}

	public float speedRatio()
	{
		return speed / GetMaxSpeed();
	}

	void OnCollisionEnter(Collision collision)
	{
		// Only the first contact is used, both for the collider to damage and for the explosion
		// position.
		ContactPoint contact = collision.contacts[0];

		if (health > 0f)
		{
			// The hit collider and its children receive "Damage" at 2.5 times the impact speed, so
			// a relative speed of 4 sends 10. The rocket then loses health equal to impact speed
			// times hull strength.
			contact.thisCollider.BroadcastMessage("Damage", collision.relativeVelocity.magnitude * 2.5f, SendMessageOptions.DontRequireReceiver);
			DecreaseHealth(collision.relativeVelocity.magnitude * GetHullStrength());
		}

		// Hitting "Ground001" costs 100 health, which from the starting 100 is enough to reach 0
		// and explode.
		if (collision.collider.name == "Ground001")
		{
			DecreaseHealth(100f);
		}
		else if (collision.collider.tag == "Missile")
		{
			// Missile hits take a pooled "Explosion" and unparent it so it stays at the contact
			// point.
			GameObject go = GameObject.FindGameObjectWithTag("Pool").GetComponent<Pool>().Fetch("Explosion");
			ParticleSystem particleSys = go.GetComponent<ParticleSystem>();
			go.transform.parent = null;
			go.transform.position = collision.contacts[0].point;
			particleSys.Play();
		}

		if (!isDead)
		{
			global.AudioMgr.PlaySound("Clang");
		}

		// Every collision keeps only 40% of the speed, so 20 becomes 8.
		speed *= 0.4f;
		// Adds the other body's share of the relative velocity, weighted by its mass over the
		// combined mass, so a heavier obstacle pushes the rocket harder. A collider without a
		// Rigidbody, such as the ground, doesn't move and gives no push.
		if (collision.rigidbody != null)
		{
			GetComponent<Rigidbody>().velocity += collision.rigidbody.mass * collision.relativeVelocity / (GetComponent<Rigidbody>().mass + collision.rigidbody.mass);
		}
	}

	public float GetHullHeight()
	{
		// Uses world-space renderer bounds, so the hull's scale and rotation change the height.
		return hull.GetComponent<Renderer>().bounds.size.y;
	}

	public float GetEngineHeight()
	{
		return engine[0].GetComponent<Renderer>().bounds.size.y;
	}

	/// <summary>
	/// Rebuilds the part meshes with only PartUpgrade attached and sets no gameplay values. Destroy
	/// takes effect at the end of the frame, so the old and new "Meshes" objects briefly exist
	/// together.
	/// </summary>
	public void RefreshMesh()
	{
		if (tMeshes != null)
		{
			Destroy(tMeshes);
		}

		tMeshes = new GameObject("Meshes");
		tMeshes.transform.position = this.transform.position;
		tMeshes.transform.rotation = this.transform.rotation;
		tMeshes.transform.parent = this.transform;

		//Parts
		hull = CreatePart("Hull", controller.upgradeHull, typeof(PartUpgrade))[0];
		window = CreatePart("Window", controller.upgradeWindow, typeof(PartUpgrade));
		wing = CreatePart("Wing", controller.upgradeWing, typeof(PartUpgrade));
		generator = CreatePart("Generator", controller.upgradeGenerator, typeof(PartUpgrade));
		fuelTank = CreatePart("FuelTank", controller.upgradeFuelTank, typeof(PartUpgrade));
		engine = CreatePart("Engine", controller.upgradeEngine, typeof(PartUpgrade));
		booster = CreatePart("Booster", controller.upgradeBooster, typeof(PartUpgrade));
		ammo = CreatePart("Ammo", controller.upgradeAmmo, typeof(PartUpgrade));
		gun = CreatePart("Gun", controller.upgradeGun, typeof(PartUpgrade));
		
		if (booster != null)
		{
			// Removes the first child object of every booster and gun copy.
			for (int i = 0; i < booster.Count; i++)
			{
				DestroyObject(booster[i].transform.GetChild(0).gameObject);
			}
		}
		
		if (gun != null)
		{
			for (int i = 0; i < gun.Count; i++)
			{
				DestroyObject(gun[i].transform.GetChild(0).gameObject);
			}
		}
	}

	/// <summary>
	/// Builds the flying rocket and its gameplay state. It does not destroy an existing tMeshes.
	/// Hull must be created before the other parts, because PropagatePart places group copies at
	/// the hull's pose.
	/// </summary>
	public void CreateMesh()
	{
		tMeshes = new GameObject("Meshes");
		tMeshes.transform.position = this.transform.position;
		tMeshes.transform.rotation = this.transform.rotation;
		tMeshes.transform.parent = this.transform;

		//Parts
		heat = CreatePart("Heat", controller.upgradeHull, typeof(RocketPartHeat))[0];
		hull = CreatePart("Hull", controller.upgradeHull)[0];
		// The window light needs Game, which only the flight has, to tell day from night.
		window = GameObject.Find("Game").GetComponent<Game>() != null ? CreatePart("Window", controller.upgradeWindow, typeof(RocketPartLight)) : CreatePart("Window", controller.upgradeWindow);
		wing = CreatePart("Wing", controller.upgradeWing, typeof(RocketPartBase));
		generator = CreatePart("Generator", controller.upgradeGenerator, typeof(RocketPartCanister));
		fuelTank = CreatePart("FuelTank", controller.upgradeFuelTank, typeof(RocketPartCanister));
		engine = CreatePart("Engine", controller.upgradeEngine, typeof(RocketPartEngine));
		booster = CreatePart("Booster", controller.upgradeBooster, typeof(RocketPartBooster));
		ammo = CreatePart("Ammo", controller.upgradeAmmo, typeof(RocketPartCanister));
		gun = CreatePart("Gun", controller.upgradeGun, typeof(RocketPartGun));

		// The item collider copies the hull's BoxCollider size, which InstantiatePart has already
		// shrunk to 80%.
		transform.FindChild("ItemCollider").GetComponent<BoxCollider>().size = hull.GetComponent<BoxCollider>().size;

		// Parent heat to hull.
		heat.transform.parent = hull.transform;

		// Move engine fumes to be at the bottom of the engines.
		engineParticles.position = engine[0].transform.position;
		// Moves the fumes down by half the engine mesh's height so they sit at its bottom, then
		// parents them to the first engine so they follow it.
		engineParticles.position += new Vector3(0, -engine[0].GetComponent<MeshFilter>().mesh.bounds.extents.y, 0);
		engineParticles.rotation = engine[0].transform.rotation;
		engineParticles.parent = engine[0].transform;

		//INIT Gameplay Values

		// Engine.
		for (int i = 0; i < engine.Count; i++)
		{
			RocketPartEngine rpe = engine[i].GetComponent<RocketPartEngine>();
			// Every engine gets the same burn value. For example, level 4 samples burnScope at
			// 0.5.
			rpe.Prepare(burnScope.GetValueAt(GetRescaledUpgradeFactor(controller.upgradeEngine)));
		}

		// Fuel Tank.
		for (int i = 0; i < fuelTank.Count; i++)
		{
			RocketPartCanister rpc = fuelTank[i].GetComponent<RocketPartCanister>();
			rpc.Reset(fuelTankScope.GetValueAt(GetRescaledUpgradeFactor(controller.upgradeFuelTank)));
		}

		// Generator.
		if (generator != null)
		{
			for (int i = 0; i < generator.Count; i++)
			{
				RocketPartCanister rpc = generator[i].GetComponent<RocketPartCanister>();
				rpc.Reset(generatorScope.GetValueAt(GetRescaledUpgradeFactor(controller.upgradeGenerator)));
			}
		}

		// Ammo.
		if (ammo != null)
		{
			for (int i = 0; i < ammo.Count; i++)
			{
				RocketPartCanister rpc = ammo[i].GetComponent<RocketPartCanister>();
				rpc.Reset(ammoAmountScope.GetValueAt(GetRescaledUpgradeFactor(controller.upgradeAmmo)));
			}
		}

		// Window.
		for (int i = 0; i < window.Count; i++)
		{
			RocketPartLight rpl = window[i].GetComponent<RocketPartLight>();
			if (rpl != null)
			{
				// Only windows that received RocketPartLight get an electricity burn value.
				rpl.Prepare(electricityBurnScope.GetValueAt(GetRescaledUpgradeFactor(controller.upgradeWindow)));
			}
		}

		// Wings.
		wingsCount.SetBoth(wing.Count);

		// Gun.
		if (gun != null)
		{
			// Sums the barrel spawn points, then adds their average to the gun light's position.
			// Spawn points at x = -1 and x = 1 add an x offset of 0.
			Vector3 p = Vector3.zero;
			for (int i = 0; i < gun.Count; i++)
			{
				Transform axis = gun[i].transform.FindChild("Barrel/SpawnPoint");
				p += axis.position;

				// Override blast mesh material only for gun blasts.
				gun[i].transform.FindChild("Barrel/Blast").GetComponent<Renderer>().material = Resources.Load<Material>("Materials/RocketGunBlast");
			}
			tGunLight.position += p / gun.Count;
		}

		// Booster.
		if (booster != null)
		{
			// The booster strength is computed once and given to each booster. GetMaxSpeed adds
			// each booster's strength while the boosters are enabled.
			float strength = boosterSpeedScope.GetValueAt(GetRescaledUpgradeFactor(controller.upgradeBooster));
			for (int i = 0; i < booster.Count; i++)
			{
				booster[i].GetComponent<RocketPartBooster>().Prepare(strength);
			}
		}
	}

	/// <summary>
	/// Looks under the level child, named as a three-digit level (level 3 gives "003"), for a
	/// descendant named name + "__" + level + "_", such as "Engine__3_". Returns null if there is
	/// none. If the template's parent name contains "Group", PropagatePart makes one copy per group
	/// slot. Otherwise a single copy is made, stripped of its children, placed at the rocket's pose
	/// under tMeshes and returned in a one-item list.
	/// </summary>
	List<GameObject> CreatePart(string name, int upgrade, params System.Type[] components)
	{
		Transform tRocket = Resources.Load<GameObject>("Models/Rocket").transform;
		Transform tUpgrade = tRocket.FindChild(string.Format("{0:000}", upgrade));
		Transform tPartTemplate = UnityHelper.FindTransform(tUpgrade, name + "__" + upgrade + "_");

		if (tPartTemplate == null)
		{
			return null;
		}

		if (tPartTemplate.parent.name.Contains("Group"))
		{
			return PropagatePart(tPartTemplate.parent.GetChild(0).gameObject, upgrade, components);
		}
		else
		{
			List<GameObject> l = new List<GameObject>();

			l.Add(InstantiatePart(tPartTemplate.gameObject, upgrade, components));

			for (int i = 0; i < l[0].transform.childCount; i++)
			{
				// Destroy is deferred, so childCount stays the same while this loop runs.
				Destroy(l[0].transform.GetChild(i).gameObject);
			}

			l[0].transform.position = this.transform.position;
			l[0].transform.rotation = this.transform.rotation;
			l[0].transform.parent = tMeshes.transform;
			l[0].layer = LayerMask.NameToLayer("Rocket");
			return l;
		}
	}

	/// <summary>
	/// Finds the group by the hull's level: the prefab name minus its last four characters, plus
	/// "_Group__" + hull level + "_". It makes one copy of the prefab per group child. Each child's
	/// world position and rotation become the copy's local pose under tMeshes.
	/// </summary>
	List<GameObject> PropagatePart(GameObject prefab, int upgrade, params System.Type[] components)
	{
		Transform tRocket = Resources.Load<GameObject>("Models/Rocket").transform;
		Transform tUpgrade = tRocket.FindChild(string.Format("{0:000}", controller.upgradeHull));
		string sPartName = prefab.name.Substring(0, prefab.name.Length - 4) + "_Group__" + controller.upgradeHull + "_";
		Transform tPartTemplate = UnityHelper.FindTransform(tUpgrade, sPartName);
		List<GameObject> l = new List<GameObject>();

		for (int i = 0; i < tPartTemplate.childCount; i++)
		{
			Transform tChild = tPartTemplate.GetChild(i);
			GameObject go = InstantiatePart(prefab, upgrade, components);
			go.layer = LayerMask.NameToLayer("Rocket");
			go.transform.position = hull.transform.position;
			go.transform.rotation = hull.transform.rotation;
			go.transform.parent = tMeshes.transform;
			go.transform.localPosition = tChild.position;
			go.transform.localRotation = tChild.rotation;
			l.Add(go);
		}

		return l;
	}

	/// <summary>
	/// Copies the template and cuts the name suffixes. It adds a BoxCollider, which Unity sizes to
	/// the mesh bounds, and shrinks it to 80%. Then it adds the requested components, sets
	/// durability, and gives every renderer one shared new material.
	/// </summary>
	GameObject InstantiatePart(GameObject part, int upgrade, params System.Type[] components)
	{
		GameObject go = Object.Instantiate(part) as GameObject;

		go.name = part.name;

		//Remove name endings.
		CutNamesEndings(go.transform);

		//Create colliders
		go.AddComponent<BoxCollider>().size *= 0.8f;

		//Add data
		for (int i = 0; i < components.Length; i++)
		{
			go.AddComponent(components[i]);
		}

		//Set durability
		RocketPartBase rp = go.GetComponent<RocketPartBase>();
		if ((go.name != "Heat") && (rp != null))
		{
			// Binding levels are keyed by the part name after the suffix cut, such as "Engine".
			float value = global.UserData.RocketUpgrade.BindingLevel[go.name];
			// Lerp clamps its factor, so durability runs from 0 to 0.99. Binding level 3 gives 3/7
			// × 0.99 ≈ 0.424, and level 7 or higher gives 0.99.
			float durability = Mathf.Lerp(0f, 0.99f, value / MaxLevel);
			rp.durability = durability;
		}

		Material mat = new Material(Shader.Find("Custom/Outlined Diffuse"));
		if (mat != null)
		{
			mat.name = string.Format("Rocket{0:000}{1}", upgrade, go.name);
			// The texture path combines the three-digit part level with the part name, so level 2
			// "Wing" loads "Textures/Rocket/Rocket002Wing".
			mat.mainTexture = Resources.Load<Texture>(string.Format("Textures/Rocket/Rocket{0:000}{1}", upgrade, go.name));
			mat.SetTexture("_Ramp", Resources.Load<Texture>("Textures/RampLo"));
			AssignMaterials(go.transform, mat);
		}

		return go;
	}

	/// <summary>
	/// Starts from a zero-size box at the world origin and encapsulates each renderer's world
	/// bounds recursively, so the result also contains the origin.
	/// </summary>
	public static Bounds BuildBoundingBox(Transform t)
	{
		Bounds b = new Bounds();
		if (t.GetComponent<Renderer>() != null)
		{
			b.Encapsulate(t.GetComponent<Renderer>().bounds);
		}
		for (int i = 0; i < t.childCount; i++)
		{
			b.Encapsulate(BuildBoundingBox(t.GetChild(i)));
		}
		return b;
	}

	void CutNamesEndings(Transform t)
	{
		//Remove name endings
		for (int i = 0; i < t.childCount; i++)
		{
			CutNamesEndings(t.GetChild(i));
		}

		// Children are handled first, and each name is cut at its first "__", so "Engine__3_"
		// becomes "Engine". A name without "__" makes IndexOf return -1, and Substring throws.
		t.name = t.name.Substring(0, t.name.IndexOf("__"));
	}

	void AssignMaterials(Transform t, Material m)
	{
		for (int i = 0; i < t.childCount; i++)
		{
			Transform child = t.GetChild(i);
			AssignMaterials(child, m);
		}

		if (t.GetComponent<Renderer>() != null)
		{
			// Renderer.materials returns a copy of the array, so the edited array must be assigned
			// back.
			Material[] mats = t.GetComponent<Renderer>().materials;
			for (int j = 0; j < mats.Length; j++)
			{
				mats[j] = m;
			}
			t.GetComponent<Renderer>().materials = mats;
		}
	}

	public float GetMaxSpeed()
	{
		// Engine-level speed plus each booster's strength while the boosters are on. For example,
		// 30 plus two boosters of 5 gives 40.
		float speedModifier = speedScope.GetValueAt(GetRescaledUpgradeFactor(controller.upgradeEngine));
		if (areBoostersEnabled())
		{
			for (int i = 0; i < booster.Count; i++)
			{
				speedModifier += booster[i].GetComponent<RocketPartBooster>().strength;
			}
		}
		return speedModifier;
	}

	public float GetSteer()
	{
		return (steerScope.GetValueAt(GetRescaledUpgradeFactor(controller.upgradeWing)) * (wingsCount.first / wingsCount.second));
	}

	void Explode()
	{
		// isDead is set first, so later collisions skip the "Clang" sound and PartDetached skips
		// its popups. Every part under tMeshes then takes a huge Damage value.
		isDead = true;
		transform.FindChild("Magnet").GetComponent<RocketPartMagnet>().Disable();
		transform.FindChild("ItemCollider").gameObject.SetActive(false);
		transform.Find("Explosion").GetComponent<ParticleSystem>().Play();
		global.AudioMgr.PlaySound("Explosion000");
		uiInfo.DisableBar = RocketUiInfo.Bar.Health;

		// GetComponentsInChildren also returns tMeshes' own Transform.
		Transform[] tPartsArray = tMeshes.GetComponentsInChildren<Transform>();
		for (int i = 0; i < tPartsArray.Length; i++)
		{
			RocketPartBase rp = tPartsArray[i].GetComponent<RocketPartBase>();
			if (rp != null)
			{
				rp.Damage(1e10f);
			}
		}

		GameObject.Find("Ui/Results").GetComponent<FlightResults>().GameOver();
		this.GetComponent<ObjectRotateUp>().enabled = false;
		// Freezing Z position and quartering the velocity leaves the wreck free to fall in the X-Y
		// plane.
		this.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionZ;
		this.GetComponent<Rigidbody>().velocity *= 0.25f;
		Camera.main.BroadcastMessage("RocketExploded");
	}

	public float GetHullStrength()
	{
		return hullStrengthScope.GetValueAt(GetRescaledUpgradeFactor(controller.upgradeHull));
	}

	public float GetMaxViewDistance()
	{
		return viewScope.GetValueAt(GetRescaledUpgradeFactor(controller.upgradeWindow));
	}

	/// <summary>
	/// Maps upgrade level 1..MaxLevel onto 0..1 for the curves, e.g. level 1 -&gt; 0, level 4
	/// -&gt; 3/6 = 0.5, level 7 -&gt; 1.
	/// </summary>
	float GetRescaledUpgradeFactor(float upgrade)
	{
		return (upgrade - 1f) / (MaxLevel - 1f);
	}

	string GetPartLostString(GameObject part)
	{
		// Fuel tank, ammo and generator get their own display text. Any other part shows its name
		// followed by "LOST!".
		if (part.name == "FuelTank") return "Fuel Tank\nLOST!";
		if (part.name == "Ammo") return "Ammo Clip\nLOST!";
		if (part.name == "Generator") return "Nitro Tank\nLOST!";
		return part.name + "\nLOST!";
	}

	/// <summary>
	/// Keeps the part lists, counters and UI bars consistent when a part leaves the rocket. The
	/// popup is shown only while the rocket is alive.
	/// </summary>
	public void PartDetached(GameObject part)
	{
		if (!isDead)
		{
			GameObject.Find("Ui/InfoPopUp").GetComponent<ComboHit>().QueuedPopUp(GetPartLostString(part));
		}

		if (part.name == "Wing")
		{
			// Wings stay in the wing list. Only the attached count drops, which lowers GetSteer.
			wingsCount.first--;
		}
		else if (part.name == "Engine")
		{
			engine.Remove(part);
			if (!IsFuelAvailable())
			{
				uiInfo.DisableBar = RocketUiInfo.Bar.Fuel;
			}
		}
		else if (part.name == "FuelTank")
		{
			fuelTank.Remove(part);

			if (!IsFuelAvailable())
			{
				// Turn off UI.
				uiInfo.DisableBar = RocketUiInfo.Bar.Fuel;

				// Stop all engines, since there's no tanks available.
				for (int i = 0; i < engine.Count; i++)
				{
					engine[i].GetComponent<RocketPartEngine>().Stop();
					engine[i].GetComponent<RocketPartEngine>().UpgradeUi();
				}
			}
		}
		else if (part.name == "Gun")
		{
			// With guns [A, B, C]: if B is current and A is lost, the index drops to 0 so B stays
			// next. If C is current and C is lost, the index wraps to 0.
			int currentGunIndex = gun.IndexOf(part);
			if (currentGunIndex < currentGunToShoot)
			{
				currentGunToShoot--;
			}
			else if ((currentGunIndex == currentGunToShoot) && (currentGunToShoot == gun.Count - 1))
			{
				currentGunToShoot = 0;
			}

			gun.Remove(part);
			if (!IsAmmoAvailable())
			{
				// Turn off UI.
				uiInfo.DisableBar = RocketUiInfo.Bar.Ammo;
			}
		}
		else if (part.name == "Ammo")
		{
			ammo.Remove(part);
			if (!IsAmmoAvailable())
			{
				// Turn off UI.
				uiInfo.DisableBar = RocketUiInfo.Bar.Ammo;
			}
		}
		else if (part.name == "Generator")
		{
			generator.Remove(part);
			if (!IsNitroAvailable())
			{
				// Turn off UI.
				uiInfo.DisableBar = RocketUiInfo.Bar.Nitro;
			}
		}
		else if (part.name == "Booster")
		{
			booster.Remove(part);
			if (!IsNitroAvailable())
			{
				// Turn off UI.
				uiInfo.DisableBar = RocketUiInfo.Bar.Nitro;
			}
		}
	}

	public bool Shoot()
	{
		// Firing requires a gun and a delay of exactly 0.
		if ((gun != null) && (gun.Count != 0) && (shootDelay == 0))
		{
			if (gun[currentGunToShoot].GetComponent<RocketPartGun>().Shoot())
			{
				// The index advances only when the gun actually fired, so with 3 guns index 2
				// wraps to 0.
				currentGunToShoot = ((currentGunToShoot + 1) == gun.Count) ? 0 : currentGunToShoot + 1;
				shootDelay = shootDelayScope.GetValueAt(GetRescaledUpgradeFactor(controller.upgradeGun));

				UpgradeAmmoUi();
				return true;
			}
		}

		return false;
	}

	public void UpgradeHealthUi()
	{
		if (uiInfo != null)
		{
			uiInfo.SetHealth(health);
		}
	}

	public void UpgradeAmmoUi()
	{
		if (uiInfo == null)
		{
			return;
		}

		// Pools all canisters before dividing. For example, 30/50 and 20/50 give 50/100, which is
		// 50%.
		float current = 0;
		float max = 0;

		for (int i = 0; i < ammo.Count; i++)
		{
			current += ammo[i].GetComponent<RocketPartCanister>().canister.first;
			max += ammo[i].GetComponent<RocketPartCanister>().canister.second;
		}

		uiInfo.SetAmmo((current / max) * 100f);
	}

	public void UpgradeNitroUi()
	{
		if (uiInfo == null)
		{
			return;
		}

		float current = 0;
		float max = 0;

		for (int i = 0; i < generator.Count; i++)
		{
			current += generator[i].GetComponent<RocketPartCanister>().canister.first;
			max += generator[i].GetComponent<RocketPartCanister>().canister.second;
		}

		uiInfo.SetNitro((current / max) * 100f);
	}

	public void UpgradeFuelUi()
	{
		if (uiInfo == null)
		{
			return;
		}

		float current = 0;
		float max = 0;

		for (int i = 0; i < fuelTank.Count; i++)
		{
			current += fuelTank[i].GetComponent<RocketPartCanister>().canister.first;
			max += fuelTank[i].GetComponent<RocketPartCanister>().canister.second;
		}

		uiInfo.SetFuel((current / max) * 100f);
	}

	public void AdjustThrottle(int t)
	{
		// Every engine gets the same throttle change. GetThrottle reads only the first engine and
		// relies on this keeping them equal.
		for (int i = 0; i < engine.Count; i++)
		{
			engine[i].GetComponent<RocketPartEngine>().AdjustThrottle(t);
		}
	}

	public int GetThrottle()
	{
		return engine[0].GetComponent<RocketPartEngine>().GetThrottle();
	}

	public bool isFullSpeed()
	{
		if (engine.Count == 0) return false;
		return GetThrottle() == 100;
	}

	public void turnBoostersOn()
	{
		// Whether boosters are on is read from the first booster only.
		if ((booster == null) || (areBoostersEnabled()))
		{
			return;
		}

		for (int i = 0; i < booster.Count; i++)
		{
			booster[i].GetComponent<RocketPartBooster>().Enable();
		}
	}

	public void turnBoostersOff()
	{
		if (!areBoostersEnabled())
		{
			return;
		}

		for (int i = 0; i < booster.Count; i++)
		{
			booster[i].GetComponent<RocketPartBooster>().Disable();
		}
	}

	public bool areBoostersEnabled()
	{
		return ((booster != null) && (booster.Count != 0) && (booster[0].GetComponent<RocketPartBooster>().isEnabled()));
	}

	public bool IsShooting()
	{
		if (gun == null)
		{
			return false;
		}

		for (int i = 0; i < gun.Count; i++)
		{
			RocketPartGun rpg = gun[i].GetComponent<RocketPartGun>();
			if (rpg.IsShooting())
			{
				return true;
			}
		}

		return false;
	}

	void DecreaseHealth(float v)
	{
		// Health is clamped at 0. isDead ensures Explode runs only once, while the health UI still
		// refreshes on every call.
		health = Mathf.Max(0, health - v);
		if ((health == 0) && (!isDead))
		{
			Explode();
		}

		UpgradeHealthUi();
	}

	public void Immobilize()
	{
		// Costs 10 health, and stops only the first engine and the boosters.
		immobilizeTime = 5;

		DecreaseHealth(10);

		if (engine.Count != 0)
		{
			engine[0].GetComponent<RocketPartEngine>().Stop();
			turnBoostersOff();
		}
	}

	public void ReIgnite()
	{
		if (engine.Count != 0)
		{
			engine[0].GetComponent<RocketPartEngine>().Resume();
		}
	}

	void LateUpdate()
	{
		GameObject goResults = GameObject.Find("Ui/Results");
		if (goResults)
		{
			// Height as a fraction of BuildScene.worldHeight, scaled by the constant and
			// truncated. At half the world height this gives 119427.
			int d = (int)((transform.position.y / BuildScene.worldHeight) * 238855f);
			goResults.GetComponent<FlightResults>().SetDistance(d);
		}
	}

	/// <summary>
	/// FixedUpdateRef does nothing until this sets liftOff. Gravity and upright rotation also start
	/// here.
	/// </summary>
	public void LiftOff()
	{
		liftOff = true;
		this.GetComponent<ObjectRotateUp>().enabled = true;
		this.GetComponent<Rigidbody>().useGravity = true;
	}

	// Do not use Unity's FixedUpdate function, because we do not want to run fixed updates if this object is disabled.
	public void FixedUpdateRef()
	{
		if (liftOff)
		{
			// Thrust needs no immobilization, a direct child of tMeshes named "Engine", and that
			// engine's Burn returning true for this step.
			if ((immobilizeTime == 0) && (tMeshes.transform.FindChild("Engine") != null) &&
				(tMeshes.transform.FindChild("Engine").GetComponent<RocketPartEngine>().Burn(Time.fixedDeltaTime)))
			{
				float goalSpeed = GetMaxSpeed() * (engine[0].GetComponent<RocketPartEngine>().GetThrottle() / 100f);
				// Speed steps 0.5 per fixed update toward the goal, so it swings by 0.5 around the
				// goal once reached. For example, a max of 40 at throttle 50 gives a goal of 20.
				speed += (speed < goalSpeed) ? 0.5f : -0.5f;
				// Subtracting Physics.gravity offsets the gravity that LiftOff enabled. The
				// velocity moves 2% of the way to the target each step.
				this.GetComponent<Rigidbody>().velocity = Vector3.Lerp(this.GetComponent<Rigidbody>().velocity, transform.up * speed - Physics.gravity, 0.02f);
			}

			// Both are cleared every step after lift-off, so they stay on only if set again after
			// this runs.
			targetAimed = false;
			transform.Find("AimCross").gameObject.SetActive(false);
		}
	}

	public bool IsFuelAvailable()
	{
		// Fuel counts as available only while at least one tank and one engine remain.
		return (fuelTank != null && fuelTank.Count != 0 && engine != null && engine.Count != 0);
	}

	public bool IsNitroAvailable()
	{
		return (generator != null && generator.Count != 0 && booster != null && booster.Count != 0);
	}

	public bool IsAmmoAvailable()
	{
		return (ammo != null && ammo.Count != 0 && gun != null && gun.Count != 0);
	}

	public GameObject gHull { get { return hull; } }
	public List<GameObject> gWindow { get { return window; } }
	public List<GameObject> gEngine { get { return engine; } }
	public List<GameObject> gGun { get { return gun; } }
	public List<GameObject> gAmmo { get { return ammo; } }
	public List<GameObject> gWing { get { return wing; } }
	public List<GameObject> gGenerator { get { return generator; } }
	public List<GameObject> gFuelTank { get { return fuelTank; } }
	public List<GameObject> gBooster { get { return booster; } }
}
