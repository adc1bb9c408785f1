/*
 * Exercises the flight scene through three helpers: Pad launches and lifts the rocket, Placed
 * climbs until the scene puts a named object at the root, and Roots lists active root objects by
 * name. The tests then drive physics by hand through Host.Hit and SendMessage and advance frames
 * or seconds. They check placement bands, combat, shields, missiles, pooling, effects and shared
 * render textures.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldTests : Fresh
{
	// The flight with the rocket still on its pad, lifted to the given height.
	static Rocket Pad(int hull, float height)
	{
		// Two frames run after the lift, so callers get the scene as it stands at that height.
		Rocket rocket = Launch(2, hull);
		rocket.transform.position = new Vector3(0, height, 0);
		EngineHost.Frames(2);
		return rocket;
	}

	// The first one the scene placed, raising the rocket until there is one.
	static GameObject Placed(string name)
	{
		Rocket rocket = Host.Rocket;
		// Each round raises the rocket 300 units and runs two frames. The loop ends only when a
		// root-level object of that name exists, and one more frame runs before it is looked up
		// again.
		while (Host.Find("/" + name) == null)
		{
			rocket.transform.position += Vector3.up * 300;
			EngineHost.Frames(2);
		}
		EngineHost.Frame();
		return Host.Find("/" + name);
	}

	static IEnumerable<Transform> Roots(string name)
	{
		// FindObjectsOfType returns only active objects, so deactivated ones drop out of the
		// result.
		return Object.FindObjectsOfType<Transform>().Where(t => t.parent == null && t.name == name);
	}

	[Fact]
	public void TheScenePlacesEntriesInTheirBandsAndTakesOutWhatFallsBelow()
	{
		Rocket rocket = Pad(1, 0);
		BuildScene scene = Host.Find<BuildScene>("Game");
		// These are gathered at height 0, before the climb, so the final check can see what became
		// of the first placements.
		List<Transform> early = scene.entries.SelectMany(e => Roots(e.prefab.name)).ToList();
		Assert.Contains(early, t => t.name == "Radar001" && t.position.z == scene.depthDistance);
		// The loop takes nine steps, with y running from 300 to 2700.
		for (float y = 300; y < 3000; y += 300)
		{
			rocket.transform.position = new Vector3(0, y, 0);
			EngineHost.Frames(2);
			foreach (EntityEntry entry in scene.entries.Where(e => e.prefab.GetComponent<EntityController>() == null))
			{
				foreach (Transform placed in Roots(entry.prefab.name))
				{
					// Height is taken as a percent of worldHeight. For example, y = 1500 in a
					// world height of 6000 gives 25, which must lie between the entry's begin and
					// end.
					Assert.InRange(placed.position.y / BuildScene.worldHeight * 100, entry.begin, entry.end);
					Assert.Equal(entry.depth ? scene.depthDistance : 0, placed.position.z);
				}
			}
		}
		// Taken out, or placed again above.
		float bottom = Host.Find("CameraMain").transform.position.y - scene.removeBelow;
		Assert.All(early, t => Assert.True(!t.gameObject.activeSelf || t.position.y > bottom));
		// A craft with a shield starts with it up.
		Assert.True(Placed("Ufo001").transform.Find("Shield").gameObject.activeSelf);
	}

	[Fact]
	public void ACraftKilledByTheRocketBurstsPaysCoinsRaisesTheComboAndIsReassembled()
	{
		// The level-4 hull is used because this test shoots from Rocket/Meshes/Gun.
		Rocket rocket = Pad(4, 600);
		GameObject plane = Placed("Plane001");
		Assert.NotNull(plane.transform.Find("HealthBar(Clone)"));
		Assert.Equal(20, plane.GetComponent<Rigidbody>().velocity.magnitude, 0);
		plane.transform.position = rocket.transform.position + new Vector3(10, 20, 0);
		Host.Play(1, "Ui/InfoPopUp");

		Host.Find<RocketPartGun>("Rocket/Meshes/Gun").Shoot();
		EngineHost.Frame();
		Collider bullet = Host.Find<Collider>("/Bullet");
		Collider body = plane.GetComponent<Collider>();
		// An impact at relative velocity 50 leaves the bar at 75, and the next impact at 200 kills
		// the plane.
		Host.Hit(body, bullet, new Vector3(0, 50, 0));
		Assert.Equal(75, plane.transform.Find("HealthBar(Clone)").GetComponent<HealthBarController>().health, 3);
		Host.Hit(body, bullet, new Vector3(0, 200, 0));

		Assert.False(plane.activeSelf);
		Assert.False(plane.transform.Find("Smoke").GetComponent<ParticleSystem>().isPlaying);
		Transform chunk = Roots("Body").Single();
		Assert.True(chunk.gameObject.activeInHierarchy);
		Assert.True(Host.Find("Pool").GetComponentsInChildren<CoinFlickering>().Length >= 5);
		Assert.NotNull(Host.Find("/Explosion"));
		Assert.Equal(1, Host.Find<FlightResults>("Ui/Results").GetComboHit());
		Assert.Equal("Combo Hit\nx 1", Host.Text("Ui/ComboHit"));

		// After 5.5 seconds the chunk is back under the plane's MeshChunks, that group is hidden,
		// and the plane reports itself ready for reuse.
		EngineHost.Seconds(5.5f);
		Assert.Same(plane.transform.Find("MeshChunks"), chunk.parent);
		Assert.False(plane.transform.Find("MeshChunks").gameObject.activeSelf);
		Assert.True(plane.GetComponent<EntityController>().IsPrefabReady());
	}

	[Fact]
	public void ACraftPlacedAgainStartsAtFullSpeed()
	{
		Pad(1, 600);
		GameObject plane = Placed("Plane001");
		// Dropping the plane to y = -1000 puts it below the removal line, so one frame deactivates
		// it. Placed then returns the same object, and its speed must be 20 again.
		plane.transform.position = Vector3.up * -1000;
		EngineHost.Frame();
		Assert.False(plane.activeSelf);
		Assert.Same(plane, Placed("Plane001"));
		Assert.Equal(20, plane.GetComponent<Rigidbody>().velocity.magnitude, 0);
	}

	[Fact]
	public void ShieldsTakeHitsFirstAndCraftKeepChangingTheirTarget()
	{
		Pad(1, 2000);
		GameObject ufo = Placed("Ufo001");
		Transform shield = ufo.transform.Find("Shield");
		Collider rock = new GameObject("Rock").AddComponent<SphereCollider>();
		// The first impact at speed 100 only makes the shield swell, and the bar stays at 100.
		Host.Hit(ufo.GetComponent<Collider>(), rock, new Vector3(0, 100, 0));
		EngineHost.Frame();
		Assert.True(shield.localScale.x > 1);
		HealthBarController bar = ufo.transform.Find("HealthBar(Clone)").GetComponent<HealthBarController>();
		Assert.Equal(100, bar.health);
		Host.Hit(ufo.GetComponent<Collider>(), rock, new Vector3(0, 100, 0));
		Host.Hit(ufo.GetComponent<Collider>(), rock, new Vector3(0, 30, 0));
		// After the third impact, at speed 30, the shield is gone and the bar reads 70.
		Assert.False(shield.gameObject.activeSelf);
		Assert.Equal(70, bar.health, 3);

		GameObject plane = Placed("Plane002");
		Assert.True(plane.GetComponent<Rigidbody>().angularVelocity.magnitude > 0);
		// aiPointIdx is private, so it is read by reflection on each of 1800 frames. More than one
		// distinct value means the plane switched target points at least once.
		System.Reflection.FieldInfo index = typeof(EntityFollowAiTarget).GetField("aiPointIdx", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
		HashSet<int> chosen = new HashSet<int>();
		for (int i = 0; i < 30 * 60; i++)
		{
			EngineHost.Frame();
			chosen.Add((int)index.GetValue(plane.GetComponent<EntityFollowAiTarget>()));
		}
		Assert.True(chosen.Count > 1);
	}

	[Fact]
	public void GunnedCraftShootBulletsAndHomingMissiles()
	{
		Rocket rocket = Pad(1, 2000);
		GameObject ufo = Placed("Ufo001");
		// Coming down with its first barrel in the rocket's line.
		ufo.transform.position = rocket.transform.position + new Vector3(2, 30, 0);
		EngineHost.Frame();
		GameObject bullet = Host.Find("/EnemyBullet");
		Assert.NotNull(bullet);
		// The enemy bullet ignores collisions with the craft that fired it and moves downward, and
		// a shell casing is spawned as well.
		Assert.True(Physics.GetIgnoreCollision(bullet.GetComponent<Collider>(), ufo.GetComponent<Collider>()));
		Assert.True(bullet.GetComponent<Rigidbody>().velocity.y < 0);
		Assert.NotNull(Host.Find("/GunShell"));

		GameObject launcher = Placed("Ufo002");
		launcher.transform.position = rocket.transform.position + new Vector3(10, 40, 0);
		Collider target = Host.Find<Collider>("Rocket/ItemCollider");
		// The launcher gets an enter from ItemCollider and an exit from the hull, and it must
		// still have fired a missile by the next frame.
		launcher.SendMessage("OnTriggerEnter", target);
		launcher.SendMessage("OnTriggerExit", Host.Find<Collider>("Rocket/Meshes/Hull"));
		EngineHost.Frame();
		GameObject missile = Host.Find("/Missile");
		Vector3 toRocket = rocket.transform.position - missile.transform.position;
		// Homing is measured as the angle between the missile's forward and the line to the
		// rocket, which must shrink over two seconds.
		float before = Vector3.Angle(missile.transform.forward, toRocket);
		EngineHost.Seconds(2);
		Assert.True(Vector3.Angle(missile.transform.forward, rocket.transform.position - missile.transform.position) < before);
		Assert.True(missile.transform.Find("Trail").GetComponent<ParticleSystem>().time > 1);

		Collider hull = Host.Find<Collider>("Rocket/Meshes/Hull");
		// The hit is delivered from both sides. The hull's report makes the explosion, and the
		// missile's own report deactivates it and leaves at least four Smoke0 rigidbodies in the
		// pool.
		Host.Hit(hull, missile.GetComponent<Collider>(), new Vector3(0, 0, -10));
		Assert.NotNull(Host.Find("/Explosion"));
		Host.Hit(missile.GetComponent<Collider>(), hull, new Vector3(0, 0, 10));
		Assert.False(missile.activeSelf);
		Assert.True(Host.Find("Pool").GetComponentsInChildren<Rigidbody>().Count(r => r.name.StartsWith("Smoke0")) >= 4);
	}

	[Fact]
	public void ThunderCloudsImmobilizeTheRocketForFiveSeconds()
	{
		Rocket rocket = Launch(2, 1);
		Host.Play(60, "Ui/InfoPopUp", () => rocket.liftOff);
		Host.Play(2, "Ui/InfoPopUp");
		GameObject cloud = Placed("Cloud001");
		Light sun = Host.Find<Light>("Directional Light");
		float intensity = sun.intensity;
		Collider hull = Host.Find<Collider>("Rocket/Meshes/Hull");
		Light engine = Host.Find("Rocket/Meshes/Engine").GetComponentInChildren<Light>();
		rocket.AdjustThrottle(-50);
		// The strike costs 10 health and switches off the engine light. A second touch while the
		// rocket is immobilized costs nothing.
		cloud.SendMessage("OnTriggerEnter", hull);
		EngineHost.Frame();
		Assert.Equal(90, rocket.health);
		Assert.False(engine.enabled);
		Assert.True(cloud.transform.Find("Thunder").gameObject.activeSelf);
		Assert.True(sun.intensity > intensity);
		EngineHost.Seconds(0.5f);
		Assert.False(cloud.transform.Find("Thunder").gameObject.activeSelf);
		cloud.SendMessage("OnTriggerEnter", hull);
		Assert.Equal(90, rocket.health);
		// 0.5 + 4.6 = 5.1 seconds is past the five-second hold. Then immobilizeTime is 0, the
		// engine light is back, and the throttle still reads 50 after the earlier -50.
		EngineHost.Seconds(4.6f);
		Assert.Equal(0, rocket.immobilizeTime);
		Assert.True(engine.enabled);
		Assert.Equal(50, rocket.GetThrottle());
	}

	[Fact]
	public void ItemsSpinAndPoolsHandOutLastInFirstOut()
	{
		Pad(1, 300);
		// The helper's scale is changed before the fuel is placed. One frame later the item has
		// that scale and has turned about y.
		Host.Find<ItemHelper>("Game/ItemHelper").itemScale = new Vector3(2, 2, 2);
		GameObject item = Placed("Fuel");
		Quaternion turned = item.transform.rotation;
		EngineHost.Frame();
		Assert.Equal(new Vector3(2, 2, 2), item.transform.localScale);
		Assert.NotEqual(turned.eulerAngles.y, item.transform.rotation.eulerAngles.y);

		Pool pool = Host.Find<Pool>("Pool");
		Transform pooled = pool.transform;
		// Fetch hands out the last Coin child in the pool's hierarchy first, which is the
		// last-in-first-out order.
		GameObject last = Enumerable.Range(0, pooled.childCount).Select(i => pooled.GetChild(i).gameObject).Last(g => g.name == "Coin");
		GameObject coin = pool.Fetch("Coin", 3);
		Assert.Same(last, coin);
		Transform mesh = coin.transform.Find("Mesh");
		// After 1.5 seconds the coin's mesh blinks, so 30 frames see it both shown and hidden.
		// After 1.5 seconds more the coin is inactive and available in the pool again.
		EngineHost.Seconds(1.5f);
		HashSet<bool> shown = new HashSet<bool>();
		for (int i = 0; i < 30; i++)
		{
			EngineHost.Frame();
			shown.Add(mesh.gameObject.activeSelf);
		}
		Assert.Equal(2, shown.Count);
		EngineHost.Seconds(1.5f);
		Assert.False(coin.activeSelf);
		Assert.True(pool.IsItemAvailable("Coin"));

		GameObject shards = pool.Fetch("ShardsBurst");
		GameObject held = pool.Fetch("Coin");
		// Recollect takes back a coin that is still held out, and two fetches in a row then return
		// two different objects.
		pool.Recollect();
		Assert.False(held.activeSelf);
		Assert.NotSame(pool.Fetch("Coin"), pool.Fetch("Coin"));
		shards = pool.Fetch("ShardsBurst");
		EngineHost.Seconds(2.2f);
		// A freshly fetched ShardsBurst is inactive again after 2.2 seconds.
		Assert.False(shards.activeSelf);
	}

	[Fact]
	public void EffectsAnimateAndTheRenderTexturesAreShared()
	{
		Pad(1, 0);
		GameObject radar = Roots("Radar001").First().gameObject;
		Transform dish = radar.transform.Find("Mesh/Dish");
		Quaternion start = dish.rotation;
		Renderer wave = dish.Find("Wave").GetComponent<Renderer>();
		HashSet<bool> blinks = new HashSet<bool>();
		// Over 300 frames the radar wave is seen both on and off.
		for (int i = 0; i < 300; i++)
		{
			EngineHost.Frame();
			blinks.Add(wave.enabled);
		}
		Assert.Equal(2, blinks.Count);
		Assert.NotEqual(start.eulerAngles, dish.rotation.eulerAngles);

		GameObject cloud = Placed("Cloud001");
		cloud.transform.Find("Thunder").gameObject.SetActive(true);
		EngineHost.Frames(2);
		Material bolt = cloud.transform.Find("Thunder").GetComponent<Renderer>().material;
		Vector2 offset = bolt.GetTextureOffset("_MainTex");
		EngineHost.Seconds(0.15f);
		Assert.NotEqual(offset, bolt.GetTextureOffset("_MainTex"));

		Camera world = Host.Find<Camera>("CameraMain/CameraWorld");
		Assert.NotNull(world.targetTexture);
		Assert.Same(world.targetTexture, Host.Find<Camera>("CameraBackground").targetTexture);
		Assert.Same(world.targetTexture, Host.Find<Renderer>("CameraMain/Screen").material.GetTexture("_MainTex"));
		// This is integer division, so a screen width of 1281 gives 640.
		Assert.Equal(Screen.width / 2, ((RenderTexture)Host.Find<Camera>("CameraMain/CameraLight").targetTexture).width);
		// A new flight gets back the texture the last one let go.
		Host.Load("Loading");
		Assert.Same(world.targetTexture, Host.Find<Camera>("CameraMain/CameraWorld").targetTexture);
		RenderSettings.fog = true;
		GameObject lightCamera = Host.Find("CameraMain/CameraLight");
		// The render callbacks are sent by hand to show that the light camera turns fog off for
		// its own render and restores it afterwards.
		lightCamera.SendMessage("OnPreRender");
		Assert.False(RenderSettings.fog);
		lightCamera.SendMessage("OnPostRender");
		Assert.True(RenderSettings.fog);

		HealthBarController bar = Host.Find<HealthBarController>("Ui/Info/Health/Bar");
		bar.SetHealth(25);
		// The NaN is ignored, so the bar keeps 25 percent: scale 0.25 and the gradient's color at
		// 0.25.
		bar.SetHealth(float.NaN);
		EngineHost.Frame();
		Assert.Equal(0.25f, bar.transform.Find("Mesh/Adjuster").localScale.x);
		Assert.Equal(bar.colors.Evaluate(0.25f), bar.transform.Find("Mesh/Adjuster/Bar").GetComponent<Renderer>().material.color);
	}
}
