/*
 * Exercises gameplay scenes built entirely in code: spawn groups that wake one after another,
 * waypoint followers that cross and chain paths, an environment dome that tracks the camera and
 * snows by altitude, lightning with flashes and thunder, and weapon pylons that deploy on an
 * aircraft. Each test starts from Lay.Fresh with a scene name, builds its objects with the small
 * helpers below, then drives time by calling Host.Step in loops while it asserts state in between.
 * Every test ends by requiring Host.Errors to be empty, so any error raised during the steps fails
 * it.
 */
using System;
using System.Collections.Generic;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WorldTests
{
	/// <summary>
	/// Creates the object through Lay.Go with the given components, then sets its world position,
	/// so callers can place children and scene objects in one call.
	/// </summary>
	static GameObject At(string name, GameObject parent, Vector3 pos, params Type[] c)
	{
		var g = Lay.Go(name, parent, c);
		g.transform.position = pos;
		return g;
	}

	/// <summary>
	/// Builds a group whose children are enemies named name plus index, 100 units apart along x at
	/// z 500, so "A" with 2 enemies yields "A0" at x 0 and "A1" at x 100; Kill and Lay.Active later
	/// look them up by these names.
	/// </summary>
	static GroupSpawner Group(string name, string title, int enemies, params GroupSpawner[] deps)
	{
		var g = Lay.Go(name);
		for (int i = 0; i < enemies; i++) Lay.Enemy(new Vector3(i * 100, 0, 500), name + i).transform.SetParent(g.transform);
		var s = g.AddComponent<GroupSpawner>();
		s.dependenies = deps; s.messageTeam = "enemy"; s.messageTitle = title;
		return s;
	}

	/// <summary>
	/// GameObject.Find returns only active objects, so the named enemy must already be awake; the
	/// damage of 1000 is attributed to the Player-tagged object.
	/// </summary>
	static void Kill(string name) => GameObject.Find(name).GetComponent<DamageManager>().ApplyDamage(1000, GameObject.FindGameObjectWithTag("Player"));

	// The second arena group waits for the first, then wakes with message, checkpoint and ad; its end is success.
	[Fact]
	public void KillboxGroupsWakeInTurn()
	{
		Lay.Fresh("Arena1");
		EncryptedPrefs.SetBool("dogfight-helped", true);
		var ui = Lay.Mission();
		var title = ui.transform.Find("Title").GetComponent<Text>();
		var a = Group("A", "Alpha", 2);
		var b = Group("B", "Bravo", 1, a);
		// Only B carries the checkpoint, ad and winning-streak flags, so the checkpoint, the
		// interstitial and the success panel asserted later all come from B waking or finishing.
		b.addCheckpoint = b.showAd = b.winningStreak = true;
		var titles = new List<string>();
		// Steps for s seconds of frame time and records each distinct title shown while the title
		// object is active, in order of first appearance; a title that stays up for many frames is
		// counted once.
		void Watch(float s) { for (float t = 0; t < s; t += Host.FrameTime) { Host.Step(); if (title.gameObject.activeSelf && !titles.Contains(title.text)) titles.Add(title.text); } }
		Watch(4);
		Assert.True(Lay.Active("A0") && Lay.Active("A1"));
		Assert.False(Lay.Active("B0"));
		// A has no dependencies and wakes at once, while B waits on A, so only Alpha has been
		// shown after four seconds.
		Assert.Equal(new[] { "<<ALPHA>>" }, titles);
		Assert.Equal(5000, GameObject.Find("GameManager").GetComponent<GameManager>().Reward);
		Kill("A0");
		Watch(3);
		// One of A's two enemies is still alive, so A is not finished and B stays asleep.
		Assert.False(a.finished);
		Assert.False(Lay.Active("B0"));
		Kill("A1");
		Watch(4);
		Assert.True(a.finished);
		Assert.False(a.gameObject.activeSelf);
		Assert.True(Lay.Active("B0"));
		Assert.Equal(new[] { "<<ALPHA>>", "<<BRAVO>>" }, titles);
		// The checkpoint is stored under "checkpoint:" followed by the scene name, with the value
		// 1.
		Assert.Equal(1, PlayerPrefs.GetInt("checkpoint:Arena1", 0));
		Assert.Equal(1, AdStandIn.interstitialsShown);
		Assert.False(Lay.Active("SuccessPanel"));
		Kill("B0");
		Watch(3);
		Assert.True(b.finished);
		Assert.True(Lay.Active("SuccessPanel"));
		// Both of A's kills and B's single kill are counted, giving 3.
		Assert.Equal("3", GameObject.Find("KillsText").GetComponent<Text>().text);
		Assert.Empty(Host.Errors);
	}

	/// <summary>
	/// Creates one plain child per point, named name plus index, before adding Waypoint101, so the
	/// path's points already exist when the component is attached.
	/// </summary>
	static Waypoint101 Path(string name, params Vector3[] points)
	{
		var p = Lay.Go(name);
		for (int i = 0; i < points.Length; i++) At(name + i, p, points[i]);
		return p.AddComponent<Waypoint101>();
	}

	// A follower crosses a weighted, shaken path, chains to a smoothed path with a look target; nodes switch cameras and start a follower.
	[Fact]
	public void FollowerCrossesAndChainsPaths()
	{
		Lay.Fresh("Paths");
		var cam1 = Lay.Go("Cam1", null, typeof(Camera)).GetComponent<Camera>();
		var cam2 = Lay.Go("Cam2", null, typeof(Camera)).GetComponent<Camera>();
		cam1.tag = cam2.tag = "MainCamera";
		cam2.enabled = false;
		// This second follower is disabled below; it is expected to be enabled when the rider
		// reaches node B, whose followerTrigger points at it, and it then follows P2.
		var other = At("Other", null, new Vector3(0, 0, -50), typeof(Waypoint101Follower)).GetComponent<Waypoint101Follower>();
		var p1 = Lay.Go("P1");
		var n0 = At("A", p1, Vector3.zero, typeof(Waypoint101Node)).GetComponent<Waypoint101Node>();
		n0.useVelocity = true; n0.Velocity = 3; n0.camera = cam2.gameObject;
		At("B", p1, new Vector3(30, 0, 0), typeof(Waypoint101Node)).GetComponent<Waypoint101Node>().followerTrigger = other.gameObject;
		At("C", p1, new Vector3(60, 0, 0));
		var w1 = p1.AddComponent<Waypoint101>();
		var w2 = Path("P2", new Vector3(100, 0, 0), new Vector3(100, 0, 100));
		// The chained assignment sets 60 on every listed field; shake and its frequency are set
		// only on P1.
		w1.duration = 2; w1.positionSmoothFactor = w1.rotationSmoothFactor = w2.rotationSmoothFactor = w1.shakeRoughness = 60;
		w1.shakeFrequency = 0.1f; w1.shake = new Vector3(0, 0, 20); w1.nextWaypoints = w2.gameObject;
		// The look target is far out along +x, so the rider faces almost exactly +x while on P2.
		w2.duration = 1; w2.positionSmoothFactor = 2; w2.rotationTarget = At("Look", null, new Vector3(5000, 0, 50));
		other.waypoints = w2; other.enabled = false;
		var f = At("Rider", null, new Vector3(9, 9, 9), typeof(Waypoint101Follower)).GetComponent<Waypoint101Follower>();
		f.waypoints = w1;
		var points = new List<int>(); int moves = 0, completes = 0; float lastTime = 0, maxRoll = 0;
		f.OnPoint = (_, i, n) => points.Add(i);
		f.OnMove = (_, i, n) => moves++;
		f.OnTime = (_, t, n) => lastTime = t;
		f.OnComplete = _ => completes++;
		// Steps the scene and, only while the rider is still on P1, records the largest roll,
		// taken as the z angle's distance from 0 through DeltaAngle.
		void Run(float s) { for (float t = 0; t < s; t += Host.FrameTime) { Host.Step(); if (f.waypoints == w1) maxRoll = Mathf.Max(maxRoll, Mathf.Abs(Mathf.DeltaAngle(f.transform.eulerAngles.z, 0))); } }
		// One step is enough for node A to switch from Cam1 to Cam2, while Other stays disabled.
		Host.Step();
		Assert.False(cam1.enabled);
		Assert.True(cam2.enabled);
		Assert.False(other.enabled);
		// After just under a second the rider is near x 40, past node B at x 30, so points 0 and 1
		// have fired and B's trigger has enabled Other.
		Run(59 / 60f);
		Assert.Equal(40, f.transform.position.x, 0);
		Assert.Equal(new[] { 0, 1 }, points);
		Assert.True(other.enabled);
		// The roll must be nonzero yet no larger than the shake's z amplitude of 20, plus a small
		// tolerance.
		Assert.True(maxRoll > 0.01f && maxRoll <= 20.01f);
		Run(1.1f);
		Assert.Equal(1, completes);
		Assert.Same(w2, f.waypoints);
		// After one second on P2, whose duration is 1, OnTime reports 1, yet the assertion allows
		// z only between 1 and 90, so the rider is expected to lag behind P2's end at z 100.
		Run(1);
		Assert.Equal(1, lastTime);
		Assert.InRange(f.transform.position.z, 1, 90);
		Assert.True(f.transform.forward.x > 0.99f);
		Run(4);
		Assert.Equal(2, completes);
		Assert.Equal(new Vector3(100, 0, 100), f.transform.position);
		Assert.Equal(0, points[^1]);
		// OnMove fires on many frames over the whole run, and Other, following P2 as well, ends at
		// the same end point.
		Assert.True(moves > 200);
		Assert.Equal(new Vector3(100, 0, 100), other.transform.position);
		var w4 = Path("P4", new Vector3(0, 50, 0), new Vector3(0, 90, 0));
		w4.transform.GetChild(0).gameObject.AddComponent<Waypoint101Node>().camera = cam1.gameObject;
		var w3 = Path("P3", Vector3.zero, new Vector3(0, 10, 0));
		// P3 has reachEnd false and chains to P4, whose first point carries a node that switches
		// back to Cam1.
		w3.duration = 0.5f; w3.reachEnd = false; w3.nextWaypoints = w4.gameObject;
		f.switchWaypoints(w3);
		points.Clear();
		while (f.waypoints != w4) Host.Step();
		// When the switch to P4 happens, the rider is at P4's first point (0, 50, 0), not at P3's
		// end (0, 10, 0).
		Assert.Equal(new Vector3(0, 50, 0), f.transform.position);
		Run(1);
		// Point 0 fires once for P3 and once for P4.
		Assert.Equal(new[] { 0, 0 }, points);
		Assert.True(cam1.enabled && !cam2.enabled);
		Assert.Empty(Host.Errors);
	}

	// The dome stays ahead of the main camera, tilts with its pitch whatever its heading, and snows only between the altitudes.
	[Fact]
	public void EnvironmentFollowsCameraAndSnows()
	{
		Lay.Fresh("Sky");
		// The camera keeps its default rotation and so looks along +z.
		var cam = At("MainCamera", null, new Vector3(0, 1000, 0), typeof(Camera));
		cam.tag = "MainCamera";
		var env = Lay.Go("Environment");
		Lay.Go("InnerEnvironment", env);
		var snow = new[] { Lay.Go("Snow1", env, typeof(ParticleSystem)), Lay.Go("Snow2", env, typeof(ParticleSystem)) };
		env.AddComponent<FollowingEnvironment>();
		bool Snowing() => Array.TrueForAll(snow, s => s.GetComponent<ParticleSystem>().isPlaying);
		bool Still() => Array.TrueForAll(snow, s => s.GetComponent<ParticleSystem>().isStopped);
		Host.Step();
		// The dome sits 10 units ahead of the camera along its forward direction; at altitude 1000
		// the snow stays stopped.
		Assert.Equal(new Vector3(0, 1000, 10), env.transform.position);
		Assert.True(Still());
		cam.transform.position = new Vector3(500, 1400, 0);
		cam.transform.rotation = Quaternion.Euler(0, 90, 0);
		Host.Step();
		// With heading 90 the forward direction is +x, so the dome moves to x 510; at altitude
		// 1400 both snow systems play, while 5001 below stops them again.
		Assert.True((env.transform.position - new Vector3(510, 1400, 0)).magnitude < 0.01f);
		Assert.True(Snowing());
		var inner = env.transform.Find("InnerEnvironment");
		foreach (var yaw in new[] { 0, 90 })
		{
			cam.transform.rotation = Quaternion.Euler(20, yaw, 0);
			Host.Step(); Host.Step();
			// (0.5 - sin 10°) * 2 * 60 once the dome's parent has caught up.
			Assert.Equal(39.17f, inner.eulerAngles.x, 0.1f);
		}
		cam.transform.position = new Vector3(0, 5001, 0);
		Host.Step();
		Assert.True(Still());
		Assert.Empty(Host.Errors);
	}

	// A storm seen from a camera at the given point; a fresh scene reseeds Random, so the bolts repeat.
	static Lightning Storm(Vector3 camera)
	{
		Lay.Fresh("Storm");
		At("MainCamera", null, camera, typeof(Camera)).tag = "MainCamera";
		var storm = Lay.Go("Storm");
		var canvas = Lay.Go("LightningCanvas", storm, typeof(RectTransform), typeof(Canvas));
		Lay.Ui("Overlay", canvas, typeof(Image), typeof(BlendModes.BlendModeEffect));
		// The bolt light starts at intensity 2; the test expects that value at each flash and the
		// fading intensity to follow it.
		At("Bolt", storm, new Vector3(0, 500, 0), typeof(Light)).GetComponent<Light>().intensity = 2;
		var l = storm.AddComponent<Lightning>();
		// Bolts come every 1 to 2 seconds and last 0.5 to 1 second.
		l.minWait = 1; l.maxWait = 2; l.minDuration = 0.5f; l.maxDuration = 1;
		l.thunder = new AudioClip { name = "thunder", length = 5 }; l.thunderSource = Lay.Go("Thunder", storm, typeof(AudioSource)).GetComponent<AudioSource>();
		l.grudge = new AudioClip { name = "grudge", length = 0.5f }; l.grudgeSource = Lay.Go("Grudge", storm, typeof(AudioSource)).GetComponent<AudioSource>();
		// With immediateGrudge set, the grudge clip is already playing after the first step.
		l.immediateGrudge = true; l.minGrudgeWait = 1; l.maxGrudgeWait = 1.5f;
		return l;
	}

	// Lightning flashes overlay and light at random times, its thunder louder when near; grudge sounds.
	[Fact]
	public void LightningFlashesAndThunders()
	{
		var l = Storm(Vector3.zero);
		var canvas = l.transform.Find("LightningCanvas").gameObject;
		var overlay = canvas.GetComponentInChildren<Image>();
		var light = l.GetComponentInChildren<Light>();
		var (thunder, grudge) = (l.thunderSource, l.grudgeSource);
		var grudgeVolumes = new HashSet<float>();
		// Records every grudge volume seen, so the later check can tell that the volume varied.
		void Step() { Host.Step(); grudgeVolumes.Add(grudge.volume); }
		Step();
		Assert.False(canvas.activeSelf || light.gameObject.activeSelf);
		Assert.Same(l.grudge, grudge.clip);
		Assert.True(grudge.isPlaying && grudge.volume > 0 && grudge.volume <= 1);
		float last = 0, farVolume = 0;
		Vector3 first = default;
		for (int bolt = 0; bolt < 6; bolt++)
		{
			while (!canvas.activeSelf) Step();
			float at = Time.time;
			// The gap between bolt starts must lie within the 1 to 2 second wait, plus 2/60 of
			// slack; for the first bolt, last is 0, so the gap is measured from the start.
			Assert.InRange(at - last, 1, 2 + 2 / 60f);
			Assert.True(light.gameObject.activeSelf);
			Assert.Equal(1, overlay.color.a, 3);
			Assert.Equal(2, light.intensity, 3);
			Assert.Same(l.thunder, thunder.clip);
			// The first bolt's position and thunder volume are kept for the near-storm comparison
			// below.
			if (bolt == 0) (first, farVolume) = (light.transform.position, thunder.volume);
			for (int i = 0; i < 15; i++) Step();
			Assert.True(overlay.color.a < 0.9f && overlay.color.a > 0);
			// Fifteen steps into the flash, the overlay has faded below 0.9 and the light
			// intensity tracks the overlay alpha times 2.
			Assert.Equal(overlay.color.a * 2, light.intensity, 0.001);
			while (canvas.activeSelf) Step();
			Assert.False(light.gameObject.activeSelf);
			last = at;
		}
		// At least two distinct grudge volumes must have appeared.
		Assert.True(grudgeVolumes.Count >= 2);
		Assert.Empty(Host.Errors);
		// The same first bolt seen from close by sounds louder.
		var near = Storm(first + new Vector3(0, 0, 100));
		var nearCanvas = near.transform.Find("LightningCanvas").gameObject;
		Host.Step();
		while (!nearCanvas.activeSelf) Host.Step();
		// The near storm's first bolt lands where the far one did, so the louder thunder can come
		// only from the camera being 100 units from it.
		Assert.Equal(first, near.GetComponentInChildren<Light>().transform.position);
		Assert.True(near.thunderSource.volume > farVolume);
		Assert.Empty(Host.Errors);
	}

	// An aircraft's WeaponController deploys each placeholder's weapon at its origin and fires it; one without a weapon is skipped.
	[Fact]
	public void PlaceholdersDeployWeapons()
	{
		Lay.Fresh("Hangar");
		var jet = Host.Prefab("Jet", typeof(WeaponController));
		jet.GetComponent<WeaponController>().TargetTag = new[] { "Enemy" };
		var holders = new List<WeaponPlaceholder>();
		foreach (var w in new[] { "weapon_mk82", "weapon_moab", null })
		{
			// Pylons sit at x -5, 0 and 5; the third gets no weapon and must be skipped.
			var h = At("Pylon" + holders.Count, jet, new Vector3(holders.Count * 5 - 5, -2, 1), typeof(WeaponPlaceholder)).GetComponent<WeaponPlaceholder>();
			// Each weapon is an inactive prefab with a missile assigned, and it is only shown once
			// deployed.
			if (w != null) { h.Weapon = Host.Prefab(w, typeof(WeaponLauncher)); h.Weapon.GetComponent<WeaponLauncher>().Missile = Lay.Missile(); h.Weapon.SetActive(false); }
			holders.Add(h);
		}
		var copy = UnityEngine.Object.Instantiate(jet, new Vector3(0, 100, 0), Quaternion.identity);
		Host.Step();
		var wc = copy.GetComponent<WeaponController>();
		var launchers = copy.GetComponentsInChildren<WeaponLauncher>();
		Assert.Equal(2, launchers.Length);
		// Deployment happens on the instantiated copy only: the source jet has no launchers, not
		// even inactive ones.
		Assert.Empty(jet.GetComponentsInChildren<WeaponLauncher>(true));
		for (int i = 0; i < 2; i++)
		{
			var l = launchers[i];
			Assert.Equal(i == 0 ? "weapon_mk82" : "weapon_moab", l.name);
			Assert.True(l.gameObject.activeInHierarchy);
			Assert.Equal("Pylon" + i, l.transform.parent.name);
			// The copy stands 100 units higher, so a pylon at y -2 yields launchers at y 98.
			Assert.Equal(new Vector3(i * 5 - 5, 98, 1), l.transform.position);
		}
		// The moab sits on Pylon1 at (0, 98, 1); the shot starts at that position and is owned by
		// the copy, not by the prefab.
		var shot = wc.LaunchByName("weapon_moab");
		Assert.Equal(new Vector3(0, 98, 1), shot.transform.position);
		Assert.Same(copy, shot.GetComponent<MoverMissile>().Owner);
		Assert.Empty(Host.Errors);
	}
}
