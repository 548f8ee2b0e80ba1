/*
 * Drives the front-end screens end to end: the startup check, disclaimer, earphones notice, main
 * menu, level selector and aircraft hangar. Each test starts with Lay.Fresh and the scene name,
 * then builds that screen's objects in code and wires the public fields its component expects. It
 * advances the loop with Host.Step or Host.Run, then asserts on the active scene, label texts,
 * EncryptedPrefs values and the records kept by AdStandIn and GoogleIAB. Input goes in through
 * Input.PressButton, SetAxis and SetTouches, each followed by a step so the components read it in
 * a frame. Every test ends by requiring Host.Errors to be empty.
 */
using System.IO;
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class FrontEndTests
{
	static string Scene() => SceneManager.GetActiveScene().name;
	/// <summary>
	/// If no object answers to the name, or it has no Text, this throws rather than returning a
	/// text, so a missing label fails the test at that line.
	/// </summary>
	static string Txt(string name) => GameObject.Find(name).GetComponent<Text>().text;
	/// <summary>
	/// The single step after the press lets components see it in a frame update, so asserts right
	/// after Press see that frame's outcome.
	/// </summary>
	static void Press(string button) { Input.PressButton(button); Host.Step(); }
	/// <summary>
	/// Sets the axis value, then presses Horizontal, so a component reading either the axis or the
	/// button sees the move; the sign of the value picks the direction.
	/// </summary>
	static void Key(float axis) { Input.SetAxis("Horizontal", axis); Press("Horizontal"); }

	/// <summary>
	/// Builds the purchase modals under the canvas and wires the Economy fields that the purchase
	/// tests read back by name: ConfirmText, ConfirmLabel, SuccessText and PackagesFooter.
	/// </summary>
	static Economy Iap(GameObject canvas)
	{
		var iap = Lay.Ui("IAPContainer", canvas, typeof(Economy));
		var e = iap.GetComponent<Economy>();
		e.ConfirmModal = Lay.Ui("ConfirmModal", iap);
		e.ConfirmText = Lay.Text("ConfirmText", e.ConfirmModal).gameObject;
		e.ConfirmButton = Lay.Ui("ConfirmButton", e.ConfirmModal, typeof(Button));
		Lay.Text("ConfirmLabel", e.ConfirmButton);
		e.SuccessModal = Lay.Ui("SuccessModal", iap);
		e.SuccessText = Lay.Text("SuccessText", e.SuccessModal).gameObject;
		e.PackagesModal = Lay.Ui("PackagesModal", iap);
		e.PackagesFooter = Lay.Text("PackagesFooter", e.PackagesModal).gameObject;
		// The container starts hidden, and BuyingAircraftWithCredits expects it hidden again after
		// each modal closes.
		iap.SetActive(false);
		return e;
	}

	/// <summary>
	/// The NotAvailable and Credits panels are deactivated here, while TypeSelection, Settings and
	/// Preloader are left active; the main menu test expects MainMenu to hide those three itself on
	/// its first step.
	/// </summary>
	static MainMenu Menu()
	{
		Lay.Go("AudioProcessor", null, typeof(AudioProcessor));
		var canvas = Lay.Ui("Canvas", null, typeof(Canvas));
		Iap(canvas);
		var m = Lay.Go("MainMenu", null, typeof(MainMenu)).GetComponent<MainMenu>();
		m.Container = Lay.Ui("Container", canvas);
		Lay.Ui("PlayButton", m.Container, typeof(Button));
		m.TypeSelectionPanel = Lay.Ui("TypeSelectionPanel", canvas);
		Lay.Ui("CampaignIcon", m.TypeSelectionPanel, typeof(Button));
		m.NotAvailablePanel = Lay.Ui("NotAvailablePanel", canvas);
		Lay.Text("NotAvailableTitle", m.NotAvailablePanel); Lay.Text("NotAvailableDescription", m.NotAvailablePanel);
		Lay.Ui("OkButton", m.NotAvailablePanel, typeof(Button));
		m.SettingsPanel = Lay.Ui("SettingsPanel", canvas);
		m.MusicSlider = Lay.Ui("MusicSlider", m.SettingsPanel, typeof(Slider));
		m.SFXSlider = Lay.Ui("SFXSlider", m.SettingsPanel, typeof(Slider));
		m.InvertYToggle = Lay.Ui("InvertYToggle", m.SettingsPanel, typeof(Toggle));
		Lay.Ui("SaveButton", m.SettingsPanel, typeof(Button));
		m.CreditsPanel = Lay.Ui("CreditsPanel", canvas);
		Lay.Ui("Darkbox", m.CreditsPanel, typeof(Button));
		m.Preloader = Lay.Ui("Preloader", canvas);
		m.NotAvailablePanel.SetActive(false);
		m.CreditsPanel.SetActive(false);
		return m;
	}

	/// <summary>
	/// Returns the Fly button, whose visibility shows whether the centred mission can be flown.
	/// </summary>
	static GameObject Levels(string type)
	{
		// Has to be stored before Host.Run, while the selector is starting. It decides the title
		// and whether the four missions or the two arenas are shown.
		EncryptedPrefs.SetString("GameType", type);
		var canvas = Lay.Ui("Canvas", null, typeof(Canvas));
		Iap(canvas);
		var container = Lay.Ui("Container", canvas);
		Lay.Ui("ScenesContainer", container).GetComponent<RectTransform>().sizeDelta = new Vector2(220, 200);
		Lay.Text("MissionName", container); Lay.Text("MissionDescription", container); Lay.Text("Title", container);
		var fly = Lay.Ui("Fly", container, typeof(Button));
		var icon = Host.Prefab("SceneIcon", typeof(RectTransform), typeof(Image), typeof(Button));
		icon.GetComponent<RectTransform>().sizeDelta = new Vector2(200, 200);
		Lay.Ui("Lock", icon, typeof(Image)); Lay.Ui("Unlock", icon, typeof(Button));
		var go = Lay.Go("LevelSelector", null, typeof(CampaignSelector), typeof(KillboxSelector), typeof(LevelSelector));
		// Both CampaignSelector and KillboxSelector get data. Names are the IDs in upper case and
		// descriptions are "About " plus the ID, so DogFights reads back as DOGFIGHTS and About
		// DogFights. Only DogFights gets the bomber class, which is why flying to it stores
		// bomber.
		foreach (var c in go.GetComponents<LevelCollection>())
		{
			var ids = c is CampaignSelector ? new[] { "Intrusion", "DogFights", "Blimps", "Motherland" } : new[] { "Arena1", "Arena2" };
			c.SceneIDs = ids;
			c.SceneNames = ids.Select(i => i.ToUpper()).ToArray();
			c.SceneDescriptions = ids.Select(i => "About " + i).ToArray();
			c.SceneAircraftClasses = ids.Select(i => i == "DogFights" ? "bomber" : "fighter").ToArray();
			c.SceneAircraftBonuses = ids.Select(i => i + "Bonus").ToArray();
			// An array of nulls the length of the ID list, so every index has an image slot.
			c.SceneImages = new Sprite[ids.Length];
		}
		var s = go.GetComponent<LevelSelector>();
		s.SceneIcon = icon;
		s.Preloader = Lay.Ui("Preloader", canvas);
		// Half a second lets the selector start and lay out its icons before the tests read any
		// label.
		Host.Run(0.5f);
		return fly;
	}

	/// <summary>
	/// i picks the icon under ScenesContainer. Button 0 is the icon's own Button and 1 is its
	/// Unlock child, because GetComponentsInChildren lists the root first. Passing true includes
	/// inactive children, so a hidden Unlock can still be checked.
	/// </summary>
	static Button Icon(int i, int button) => GameObject.Find("ScenesContainer").transform.GetChild(i).GetComponentsInChildren<Button>(true)[button];

	/// <summary>
	/// Returns the canvas, which is still hidden after the single step; the hangar test asserts
	/// this before the intro has run.
	/// </summary>
	static GameObject Hangar()
	{
		EncryptedPrefs.SetString("scene", "DogFights");
		EncryptedPrefs.SetString("aircraftClass", "fighter");
		EncryptedPrefs.SetString("aircraftBonuses", "f22");
		// f16 is unlocked in advance, so it shows START, while su57, not unlocked, shows UNLOCK
		// and its cost.
		Economy.unlockAircraft("f16");
		var spawner = Host.Prefab("PlayerSpawner", typeof(PlayerSpawner));
		var su = Lay.Aircraft("su57", "fighter", 2, 800, 150, 150);
		su.GetComponent<FlightSystem>().Classified = true;
		// The Mesh child gives the su57 copy a renderer, which the test expects to carry
		// BlackMaterial while the aircraft is classified.
		Lay.Go("Mesh", su, typeof(MeshRenderer));
		spawner.GetComponent<PlayerSpawner>().AircraftPrefabs = new[] { Lay.Aircraft("f22", "fighter", 3, 2000, 200, 200), su,
			Lay.Aircraft("f16", "fighter", 1, 0, 100, 100), Lay.Aircraft("b2", "bomber", 0, 0, 50, 100) };
		Lay.Go("AircraftPlaceholder").transform.position = new Vector3(0, 0, 50);
		var path = Lay.Go("Intro");
		// Makes points P0, P10 and P20 along z, the intro path the camera follows.
		for (int z = 0; z <= 20; z += 10) Lay.Go("P" + z, path).transform.position = new Vector3(0, 0, z);
		var wp = path.AddComponent<Waypoint101>();
		wp.duration = 1; wp.reachEnd = false;
		var cam = Lay.Go("MainCamera", null, typeof(Camera), typeof(CC_RadialBlur), typeof(Waypoint101Follower));
		cam.tag = "MainCamera";
		cam.GetComponent<Waypoint101Follower>().waypoints = wp;
		// Left disabled at build time; after 0.6 s the hangar test still finds the camera past z
		// 0.5, on this path.
		cam.GetComponent<Waypoint101Follower>().enabled = false;
		var canvas = Lay.Ui("Canvas", null, typeof(Canvas));
		Iap(canvas);
		Lay.Text("StartLabel", Lay.Ui("StartButton", canvas, typeof(Button)));
		foreach (var n in new[] { "TopSpeedBar", "EnduranceBar", "LockIcon", "LeftArrow", "RightArrow" }) Lay.Ui(n, canvas);
		foreach (var n in new[] { "CostLabel", "MyCredits", "AircraftName", "AircraftDescription", "ClassName" }) Lay.Text(n, canvas);
		var s = Lay.Go("AircraftSelector", null, typeof(AircraftSelector)).GetComponent<AircraftSelector>();
		s.playerSpawner = spawner;
		s.Preloader = Lay.Ui("Preloader", canvas);
		s.ClassUnavailablePanel = Lay.Ui("ClassUnavailablePanel", canvas);
		s.BlackMaterial = new Material { name = "Black" };
		Host.Step();
		return canvas;
	}

	/// No storage, a missing OBB, then a low-end and a high-end device.
	[Fact]
	public void StartupCheckPicksNextScreen()
	{
		// Runs one startup check from scratch. It points the downloader at a folder, where null
		// gives the no-storage case. It then sets the memory, GPU memory and CPU figures, steps
		// twice and returns the scene it ends in. The defaults of 2048 and 2000 equal the
		// SystemInfo reset values, so each case changes a single figure.
		string Check(string folder, int mem, int gpu = 2048, int cpu = 2000)
		{
			Lay.Fresh("SplitChecker");
			GooglePlayDownloader.expansionFolder = folder;
			SystemInfo.systemMemorySize = mem; SystemInfo.graphicsMemorySize = gpu; SystemInfo.processorFrequency = cpu;
			Lay.Go("SplitChecker", null, typeof(SplitChecker));
			Host.Step(2);
			Assert.Empty(Host.Errors);
			return Scene();
		}
		// A real temporary folder, deleted at the end. The file written into it later is what
		// turns the result from a fetch request into EarphonesMessage.
		var dir = Directory.CreateTempSubdirectory().FullName;
		Assert.Equal("SplitChecker", Check(null, 4096));
		Assert.Contains("External storage is not available!", GUI.labels);
		Assert.Equal("SplitChecker", Check(dir, 4096));
		Assert.True(GooglePlayDownloader.fetchRequested);
		// An empty file is enough, since only its presence under this name is checked by the
		// asserts that follow.
		File.WriteAllText(Path.Combine(dir, "main.1.com.example.obb"), "");
		Assert.Equal("EarphonesMessage", Check(dir, 4096));
		Assert.False(GooglePlayDownloader.fetchRequested);
		// With the file present, low system memory (1000), low graphics memory (900) or a low
		// processor frequency (1000) alone sends the device to Disclaimer instead of
		// EarphonesMessage.
		Assert.Equal("Disclaimer", Check(dir, 1000));
		Assert.Equal("Disclaimer", Check(dir, 4096, 900));
		Assert.Equal("Disclaimer", Check(dir, 4096, cpu: 1000));
		Directory.Delete(dir, true);
	}

	/// Submit clicks and moves on.
	[Fact]
	public void DisclaimerSubmitLoadsEarphonesMessage()
	{
		Lay.Fresh("Disclaimer");
		Lay.Go("Disclaimer", null, typeof(Disclaimer));
		// One step lets Disclaimer start; Submit must then end with ClickMetallic as the last
		// sound and load EarphonesMessage in that stepped frame.
		Host.Step();
		Assert.Equal("Disclaimer", Scene());
		Press("Submit");
		Assert.Equal("ClickMetallic", Lay.Sounds()[^1]);
		Assert.Equal("EarphonesMessage", Scene());
		Assert.Empty(Host.Errors);
	}

	/// The preloader hides, then shows on Submit while MainMenu loads.
	[Fact]
	public void EarphonesMessageSubmitLoadsMainMenu()
	{
		Lay.Fresh("EarphonesMessage");
		var e = Lay.Go("EarphonesMessage", null, typeof(EarphonesMessage)).GetComponent<EarphonesMessage>();
		// The preloader has no parent; EarphonesMessage must hide it on start and show it again on
		// Submit, before MainMenu loads.
		var preloader = e.Preloader = Lay.Ui("Preloader", null);
		Host.Step();
		Assert.False(preloader.activeSelf);
		Press("Submit");
		Assert.True(preloader.activeSelf);
		Assert.Equal("ClickMetallic", Lay.Sounds()[^1]);
		Assert.Equal("MainMenu", Scene());
		Assert.Empty(Host.Errors);
	}

	/// Settings, panels, banner and intro slide of the main menu.
	[Fact]
	public void MainMenuSettingsPanelsAndBanner()
	{
		Lay.Fresh("MainMenu");
		// Only SFXVolume is stored. MusicVolume and invertY are not, so the asserts below read the
		// values the menu writes on start: 0.7 and 0.
		EncryptedPrefs.SetFloat("SFXVolume", 0.4f);
		var m = Menu();
		Host.Step();
		var rect = m.Container.transform;
		// The container starts below y -100 and must slide up to 0 within the 0.4 s run below.
		Assert.True(rect.localPosition.y < -100);
		Assert.Equal("MainMenu", Lay.Music());
		Assert.Equal(0.4f, AudioListener.volume);
		Assert.Equal(500, Economy.getCredits());
		Assert.Equal(0.7f, EncryptedPrefs.GetFloat("MusicVolume", 0));
		Assert.Equal(0, EncryptedPrefs.GetInt("invertY", 5));
		Assert.Equal(0.7f, m.MusicSlider.GetComponent<Slider>().value);
		Assert.Equal(0.4f, m.SFXSlider.GetComponent<Slider>().value);
		Assert.False(m.InvertYToggle.GetComponent<Toggle>().isOn);
		Assert.False(m.TypeSelectionPanel.activeSelf || m.SettingsPanel.activeSelf || m.Preloader.activeSelf);
		// The banner is requested at the top while ads are on; the second pass, after
		// disableAdsPermanently, shows none.
		Assert.Equal(AdPosition.Top, AdStandIn.bannerPosition);
		Host.Run(0.4f);
		Assert.Equal(0f, rect.localPosition.y, 3);
		m.OnPlayClick();
		Assert.True(m.TypeSelectionPanel.activeSelf);
		Press("Cancel");
		Assert.False(m.TypeSelectionPanel.activeSelf);
		m.OnSettingsClick();
		Assert.True(m.SettingsPanel.activeSelf);
		m.MusicSlider.GetComponent<Slider>().value = 0.2f;
		m.SFXSlider.GetComponent<Slider>().value = 0.5f;
		m.InvertYToggle.GetComponent<Toggle>().isOn = true;
		// Saving commits the sliders and the toggle: music goes to prefs and to the BgmManager
		// source, SFX to AudioListener.volume, and the toggle to invertY as 1.
		m.OnSettingsSave();
		Assert.Equal(0.2f, EncryptedPrefs.GetFloat("MusicVolume", 0));
		Assert.Equal(1, EncryptedPrefs.GetInt("invertY", 0));
		Assert.Equal(0.5f, AudioListener.volume);
		Assert.Equal(0.2f, GameObject.Find("BgmManager").GetComponent<AudioSource>().volume);
		Assert.False(m.SettingsPanel.activeSelf);
		m.OnCreditsClick();
		Assert.True(m.CreditsPanel.activeSelf);
		// Cancel closes the open credits panel without quitting; the later Cancel, with no panel
		// open, sets quitCalled.
		Press("Cancel");
		Assert.False(m.CreditsPanel.activeSelf || Application.quitCalled);
		m.OnMultiplayerClick();
		Assert.Equal("COMING SOON", Txt("NotAvailableTitle"));
		m.OnNotAvailableOk();
		Assert.False(m.NotAvailablePanel.activeSelf);
		m.OnLearnMoreClick();
		Assert.StartsWith("https://play.google.com/", Application.openedURL);
		Press("Cancel");
		Assert.True(Application.quitCalled);
		// A second pass from a fresh scene with ads disabled: no banner shows, and SFXVolume reads
		// 1 when it was never stored.
		Lay.Fresh("MainMenu");
		Economy.disableAdsPermanently();
		Menu();
		Host.Step();
		Assert.False(AdStandIn.bannerShown);
		Assert.Equal(1f, EncryptedPrefs.GetFloat("SFXVolume", 0));
		Assert.Empty(Host.Errors);
	}

	/// Killbox refused before the first mission's credits, then campaign and killbox.
	[Fact]
	public void GameTypeStoredAndLevelSelectorLoads()
	{
		Lay.Fresh("MainMenu");
		var m = Menu();
		Host.Step();
		// With no credits recorded for the first mission, Killbox opens the NOT AVAILABLE panel
		// and the scene stays on MainMenu after a step.
		m.OnKillboxClick();
		Assert.True(m.NotAvailablePanel.activeSelf);
		Assert.Equal("NOT AVAILABLE", Txt("NotAvailableTitle"));
		Host.Step();
		Assert.Equal("MainMenu", Scene());
		m.OnCampaignClick();
		Host.Step();
		Assert.Equal("campaign", EncryptedPrefs.GetString("GameType", ""));
		Assert.Equal("LevelSelector", Scene());
		Host.SetActiveScene("MainMenu");
		// A credits record for Intrusion is what lets the Killbox click through on the rebuilt
		// menu.
		EncryptedPrefs.SetInt("mission:Intrusion:credits", 1500);
		m = Menu();
		Host.Step();
		m.OnKillboxClick();
		Host.Step();
		Assert.Equal("killbox", EncryptedPrefs.GetString("GameType", ""));
		Assert.Equal("LevelSelector", Scene());
		Assert.Empty(Host.Errors);
	}

	/// Campaign unlocks, carousel keys and swipes, an icon flies; killbox arenas and Cancel.
	[Fact]
	public void LevelSelectorCarouselAndFly()
	{
		Lay.Fresh("LevelSelector");
		// A banner added beforehand must be hidden once the level selector is up.
		AdsManager.AddBanner(AdPosition.Top);
		// Marking Intrusion done unlocks DogFights, the mission the carousel opens on, while
		// Blimps stays locked.
		EncryptedPrefs.SetString("mission:success", "Intrusion");
		var fly = Levels("campaign");
		Assert.False(AdStandIn.bannerShown);
		Assert.Equal("SELECT A MISSION", Txt("Title"));
		Assert.True(Economy.isLevelAvailable("Intrusion") && Economy.isLevelAvailable("DogFights"));
		Assert.False(Economy.isLevelAvailable("Blimps"));
		Assert.Equal("DOGFIGHTS", Txt("MissionName"));
		Assert.Equal("About DogFights", Txt("MissionDescription"));
		Assert.True(fly.activeSelf);
		// Each key press moves one icon; Blimps is locked, so Fly hides there.
		Key(1);
		Host.Run(1);
		Assert.Equal("BLIMPS", Txt("MissionName"));
		Assert.False(fly.activeSelf);
		Key(1); Key(1);
		Host.Run(1);
		Assert.Equal("MOTHERLAND", Txt("MissionName"));
		// A touch dragged from x 300 to x 1200 over four frames and then released must carry the
		// carousel from MOTHERLAND back to INTRUSION within 4 s.
		for (int x = 300; x <= 1200; x += 300) { Input.SetTouches(new Touch(new Vector2(x, 400))); Host.Step(); }
		Input.SetTouches();
		Host.Run(4);
		Assert.Equal("INTRUSION", Txt("MissionName"));
		Assert.True(fly.activeSelf);
		// The second icon's own button flies to DogFights although the carousel is on Intrusion.
		// It stores the scene, its bomber class, the bonus and the game type, then loads
		// AircraftSelector.
		Icon(1, 0).onClick.Invoke();
		Host.Step();
		Assert.Equal("AircraftSelector", Scene());
		Assert.Equal("DogFights", EncryptedPrefs.GetString("scene", ""));
		Assert.Equal("bomber", EncryptedPrefs.GetString("aircraftClass", ""));
		Assert.Equal("DogFightsBonus", EncryptedPrefs.GetString("aircraftBonuses", ""));
		Assert.Equal("campaign", EncryptedPrefs.GetString("gameType", ""));
		// In the killbox pass both arenas are open without any mission done.
		Host.SetActiveScene("LevelSelector");
		Levels("killbox");
		Assert.Equal("SELECT AN ARENA", Txt("Title"));
		Assert.True(Economy.isLevelAvailable("Arena1") && Economy.isLevelAvailable("Arena2"));
		Assert.Equal("ARENA1", Txt("MissionName"));
		Icon(0, 0).onClick.Invoke();
		Assert.Equal("killbox", EncryptedPrefs.GetString("gameType", ""));
		// Cancel leaves the selector for MainMenu.
		Press("Cancel");
		Assert.Equal("MainMenu", Scene());
		Assert.Empty(Host.Errors);
	}

	/// The first locked level offers an unlock that billing refuses; a further locked one offers none.
	[Fact]
	public void LockedLevelPurchaseRefused()
	{
		Lay.Fresh("LevelSelector");
		Levels("campaign");
		// With no mission done, only the second icon, the first locked one, shows its Unlock
		// button; the third icon's stays hidden.
		Assert.True(Icon(1, 1).gameObject.activeSelf);
		Assert.False(Icon(2, 1).gameObject.activeSelf);
		// Unlock asks for the unlock_level product. The purchase is refused, so DogFights stays
		// locked and its Unlock button stays shown.
		Icon(1, 1).onClick.Invoke();
		Assert.Equal("unlock_level", GoogleIAB.lastPurchase);
		Host.Step();
		Assert.False(Economy.isLevelAvailable("DogFights"));
		Assert.True(Icon(1, 1).gameObject.activeSelf);
		// Cleared so that the Submit checks below can tell whether a purchase was requested.
		GoogleIAB.lastPurchase = null;
		Icon(2, 0).onClick.Invoke();
		Key(1); Key(1);
		Host.Run(1);
		Assert.Equal("BLIMPS", Txt("MissionName"));
		// On Blimps, a further locked level, Submit requests nothing; one step back on DogFights,
		// Submit requests unlock_level again.
		Press("Submit");
		Assert.Null(GoogleIAB.lastPurchase);
		Key(-1);
		Host.Run(1);
		Press("Submit");
		Assert.Equal("unlock_level", GoogleIAB.lastPurchase);
		Assert.False(Economy.isLevelAvailable("DogFights"));
		Assert.Equal("LevelSelector", Scene());
		Assert.Empty(Host.Errors);
	}

	/// Intro path, browsing in class (locked, classified), class switch blocks Start, Start flies.
	[Fact]
	public void AircraftSelectorBrowsesAndStarts()
	{
		Lay.Fresh("AircraftSelector");
		var canvas = Hangar();
		var cam = GameObject.Find("MainCamera");
		Assert.False(canvas.activeSelf);
		// After 0.6 s the canvas shows and the camera has moved past z 0.5. By 1.2 s one
		// interstitial has shown, the radial blur is off and the camera is within 10 of the
		// placeholder at z 50.
		Host.Run(0.6f);
		Assert.True(canvas.activeSelf);
		Assert.True(cam.transform.position.z > 0.5f);
		Assert.Equal(0, AdStandIn.interstitialsShown);
		Host.Run(0.6f);
		Assert.Equal(1, AdStandIn.interstitialsShown);
		Assert.False(cam.GetComponent<CC_RadialBlur>().enabled);
		Assert.True(Vector3.Distance(cam.transform.position, new Vector3(0, 0, 50)) < 10);
		// Browsing starts on f22, the first prefab of the stored class. Its RightArrow is hidden
		// at that end of the list, and its speed bar is near full.
		Assert.Equal("F22", Txt("AircraftName"));
		Assert.Equal("FIGHTER CLASS", Txt("ClassName"));
		Assert.False(Lay.Active("RightArrow"));
		Assert.InRange(GameObject.Find("TopSpeedBar").transform.localScale.x, 0.95f, 1f);
		// Key(-1) moves to su57. Classified hides its name and description, and because it is not
		// unlocked, Start reads UNLOCK with its 800-credit cost and the lock icon.
		Key(-1);
		Assert.Equal("CLASSIFIED", Txt("AircraftName"));
		Assert.Equal("", Txt("AircraftDescription"));
		Assert.Equal("UNLOCK", Txt("StartLabel"));
		Assert.Equal("800 credits", Txt("CostLabel"));
		Assert.True(Lay.Active("LockIcon"));
		// Assert.Same requires the classified copy's renderer to hold the selector's own
		// BlackMaterial instance.
		Assert.Same(Object.FindObjectOfType<AircraftSelector>().BlackMaterial, GameObject.Find("su57(Clone)").GetComponentInChildren<Renderer>().material);
		// Two more presses end on f16, whose LeftArrow is hidden; b2, a bomber, is not browsed
		// among the fighters.
		Key(-1); Key(-1);
		Host.Run(1.5f);
		Assert.Equal("F16", Txt("AircraftName"));
		Assert.Equal("START", Txt("StartLabel"));
		Assert.False(Lay.Active("LeftArrow") || Lay.Active("LockIcon"));
		Assert.InRange(GameObject.Find("TopSpeedBar").transform.localScale.x, 0.45f, 0.55f);
		Assert.InRange(GameObject.Find("EnduranceBar").transform.localScale.x, 0.45f, 0.55f);
		// Switch moves to the bomber class, where ClassUnavailablePanel shows and Submit does not
		// leave the scene; switching back returns to f16.
		Press("Switch");
		Assert.Equal("BOMBER CLASS", Txt("ClassName"));
		Assert.True(Lay.Active("ClassUnavailablePanel"));
		Press("Submit");
		Assert.Equal("AircraftSelector", Scene());
		Press("Switch");
		Assert.Equal("F16", Txt("AircraftName"));
		Assert.False(Lay.Active("ClassUnavailablePanel"));
		// The prefabs are read before Submit leaves the scene, so that Lay.Mission can spawn the
		// stored aircraft.
		var prefabs = Object.FindObjectOfType<AircraftSelector>().playerSpawner.GetComponent<PlayerSpawner>().AircraftPrefabs;
		Press("Submit");
		Assert.Equal("f16", EncryptedPrefs.GetString("aircraft", ""));
		Assert.Equal("DogFights", Scene());
		Lay.Mission(prefabs);
		Host.Run(1);
		// After a second of the mission, the player must be beyond z 50.
		Assert.True(GameObject.FindGameObjectWithTag("Player").transform.position.z > 50);
		Assert.Empty(Host.Errors);
	}

	/// Short of credits to the refused packages, then an exact purchase leaving 1 credit.
	[Fact]
	public void BuyingAircraftWithCredits()
	{
		Lay.Fresh("AircraftSelector");
		Hangar();
		// Running 1.2 s finishes the intro before browsing starts.
		Host.Run(1.2f);
		Key(-1);
		Press("Submit");
		var e = Object.FindObjectOfType<Economy>();
		// With 500 credits against su57's 800, Submit opens the confirm modal showing the 300
		// shortfall and hides StartButton.
		Assert.Equal("You need 300 more credits for SU57.", Txt("ConfirmText"));
		Assert.Equal("PURCHASE", Txt("ConfirmLabel"));
		Assert.False(Lay.Active("StartButton"));
		// Confirming while short opens the packages modal with the same shortfall. Buying
		// credits_1000 is recorded, but the credits stay at 500.
		e.OnConfirmClick();
		Assert.Equal("You need 300 credits for your purchase", Txt("PackagesFooter"));
		e.OnCredits1000();
		Assert.Equal("credits_1000", GoogleIAB.lastPurchase);
		Assert.Equal(500, Economy.getCredits());
		Press("Cancel");
		Assert.False(e.PackagesModal.activeSelf);
		// Closing the modal hides the purchase container and brings StartButton back.
		e.OnConfirmModalCloseClick();
		Assert.False(e.gameObject.activeSelf);
		Assert.True(Lay.Active("StartButton"));
		// 300 more credits reach the 800 cost exactly, and the purchase then leaves 1 credit, as
		// asserted.
		Economy.addCredits(300);
		Press("Submit");
		Assert.Equal("Acquire SU57 for 800 credits?", Txt("ConfirmText"));
		Assert.Equal("CONFIRM", Txt("ConfirmLabel"));
		e.OnConfirmClick();
		Assert.Equal(1, Economy.getCredits());
		Assert.True(Economy.isAircraftAvailable("su57"));
		Assert.Equal("Success!\nEnjoy your new SU57.", Txt("SuccessText"));
		Assert.Equal("SU57", Txt("AircraftName"));
		Assert.Equal("1", Txt("MyCredits"));
		// Ok hides the container again, and su57, now owned, shows START.
		e.OnSuccessOkClick();
		Assert.False(e.gameObject.activeSelf);
		Assert.Equal("START", Txt("StartLabel"));
		Assert.Empty(Host.Errors);
	}
}
