/*
 * Drives the mission HUD's UiController through whole play situations. Each test rebuilds a scene
 * with Lay.Fresh and Lay.Mission, feeds it simulated Input and Host frames, then checks texts,
 * which objects are active, Time.timeScale and stored prefs. The helpers find objects by the names
 * Lay.Hud and Lay.Mission give them, so a renamed control breaks the lookups here too. Every test
 * ends by asserting that Host.Errors is empty, so an error logged during any frame fails the test
 * even when all other checks pass.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Xunit;

public class HudTests
{
	/// <summary>
	/// Resets the host and sets the scene before the mission is built, so no objects, time scale or
	/// scene from an earlier test carry over; the scene defaults to DogFights.
	/// </summary>
	static UiController M(string scene = "DogFights") { Lay.Fresh(scene); return Lay.Mission(); }
	static GameObject P => GameObject.FindGameObjectWithTag("Player");
	static Text T(string n) => GameObject.Find(n).GetComponent<Text>();
	/// <summary>
	/// True only while the object is active in the hierarchy, because GameObject.Find skips
	/// inactive objects; a control under a hidden parent also reads as off.
	/// </summary>
	static bool On(string n) => Lay.Active(n);
	static Camera Cam(string n) => GameObject.Find(n).GetComponent<Camera>();
	static MoverMissile[] Missiles => Object.FindObjectsOfType<MoverMissile>();
	/// <summary>
	/// Fires a homing missile from a chosen owner at a chosen target, for tests that need an
	/// incoming threat without an enemy AI.
	/// </summary>
	static GameObject Shot(Vector3 at, GameObject owner, GameObject target, float speed)
	{
		var m = Object.Instantiate(Lay.Missile(speed), at, Quaternion.identity);
		var w = m.GetComponent<MoverMissile>();
		// TargetTag is Player, so the missile homes on the player aircraft.
		w.Owner = owner; w.Target = target; w.TargetTag = new[] { "Player" };
		// The copy is activated only after Owner, Target and TargetTag are set.
		m.SetActive(true);
		return m;
	}

	/// Messages one at a time for their durations, team colour, blank delay, ClearMessages.
	[Fact]
	public void RadioMessages()
	{
		var ui = M();
		// Each message lasts 1 s, and AddMessageDelay queues a 1 s blank between the two, so the
		// ally line should appear about 2 s in.
		ui.AddMessage("enemy", "Bandit", "Incoming", 1);
		ui.AddMessageDelay(1);
		ui.AddMessage("ally", "Eagle", "Copy", 1);
		Host.Step();
		// The title is the sender in capitals inside << >>, and the enemy team is coloured
		// 231,76,60.
		Assert.Equal("<<BANDIT>>", T("Title").text);
		Assert.Equal("Incoming", T("Subtitle").text);
		Assert.Equal((Color)new Color32(231, 76, 60, 255), T("Title").color);
		// At 0.9 s the first message still shows; at 1.1 s the blank delay empties the text but
		// Title stays active.
		Host.Run(0.9f);
		Assert.Equal("<<BANDIT>>", T("Title").text);
		Host.Run(0.2f);
		Assert.Equal("", T("Title").text);
		Assert.True(On("Title"));
		// At about 2.1 s the ally message shows in the ally colour 41,128,185; once it ends with
		// nothing queued, Title is hidden.
		Host.Run(1);
		Assert.Equal("<<EAGLE>>", T("Title").text);
		Assert.Equal((Color)new Color32(41, 128, 185, 255), T("Title").color);
		Host.Run(1.1f);
		Assert.False(On("Title"));
		// Two 5 s messages: only the first shows while the second waits in the queue.
		ui.AddMessage("base", "Tower", "One", 5);
		ui.AddMessage("base", "Tower", "Two", 5);
		Host.Step();
		Assert.Equal("One", T("Subtitle").text);
		// ClearMessages drops the shown message and the queued one, so after 6 s both Title and
		// Subtitle are hidden and "Two" never appears.
		ui.ClearMessages();
		Host.Run(6);
		Assert.False(On("Title"));
		Assert.False(On("Subtitle"));
		Assert.Empty(Host.Errors);
	}

	/// Axes (Y inverted by invertY) and a left-half drag turn the aircraft; a right-half touch does not.
	[Fact]
	public void Steering()
	{
		M();
		var p = P; var pc = p.GetComponent<PlayerController>();
		// Counts OnAxis calls, which shows whether an input actually reached the controller as an
		// axis.
		int axis = 0; pc.OnAxis = () => axis++;
		// Full Vertical for 0.3 s pitches the nose up until forward.y is above 0.2.
		Input.SetAxis("Vertical", 1);
		Host.Run(0.3f);
		Assert.True(p.transform.forward.y > 0.2f);
		Assert.True(axis > 0);
		// With invertY on, the same input now pitches the nose down by more than 0.2.
		pc.invertY = true;
		var y = p.transform.forward.y;
		Host.Run(0.3f);
		Assert.True(p.transform.forward.y < y - 0.2f);
		// Horizontal -1 turns left, so forward.x falls by more than 0.1.
		Input.SetAxis("Vertical", 0); Input.SetAxis("Horizontal", -1);
		var x = p.transform.forward.x; Host.Run(0.3f);
		Assert.True(p.transform.forward.x < x - 0.1f);
		Input.SetAxis("Horizontal", 0); Host.Step();
		var rot = p.transform.rotation; axis = 0;
		// A touch that starts at x 1000 and moves to 1200 neither rotates the aircraft nor raises
		// OnAxis.
		Input.SetTouches(new Touch(new Vector2(1000, 100)));
		Host.Run(0.3f);
		Input.SetTouches(new Touch(new Vector2(1200, 100), TouchPhase.Moved));
		Host.Run(0.3f);
		Assert.Equal(rot, p.transform.rotation);
		Assert.Equal(0, axis);
		x = p.transform.forward.x;
		// A touch that starts at x 100 and moves to 420 turns right and raises OnAxis. The frame
		// between the touch starting and moving lets the start position register first.
		Input.SetTouches(new Touch(new Vector2(100, 100)));
		Host.Step();
		Input.SetTouches(new Touch(new Vector2(420, 100), TouchPhase.Moved));
		Host.Run(0.3f);
		Assert.True(p.transform.forward.x > x + 0.1f);
		Assert.True(axis > 0);
		Assert.Empty(Host.Errors);
	}

	/// Cruise asks once and pauses, Yes switches; the thruster speeds up; NVG greens the light and back.
	[Fact]
	public void FlightModes()
	{
		var ui = M();
		var p = P; var f = p.GetComponent<FlightSystem>();
		// The first Cruise press opens the confirmation panel and pauses time, and the control
		// type stays direct until the player answers.
		Input.PressButton("Cruise"); Host.Step();
		Assert.True(On("CruiseControlPanel"));
		Assert.Equal(0, Time.timeScale);
		Assert.Equal("direct", f.ControlType);
		// No closes the panel and restores time scale 1.
		ui.OnCruiseNo(); Host.Step();
		Assert.False(On("CruiseControlPanel"));
		Assert.Equal(1, Time.timeScale);
		Input.PressButton("Cruise"); Host.Step();
		Assert.True(On("CruiseControlPanel"));
		// Yes switches to cruise and shows the cruise backdrop without pausing.
		ui.OnCruiseYes(); Host.Step();
		Assert.Equal(1, Time.timeScale);
		Assert.Equal("cruise", f.ControlType);
		Assert.True(On("CruiseButtonBackdrop"));
		// A press while cruising goes straight back to direct with no panel, so the question is
		// asked only when entering cruise.
		Input.PressButton("Cruise"); Host.Step();
		Assert.False(On("CruiseControlPanel"));
		Assert.Equal("direct", f.ControlType);
		// Distance flown along z in 1 s without thrust, used as the baseline.
		var z = p.transform.position.z; Host.Run(1);
		var slow = p.transform.position.z - z;
		// After 3 s of thruster, the aircraft covers more than 1.4 times the baseline distance per
		// second.
		Input.PressButton("Throttle"); Host.Run(3);
		Assert.True(f.throttle && On("ThrusterButtonBackdrop"));
		z = p.transform.position.z; Host.Run(1);
		Assert.True(p.transform.position.z - z > slow * 1.4f);
		Input.PressButton("Throttle"); Host.Step();
		Assert.False(f.throttle || On("ThrusterButtonBackdrop"));
		// With NvgButton inactive, the NVG press changes nothing and the ambient light stays
		// white.
		GameObject.Find("NvgButton").SetActive(false);
		Input.PressButton("NVG"); Host.Step();
		Assert.Equal(Color.white, RenderSettings.ambientLight);
		// initNVG turns night vision on directly: ambient (0, 1, 0.337) at intensity 2. Later NVG
		// presses toggle between that and white at intensity 1.
		ui.initNVG();
		Assert.Equal(new Color(0, 1, 0.3372549f), RenderSettings.ambientLight);
		Assert.Equal(2, RenderSettings.ambientIntensity);
		Input.PressButton("NVG"); Host.Step();
		Assert.Equal(Color.white, RenderSettings.ambientLight);
		Assert.Equal(1, RenderSettings.ambientIntensity);
		Input.PressButton("NVG"); Host.Step();
		Assert.Equal(new Color(0, 1, 0.3372549f), RenderSettings.ambientLight);
		Assert.Empty(Host.Errors);
	}

	/// Missiles, reload bar, switching, minigun, and the missile camera out and back.
	[Fact]
	public void Weapons()
	{
		var ui = M();
		var p = P;
		EncryptedPrefs.SetBool("dogfight-helped", true);
		// The enemy has 150 HP and a Lay.Missile hit does 100, so one hit leaves it at 50.
		var e = Lay.Enemy(new Vector3(0, 0, 600), hp: 150);
		Host.Step();
		// The launcher's RealName is "iris", shown in capitals.
		Assert.Equal("IRIS", T("MissileName").text);
		Input.PressButton("MissileFire"); Host.Step();
		Assert.Single(Missiles);
		Assert.Equal(p, Missiles[0].Owner);
		Assert.Equal(e, Missiles[0].Target);
		// Right after firing, the reload bar is nearly empty and the view switches to the missile
		// camera.
		Assert.True(GameObject.Find("MissileReloadProgress").transform.localScale.x < 0.1f);
		Assert.True(Cam("MissileCamera").enabled && !Cam("MainCamera").enabled);
		// A second fire during reload launches nothing.
		ui.OnMissileDown(); ui.OnMissileUp(); Host.Step();
		Assert.Single(Missiles);
		Host.Run(1);
		// ReloadTime is 2 s, so the bar is at half after 1 s.
		Assert.Equal(0.5, GameObject.Find("MissileReloadProgress").transform.localScale.x, 0.02);
		Host.Run(2);
		Assert.Empty(Missiles);
		Assert.Equal(50, e.GetComponent<DamageManager>().HP);
		// The missile camera stays on for a while after the hit and hands back to the main camera
		// within 1.5 s more.
		Assert.True(Cam("MissileCamera").enabled);
		Host.Run(1.5f);
		Assert.True(Cam("MainCamera").enabled && !Cam("MissileCamera").enabled);
		// Previous weapon goes from iris to meteor, and both the name and the icon sprite change.
		ui.OnPreviousMissileClick();
		Assert.Equal("METEOR", T("MissileName").text);
		Assert.Equal("weapon_meteor", GameObject.Find("CurrentMissileImage").GetComponent<Image>().sprite.name);
		ui.OnMissileDown(); ui.OnMissileUp(); Host.Step(3);
		Assert.Single(Missiles);
		Assert.True(Cam("MissileCamera").enabled);
		// Submit returns to the main camera early while the missile is still flying.
		Input.PressButton("Submit"); Host.Step(2);
		Assert.True(Cam("MainCamera").enabled);
		Assert.Single(Missiles);
		// Switch cycles forward back to IRIS, plays "switch", and shows a full bar because IRIS
		// finished reloading long ago.
		Input.PressButton("Switch"); Host.Step();
		Assert.Equal("IRIS", T("MissileName").text);
		Assert.Contains("switch", Lay.Sounds());
		Assert.Equal(1, GameObject.Find("MissileReloadProgress").transform.localScale.x);
		var shots = Missiles.Length;
		// Holding the minigun for 0.5 s with ReloadTime 0.1 fires at least 4 rounds and shows
		// GunRangeShade. After release the count can only stay the same or fall as rounds expire.
		Input.SetButton("MinigunFire", true); Host.Run(0.5f);
		Assert.True(On("GunRangeShade"));
		Assert.True(Missiles.Length >= shots + 4);
		Input.SetButton("MinigunFire", false); Host.Step();
		shots = Missiles.Length; Host.Run(0.5f);
		Assert.False(On("GunRangeShade"));
		Assert.True(Missiles.Length <= shots);
		// At speed 300, a target 4000 ahead is about 13 s away. At 4.9 s the camera still follows
		// that missile within 1 to 50 units, but by 5.2 s the main camera is back while the
		// missile and target both remain.
		var far = Lay.Enemy(p.transform.position + new Vector3(0, 0, 4000));
		Host.Step(); ui.OnMissileDown(); ui.OnMissileUp(); Host.Run(4.9f);
		Assert.True(Cam("MissileCamera").enabled);
		Assert.InRange(Vector3.Distance(Missiles.Single(m => m.Target == far).transform.position, Cam("MissileCamera").transform.position), 1, 50);
		Host.Run(0.3f);
		Assert.True(Cam("MainCamera").enabled && far && Missiles.Any(m => m.Target == far));
		Assert.Empty(Host.Errors);
	}

	/// Two homing missiles: flares button, alarm, first-time hint, flares decoy both; counter; Special on dog fight, then flares.
	[Fact]
	public void Threats()
	{
		var ui = M();
		var p = P; var f = p.GetComponent<FlightSystem>();
		var shooter = Lay.Go("Shooter");
		// With no missile incoming, throwFlare leaves no flare.
		f.throwFlare();
		Assert.Null(GameObject.Find("Flare(Clone)"));
		// Two missiles at the player, one at 1500 and speed 300, one at 3000 and speed 50, so both
		// are in flight when the flares are thrown.
		var m1 = Shot(new Vector3(0, 0, 1500), shooter, p, 300);
		var m2 = Shot(new Vector3(50, 0, 3000), shooter, p, 50);
		Host.Step(3);
		// Three frames later the flares button shows but counter does not, the alarm plays, and
		// time pauses with the pause button hidden.
		Assert.True(On("FlaresButton") && !On("CounterButton"));
		Assert.Contains("alarm", Lay.Sounds());
		Assert.Equal(0, Time.timeScale);
		Assert.False(On("PauseButton"));
		// One flare decoys both missiles: each is marked missed, and m1 now targets the flare.
		ui.OnFlaresDown(); Host.Step();
		Assert.NotNull(GameObject.Find("Flare(Clone)"));
		Assert.True(m1.GetComponent<MoverMissile>().missed && m2.GetComponent<MoverMissile>().missed);
		Assert.Equal("Flare(Clone)", m1.GetComponent<MoverMissile>().Target.name);
		// Releasing resumes time and hides the flares button, and no more alarms play over the
		// next 2 s.
		ui.OnFlaresUp(); Host.Step(2);
		Assert.Equal(1, Time.timeScale);
		Assert.True(On("PauseButton") && !On("FlaresButton"));
		int Alarms() => Lay.Sounds().FindAll(s => s == "alarm").Count;
		var alarms = Alarms(); Host.Run(2);
		Assert.Equal(alarms, Alarms());
		// Counter with no hit taken leaves the control type direct.
		Lay.Call(ui, "OnCounterClick");
		Assert.Equal("direct", f.ControlType);
		// A hit from the shooter shows the counter button; clicking it gives about 3 s of
		// maneuver, then direct again.
		p.GetComponent<DamageManager>().ApplyDamage(10, shooter); Host.Step();
		Assert.True(On("CounterButton"));
		Lay.Call(ui, "OnCounterClick"); Host.Step();
		Assert.Equal("maneuver", f.ControlType);
		Host.Run(3.1f);
		Assert.Equal("direct", f.ControlType);
		// An enemy 500 to the side and 900 ahead is close enough to offer the dog fight button.
		var e = Lay.Enemy(p.transform.position + new Vector3(500, 0, 900));
		Host.Step(3);
		Assert.True(On("DogFightButton"));
		Input.PressButton("Special"); Host.Step();
		// Special enters dogFight without pausing. Within 0.5 s the nose turns toward the enemy,
		// and the dog fight rings replace the normal ones.
		Assert.Equal("dogFight", f.ControlType);
		Assert.Equal(1, Time.timeScale);
		float Aim() => Vector3.Dot(p.transform.forward, (e.transform.position - p.transform.position).normalized);
		var aim = Aim(); Host.Run(0.5f);
		Assert.True(Aim() > aim + 0.01f);
		Assert.True(On("DogFightRings") && !On("Rings"));
		// With a missile incoming during the dog fight, Special throws flares, so m3 misses. HP 90
		// is the 100 of the aircraft minus only the earlier 10.
		var m3 = Shot(p.transform.position + p.transform.forward * 2000, shooter, p, 50); Host.Step(3);
		Assert.True(On("FlaresButton"));
		Input.PressButton("Special"); Host.Step();
		Assert.True(m3.GetComponent<MoverMissile>().missed);
		Assert.Equal(90, p.GetComponent<DamageManager>().HP);
		Assert.Empty(Host.Errors);
	}

	/// Pause stops time, Resume, Settings shows and saves, Main menu and Restart load their scenes.
	[Fact]
	public void PauseMenu()
	{
		var ui = M();
		// Music volume is stored as 0.3 before the menu opens. SFX is not stored, so its slider
		// shows 1.
		EncryptedPrefs.SetFloat("MusicVolume", 0.3f);
		BgmManager.Play("DogFights");
		Input.PressButton("Pause"); Host.Step();
		Assert.True(On("PauseMenu"));
		Assert.Equal(0, Time.timeScale);
		// Ten frames at time scale 0 leave the aircraft where it was.
		var pos = P.transform.position; Host.Step(10);
		Assert.Equal(pos, P.transform.position);
		ui.OnSettingsClick();
		Assert.True(On("SettingsPanel"));
		Assert.Equal(0.3f, GameObject.Find("MusicSlider").GetComponent<Slider>().value);
		Assert.Equal(1f, GameObject.Find("SFXSlider").GetComponent<Slider>().value);
		Assert.False(GameObject.Find("InvertYToggle").GetComponent<Toggle>().isOn);
		GameObject.Find("SFXSlider").GetComponent<Slider>().value = 0.4f;
		GameObject.Find("MusicSlider").GetComponent<Slider>().value = 0.6f;
		GameObject.Find("InvertYToggle").GetComponent<Toggle>().isOn = true;
		// Save closes the panel and applies each value: SFX to the prefs and AudioListener.volume,
		// music to the BgmManager source, and invertY to the prefs as 1 and to the player.
		ui.OnSettingsSave();
		Assert.False(On("SettingsPanel"));
		Assert.Equal(0.4f, EncryptedPrefs.GetFloat("SFXVolume", 0));
		Assert.Equal(0.4f, AudioListener.volume);
		Assert.Equal(0.6f, GameObject.Find("BgmManager").GetComponent<AudioSource>().volume);
		Assert.Equal(1, EncryptedPrefs.GetInt("invertY", 0));
		Assert.True(P.GetComponent<PlayerController>().invertY);
		ui.OnResumeClick(); Host.Step(5);
		Assert.False(On("PauseMenu"));
		Assert.NotEqual(pos, P.transform.position);
		ui.OnMainMenuClick(); Host.Step();
		Assert.Equal("LevelSelector", SceneManager.GetActiveScene().name);
		// From Blimps, Restart loads the scene named in the stored "scene" pref, DogFights, and
		// leaves time scale at 1 even though the game was paused.
		ui = M("Blimps");
		EncryptedPrefs.SetString("scene", "DogFights");
		Input.PressButton("Pause"); Host.Step();
		ui.OnRestartClick(); Host.Step();
		Assert.Equal("DogFights", SceneManager.GetActiveScene().name);
		Assert.Equal(1, Time.timeScale);
		Assert.Empty(Host.Errors);
	}

	/// Success once (credits difference, stats), ARENA CLOSED on indeterminate failure, failure reverts.
	[Fact]
	public void MissionEnd()
	{
		Lay.Fresh("DogFights");
		// 1000 credits and a stored best of 300 for this mission.
		EncryptedPrefs.SetInt("credits", 1000);
		EncryptedPrefs.SetInt("mission:DogFights:credits", 300);
		var ui = Lay.Mission();
		var g = Object.FindObjectOfType<GameManager>();
		// Mission credits are reward plus score, 500 + 40 = 540. Only the gain over the best is
		// added: 540 - 300 = 240, so 1000 becomes 1240.
		g.Reward = 500; g.Score = 40; g.Killed = 4;
		Host.Run(1.5f);
		// Only the first end call counts: the failure after success shows no failed panel, the
		// second success adds nothing, and "pass" plays once.
		ui.showSuccessPanel(); ui.showFailedPanel(); ui.showSuccessPanel();
		Assert.Equal(1240, Economy.getCredits());
		Assert.Equal(540, EncryptedPrefs.GetInt("mission:DogFights:credits", 0));
		Assert.Equal(40, EncryptedPrefs.GetInt("mission:DogFights:score", 0));
		Assert.Equal("DogFights", EncryptedPrefs.GetString("mission:success", ""));
		// 1.5 s of play shows as whole seconds: 00h:00m:01s.
		Assert.Equal("00h:00m:01s", T("TimeText").text);
		Assert.Equal("4", T("KillsText").text);
		Assert.Equal("40", T("ScoreText").text);
		Assert.Equal("540", T("CreditsText").text);
		Assert.NotEqual("ARENA CLOSED", T("MissionStatus").text);
		Assert.True(On("SuccessPanel") && !On("FailedPanel"));
		Assert.Single(Lay.Sounds(), "pass");
		Input.PressButton("Submit"); Host.Step();
		Assert.Equal("LevelSelector", SceneManager.GetActiveScene().name);
		Host.SetActiveScene("DogFights");
		// A later success with reward 100 is below the stored 540, so neither the credits nor the
		// best change.
		ui = Lay.Mission();
		Object.FindObjectOfType<GameManager>().Reward = 100;
		ui.showSuccessPanel();
		Assert.Equal(1240, Economy.getCredits());
		Assert.Equal(540, EncryptedPrefs.GetInt("mission:DogFights:credits", 0));

		ui = M("Arena1");
		// An indeterminate failure shows the success panel as ARENA CLOSED and credits the 200
		// reward, with no earlier best.
		ui.isIndeterminate = true;
		Object.FindObjectOfType<GameManager>().Reward = 200;
		ui.showFailedPanel();
		Assert.True(On("SuccessPanel") && !On("FailedPanel"));
		Assert.Equal("ARENA CLOSED", T("MissionStatus").text);
		Assert.Equal(200, EncryptedPrefs.GetInt("credits", 0));

		ui = M("Blimps");
		ui.showFailedPanel();
		Assert.True(On("FailedPanel") && !On("SuccessPanel"));
		Assert.Contains("fail", Lay.Sounds());
		// After failing, Submit reloads the same scene, and the old GameManager is gone.
		Input.PressButton("Submit"); Host.Step();
		Assert.Equal("Blimps", SceneManager.GetActiveScene().name);
		Assert.Null(Object.FindObjectOfType<GameManager>());
		Assert.Empty(Host.Errors);
	}

	/// A life lost shows the message for 3 s and a new aircraft; the last one, shot down, offers paid respawns, which billing refuses.
	[Fact]
	public void Lives()
	{
		var ui = M();
		EncryptedPrefs.SetBool("flare-helped", true);
		// Three lives. A 500 damage hit destroys the 100 HP aircraft, and two frames later a
		// different player object exists.
		Object.FindObjectOfType<PlayerSpawner>().Lives = 3;
		var first = P;
		first.GetComponent<DamageManager>().ApplyDamage(500, null); Host.Step(2);
		Assert.True(On("RespawnPanel") && !On("PaidRespawnsPanel"));
		Assert.Equal("2 LIVES REMAINING", T("RespawnSubtitle").text);
		Assert.NotNull(P);
		Assert.NotEqual(first, P);
		// The respawn panel shows for 3 s: still on at 2.5 s, gone at 3.5 s.
		Host.Run(2.5f);
		Assert.True(On("RespawnPanel"));
		Host.Run(1);
		Assert.False(On("RespawnPanel"));
		P.GetComponent<DamageManager>().ApplyDamage(500, null); Host.Step(2);
		// With one life left, the text uses the singular LIFE.
		Assert.Equal("1 LIFE REMAINING", T("RespawnSubtitle").text);
		// A 500 damage missile from 300 behind takes the last life, so no player remains and paid
		// respawns are offered.
		Shot(P.transform.position - P.transform.forward * 300, Lay.Go("Gunner"), P, 300).GetComponent<Damage>().Amount = 500; Host.Run(2);
		Assert.Equal("ALL LIVES EXHAUSTED", T("RespawnSubtitle").text);
		Assert.True(On("PaidRespawnsPanel"));
		Assert.Null(P);
		// The three-life purchase is requested as "lives_3". No purchase completes, so the panel
		// stays and no aircraft spawns.
		ui.OnAdditionalSpawnThree(); Host.Step(2);
		Assert.Equal("lives_3", GoogleIAB.lastPurchase);
		Assert.True(On("PaidRespawnsPanel"));
		Assert.Null(P);
		Assert.Empty(Host.Errors);
	}

	/// Boss bar label, full green, scaled and reddened by damage, hidden when inactive.
	[Fact]
	public void BossBar()
	{
		var ui = M();
		// Activating sets the label, a full-width bar and the colour 46,204,113.
		ui.OnBossActive("ZEPPELIN");
		var bar = GameObject.Find("BossDamageBar");
		Assert.Equal("ZEPPELIN", T("BossLabel").text);
		Assert.Equal(1, bar.transform.localScale.x);
		Assert.Equal(new Color(46 / 255f, 204 / 255f, 113 / 255f), bar.GetComponent<Image>().color);
		// At damage 0 the bar scales to 0 and turns 231,76,60.
		ui.OnBossDamage(0);
		Assert.Equal(0, bar.transform.localScale.x);
		Assert.Equal(new Color(231 / 255f, 76 / 255f, 60 / 255f), bar.GetComponent<Image>().color);
		ui.OnBossInactive();
		Assert.False(On("BossDamage"));
		// With no name the label defaults to BOSS, and the bar resets to full width.
		ui.OnBossActive();
		Assert.Equal("BOSS", T("BossLabel").text);
		Assert.Equal(1, bar.transform.localScale.x);
		Assert.Empty(Host.Errors);
	}

	/// Focus stops time and leaves the focused controls, endFocus restores; invert-Y Yes/No; the left thumb moves.
	[Fact]
	public void TutorialAids()
	{
		var ui = M();
		var pc = P.GetComponent<PlayerController>();
		// Focusing on "fire" pauses time and leaves only the missile controls among the checked
		// ones. Pause input is ignored while focused.
		ui.focusAt("fire");
		Host.Step();
		Assert.Equal(0, Time.timeScale);
		Assert.True(On("MissileButton") && On("FireMissileArea"));
		Assert.False(On("GunButton") || On("PauseButton") || On("CruiseButton") || On("FireMinigunArea"));
		Input.PressButton("Pause"); Host.Step();
		Assert.False(On("PauseMenu"));
		// endFocus restores time scale 1 and the hidden controls.
		ui.endFocus(); Host.Step();
		Assert.Equal(1, Time.timeScale);
		Assert.True(On("GunButton") && On("PauseButton") && On("CruiseButton"));
		ui.showInvertYAxisPanel(); Host.Step();
		Assert.True(On("InvertYAxisPanel"));
		Assert.Equal(0, Time.timeScale);
		// Yes sets invertY on the player, stores 1 and resumes time.
		ui.OnInvertYAxisYes();
		Assert.True(pc.invertY);
		Assert.Equal(1, EncryptedPrefs.GetInt("invertY", 0));
		Assert.Equal(1, Time.timeScale);
		ui.showInvertYAxisPanel(); Host.Step();
		// No clears invertY, hides the panel and stores 0; the default of 5 shows that a 0 was
		// actually written.
		ui.OnInvertYAxisNo();
		Assert.False(pc.invertY || On("InvertYAxisPanel"));
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(0, EncryptedPrefs.GetInt("invertY", 5));
		// Axis X animates the thumb only sideways, keeping y at 0; axis Y moves only vertically,
		// keeping x at 0.
		ui.activateLeftThumb("X"); Host.Step();
		var thumb = GameObject.Find("LeftThumbImage").transform;
		var a = thumb.localPosition; Host.Step(5);
		Assert.NotEqual(a.x, thumb.localPosition.x);
		Assert.Equal(0, thumb.localPosition.y);
		ui.activateLeftThumb("Y"); Host.Step(5);
		Assert.Equal(0, thumb.localPosition.x);
		Assert.NotEqual(0, thumb.localPosition.y);
		ui.dectivateLeftThumb(); Host.Step();
		Assert.False(On("LeftThumb"));
		Assert.Empty(Host.Errors);
	}
}
