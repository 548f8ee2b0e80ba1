/*
 * Runs a menu scene where the player browses selectable aircraft by class, viewing a floating,
 * inert copy from an orbiting camera, and then either starts the saved scene with it or buys it.
 * Start caches scene objects, sorts the prefabs, restores the saved class and bonuses, and shows a
 * default aircraft. It then hands the camera to a waypoint follower, whose callbacks reveal the
 * canvas and end the intro. Each frame, Update bobs the copy, and while input is allowed
 * detectSwipe reads buttons, yaw and pointer drags to steer the orbit and ease the stat bars.
 * Every selection passes through showAircraft(FlightSystem), which rebuilds the copy, lock state,
 * labels, arrows and stats.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class AircraftSelector : MonoBehaviour
{
	public GameObject playerSpawner;

	public GameObject Preloader;

	public GameObject ClassUnavailablePanel;

	/// <summary>
	/// Cleared while a purchase is pending so detectSwipe reads no input; both purchase callbacks
	/// set it again.
	/// </summary>
	private bool uiActive = true;

	private PlayerSpawner playerSpawnerClass;

	/// <summary>
	/// The spawner's prefabs sorted by FlightSystem.Order; all browsing and class lists follow this
	/// order.
	/// </summary>
	private GameObject[] aircraftPrefabs;

	private GameObject AircraftPlaceholder;

	private GameObject MainCamera;

	private CC_RadialBlur CameraBlur;

	private GameObject currentAircraft;

	private FlightSystem currentAircraftSystem;

	private BoxCollider boxCollider;

	private GameObject TopSpeedBar;

	private GameObject EnduranceBar;

	private GameObject Canvas;

	private GameObject StartButton;

	private GameObject LockIcon;

	private GameObject LeftArrow;

	private GameObject RightArrow;

	private Text MyCredits;

	private Text CostLabel;

	private List<string> AircraftBonuses = new List<string>();

	/// <summary>
	/// Class read from prefs in Start and not changed afterwards; when the shown aircraft's class
	/// differs, the unavailable panel blocks starting.
	/// </summary>
	private string missionClass = string.Empty;

	private string currentClass = string.Empty;

	/// <summary>
	/// Orbit angles in degrees: xAngle turns around the placeholder, yAngle is clamped to 45..90
	/// and only its cosine sets the height.
	/// </summary>
	private float xAngle = -45f;

	private float yAngle = 65f;

	/// <summary>
	/// Base orbit distance, multiplied by the aircraft's Size; Size 1.5 gives a target radius of
	/// 12.
	/// </summary>
	private float normalRadius = 8f;

	private float radius = 1f;

	/// <summary>
	/// Eased toward radius at rate deltaTime*2, so the camera glides in or out when a differently
	/// sized aircraft is shown.
	/// </summary>
	private float currentRadius = 1f;

	/// <summary>
	/// Bob bases: range is multiplied by Size and frequency divided by it, so larger aircraft bob
	/// further and slower.
	/// </summary>
	private float normalOscillateRange = 0.15f;

	private float oscillateRange = 0.15f;

	private float normalOscillateFrequency = 4f;

	private float oscillateFrequency = 4f;

	private Waypoint101Follower follower;

	/// <summary>
	/// Set by the follower's OnComplete; until then the follower moves the camera and detectSwipe
	/// only moves the final waypoint.
	/// </summary>
	private bool animationEnded = false;

	public Material BlackMaterial;

	/// <summary>
	/// Pointer position where the current drag began; null while no pointer is in the drag band, so
	/// the next contact starts a fresh drag.
	/// </summary>
	private float? initialTouchX;

	private float? initialTouchY;

	/// <summary>
	/// True when a drag began over an arrow column; deltas then stay unchanged so tapping an arrow
	/// doesn't spin the view.
	/// </summary>
	private bool arrowsTouching;

	private float previousRefX;

	private float previousRefY;

	private float refX;

	private float refY;

	/// <summary>
	/// Per-frame change of the pointer as a fraction of screen size; kept and decayed after release
	/// so the orbit coasts.
	/// </summary>
	private float deltaX;

	private float deltaY;

	/// <summary>
	/// Targets in 0..1 relative to the best selectable aircraft; the current values ease toward
	/// them and become the bars' X scale.
	/// </summary>
	private float topSpeed;

	private float endurance;

	private float currentTopSpeed;

	private float currentEndurance;

	private void Start()
	{
		System.GC.Collect();
		BgmManager.Play("MainMenu");
		Economy.initialize(true);
		AircraftPlaceholder = GameObject.Find("AircraftPlaceholder");
		playerSpawnerClass = playerSpawner.GetComponent<PlayerSpawner>();
		MainCamera = GameObject.Find("MainCamera");
		TopSpeedBar = GameObject.Find("TopSpeedBar");
		EnduranceBar = GameObject.Find("EnduranceBar");
		Canvas = GameObject.Find("Canvas");
		StartButton = GameObject.Find("StartButton");
		LockIcon = GameObject.Find("LockIcon");
		CostLabel = GameObject.Find("CostLabel").GetComponent<Text>();
		MyCredits = GameObject.Find("MyCredits").GetComponent<Text>();
		LeftArrow = GameObject.Find("LeftArrow");
		RightArrow = GameObject.Find("RightArrow");
		Preloader.SetActive(false);
		MyCredits.text = Economy.getCredits().ToString();
		// Sorting here fixes the browse order used by every later list lookup.
		aircraftPrefabs = playerSpawnerClass.AircraftPrefabs.OrderBy(prefab => prefab.GetComponent<FlightSystem>().Order).ToArray();
		currentClass = EncryptedPrefs.GetString("aircraftClass", "fighter");
		missionClass = currentClass;
		// Split on an empty pref yields one empty entry; the list holds aircraft IDs that count as
		// available without buying.
		AircraftBonuses = EncryptedPrefs.GetString("aircraftBonuses", string.Empty).Split(',').ToList();
		// Must follow the sort and class restore; animationEnded is still false, so the camera
		// isn't moved here.
		showDefaultAircraft();
		currentRadius = radius;
		follower = MainCamera.GetComponent<Waypoint101Follower>();
		CameraBlur = MainCamera.GetComponent<CC_RadialBlur>();
		// Ends the intro: the orbit code takes over the camera, an interstitial ad is requested
		// and the blur is switched off.
		follower.OnComplete = delegate(Waypoint101Follower _follower)
		{
			animationEnded = true;
			AdsManager.showInterstitialAd();
			CameraBlur.enabled = false;
		};
		// Reaching waypoint 1 shows the canvas and focuses the start button for keyboard or
		// gamepad.
		follower.OnPoint = delegate(Waypoint101Follower _follower, int point, Waypoint101Node node)
		{
			if (point == 1)
			{
				Canvas.SetActive(true);
				UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(GameObject.Find("StartButton"));
			}
		};
		follower.OnTime = delegate(Waypoint101Follower _follower, float time, Waypoint101Node node)
		{
			// Blur fades as time grows: time 0 gives 0.05, 0.5 gives 0.04375, 1 gives 0.
			CameraBlur.amount = (1f - Mathf.Pow(time, 3f)) * 0.05f;
		};
		follower.enabled = true;
		// The canvas stays hidden until OnPoint shows it, so button input in detectSwipe waits for
		// it too.
		Canvas.SetActive(false);
		System.GC.Collect();
	}

	private void Update()
	{
		if (currentAircraft != null)
		{
			// Subtracting the collider centre keeps the model's bounds centred on the placeholder;
			// with range 0.15 and frequency 4 it bobs ±0.15 units every ~1.57 s.
			currentAircraft.transform.position = AircraftPlaceholder.transform.position - boxCollider.center + new Vector3(0f, Mathf.Sin(Time.time * oscillateFrequency) * oscillateRange, 0f);
		}
		if (uiActive)
		{
			detectSwipe();
		}
	}

	private Vector3 calculatePosition()
	{
		// X and Z trace a circle from xAngle; Y is cos(yAngle), 0 at 90° and about 0.707 at 45°.
		// The vector isn't normalised, so height adds to the horizontal radius.
		return AircraftPlaceholder.transform.position + new Vector3(Mathf.Sin(xAngle * Mathf.Deg2Rad), Mathf.Cos(yAngle * Mathf.Deg2Rad), Mathf.Cos(xAngle * Mathf.Deg2Rad)) * currentRadius;
	}

	private void detectSwipe()
	{
		if (Canvas.activeSelf)
		{
			if (Input.GetButtonDown("Horizontal") && Input.GetAxisRaw("Horizontal") > 0f)
			{
				NextAircraft();
			}
			else if (Input.GetButtonDown("Horizontal") && Input.GetAxisRaw("Horizontal") < 0f)
			{
				PreviousAircraft();
			}
			// Start is blocked while the button is hidden during a purchase.
			if (Input.GetButtonDown("Submit") && StartButton.activeSelf)
			{
				OnStartButtonClick();
			}
			if (Input.GetButtonDown("Switch"))
			{
				NextClass();
			}
		}
		float yawInput = Input.GetAxis("Yaw");
		// Yaw axis turns the orbit by its value in degrees per frame.
		xAngle -= yawInput;
		// The follower's last waypoint tracks the orbit point, so the intro flight ends exactly
		// where the orbit camera starts.
		Transform lastWaypoint = follower.waypoints.waypoints[follower.waypoints.waypoints.Length - 1];
		lastWaypoint.transform.position = calculatePosition();
		lastWaypoint.transform.rotation = Quaternion.LookRotation(AircraftPlaceholder.transform.position - lastWaypoint.transform.position, Vector3.up);
		currentTopSpeed = Mathf.Lerp(currentTopSpeed, topSpeed, Time.deltaTime * 5f);
		currentEndurance = Mathf.Lerp(currentEndurance, endurance, Time.deltaTime * 5f);
		TopSpeedBar.transform.localScale = new Vector3(currentTopSpeed, 1f, 1f);
		EnduranceBar.transform.localScale = new Vector3(currentEndurance, 1f, 1f);
		currentRadius = Mathf.Lerp(currentRadius, radius, Time.deltaTime * 2f);
		Vector3 cameraPosition = calculatePosition();
		if (animationEnded)
		{
			MainCamera.transform.position = cameraPosition;
			MainCamera.transform.LookAt(AircraftPlaceholder.transform);
		}
		// The last touch wins, and a held mouse button overrides touch.
		Vector2? pointerPosition = null;
		if (Input.touchCount >= 1)
		{
			foreach (Touch touch in Input.touches)
			{
				pointerPosition = touch.position;
			}
		}
		if (Input.GetMouseButton(0))
		{
			pointerPosition = Input.mousePosition;
		}
		double minX = 0.0;
		// Drags count only inside a vertical band of the screen; the outer 12% left and 13% right
		// columns are the arrow areas.
		double minY = Screen.height * 0.28907330567;
		float maxX = Screen.width;
		double maxY = Screen.height * 0.83125864453;
		double leftArrowX = Screen.width * 0.12;
		double rightArrowX = Screen.width * 0.87;
		bool touched = false;
		if (pointerPosition.HasValue && !(pointerPosition.Value.x <= minX))
		{
			if (pointerPosition.Value.x < maxX)
			{
				if (pointerPosition.Value.y > minY)
				{
					if (pointerPosition.Value.y < maxY)
					{
						refX = pointerPosition.Value.x / Screen.width;
						refY = pointerPosition.Value.y / Screen.height;
						if (!arrowsTouching)
						{
							// First frame of contact records the start and zero deltas; starting
							// in an arrow column disables dragging until release.
							if (!initialTouchX.HasValue)
							{
								initialTouchX = pointerPosition.Value.x;
								initialTouchY = pointerPosition.Value.y;
								previousRefX = refX;
								previousRefY = refY;
								deltaX = 0f;
								deltaY = 0f;
								if (pointerPosition.Value.x > rightArrowX)
								{
									arrowsTouching = true;
								}
								if (pointerPosition.Value.x < leftArrowX)
								{
									arrowsTouching = true;
								}
							}
							else
							{
								// Later frames take the change since the previous frame.
								deltaX = refX - previousRefX;
								deltaY = refY - previousRefY;
								previousRefX = refX;
								previousRefY = refY;
							}
						}
						touched = true;
					}
				}
			}
		}
		if (!touched)
		{
			initialTouchX = null;
			initialTouchY = null;
			arrowsTouching = false;
		}
		if (!touched)
		{
			// After release the deltas decay toward zero and snap to 0 below 0.001, so the coast
			// stops.
			deltaX = Mathf.Lerp(deltaX, 0f, Time.deltaTime * 2f);
			deltaY = Mathf.Lerp(deltaY, 0f, Time.deltaTime * 2f);
			if (Mathf.Abs(deltaX) < 0.001f)
			{
				deltaX = 0f;
			}
			if (Mathf.Abs(deltaY) < 0.001f)
			{
				deltaY = 0f;
			}
		}
		// A drag of 0.01 screen width in one frame turns the orbit 1.8°; vertical drags are
		// clamped to 45..90°.
		xAngle += deltaX * 180f;
		yAngle = Mathf.Clamp(yAngle + deltaY * 180f, 45f, 90f);
	}

	public float getMaxTopSpeed()
	{
		// Scans every spawner prefab but counts only selectable ones; returns 0 if none is
		// selectable.
		float max = 0f;
		for (int i = 0; i < playerSpawnerClass.AircraftPrefabs.Length; i++)
		{
			FlightSystem flightSystem = playerSpawnerClass.AircraftPrefabs[i].GetComponent<FlightSystem>();
			if (flightSystem.Selectable)
			{
				float speed = getTopSpeed(flightSystem);
				if (speed > max)
				{
					max = speed;
				}
			}
		}
		return max;
	}

	public float getMaxEndurance()
	{
		float max = 0f;
		for (int i = 0; i < playerSpawnerClass.AircraftPrefabs.Length; i++)
		{
			FlightSystem flightSystem = playerSpawnerClass.AircraftPrefabs[i].GetComponent<FlightSystem>();
			if (flightSystem.Selectable)
			{
				float aircraftEndurance = getEndurance(flightSystem);
				if (aircraftEndurance > max)
				{
					max = aircraftEndurance;
				}
			}
		}
		return max;
	}

	/// <summary>
	/// Gets the top speed.
	/// </summary>
	/// <returns>The top speed.</returns>
	public float getTopSpeed(FlightSystem system)
	{
		// Speed multiplied by both throttle and cruise scales.
		return system.Speed * system.throttleScale * system.cruiseScale;
	}

	public float getEndurance(FlightSystem system)
	{
		// Uses the prefab's DamageManager HP as endurance.
		return system.GetComponent<DamageManager>().HP;
	}

	private bool checkAircraftAvailable(string ID)
	{
		// Available when owned through Economy or granted as a bonus ID.
		return Economy.isAircraftAvailable(ID) || AircraftBonuses.Contains(ID);
	}

	public void showDefaultAircraft()
	{
		FlightSystem flightSystem = null;
		List<FlightSystem> aircraftsInClass = getAircraftsInClass(currentClass);
		// Each available aircraft overwrites the pick, so the last available one in order wins;
		// with none available the class's first aircraft is shown.
		foreach (FlightSystem item in aircraftsInClass)
		{
			if (checkAircraftAvailable(item.ID))
			{
				flightSystem = item;
			}
		}
		if (flightSystem == null)
		{
			showAircraft(aircraftsInClass[0]);
		}
		else
		{
			showAircraft(flightSystem);
		}
	}

	public void refreshAircraft()
	{
		// Rebuilds the current aircraft so a changed lock state is redrawn.
		showAircraft(currentAircraftSystem.ID);
	}

	public void showAircraft(int index, string className)
	{
		int count = 0;
		for (int i = 0; i < aircraftPrefabs.Length; i++)
		{
			FlightSystem flightSystem = aircraftPrefabs[i].GetComponent<FlightSystem>();
			// index counts only selectable aircraft of the class; an index past the end shows
			// nothing.
			if (flightSystem.Class == className && flightSystem.Selectable)
			{
				if (count == index)
				{
					showAircraft(flightSystem);
					break;
				}
				count++;
			}
		}
	}

	public void showAircraft(string ID)
	{
		for (int i = 0; i < aircraftPrefabs.Length; i++)
		{
			FlightSystem flightSystem = aircraftPrefabs[i].GetComponent<FlightSystem>();
			// Shows the first prefab with this ID; an unknown ID does nothing.
			if (flightSystem.ID == ID)
			{
				showAircraft(flightSystem);
				break;
			}
		}
	}

	public void showAircraft(FlightSystem system)
	{
		if (system == null)
		{
			return;
		}
		if (currentAircraft != null)
		{
			// Only one display copy exists at a time; the old one is destroyed before the new one
			// is made.
			Destroy(currentAircraft);
			currentAircraft = null;
			currentAircraftSystem = null;
		}
		currentAircraft = Instantiate(system.gameObject);
		currentAircraft.transform.position = AircraftPlaceholder.transform.position;
		currentAircraft.transform.rotation = AircraftPlaceholder.transform.rotation;
		currentAircraftSystem = system;
		float size = system.Size;
		// Size scales the model, orbit radius and bob together.
		currentAircraft.transform.localScale = new Vector3(0.25f, 0.25f, 0.25f) * size;
		radius = normalRadius * size;
		oscillateRange = normalOscillateRange * size;
		oscillateFrequency = normalOscillateFrequency / size;
		boxCollider = currentAircraft.GetComponent<BoxCollider>();
		// Same collider-centre offset Update applies each frame.
		currentAircraft.transform.position -= boxCollider.center;
		if (animationEnded)
		{
			MainCamera.transform.position = calculatePosition();
			MainCamera.transform.LookAt(AircraftPlaceholder.transform);
		}
		currentAircraft.layer = 1;
		// Gameplay, damage, HUD and radar components are switched off so the copy is display-only.
		currentAircraft.GetComponent<FlightSystem>().enabled = false;
		currentAircraft.GetComponent<WeaponController>().enabled = false;
		currentAircraft.GetComponent<PlayerController>().enabled = false;
		currentAircraft.GetComponent<DamageManager>().enabled = false;
		currentAircraft.GetComponent<Indicator>().enabled = false;
		currentAircraft.GetComponent<RadarSystem>().enabled = false;
		currentAircraft.GetComponent<PlayerManager>().enabled = false;
		currentAircraft.GetComponent<ModernIndicator>().enabled = false;
		currentAircraft.GetComponent<PlayerDead>().enabled = false;
		currentAircraft.GetComponent<FlightOnHit>().enabled = false;
		// Colliders, particles, trails and audio are silenced or hidden in all children.
		foreach (Collider collider in currentAircraft.GetComponentsInChildren<Collider>())
		{
			collider.enabled = false;
		}
		foreach (ParticleSystem particleSystem in currentAircraft.GetComponentsInChildren<ParticleSystem>())
		{
			particleSystem.gameObject.SetActive(false);
		}
		foreach (TrailRenderer trailRenderer in currentAircraft.GetComponentsInChildren<TrailRenderer>())
		{
			trailRenderer.enabled = false;
		}
		foreach (AudioSource audioSource in currentAircraft.GetComponentsInChildren<AudioSource>())
		{
			audioSource.enabled = false;
		}
		bool available = checkAircraftAvailable(system.ID);
		if (!available)
		{
			foreach (Renderer renderer in currentAircraft.GetComponentsInChildren<Renderer>())
			{
				// A locked aircraft is drawn as a black silhouette.
				renderer.materials = new Material[] { BlackMaterial };
			}
			StartButton.GetComponentsInChildren<Text>()[0].text = "UNLOCK";
			LockIcon.SetActive(true);
			CostLabel.text = system.Credits + " credits";
		}
		else
		{
			StartButton.GetComponentsInChildren<Text>()[0].text = "START";
			LockIcon.SetActive(false);
			CostLabel.text = string.Empty;
		}
		// These lookups locate the aircraft through currentAircraftSystem, so they must follow its
		// assignment above.
		RightArrow.SetActive(hasNextAircraft(system));
		LeftArrow.SetActive(hasPreviousAircraft(system));
		// Locked aircraft marked Classified hide both name and description.
		GameObject.Find("AircraftName").GetComponent<Text>().text = (!available && system.Classified) ? "CLASSIFIED" : system.Name;
		GameObject.Find("AircraftDescription").GetComponent<Text>().text = (!available && system.Classified) ? string.Empty : system.Description;
		GameObject.Find("ClassName").GetComponent<Text>().text = system.Class.ToUpper() + " CLASS";
		ClassUnavailablePanel.SetActive(missionClass != currentAircraftSystem.Class);
		// Stats are fractions of the best selectable aircraft: top speed 300 against a best of 400
		// gives 0.75.
		topSpeed = getTopSpeed(system) / getMaxTopSpeed();
		endurance = getEndurance(system) / getMaxEndurance();
	}

	private List<string> getAllClasses()
	{
		// Distinct classes of selectable aircraft, in order of first appearance in the sorted
		// prefabs.
		List<string> list = new List<string>();
		for (int i = 0; i < aircraftPrefabs.Length; i++)
		{
			FlightSystem flightSystem = aircraftPrefabs[i].GetComponent<FlightSystem>();
			if (flightSystem.Selectable && !list.Contains(flightSystem.Class))
			{
				list.Add(flightSystem.Class);
			}
		}
		return list;
	}

	private List<FlightSystem> getAircraftsInClass(string className)
	{
		List<FlightSystem> list = new List<FlightSystem>();
		for (int i = 0; i < aircraftPrefabs.Length; i++)
		{
			FlightSystem flightSystem = aircraftPrefabs[i].GetComponent<FlightSystem>();
			if (flightSystem.Selectable && flightSystem.Class == className)
			{
				list.Add(flightSystem);
			}
		}
		return list;
	}

	/// <summary>
	/// Moves to the next class and wraps to the first one. An out-of-range index is swallowed and
	/// caught by the empty-name check.
	/// </summary>
	public void NextClass()
	{
		List<string> allClasses = getAllClasses();
		int index = 0;
		string className = string.Empty;
		foreach (string item in allClasses)
		{
			if (item == currentClass)
			{
				try
				{
					className = allClasses[index + 1];
				}
				catch (System.Exception)
				{
				}
			}
			index++;
		}
		if (className == string.Empty)
		{
			className = allClasses[0];
		}
		currentClass = className;
		// Shows the first aircraft of the new class, not the default one.
		showAircraft(0, className);
	}

	public void PreviousClass()
	{
		List<string> allClasses = getAllClasses();
		int index = 0;
		string className = string.Empty;
		foreach (string item in allClasses)
		{
			if (item == currentClass)
			{
				try
				{
					// At the first class the index -1 throws, the catch keeps the name empty, and
					// the check below wraps to the last class.
					className = allClasses[index - 1];
				}
				catch (System.Exception)
				{
				}
			}
			index++;
		}
		if (className == string.Empty)
		{
			className = allClasses[allClasses.Count - 1];
		}
		currentClass = className;
		showAircraft(0, className);
	}

	public void NextAircraft()
	{
		// Browsing doesn't wrap: at the last aircraft only the click sounds.
		SfxManager.Play("ClickMetallic");
		List<FlightSystem> aircraftsInClass = getAircraftsInClass(currentClass);
		int index = 0;
		FlightSystem flightSystem = null;
		foreach (FlightSystem item in aircraftsInClass)
		{
			if (item.ID == currentAircraftSystem.ID)
			{
				try
				{
					flightSystem = aircraftsInClass[index + 1];
				}
				catch (System.Exception)
				{
				}
			}
			index++;
		}
		if (flightSystem != null)
		{
			showAircraft(flightSystem);
		}
	}

	public void PreviousAircraft()
	{
		// At the first aircraft index -1 throws, the catch leaves none found, and nothing changes.
		SfxManager.Play("ClickMetallic");
		List<FlightSystem> aircraftsInClass = getAircraftsInClass(currentClass);
		int index = 0;
		FlightSystem flightSystem = null;
		foreach (FlightSystem item in aircraftsInClass)
		{
			if (item.ID == currentAircraftSystem.ID)
			{
				try
				{
					flightSystem = aircraftsInClass[index - 1];
				}
				catch (System.Exception)
				{
				}
			}
			index++;
		}
		if (flightSystem != null)
		{
			showAircraft(flightSystem);
		}
	}

	public bool hasPreviousAircraft(FlightSystem system)
	{
		// Locates the current aircraft in its class list; false when it isn't there.
		List<FlightSystem> aircraftsInClass = getAircraftsInClass(currentClass);
		int index = 0;
		foreach (FlightSystem item in aircraftsInClass)
		{
			if (item.ID == currentAircraftSystem.ID)
			{
				return index > 0;
			}
			index++;
		}
		return false;
	}

	public bool hasNextAircraft(FlightSystem system)
	{
		List<FlightSystem> aircraftsInClass = getAircraftsInClass(currentClass);
		int index = 0;
		foreach (FlightSystem item in aircraftsInClass)
		{
			if (item.ID == currentAircraftSystem.ID)
			{
				return index + 1 < aircraftsInClass.Count;
			}
			index++;
		}
		return false;
	}

	public void OnStartButtonClick()
	{
		// While the class panel is shown, the button does nothing.
		if (!ClassUnavailablePanel.activeSelf)
		{
			SfxManager.Play("ClickMetallic");
			if (checkAircraftAvailable(currentAircraftSystem.ID))
			{
				// Saves the chosen ID under "aircraft" and loads the scene stored under "scene",
				// defaulting to MainMenu.
				Preloader.SetActive(true);
				EncryptedPrefs.SetString("aircraft", currentAircraftSystem.ID);
				SceneManager.LoadScene(EncryptedPrefs.GetString("scene", "MainMenu"));
				return;
			}
			// Locked: hide the button and stop input until the purchase reports back.
			StartButton.SetActive(false);
			uiActive = false;
			Economy.buyItem(currentAircraftSystem.Name, currentAircraftSystem.ID, currentAircraftSystem.Credits, delegate
			{
				Economy.unlockAircraft(currentAircraftSystem.ID);
				// The start button is shown first: its label is only found while it is active.
				StartButton.SetActive(true);
				// Redraws the now-owned aircraft without the silhouette and with START.
				refreshAircraft();
				MyCredits.text = Economy.getCredits().ToString();
				uiActive = true;
			}, delegate
			{
				StartButton.SetActive(true);
				uiActive = true;
			});
		}
	}

	private void OnBackClick()
	{
		// Plays a click and loads LevelSelector.
		SfxManager.Play("ClickMetallic");
		SceneManager.LoadScene("LevelSelector");
	}
}
