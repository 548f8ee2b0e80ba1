/*
 * Builds test scenes by hand under the object names that the game scripts and the tests look up.
 * Fresh resets the host, and the builders make prefabs (Missile, Aircraft) and scene objects
 * (Enemy, Hud). Mission ties them together: managers, cameras and the HUD are created first, the
 * PlayerSpawner last, then two frames run so the Start methods and the first spawn happen before
 * the test continues. Call and Field use reflection to reach members the tests cannot call
 * directly.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lays out the objects a scene would hold, under the names the scripts look up.
/// </summary>
static class Lay
{
	/// <summary>
	/// Resets before setting the scene name, so the name applies to the new empty state.
	/// </summary>
	public static void Fresh(string scene)
	{
		Host.Reset();
		Host.SetActiveScene(scene);
	}

	/// <summary>The one-shot sounds asked of SfxManager, in order.</summary>
	public static List<string> Sounds() =>
		GameObject.Find("SfxManager")?.GetComponent<AudioSource>().shots.ConvertAll(c => c.name) ?? new List<string>();

	/// <summary>The track on BgmManager's source.</summary>
	public static string Music() => GameObject.Find("BgmManager").GetComponent<AudioSource>().clip.name;

	/// <summary>
	/// SetParent with worldPositionStays false keeps the new object at its parent's origin.
	/// </summary>
	public static GameObject Go(string name, GameObject parent = null, params Type[] components)
	{
		var go = new GameObject(name, components);
		if (parent != null) go.transform.SetParent(parent.transform, false);
		return go;
	}

	/// <summary>
	/// The RectTransform is given at creation, so it replaces the plain Transform before any UI
	/// component is added.
	/// </summary>
	public static GameObject Ui(string name, GameObject parent, params Type[] components)
	{
		var go = Go(name, parent, typeof(RectTransform));
		foreach (var t in components) go.AddComponent(t);
		return go;
	}

	public static Text Text(string name, GameObject parent) => Ui(name, parent, typeof(Text)).GetComponent<Text>();

	/// <summary>Calls a script's own method (public or not) as a scene's button wiring would.</summary>
	public static object Call(object target, string method, params object[] args) =>
		target.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static)
			.Invoke(target, args);

	/// <summary>
	/// Reads instance fields only. If the name is not found, GetField returns null and GetValue
	/// throws.
	/// </summary>
	public static object Field(object target, string field) =>
		target.GetType().GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);

	/// <summary>
	/// Relies on GameObject.Find returning only active objects.
	/// </summary>
	public static bool Active(string name) => GameObject.Find(name) != null;

	/// <summary>A projectile prefab: a homing missile with its blast.</summary>
	public static GameObject Missile(float speed = 300)
	{
		var m = Host.Prefab("Missile", typeof(Rigidbody), typeof(MoverMissile), typeof(Damage));
		var mover = m.GetComponent<MoverMissile>();
		// Speed and SpeedMax are both set to the given speed. Each hit does 100 damage.
		mover.Speed = mover.SpeedMax = speed;
		mover.Damping = 10;
		m.GetComponent<Damage>().Amount = 100;
		return m;
	}

	/// <summary>An aircraft prefab with its model and launchers, as in PlayerSpawner.AircraftPrefabs.</summary>
	public static GameObject Aircraft(string id, string aircraftClass = "fighter", int order = 0, int credits = 0, float speed = 100, float hp = 100)
	{
		// Builds an aircraft prefab carrying every component a player aircraft uses in these
		// scenes.
		var a = Host.Prefab(id, typeof(BoxCollider), typeof(FlightSystem), typeof(DamageManager), typeof(WeaponController), typeof(PlayerController),
			typeof(Indicator), typeof(RadarSystem), typeof(PlayerManager), typeof(ModernIndicator), typeof(PlayerDead), typeof(FlightOnHit));
		var f = a.GetComponent<FlightSystem>();
		// Name is the id in capitals, so "f16" becomes "F16".
		f.ID = id; f.Name = id.ToUpper(); f.Description = "About " + id; f.Class = aircraftClass;
		f.Order = order; f.Credits = credits; f.Speed = speed;
		a.GetComponent<DamageManager>().HP = hp;
		a.GetComponent<WeaponController>().TargetTag = new[] { "Enemy" };
		Go("Body", a);
		var missile = Missile();
		// All three launchers share one missile prefab.
		foreach (var w in new[] { "weapon_minigun", "weapon_iris", "weapon_meteor" })
		{
			var l = Go(w, a, typeof(WeaponLauncher)).GetComponent<WeaponLauncher>();
			l.Missile = missile;
			// Drops the 7-character "weapon_" prefix, so "weapon_iris" becomes "iris".
			l.RealName = w.Substring(7);
			l.WeaponIcon = new Sprite { name = w };
			// The minigun reloads every 0.1 s; the missiles every 2 s.
			l.ReloadTime = w == "weapon_minigun" ? 0.1f : 2;
		}
		return a;
	}

	/// <summary>An enemy aircraft in the scene, tagged Enemy, whose AI is off.</summary>
	public static GameObject Enemy(Vector3 position, string name = "Enemy", float hp = 50)
	{
		// The AI is switched off, so the enemy only moves when a test moves it.
		var e = Go(name, null, typeof(BoxCollider), typeof(FlightSystem), typeof(DamageManager), typeof(WeaponController), typeof(AIController));
		e.tag = "Enemy";
		e.transform.position = position;
		e.GetComponent<DamageManager>().HP = hp;
		e.GetComponent<AIController>().enabled = false;
		e.GetComponent<FlightSystem>().stagnantize();
		return e;
	}

	/// <summary>
	/// A mission scene: GameManager, GameResources with its flare, the chase and missile cameras,
	/// the HUD and the PlayerSpawner that spawns the stored aircraft. Returns the HUD after the first frames.
	/// </summary>
	public static UiController Mission(params GameObject[] aircraft)
	{
		// With no aircraft given, the spawner gets a single f16.
		if (aircraft.Length == 0) aircraft = new[] { Aircraft("f16") };
		Go("GameManager", null, typeof(GameManager));
		Go("GameResources", null, typeof(GameResources)).GetComponent<GameResources>().Flare = Host.Prefab("Flare");
		var cam = Go("MainCamera", null, typeof(Camera), typeof(AudioListener), typeof(FlightView));
		cam.tag = "MainCamera";
		var missileCam = Go("MissileCamera", null, typeof(Camera), typeof(MissileCamController));
		// The missile camera starts off, so the main camera is the one in use until a missile is
		// fired.
		missileCam.GetComponent<Camera>().enabled = false;
		var ui = Hud();
		Go("PlayerSpawner", null, typeof(PlayerSpawner)).GetComponent<PlayerSpawner>().AircraftPrefabs = aircraft;
		// Two frames run Start on the HUD and the spawner so the player exists when Mission
		// returns.
		Host.Step(2);
		return ui;
	}

	/// <summary>The mission HUD: a canvas with UiController and every control its Start looks up.</summary>
	public static UiController Hud()
	{
		// The panels are built first and then hidden.
		var canvas = Go("HUD", null, typeof(RectTransform), typeof(Canvas));
		foreach (var n in new[] { "PauseButton", "Rings", "DogFightRings", "GunRangeShade", "Indicator", "ThrusterButton",
			"ThrusterButtonBackdrop", "CruiseButton", "CruiseButtonBackdrop", "NvgButton", "NvgButtonBackdrop", "FlaresButton",
			"CounterButton", "DogFightButton", "GunButton", "LeftArrow", "RightArrow", "MissileButton", "MissileReloadProgress",
			"FireMinigunArea", "FireMissileArea", "LeftThumb", "RightThumb", "RightThumbImage", "BossDamage" })
			Ui(n, canvas);
		foreach (var n in new[] { "DamageSkin", "CurrentMissileImage", "Joypad" }) Ui(n, canvas, typeof(Image));
		// LeftThumbImage is a child of LeftThumb, so hiding the thumb hides the image too.
		Ui("LeftThumbImage", GameObject.Find("LeftThumb"));
		Ui("BossDamageBar", GameObject.Find("BossDamage"), typeof(Image));
		Text("BossLabel", GameObject.Find("BossDamage"));
		Text("MissileName", canvas);
		Ui("Title", canvas, typeof(Text), typeof(Outline));
		Ui("Subtitle", canvas, typeof(Text), typeof(Outline));
		foreach (var n in new[] { "TimeText", "KillsText", "ScoreText", "CreditsText", "MissionStatus" }) Text(n, canvas);
		Ui("SuccessPanel", canvas); Ui("FailedPanel", canvas);
		var pause = Ui("PauseMenu", canvas); Ui("ResumeButton", pause, typeof(Button));
		var settings = Ui("SettingsPanel", canvas);
		Ui("MusicSlider", settings, typeof(Slider)); Ui("SFXSlider", settings, typeof(Slider));
		Ui("InvertYToggle", settings, typeof(Toggle)); Ui("SaveButton", settings, typeof(Button));
		Ui("AxisYes", Ui("InvertYAxisPanel", canvas), typeof(Button));
		Ui("CruiseNo", Ui("CruiseControlPanel", canvas), typeof(Button));
		var respawn = Ui("RespawnPanel", canvas);
		Text("RespawnTitle", respawn); Text("RespawnSubtitle", respawn);
		Ui("PaidRespawnsPanel", respawn);
		// Panels are deactivated only after their children are added, because the GameObject.Find
		// calls above cannot find inactive parents.
		foreach (var n in new[] { "SuccessPanel", "FailedPanel", "PauseMenu", "SettingsPanel", "InvertYAxisPanel", "CruiseControlPanel", "LeftThumb", "BossDamage" })
			GameObject.Find(n).SetActive(false);
		var iap = Host.Prefab("IAPContainer", typeof(RectTransform));
		// UiController is added last, so every control exists when it looks them up; iapContainer
		// is set right after.
		var ui = canvas.AddComponent<UiController>();
		ui.iapContainer = iap;
		return ui;
	}
}
