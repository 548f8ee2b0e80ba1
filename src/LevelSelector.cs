/*
 * Drives a horizontally scrolling level picker. Start reads the saved game type, copies scene IDs,
 * names, descriptions, images and aircraft data from the matching LevelCollection component,
 * unlocks levels through Economy and builds one icon per scene. Each frame, Update handles axis,
 * Cancel and Submit input, plays a short intro tween on the container, and calls detectSwipe.
 * detectSwipe turns touch or mouse drags into a fractional referenceScene, eases it toward a whole
 * index and restyles the icons. The parallel Scene* arrays must share one index order, because
 * nearestScene indexes all of them.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using Image = UnityEngine.UI.Image;

public class LevelSelector : MonoBehaviour {

    /// <summary>
    /// Time the intro tween began; set in Start.
    /// </summary>
    float animationStartedAt;
    /// <summary>
    /// Zero while the intro tween runs; once set, Update skips the tween and detectSwipe starts
    /// accepting input.
    /// </summary>
    float animationEndedAt;
    private float animationDuration = 0.3f;
    public GameObject SceneIcon;
    private RectTransform container;
    /// <summary>
    /// Holds "campaign" or "killbox", read in Start from EncryptedPrefs; it picks the collection,
    /// the title, the unlock rule and the scene the strip opens on.
    /// </summary>
    string GameType = "campaign";
    public GameObject Preloader;
    private string[] SceneIDs;
    private string[] SceneNames;
    private string[] SceneDescriptions;
    private string[] SceneAircraftClasses;
    private string[] SceneAircraftBonuses;
    private Sprite[] SceneImages;
    /// <summary>
    /// Filled by createSceneIcons from Economy, in the same index order as the other Scene* arrays.
    /// </summary>
    private bool[] SceneAvailability;
    private Image[] SceneImageBoxes;
    private GameObject ScenesContainer;
    private RectTransform ScenesContainerRect;
    private Text MissionName;
    private Text MissionDescription;
    private Button FlyButton;
    /// <summary>
    /// Screen position where the current press began; null while nothing is pressed inside the
    /// active band.
    /// </summary>
    private float? initialTouchX = null;
    private float? initialTouchY = null;
    /// <summary>
    /// True when the current press began beyond the left or right edge threshold; such a press
    /// neither starts nor continues a drag.
    /// </summary>
    private bool arrowsTouching = false;
    /// <summary>
    /// Subtracted from the container width when detectSwipe converts pixels into scene units.
    /// </summary>
    private float SceneIconGap = 20f;
    private float previousRefX;
    private float previousRefY;
    private float refX;
    private float refY;
    /// <summary>
    /// Per-frame drag step in scene units; after release it decays toward zero, so the strip
    /// coasts.
    /// </summary>
    private float deltaX;
    private float deltaY;
    /// <summary>
    /// Index of the scene closest to referenceScene; it drives the labels, the highlight and the
    /// Fly button.
    /// </summary>
    private int nearestScene;
    /// <summary>
    /// Fractional scroll position in scene units, where 2.5 is halfway between the third and fourth
    /// icons.
    /// </summary>
    private float referenceScene;
    private float smoothReferenceScene;
    /// <summary>
    /// Target index set by NextScene or PreviousScene; while set, referenceScene eases toward it
    /// instead of following drags.
    /// </summary>
    private float? destinationScene;
    /// <summary>
    /// Last index for which the Fly button and click sound were updated.
    /// </summary>
    private int previousNearestScene;

    /// <summary>
    /// Order matters here: the arrays must be copied from the collection before UnlockNextLevel and
    /// the unlock loop read SceneIDs, and levels must be unlocked before createSceneIcons asks
    /// Economy which ones are available.
    /// </summary>
    void Start () {

        // BgmManager
        BgmManager.Play("MainMenu");

        // SfxManager
        AudioListener.volume = EncryptedPrefs.GetFloat("SFXVolume", 1f);

        // Economy
        Economy.initialize(true);

        // Animation settings
        animationStartedAt = Time.time;

        container = GameObject.Find("Container").GetComponent<RectTransform>();

        ScenesContainer = GameObject.Find("ScenesContainer");
        ScenesContainerRect = ScenesContainer.GetComponent<RectTransform>();

        MissionName = GameObject.Find("MissionName").GetComponent<Text>();
        MissionDescription = GameObject.Find("MissionDescription").GetComponent<Text>();
        FlyButton = GameObject.Find("Fly").GetComponent<Button>();

        var title = GameObject.Find("Title").GetComponent<Text>();

        GameType = EncryptedPrefs.GetString("GameType", "campaign");

        LevelCollection collection = null;

        // Campaign and killbox read their lists from different components on this same GameObject.
        if (GameType == "campaign") {
            collection = GetComponent<CampaignSelector>();
            title.text = "Select a mission".ToUpper();
        } else if (GameType == "killbox") {
            collection = GetComponent<KillboxSelector>();
            title.text = "Select an arena".ToUpper();
        }

        SceneIDs = collection.SceneIDs;
        SceneNames = collection.SceneNames;
        SceneDescriptions = collection.SceneDescriptions;
        SceneAircraftClasses = collection.SceneAircraftClasses;
        SceneImages = collection.SceneImages;
        SceneAircraftBonuses = collection.SceneAircraftBonuses;

        // Unlock next level
        UnlockNextLevel();

        // Unlock first level
        if (GameType == "campaign") {
            // In campaign only the first mission is unlocked unconditionally; in killbox every
            // arena is.
            Economy.unlockLevel(SceneIDs[0]);
        } else if (GameType == "killbox") {
            foreach (var sceneID in SceneIDs) {
                Economy.unlockLevel(sceneID);
            }
        }

        Preloader.SetActive(false);

        // Create scene icons
        createSceneIcons();
        AdsManager.RemoveBanner();

        // Selecting Fly lets the Submit check in Update act on it.
        EventSystem.current.SetSelectedGameObject(GameObject.Find("Fly"), null);
    }

    void Update () {

        // Input handling
        if (Input.GetButtonDown("Horizontal") && Input.GetAxisRaw("Horizontal") > 0) {
            // Right steps one scene forward and left one back; both only set destinationScene,
            // which detectSwipe then eases toward.
            NextScene();
        } else if (Input.GetButtonDown("Horizontal") && Input.GetAxisRaw("Horizontal") < 0) {
            PreviousScene();
        }

        if (Input.GetButtonDown("Cancel")) {
            OnBackClick();
        }

        // Submit while Fly is selected on a locked scene offers the unlock purchase, but only for
        // the first scene or one whose predecessor is unlocked, the same rule createSceneIcons
        // uses to show an unlock button.
        if (Input.GetButtonDown("Submit")) {
            if (EventSystem.current.currentSelectedGameObject != null && EventSystem.current.currentSelectedGameObject.name == "Fly") {
                if (!SceneAvailability[nearestScene]) {
                    if (nearestScene > 0) {
                        if (SceneAvailability[nearestScene-1]) {
                            OnLevelUnlockClick(nearestScene);
                        }
                    } else {
                        OnLevelUnlockClick(nearestScene);
                    }
                }
            }
        }

        // Called before the early return below, so scrolling keeps working after the intro tween
        // ends.
        detectSwipe();

        // If animation has already ended, abort.
        if (animationEndedAt != 0) {
            return;
        }

        // Calculate transforms
        float elapsed = Time.time - animationStartedAt;
        // tween runs from 0 to 1 over animationDuration; at 0.15 s it is 0.5, Sinerp gives about
        // 0.707, so the container is tilted about -5.9 degrees and sits about 49.8 units up.
        float tween = Mathf.Clamp(elapsed / animationDuration, 0, 1);
        float lerpValue = Sinerp(0, 1, tween);
        float xRot = mapNumber(lerpValue, -20f, 0f);
        float yPos = mapNumber(lerpValue, 170f, 0f);

        // Apply transforms
        container.localRotation = Quaternion.Euler(xRot, 0, 0);
        container.localPosition = new Vector3(0, yPos, 0);

        // Force garbage collector
        System.GC.Collect();

        // End animation
        if (elapsed > animationDuration) {
            // A nonzero timestamp ends the tween and also enables detectSwipe.
            animationEndedAt = Time.time;
            System.GC.Collect();
        }
    }

    /// <summary>
    /// Maps s linearly from 0..1 onto b1..b2; s 0.25 with b1 -20 and b2 0 gives -15.
    /// </summary>
    float mapNumber (float s, float b1, float b2) {
        var a1 = 0;
        var a2 = 1;
        return b1 + (s-a1)*(b2-b1)/(a2-a1);
    }

    /// <summary>
    /// Quarter-sine ease: value 0 gives start, 1 gives end, and progress slows as it approaches the
    /// end.
    /// </summary>
    public static float Sinerp(float start, float end, float value) {  
        return Mathf.Lerp(start, end, Mathf.Sin(value * Mathf.PI * 0.5f));  
    }

    /// <summary>
    /// Rebuilds the strip from scratch, so it can run again after an unlock: old children are
    /// destroyed, one icon per scene name is instantiated and laid out left to right, and
    /// SceneAvailability is refilled from Economy. The first Button on an icon starts the mission;
    /// the second Image and second Button are switched on or off by availability.
    /// </summary>
    public void createSceneIcons() {
        MissionName.text = string.Empty;
        MissionDescription.text = string.Empty;

        SceneImageBoxes = new Image[SceneNames.Length];
        SceneAvailability = new bool[SceneNames.Length];

        foreach (Transform child in ScenesContainer.transform) {
            Destroy(child.gameObject);
        }

        float iconX = 0f;
        // Tracks whether the icon to the left is unlocked, so only a locked scene directly after
        // an unlocked one gets a purchase button.
        bool previousLevelAvailable = false;

        // Ends as the highest unlocked index; with none unlocked it stays 0.
        int lastAvailableIndex = 0;

        for (int i = 0; i < SceneNames.Length; i++) {
            var iconInstance = Instantiate(SceneIcon);
            iconInstance.transform.SetParent(ScenesContainer.transform);
            iconInstance.transform.localScale = new Vector3(1, 1, 1);
            iconInstance.transform.localPosition = new Vector3(0, 0, 0);
            iconInstance.transform.localRotation = Quaternion.identity;
            var rect = iconInstance.GetComponent<RectTransform>();
            rect.localPosition = new Vector3(iconX, 0, 0);
            SceneImageBoxes[i] = iconInstance.GetComponent<Image>();
            SceneImageBoxes[i].sprite = SceneImages[i];

            // Copies the loop variable so each click handler keeps its own index.
            var cacheIndex = i;

            bool available = Economy.isLevelAvailable(SceneIDs[i]);

            if (available) {
                lastAvailableIndex = i;
                iconInstance.GetComponentsInChildren<Image>()[1].gameObject.SetActive(false);
                iconInstance.GetComponentsInChildren<Button>()[1].gameObject.SetActive(false);
                iconInstance.GetComponentsInChildren<Button>()[0].onClick.AddListener(() => {
                    StartMission(cacheIndex);
                });
            } else {
                // With availability [true, true, false, false], scene 2 gets the active unlock
                // button and scene 3 shows only the second Image.
                if (previousLevelAvailable) {
                    iconInstance.GetComponentsInChildren<Image>()[1].gameObject.SetActive(false);
                    iconInstance.GetComponentsInChildren<Button>()[1].gameObject.SetActive(true);
                    iconInstance.GetComponentsInChildren<Button>()[1].onClick.AddListener(() => {
                        OnLevelUnlockClick(cacheIndex);
                    });
                } else {
                    iconInstance.GetComponentsInChildren<Image>()[1].gameObject.SetActive(true);
                    iconInstance.GetComponentsInChildren<Button>()[1].gameObject.SetActive(false);
                }
            }

            SceneAvailability[i] = available;
            previousLevelAvailable = available;
            // Icons are placed edge to edge by their own width, with no gap added.
            iconX += rect.rect.width;
        }

        // Campaign opens on the furthest unlocked mission; killbox opens on the first arena.
        if (GameType == "campaign") {
            nearestScene = lastAvailableIndex;
            previousNearestScene = lastAvailableIndex;
            referenceScene = lastAvailableIndex;
            smoothReferenceScene = lastAvailableIndex;
        } else if (GameType == "killbox") {
            nearestScene = 0;
            previousNearestScene = 0;
            referenceScene = 0;
            smoothReferenceScene = 0;
        }

        // Fly is visible only when the selected scene is unlocked.
        FlyButton.gameObject.SetActive(SceneAvailability[nearestScene]);
    }

    /// <summary>
    /// Each frame after the intro tween, reads the pointer, updates deltaX from drags, moves
    /// referenceScene, derives nearestScene, and restyles the labels and icons. Only presses whose
    /// height lies between two fractions of the screen height count; a press that starts beyond
    /// either edge threshold is held without dragging.
    /// </summary>
    public void detectSwipe() {
        if (animationEndedAt == 0)
            return;

        Vector2? touchPoint = null;
            
        // With several touches the last one in Input.touches wins, and a held mouse button
        // overrides any touch.
        if (Input.touchCount >= 1) {
            foreach (Touch activeTouch in Input.touches) {
                touchPoint = activeTouch.position;
            }
        } if (Input.GetMouseButton(0)) {
            touchPoint = Input.mousePosition;
        }
            
        int borderLeft = 0;
        // The vertical band scales with screen height; the edge thresholds scale with screen
        // width.
        double borderLeftInner = Screen.height * 0.28907330567;
        int borderRight = Screen.width;
        double borderRightInner = Screen.height * 0.83125864453;
        double leftThreshold = Screen.width * 0.19683257918;
        double rightThreshold = Screen.width * 0.80316742081;

        bool arrowsCheckResult = false;

        if (touchPoint.HasValue) {
            if (touchPoint.Value.x > borderLeft && touchPoint.Value.x < borderRight) {
                if (touchPoint.Value.y > borderLeftInner && touchPoint.Value.y < borderRightInner) {
                    // Dividing by the negated container width plus SceneIconGap, combined with the
                    // sign flip in deltaX, makes the strip move with the finger.
                    refX = touchPoint.Value.x / (-ScenesContainerRect.sizeDelta.x + SceneIconGap);
                    refY = touchPoint.Value.y / Screen.height;

                    if (!arrowsTouching) {
                        // The first frame of a press only records the start point; movement is
                        // measured from the next frame on.
                        if (!initialTouchX.HasValue) {
                            initialTouchX = touchPoint.Value.x;
                            initialTouchY = touchPoint.Value.y;
                            previousRefX = refX;
                            previousRefY = refY;
                            deltaX = 0;
                            deltaY = 0;

                            // A press beyond either edge threshold is marked and ignored until
                            // release; a press in between clears any keyboard target so the drag
                            // takes over.
                            if (touchPoint.Value.x > rightThreshold) {
                                arrowsTouching = true;
                            } else if (touchPoint.Value.x < leftThreshold) {
                                arrowsTouching = true;
                            } else {
                                // Handle swipe scrolling
                                destinationScene = null;
                            }
                        } else {
                            // With a 1000-unit container and gap 20, a 98-pixel drag to the right
                            // changes refX by -0.1, so deltaX is 0.1 and referenceScene drops by
                            // 0.1.
                            deltaX = -(refX - previousRefX);
                            deltaY = (refY - previousRefY);
                            previousRefX = refX;
                            previousRefY = refY;
                        }
                    }

                    arrowsCheckResult = true;
                }
            }
        }

        // Releasing, or leaving the band, ends the press so the next contact starts fresh.
        if (!arrowsCheckResult) {
            initialTouchX = null;
            initialTouchY = null;
            arrowsTouching = false;
        }
            
        if (!arrowsCheckResult) {
            // After release deltaX decays each frame and is zeroed below 0.01, so the strip coasts
            // before snapping.
            deltaX = Mathf.Lerp(deltaX, 0, Time.deltaTime * 2);
            deltaY = Mathf.Lerp(deltaY, 0, Time.deltaTime * 2);

            if (Mathf.Abs(deltaX) < 0.01f) {
                deltaX = 0f;
            }

            if (Mathf.Abs(deltaY) < 0.01f) {
                deltaY = 0f;
            }
        }

        // Priority: a keyboard target first, then drag movement clamped to valid indices, and only
        // once the pointer is released and the drift has stopped, an ease toward the nearest whole
        // index.
        if (destinationScene.HasValue) {
            referenceScene = Mathf.Lerp(referenceScene, destinationScene.Value, Time.deltaTime * 10f);
        } else {
            if (deltaX != 0f) {
                referenceScene = Mathf.Clamp(referenceScene - deltaX, 0f, SceneNames.Length - 1);
            } else {
                if (!arrowsCheckResult) {
                    referenceScene = Mathf.Lerp(referenceScene, nearestScene, Time.deltaTime * 5f);
                }
            }
        }

        // Rounding picks the closer scene: referenceScene 2.6 selects index 3.
        nearestScene = Mathf.Clamp(Mathf.RoundToInt(referenceScene), 0, SceneNames.Length - 1);

        // Shifts the container so the current position sits at its origin, using the first icon's
        // width as one scene step; this needs at least one scene.
        ScenesContainerRect.localPosition = new Vector3(-referenceScene * SceneImageBoxes[0].rectTransform.rect.width, ScenesContainerRect.localPosition.y, ScenesContainerRect.localPosition.z);

        MissionName.text = SceneNames[nearestScene];
        MissionDescription.text = SceneDescriptions[nearestScene];

        int k = 0;

        // Each icon is dimmed, then turned up to 50 degrees and pushed back up to 50 units by its
        // distance from referenceScene, clamped to one scene; an icon half a scene to the right
        // turns 25 degrees and sits 25 units back.
        foreach (var box in SceneImageBoxes) {
            box.color = new Color(1, 1, 1, 0.2f);

            var offset = Mathf.Clamp((k)-referenceScene, -1, 1);
            box.transform.rotation = Quaternion.Euler(0, 50 * offset, 0);
            box.transform.localPosition = new Vector3(box.transform.localPosition.x, box.transform.localPosition.y, 50*Mathf.Abs(offset));

            k ++;
        }

        SceneImageBoxes[nearestScene].color = new Color(1, 1, 1, 1);

        // When the selection changes, Fly visibility follows the new scene and the click sound
        // plays once.
        if (nearestScene != previousNearestScene) {
            FlyButton.gameObject.SetActive(SceneAvailability[nearestScene]);
            previousNearestScene = nearestScene;
            SfxManager.Play("ClickMetallic");
        }
    }

    private void NextScene() {
        OffsetScene(1);
    }

    private void PreviousScene() {
        OffsetScene(-1);
    }

    /// <summary>
    /// Steps from the pending target if there is one, so repeated presses add up before the strip
    /// arrives: from referenceScene 2.4 a right press targets 3, and a second press before arrival
    /// targets 4. The result is clamped to valid indices.
    /// </summary>
    private void OffsetScene(int offset) {
        float scene = referenceScene;

        if (destinationScene.HasValue) {
            scene = destinationScene.Value;
        }

        destinationScene = Mathf.Clamp(Mathf.RoundToInt(scene + offset), 0, SceneNames.Length - 1);
    }

    private void OnBackClick() {
        SceneManager.LoadScene("MainMenu");
        SfxManager.Play("ClickMetallic");
    }

    /// <summary>
    /// Hands the choice to the next scene through EncryptedPrefs: scene ID, game type, and that
    /// scene's aircraft class and bonuses, all read at nearestScene.
    /// </summary>
    private void OnFlyClick() {
        Preloader.SetActive(true);
        SfxManager.Play("ClickMetallic");
        string scene = SceneIDs[nearestScene];
        EncryptedPrefs.SetString("scene", scene);
        EncryptedPrefs.SetString("gameType", GameType);
        EncryptedPrefs.SetString("aircraftClass", SceneAircraftClasses[nearestScene]);
        EncryptedPrefs.SetString("aircraftBonuses", SceneAircraftBonuses[nearestScene]);
        SceneManager.LoadScene("AircraftSelector");
    }

    /// <summary>
    /// Sets the selection first because OnFlyClick reads every value at nearestScene.
    /// </summary>
    private void StartMission(int sceneIndex) {
        nearestScene = sceneIndex;
        OnFlyClick();
    }

    /// <summary>
    /// The purchase callback unlocks the scene by ID and rebuilds the icons, so availability,
    /// buttons and Fly visibility all reflect the unlock.
    /// </summary>
    private void OnLevelUnlockClick(int sceneIndex) {
        Debug.Log(sceneIndex);
        Economy.BuyAndConsumeSpecific("unlock_level", "Unlock a level", () => {
            var scene = SceneIDs[sceneIndex];
            Economy.unlockLevel(scene);
            createSceneIcons();
            Debug.Log("level is now available.");
        }, null);
    }

    /// <summary>
    /// Unlocks the scene that follows the stored completed-mission ID in SceneIDs; with IDs [A, B,
    /// C] and A stored, B is unlocked, while a stored C or an unknown ID unlocks nothing.
    /// </summary>
    void UnlockNextLevel() {
        var nextLevel = EncryptedPrefs.GetString("mission:success", string.Empty);
        PlayerPrefs.DeleteKey("mission:success");

        if (nextLevel != string.Empty) {
            bool found = false;

            foreach (var scene in SceneIDs) {
                if (found) {
                    Economy.unlockLevel(scene);
                    break;
                }

                if (scene == nextLevel) {
                    found = true;
                }
            }
        }
    }
}
