/*
 * Runs each mission script in a hand-built scene: Intrusion, DogFights, Motherland, Blimps,
 * BaseDefense and Unmanned. Each test resets, builds the mission HUD and player, adds the named
 * objects the mission looks up, and attaches the mission component last. It then advances time
 * through the mission's phases, checking the reward, music, radio lines, spawners, checkpoints and
 * the success panel. Path builds Waypoint101 routes with high smoothing so followers stay close to
 * the points. Msgs reads the HUD's private message queue by reflection.
 */
using System.Collections.Generic;
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MissionTests
{
	static Vector3 V(float x, float y, float z) => new Vector3(x, y, z);

	// A path through named points; every point but "P" carries a Waypoint101Node. Tracks its target exactly, ends on time.
	static Waypoint101 Path(string name, float duration, GameObject parent, params (string n, Vector3 p)[] pts)
	{
		var go = Lay.Go(name, parent);
		foreach (var (n, p) in pts) { var c = Lay.Go(n, go); c.transform.position = p; if (n != "P") c.AddComponent<Waypoint101Node>(); }
		var w = go.AddComponent<Waypoint101>();
		// Smoothing 60 makes followers track almost exactly; reachEnd is false.
		w.duration = duration; w.reachEnd = false; w.positionSmoothFactor = w.rotationSmoothFactor = 60;
		return w;
	}

	// The shown subtitle, then the queued ones.
	static List<string> Msgs(UiController ui) => ((IEnumerable<UiController.messageBundle>)Lay.Field(ui, "messagesQueue"))
		.Select(b => b.subtitle).Prepend(Sub(ui).text).ToList();
	static Text Sub(UiController ui) => ui.transform.Find("Subtitle").GetComponent<Text>();
	static int Reward => Object.FindObjectOfType<GameManager>().Reward;
	/// <summary>
	/// Accepts a GameObject or a component. The 1e9 damage is more than any HP set in these tests.
	/// </summary>
	static void Kill(Object o) => ((o as GameObject) ?? ((Component)o).gameObject).GetComponent<DamageManager>().ApplyDamage(1e9f, null);

	[Fact]
	public void IntrusionTutorialRunsItsLessons()
	{
		Lay.Fresh("Intrusion");
		var ui = Lay.Mission();
		var player = Object.FindObjectOfType<PlayerController>();
		var container = Lay.Go("PlayerContainer");
		// The player path covers 1000 units in 100 s, 10 units/s, so after 0.9 s the player is
		// near z 9, inside the 5 to 12 checked below.
		Path("PlayerPath", 100, null, ("Start", V(0, 500, 0)), ("P", V(0, 500, 1000)));
		var first = Lay.Enemy(V(0, 500, 1200), "FirstFighter");
		Path("FirstEnemyPath", 100, null, ("Start", V(0, 500, 1200)), ("P", V(0, 500, 2200)));
		var second = Lay.Enemy(V(300, 500, 600), "SecondFighter");
		var spawner = Lay.Go("SpawnerEnemy"); var friends = Lay.Go("SpawnerFriend");
		// A disabled NpcSpawner named SpawnerEnemy2.
		Lay.Go("SpawnerEnemy2", null, typeof(NpcSpawner)).GetComponent<NpcSpawner>().enabled = false;
		var rain = Lay.Go("MicroRain"); Lay.Go("InnerEnvironment", rain, typeof(ParticleSystem)); rain.AddComponent<FollowingEnvironment>();
		Lay.Go("CenterOfBattle");
		var zoom = Lay.Go("ZoomCamera", null, typeof(Camera), typeof(AudioListener));
		// The zoom camera is tagged MainCamera and starts disabled. The zoom path leads on to the
		// fly-away path, 1 s each.
		zoom.tag = "MainCamera"; zoom.GetComponent<Camera>().enabled = false;
		var away = Path("ZoomCameraPathAway", 1, null, ("ZoomOutFOV", V(0, 600, -100)), ("P", V(0, 700, -200)));
		var zoomIn = Path("ZoomCameraPathZoom", 1, null, ("ZoomFOV", V(0, 600, 0)), ("P", V(0, 600, -100)));
		zoomIn.nextWaypoints = away.gameObject;
		zoom.AddComponent<Waypoint101Follower>().waypoints = zoomIn;
		Lay.Go("Mission", null, typeof(Intrusion));
		var mainCam = player.View.GetComponent<Camera>();
		// During the intro the HUD, main camera, spawners and rain are hidden, and only the zoom
		// camera renders, narrowed below 40°.
		Host.Run(0.9f);
		Assert.Equal(1000, Reward);
		Assert.False(ui.gameObject.activeSelf || mainCam.enabled || spawner.activeSelf || friends.activeSelf || rain.activeSelf);
		Assert.True(zoom.GetComponent<Camera>().enabled);
		Assert.True(zoom.GetComponent<Camera>().fieldOfView < 40);
		Assert.Same(container.transform, player.transform.parent);
		Assert.InRange(player.transform.position.z, 5, 12);
		Assert.InRange(first.transform.position.z, 1205, 1212);

		// At about 2.1 s both camera paths are done: the HUD returns and time pauses on the fire
		// lesson.
		Host.Run(1.2f); // the fly-away path ends: the fire lesson
		Assert.True(ui.gameObject.activeSelf && mainCam.enabled && !zoom.GetComponent<Camera>().enabled);
		Assert.Equal(0, Time.timeScale);
		Assert.Equal("Hit the missile trigger icon on the bottom right", Sub(ui).text);
		Input.PressButton("MissileFire"); Host.Step(1);
		Assert.Equal(1, Time.timeScale);
		Assert.Same(first, Object.FindObjectOfType<MoverMissile>().Target);

		// A hit from the second fighter pauses time on the counter lesson.
		player.GetComponent<DamageManager>().ApplyDamage(1, second); // a hit: the counter lesson
		Assert.Equal(0, Time.timeScale);
		Assert.Equal("Engage countermaneuvers by clicking on this COUNTER button", Sub(ui).text);
		Host.Step(1);
		Lay.Call(ui, "OnCounterClick");
		// The counter move leaves the second fighter with the same rotation as the player.
		Assert.Equal(player.transform.rotation, second.transform.rotation);
		// After the 3 s maneuver, time pauses again for the second fire lesson.
		Host.Run(3.1f);
		Assert.Equal(0, Time.timeScale);
		Assert.Equal("Fire away the missile!", Sub(ui).text);
		Input.PressButton("MissileFire"); Host.Step(1); // the second fire lesson
		var at = second.transform.position; Host.Step(2);
		Assert.NotEqual(at, second.transform.position);

		// Up to 600 frames, stopping once the first fighter is destroyed.
		for (int i = 0; i < 600 && first; i++) Host.Step(1);
		Assert.False(first);
		Assert.Contains("Awesome!", Msgs(ui));
		Host.Run(1.1f);
		Assert.True(Lay.Active("LeftThumb"));
		Assert.Equal("X", Lay.Field(ui, "leftThumbAxis"));
		// The horizontal thumb lesson lasts about 6 s: still X at 5.7 s, Y by 6.2 s.
		Input.SetAxis("Horizontal", 1); Host.Run(5.7f);
		Assert.Equal("X", Lay.Field(ui, "leftThumbAxis"));
		Host.Run(0.5f);
		Assert.Equal("Y", Lay.Field(ui, "leftThumbAxis"));
		Assert.Contains("Now move it vertically", Msgs(ui));
		// About 6 s of vertical input ends the thumb lessons. The invert-Y panel opens, the
		// spawners start, meteor is selected, and SpawnerEnemy is placed 2000 to 3002 from the
		// player.
		Input.SetAxis("Horizontal", 0); Input.SetAxis("Vertical", 1); Host.Run(5.7f);
		Assert.False(Lay.Active("InvertYAxisPanel") || spawner.activeSelf);
		Host.Run(0.5f);
		Input.SetAxis("Vertical", 0);
		Assert.True(Lay.Active("InvertYAxisPanel") && spawner.activeSelf && friends.activeSelf && !Lay.Active("LeftThumb"));
		Assert.Equal("weapon_meteor", player.GetComponent<WeaponController>().GetCurrentWeapon().name);
		Assert.InRange(Vector3.Distance(spawner.transform.position, player.transform.position), 2000, 3002);
		Assert.Equal("Everything seems normal. Go frag some bandits!", Sub(ui).text);
		Host.Step(2);
		Assert.Equal(0, Time.timeScale);
		Lay.Call(ui, "OnInvertYAxisYes");
		Assert.True(player.invertY && Time.timeScale == 1 && EncryptedPrefs.GetInt("invertY", 0) == 1);
		// 12.2 s after the Yes, the shown line and the queued line are the support messages.
		Host.Run(12.2f);
		Assert.Equal(new[] { "I'll be your support for this mission.", "Keep an eye on the radar and chase 'em down." }, Msgs(ui));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void DogFightsAndMotherlandSetRewardMusicAndRadio()
	{
		Lay.Fresh("DogFights");
		var ui = Lay.Mission();
		Lay.Go("Mission", null, typeof(DogFights));
		// The first frame sets a 1500 reward and the music, with no radio line yet.
		Host.Step(1);
		Assert.Equal(1500, Reward);
		Assert.Equal("DogFights", Lay.Music());
		Assert.Equal("", Sub(ui).text);
		// Radio lines follow at about 2.2 s, 8.7 s (from CARL1) and 12.7 s.
		Host.Run(2.2f);
		Assert.Equal("Bandits at 12 o clock.", Sub(ui).text);
		Host.Run(6.5f);
		Assert.Equal("Watch your back, and smoke em.", Sub(ui).text);
		Assert.Equal("<<CARL1>>", ui.transform.Find("Title").GetComponent<Text>().text);
		Host.Run(4);
		Assert.Equal("After you, cap'n.", Sub(ui).text);
		Assert.Empty(Host.Errors);

		Lay.Fresh("Motherland");
		Lay.Mission();
		Lay.Go("Mission", null, typeof(Motherland));
		Host.Step(1);
		Assert.Equal(5000, Reward);
		Assert.Equal("Motherland", Lay.Music());
		Assert.Empty(Host.Errors);
	}

	/// <summary>
	/// A boss-tagged airship at height 1000 with two damageable engines at local x 40 and -40. The
	/// Airship component is added after the engines exist.
	/// </summary>
	static GameObject Airship(float x)
	{
		var a = Lay.Go("Airship", null, typeof(DamageManager));
		a.tag = "Boss";
		a.transform.position = V(x, 1000, 0);
		foreach (var ex in new[] { 40f, -40f }) Lay.Go("Engine", a, typeof(DamageManager)).transform.localPosition = V(ex, 0, 0);
		a.AddComponent<global::Airship>();
		return a;
	}

	[Fact]
	public void BlimpsSinkAndEndWhenEveryBossIsDown()
	{
		Lay.Fresh("Blimps");
		var ui = Lay.Mission();
		var ships = new[] { Airship(-500), Airship(500) };
		var reinforcements = Lay.Go("EnemyReinforcements", null, typeof(NpcSpawner)).GetComponent<NpcSpawner>();
		reinforcements.enabled = false;
		Lay.Go("Mission", null, typeof(Blimps));
		Host.Step(2);
		Assert.Equal("Blimps", Lay.Music());
		// Transform.Find returns the first child named Engine, the one at x 40.
		Kill(ships[0].transform.Find("Engine")); // the engine at x 40
		// After 5 s a one-engine ship sinks to 800 to 950 and tilts into 350° to 359° pitch and
		// roll. The other ship stays at 1000.
		Host.Run(5);
		var e = ships[0].transform.eulerAngles;
		Assert.InRange(ships[0].transform.position.y, 800, 950);
		Assert.InRange(e.x, 350, 359.5f); Assert.InRange(e.z, 350, 359);
		Assert.Equal(1000, ships[1].transform.position.y, 3);
		Assert.DoesNotContain("Just one more left.", Msgs(ui));

		// Killing the same ship twice counts it once: the "one more" line plays, reinforcements
		// start, and there is no success until the second ship falls.
		Kill(ships[0]); Kill(ships[0]); // shot twice: counted once
		Host.Step(1);
		Assert.Contains("Alright! That's how it's done.", Msgs(ui));
		Assert.Contains("Just one more left.", Msgs(ui));
		Assert.True(reinforcements.enabled);
		Assert.False(Lay.Active("SuccessPanel"));
		Kill(ships[1]);
		Host.Step(1);
		Assert.True(Lay.Active("SuccessPanel"));
		Assert.Empty(Host.Errors);
	}

	/// <summary>
	/// The blast effect has a Light, so the test counts explosions with
	/// FindObjectsOfType&lt;Light&gt;. Radius 300 spreads the damage.
	/// </summary>
	internal static GameObject Bomb(float amount, GameObject blast)
	{
		var b = Host.Prefab("Bomb", typeof(Rigidbody), typeof(MoverBomb), typeof(Damage));
		b.GetComponent<MoverBomb>().Lifetime = 10;
		var d = b.GetComponent<Damage>(); d.Amount = amount; d.Radius = 300; d.Effect = blast;
		return b;
	}

	static GameObject Bomber(string name, GameObject mk82, GameObject moab)
	{
		var b = Host.Prefab(name, typeof(FlightSystem), typeof(AIController), typeof(DamageManager), typeof(WeaponController));
		// mk82 drops every 0.1 s; the moab launcher keeps its default reload.
		var l = Lay.Go("weapon_mk82", b, typeof(WeaponLauncher)).GetComponent<WeaponLauncher>(); l.Missile = mk82; l.ReloadTime = 0.1f;
		Lay.Go("weapon_moab", b, typeof(WeaponLauncher)).GetComponent<WeaponLauncher>().Missile = moab;
		return b;
	}

	[Fact]
	public void BaseDefenseRunsFiveBomberWaves()
	{
		Lay.Fresh("BaseDefense");
		var ui = Lay.Mission();
		var ground = Lay.Go("Ground", null, typeof(BoxCollider)).GetComponent<BoxCollider>();
		// A box with center -1 and height 2, so its top surface is at y 0.
		ground.size = V(1e5f, 2, 1e5f); ground.center = V(0, -1, 0);
		var city = Lay.Go("City", null, typeof(DamageManager)).GetComponent<DamageManager>();
		city.tag = "Friend"; city.HP = 1e5f; city.transform.position = V(5000, 0, 5100);
		for (int i = 1; i <= 6; i++)
			Path("WP" + i, 4, null, ("P", V(4000, 200, 5000 + i)), ("CarpetStart", V(4900, 200, 5000 + i)), ("GuidedPoint", V(5000, 200, 5000 + i)), ("P", V(6000, 200, 5000 + i)));
		var spawners = new[] { "EnemySpawnerLakeside", "EnemySpawnerDeepLakeside", "EnemySpawnerWest", "EnemySpawnerSouthLake" }
			.Select(n => Lay.Go(n, null, typeof(NpcSpawner)).GetComponent<NpcSpawner>()).ToArray();
		foreach (var s in spawners) s.enabled = false;
		var blast = Host.Prefab("Blast", typeof(Light));
		var mk82 = Bomb(1, blast); var moab = Bomb(1000, blast);
		var bd = Lay.Go("Mission").AddComponent<BaseDefense>();
		bd.B1Prefab = Bomber("B1", mk82, moab); bd.B2Prefab = Bomber("B2", mk82, moab);
		// The first wave flies WP1 and WP2, and only the first spawner is enabled.
		Host.Step(1);
		Assert.Equal(1500, Reward);
		var bombers = Object.FindObjectsOfType<Waypoint101Follower>();
		Assert.Equal(new[] { 5001f, 5002f }, bombers.Select(b => b.transform.position.z).OrderBy(z => z));
		Assert.True(spawners[0].enabled && !spawners[1].enabled);
		Host.Run(3.9f);
		Assert.Equal(2, Object.FindObjectsOfType<Waypoint101Follower>().Length);
		// At 5.1 s every blast lies on the ground between the carpet start and the path end.
		// Exactly one lands beyond z 5101.5, at x 5000 to 5050. The city loses 1001 to 1999: the
		// 1000 moab plus at least one 1-point bomb.
		Host.Run(1.2f); // both at their path's end: wave 2, the bombs down
		var blasts = Object.FindObjectsOfType<Light>();
		Assert.True(blasts.Length > 3);
		Assert.All(blasts, b => { Assert.InRange(b.transform.position.y, -3, 0); Assert.InRange(b.transform.position.x, 4899, 6001); });
		Assert.InRange(Assert.Single(blasts, b => b.transform.position.z > 5101.5f).transform.position.x, 5000, 5050);
		Assert.Contains(blasts, b => b.transform.position.x > 5200);
		Assert.InRange(1e5f - city.HP, 1001, 1999);
		Assert.Equal(1, PlayerPrefs.GetInt("checkpoint:BaseDefense"));
		// Wave 2 stores checkpoint 1, shows one interstitial, enables the second spawner, and puts
		// bombers on WP3 and WP5.
		Assert.Equal(1, AdStandIn.interstitialsShown);
		Assert.True(spawners[1].enabled);
		bombers = Object.FindObjectsOfType<Waypoint101Follower>();
		Assert.Equal(new[] { 5003f, 5005f }, bombers.Select(b => Mathf.Round(b.transform.position.z)).OrderBy(z => z));
		// A bomber shot down does not advance the checkpoint; only the other one reaching its end
		// does.
		Kill(bombers[0]); Host.Run(2);
		Assert.Equal(1, PlayerPrefs.GetInt("checkpoint:BaseDefense"));
		Host.Run(2.2f); // the other one at its path's end
		Assert.Equal(2, PlayerPrefs.GetInt("checkpoint:BaseDefense"));
		// Each pair is the bomber count and the sum of their rounded z. Killing the whole wave
		// moves on, and after the last wave checkpoint 4 is stored and the success panel shows.
		foreach (var (n, z) in new[] { (1, 5004f), (2, 10011f), (1, 5005f) })
		{
			bombers = Object.FindObjectsOfType<Waypoint101Follower>();
			Assert.Equal(n, bombers.Length);
			Assert.Equal(z, bombers.Sum(b => Mathf.Round(b.transform.position.z)));
			foreach (var b in bombers) Kill(b);
			Host.Step(1);
		}
		Assert.Equal(4, PlayerPrefs.GetInt("checkpoint:BaseDefense"));
		Assert.True(Lay.Active("SuccessPanel"));

		var warnings = new[] { "We are taking heavy fire.", "We are half way dead. Requesting immediate air support.", "The city is collapsing." };
		foreach (var (f, i) in new[] { (0.8f, 0), (0.7f, 1), (0.45f, 2), (0.15f, 3) })
		{
			// Damage of HP minus f × HPmax brings HP to exactly f × HPmax. At 80% no warning has
			// played, then one each at 70%, 45% and 15%.
			city.ApplyDamage(city.HP - f * city.HPmax, null);
			Assert.Equal(i, warnings.Count(w => Msgs(ui).Contains(w)));
		}
		// A further hit does not repeat the first warning.
		city.ApplyDamage(1, null);
		Assert.Single(Msgs(ui), "We are taking heavy fire.");
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void UnmannedCarrierLaunchesThenRaftaarIsFlownUp()
	{
		Lay.Fresh("Unmanned");
		var ui = Lay.Mission();
		var player = Object.FindObjectOfType<PlayerController>().gameObject;
		var carrier = Lay.Go("Carrier", null, typeof(DamageManager));
		carrier.transform.position = V(0, 0, 3000);
		Path("LaunchPath", 1, carrier, ("P", V(0, 10, 3000)), ("P", V(0, 50, 3500)));
		var ac = carrier.AddComponent<AircraftCarrier>();
		ac.Objectman = new[] { Host.Prefab("Fighter", typeof(FlightSystem), typeof(AIController)) };
		// The carrier launches a fighter every 1 s up to 2 in total, each along the 1 s launch
		// path.
		ac.timeSpawn = 1; ac.totalSpawns = 2;
		var spawners = Lay.Go("EnemySpawners"); Lay.Go("EnemySpawner", spawners, typeof(NpcSpawner));
		var raftaar = Host.Prefab("Raftaar", typeof(BoxCollider), typeof(FlightSystem), typeof(DamageManager));
		var flown = Lay.Aircraft("raftaar", speed: 5000); flown.tag = "Player";
		var u = Lay.Go("Mission").AddComponent<Unmanned>(); u.RaftaarEnemy = raftaar; u.RaftaarPlayer = flown;
		Host.Run(4.2f);
		var fighters = GameObject.FindGameObjectsWithTag("Enemy");
		// By 4.2 s both fighters exist. The newer one is still on the launch path with its AI and
		// flight off, 100 to 150 behind the other.
		Assert.Equal(2, fighters.Length); // the cap
		var f = fighters.OrderBy(g => g.transform.position.z).Last();
		Assert.InRange(f.transform.position.z, 3350, 3450);
		Assert.InRange(f.transform.position.z - fighters.Min(g => g.transform.position.z), 100, 150);
		Assert.False(f.GetComponent<AIController>().enabled || f.GetComponent<FlightSystem>().enabled);
		Host.Run(1.2f);
		// When the path ends, its AI and flight turn on and its follower turns off. The cap keeps
		// the count at 2.
		Assert.True(f.GetComponent<AIController>().enabled && f.GetComponent<FlightSystem>().enabled && !f.GetComponent<Waypoint101Follower>().enabled);
		Assert.Equal(2, GameObject.FindGameObjectsWithTag("Enemy").Length);

		// Destroying the carrier stops the enemy spawners and brings out the Raftaar, which climbs
		// to about 100 within 1 s.
		Kill(carrier);
		Host.Step(1);
		Assert.False(spawners.activeSelf);
		var missile = GameObject.Find("Raftaar(Clone)");
		Host.Run(1);
		Assert.InRange(missile.transform.position.y, 80, 120);
		// Downing the Raftaar hides the player and makes the HUD's Player the spawned Raftaar
		// aircraft.
		Kill(missile);
		Host.Step(1);
		Assert.False(player.activeSelf);
		var mine = Object.FindObjectOfType<PlayerController>();
		Assert.Same(mine, Lay.Field(ui, "Player"));
		var light = RenderSettings.ambientIntensity;
		for (int i = 0; i < 600 && !player.activeSelf; i++) Host.Step(1);
		// When the original aircraft returns, the flown one is hidden above 25000 and the HUD's
		// Player points back to the original.
		Assert.True(player.activeSelf && !mine.gameObject.activeSelf && mine.transform.position.y >= 25000);
		Assert.Same(player.GetComponent<PlayerController>(), Lay.Field(ui, "Player"));
		// The ambient light rises by more than 10 within 3.8 s, and success follows between 3.8 s
		// and 4.1 s.
		Host.Run(3.8f);
		Assert.True(RenderSettings.ambientIntensity > light + 10);
		Assert.False(Lay.Active("SuccessPanel"));
		Host.Run(0.3f);
		Assert.True(Lay.Active("SuccessPanel"));
		Assert.Empty(Host.Errors);
	}
}
