/*
 * Runs the in-flight HUD and the menus around it. Start looks up named UI children once. Update
 * then reads the player's flight state every frame to show, hide, rotate and pulse controls, feed
 * stick input and play queued title messages. Keyboard, gamepad and touch input flow through
 * invisibleControls into Player.flight. Button handlers switch modes and open modal panels that
 * freeze the game through Time.timeScale. Player and Damage are fetched by ResetPlayer on the
 * first Update, and most methods use them and the looked-up objects without null checks, so
 * Start's lookup and that first Update must run first.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using System;

public class UiController : MonoBehaviour
{
    /// <summary>
    /// Holds a prefab reference until initializeIAP replaces it with its own instantiated copy.
    /// After that first call the field points at the scene instance, not the prefab.
    /// </summary>
    public GameObject iapContainer;

    private bool iapInitialized = false;

    private GameObject pauseButton;
    private RectTransform rings;
    private RectTransform dogFightRings;
    private GameObject gunRangeShade;
    private RectTransform indicator;
    private GameObject damageSkin;
    private GameObject thrusterButton;
    private GameObject thrusterButtonBackdrop;
    private GameObject cruiseButton;
    private GameObject cruiseButtonBackdrop;
    private GameObject nvgButton;
    private GameObject nvgButtonBackdrop;
    private GameObject flaresButton;
    private GameObject counterButton;
    private GameObject dogFightButton;
    private GameObject currentMissileImage;
    private GameObject gunButton;
    private GameObject leftArrow;
    private GameObject rightArrow;
    private GameObject missileButton;
    private GameObject missileReloadProgress;
    private Text missileName;
    private GameObject fireMinigunArea;
    private GameObject fireMissileArea;
    private GameObject settingsPanel;
    private GameObject invertYAxisPanel;
    private GameObject cruiseControlPanel;
    private GameObject pauseMenu;
    private GameObject successPanel;
    private GameObject failedPanel;
    private GameObject rightThumb;
    private GameObject rightThumbImage;
    private GameObject leftThumb;
    private GameObject leftThumbImage;
    private GameObject title;
    private GameObject subtitle;
    private GameObject bossDamage;
    private GameObject bossDamageBar;
    private GameObject bossLabel;
    private GameObject joypad;
    private Vector2 joypadinitialPosition;
    private RectTransform joypadTransform;
    private Image joypadImage;
    private bool joypadDown;
    /// <summary>
    /// Empty means no tutorial focus is active. While it holds an item name, Update keeps the
    /// cruise button, its backdrop and the thruster backdrop hidden.
    /// </summary>
    private string focusedAt = string.Empty;
    /// <summary>
    /// Only "X" or "Y" animate the left-thumb hint. Any other value, including the empty default of
    /// activateLeftThumb, leaves the image where it is.
    /// </summary>
    private string leftThumbAxis = "Y";
    private GameObject respawnPanel;
    private GameObject respawnTitle;
    private GameObject respawnSubtitle;
    private GameObject paidRespawnsPanel;
    /// <summary>
    /// Zero means no respawn banner is counting down. Otherwise it holds the Time.time at which
    /// showRespawnMessage ran, and Update clears it 3 seconds later.
    /// </summary>
    private float respawnedAt;

    private PlayerController Player;
    private DamageManager Damage;

    private bool isMinigunButtonDown = false;
    private bool isMissileButtonDown = false;
    private bool isFlareDown = false;
    /// <summary>
    /// These flags hold last frame's availability, so the alarm and the one-time help screens fire
    /// only on the frame a flare or dog-fight chance appears.
    /// </summary>
    private bool previouslyFlareAvailable = false;
    private bool previouslyDogfightAvailable = false;
    private bool initialized = false;
    private bool finished = false;
    private float startedAt;
    /// <summary>
    /// Set by focusAt and run by triggerFocusCallback when the player releases the flares button or
    /// clicks dog fight.
    /// </summary>
    private Action focusCallback;
    private bool nvgActive = false;
    /// <summary>
    /// Filled by initNVG with the scene's real ambient settings, so OnNvgClick can restore them
    /// when night vision is turned off.
    /// </summary>
    private float realAmbientIntensity;
    private Color realAmbientLight = Color.white;

    /// <summary>
    /// Screen position of the touch that anchors the virtual stick. It stays null until a touch
    /// lands in the stick zone and is reset to null when no touch qualifies.
    /// </summary>
    private float? initialTouchX;
    private float? initialTouchY;
    private float previousDeltaX;
    private float previousDeltaY;

    /// <summary>
    /// When true, a failure is reported through showSuccessPanel instead, and the mission status
    /// text reads "ARENA CLOSED".
    /// </summary>
    [HideInInspector]
    public bool isIndeterminate = false;

    void Start()
    {
        startedAt = Time.realtimeSinceStartup;

        // Passing true includes inactive children, so panels that start hidden, such as the pause
        // or settings menus, are still found. If two children share a name, the one visited last
        // wins.
        var childTransforms = GetComponentsInChildren<RectTransform>(true);

        foreach (var child in childTransforms)
        {
            if (child.gameObject.name == "PauseButton")
                pauseButton = child.gameObject;

            if (child.gameObject.name == "Rings")
                rings = child.GetComponent<RectTransform>();

            if (child.gameObject.name == "DogFightRings")
                dogFightRings = child.GetComponent<RectTransform>();

            if (child.gameObject.name == "GunRangeShade")
                gunRangeShade = child.gameObject;

            if (child.gameObject.name == "Indicator")
                indicator = child.GetComponent<RectTransform>();

            if (child.gameObject.name == "DamageSkin")
                damageSkin = child.gameObject;

            if (child.gameObject.name == "ThrusterButton")
                thrusterButton = child.gameObject;

            if (child.gameObject.name == "ThrusterButtonBackdrop")
                thrusterButtonBackdrop = child.gameObject;

            if (child.gameObject.name == "CruiseButton")
                cruiseButton = child.gameObject;

            if (child.gameObject.name == "CruiseButtonBackdrop")
                cruiseButtonBackdrop = child.gameObject;

            if (child.gameObject.name == "NvgButton")
                nvgButton = child.gameObject;

            if (child.gameObject.name == "NvgButtonBackdrop")
                nvgButtonBackdrop = child.gameObject;

            if (child.gameObject.name == "FlaresButton")
                flaresButton = child.gameObject;

            if (child.gameObject.name == "CounterButton")
                counterButton = child.gameObject;

            if (child.gameObject.name == "DogFightButton")
                dogFightButton = child.gameObject;

            if (child.gameObject.name == "CurrentMissileImage")
                currentMissileImage = child.gameObject;

            if (child.gameObject.name == "MissileButton")
                missileButton = child.gameObject;

            if (child.gameObject.name == "MissileName")
                missileName = child.gameObject.GetComponent<Text>();

            if (child.gameObject.name == "GunButton")
                gunButton = child.gameObject;

            if (child.gameObject.name == "LeftArrow")
                leftArrow = child.gameObject;

            if (child.gameObject.name == "RightArrow")
                rightArrow = child.gameObject;

            if (child.gameObject.name == "MissileReloadProgress")
                missileReloadProgress = child.gameObject;

            if (child.gameObject.name == "FireMinigunArea")
                fireMinigunArea = child.gameObject;

            if (child.gameObject.name == "FireMissileArea")
                fireMissileArea = child.gameObject;

            if (child.gameObject.name == "SettingsPanel")
                settingsPanel = child.gameObject;

            if (child.gameObject.name == "InvertYAxisPanel")
                invertYAxisPanel = child.gameObject;

            if (child.gameObject.name == "CruiseControlPanel")
                cruiseControlPanel = child.gameObject;

            if (child.gameObject.name == "PauseMenu")
                pauseMenu = child.gameObject;

            if (child.gameObject.name == "SuccessPanel")
                successPanel = child.gameObject;

            if (child.gameObject.name == "FailedPanel")
                failedPanel = child.gameObject;

            if (child.gameObject.name == "LeftThumb")
                leftThumb = child.gameObject;

            if (child.gameObject.name == "LeftThumbImage")
                leftThumbImage = child.gameObject;

            if (child.gameObject.name == "RightThumb")
                rightThumb = child.gameObject;

            if (child.gameObject.name == "RightThumbImage")
                rightThumbImage = child.gameObject;

            if (child.gameObject.name == "Title")
                title = child.gameObject;

            if (child.gameObject.name == "Subtitle")
                subtitle = child.gameObject;

            if (child.gameObject.name == "BossDamage")
                bossDamage = child.gameObject;

            if (child.gameObject.name == "BossDamageBar")
                bossDamageBar = child.gameObject;

            if (child.gameObject.name == "BossLabel")
                bossLabel = child.gameObject;

            if (child.gameObject.name == "Joypad")
            {
                joypad = child.gameObject;
                joypadTransform = joypad.GetComponent<RectTransform>();
                joypadImage = joypad.GetComponent<Image>();
                // The stick graphic's starting anchored position is recorded here.
                // invisibleControls later moves the stick by world position under the finger.
                joypadinitialPosition = joypadTransform.anchoredPosition;
            }

            if (child.gameObject.name == "RespawnPanel")
                respawnPanel = child.gameObject;

            if (child.gameObject.name == "RespawnTitle")
                respawnTitle = child.gameObject;

            if (child.gameObject.name == "RespawnSubtitle")
                respawnSubtitle = child.gameObject;

            if (child.gameObject.name == "PaidRespawnsPanel")
                paidRespawnsPanel = child.gameObject;
        }

        // The respawn panel starts hidden. On devices without touch input, the virtual stick
        // graphic is hidden as well.
        Handheld.ClearShaderCache();
        respawnPanel.SetActive(false);

        if (!Input.touchSupported)
        {
            joypad.SetActive(false);
        }
    }

    /// <summary>
    /// Finds the object tagged "Player" and caches its controller and damage manager, then resets
    /// HUD parts for a fresh life. The missile image refresh is queued through
    /// Loom.QueueOnMainThread rather than run inline.
    /// </summary>
    public void ResetPlayer()
    {
        Player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
        Damage = Player.GetComponent<DamageManager>();

        missileReloadProgress.SetActive(true);
        rings.gameObject.SetActive(true);

        title.SetActive(false);
        subtitle.SetActive(false);

        Loom.QueueOnMainThread(() =>
        {
            refreshMissileImage();
        });
    }

    void Update()
    {
        // The first Update does the player lookup, so an object tagged "Player" must exist by then
        // or the lookup throws.
        if (!initialized)
        {
            ResetPlayer();
            refreshMissileImage();

            initialized = true;
        }

        // Both checks are needed because Unity's == also reports destroyed objects as null, while
        // ReferenceEquals catches a truly unset reference.
        if (ReferenceEquals(Player, null) || Player == null)
            return;

        if (ReferenceEquals(Player.flight, null) || Player.flight == null)
            return;

        invisibleControls();
        keyboardControls();

        // The on-screen fire buttons only set flags on press and release. Re-invoking the handlers
        // here keeps firing every frame while a button is held. Because this runs after
        // invisibleControls, it re-asserts isFiringMinigun, which that method clears each frame.
        if (isMinigunButtonDown)
            OnMinigunDown();

        if (isMissileButtonDown)
            OnMissileDown();

        if (Player.flight.WeaponControl != null)
        {
            // The reload fraction becomes the bar's horizontal scale. For example, 0.5 draws the
            // bar at half width.
            var reloadProgress = Player.flight.WeaponControl.reloadProgress();

            missileReloadProgress.transform.localScale = new Vector3(reloadProgress, 1.0f, 1.0f);
        }

        if (Player.canCruise && focusedAt == string.Empty)
        {
            cruiseButtonBackdrop.SetActive(Player.flight.ControlType == "cruise");

            cruiseButton.SetActive(true);
        }
        else
        {
            cruiseButtonBackdrop.SetActive(false);
            cruiseButton.SetActive(false);
        }

        if (Player.flight.throttle && focusedAt == string.Empty)
        {
            thrusterButtonBackdrop.SetActive(true);
        }
        else
        {
            thrusterButtonBackdrop.SetActive(false);
        }

        leftArrow.SetActive(Player.canSwitchWeapons);
        rightArrow.SetActive(Player.canSwitchWeapons);

        // This pulse is shared by the flares, counter, dog-fight and respawn subtitle. For
        // example, at 10 s Rotation is 9200, and Scale is sin(9200·π/180·0.5 + 1)·0.05 + 1, which
        // always lies between 0.95 and 1.05. It uses real time, so it keeps pulsing while the game
        // is frozen.
        float Rotation = Time.realtimeSinceStartup * 0.23f * 4000;
        float Scale = Mathf.Sin((Rotation * Mathf.PI / 180) * 0.5f + 1.0f) * 0.05f + 1.0f;

        // Only one special button shows at a time, in the priority flares, then counter, then dog
        // fight. Flares stay offered only until 2 seconds of game time after flaresAvailableAt.
        if (Player.flight.usesFlares && Player.flight.flaresAvailable && Time.time < Player.flight.flaresAvailableAt + 2.0f)
        {
            flaresButton.SetActive(true);

            counterButton.SetActive(false);
            dogFightButton.SetActive(false);
            previouslyDogfightAvailable = false;

            flaresButton.transform.localScale = new Vector3(Scale, Scale, 1.0f);

            // Holding the flares button throws a flare on every frame that this branch runs.
            if (isFlareDown == true)
                Player.flight.throwFlare();

            // On the first frame flares become available, the alarm starts. The first time ever,
            // stored under "flare-helped", the game also freezes on a focus screen whose callback,
            // endFocus, runs when the flares button is released.
            if (previouslyFlareAvailable == false)
            {
                previouslyFlareAvailable = true;

                Player.startAlarm();

                if (EncryptedPrefs.GetBool("flare-helped", false) == false)
                {

                    Loom.QueueOnMainThread(() =>
                    {
                        focusAt("centerIcon", () => { endFocus(); });
                    });

                    EncryptedPrefs.SetBool("flare-helped", true);
                }
            }
        }
        else
        {
            // On the frame flares stop being available, the alarm is stopped once. The flags then
            // reset so the next appearance triggers again.
            if (previouslyFlareAvailable == true)
                Player.stopAlarm();

            previouslyFlareAvailable = false;
            flaresButton.SetActive(false);
            isFlareDown = false;

            // The counter option is never offered while already in "maneuver" control.
            if (Player.flight.usesCounterManeuver && Player.flight.counterAvailable && Player.flight.ControlType != "maneuver")
            {
                counterButton.SetActive(true);
                dogFightButton.SetActive(false);
                previouslyDogfightAvailable = false;

                counterButton.transform.localScale = new Vector3(Scale, Scale, 1.0f);
            }
            else
            {
                counterButton.SetActive(false);

                // Dog fight requires all three flight flags and is hidden during "maneuver" and
                // "dogFight" control. The first sighting ever, stored under "dogfight-helped",
                // opens a focus screen that ends when dog fight is clicked.
                if (Player.flight.usesDogFight && Player.flight.dogFightAvailable && Player.flight.dogFightOption && Player.flight.ControlType != "maneuver" && Player.flight.ControlType != "dogFight")
                {
                    dogFightButton.SetActive(true);

                    dogFightButton.transform.localScale = new Vector3(Scale, Scale, 1.0f);

                    if (previouslyDogfightAvailable == false)
                    {
                        previouslyDogfightAvailable = true;

                        if (EncryptedPrefs.GetBool("dogfight-helped", false) == false)
                        {

                            Loom.QueueOnMainThread(() =>
                            {
                                focusAt("centerIcon", () => { endFocus(); });
                            });

                            EncryptedPrefs.SetBool("dogfight-helped", true);
                        }
                    }
                }
                else
                {
                    previouslyDogfightAvailable = false;
                    dogFightButton.SetActive(false);
                }
            }
        }

        // In direct and dog-fight modes the rings follow the fighter body's roll. In cruise they
        // counter-rotate with the player transform. Any other mode leaves the rotation at 0.
        float frameRotation = 0.0f;

        if (Player.flight.ControlType == "direct" || Player.flight.ControlType == "dogFight")
        {
            frameRotation = Player.FighterBody.transform.rotation.eulerAngles.z;
        }
        else if (Player.flight.ControlType == "cruise")
        {
            frameRotation = -Player.gameObject.transform.rotation.eulerAngles.z;
        }

        // Rounding to quarter degrees makes the rings move in 0.25° steps. For example, 12.37
        // becomes Round(49.48)/4 = 12.25.
        frameRotation = Mathf.Round(frameRotation * 4) / 4;

        // In other control types, such as "maneuver", neither ring set is switched here and they
        // keep their last state.
        if (Player.flight.ControlType == "direct" || Player.flight.ControlType == "cruise")
        {
            rings.gameObject.SetActive(true);
            dogFightRings.gameObject.SetActive(false);

            rings.localRotation = Quaternion.Euler(0.0f, 0.0f, frameRotation);
        }
        else if (Player.flight.ControlType == "dogFight")
        {
            rings.gameObject.SetActive(false);
            dogFightRings.gameObject.SetActive(true);

            dogFightRings.localRotation = Quaternion.Euler(0.0f, 0.0f, frameRotation);
        }

        if (Player.nearestTarget != null)
        {
            indicator.gameObject.SetActive(true);
            indicator.localRotation = Quaternion.Euler(0.0f, 0.0f, Mathf.Round(Player.nearestTargetAngle * 4) / 4);
        }
        else
        {
            indicator.gameObject.SetActive(false);
        }

        // The damage overlay grows more opaque as HP drops below HPmax. At full health it is
        // switched off entirely.
        if (Damage.HP < Damage.HPmax)
        {
            damageSkin.SetActive(true);
            damageSkin.GetComponent<Image>().color = new Color(1, 1, 1, 1 - Damage.HP / Damage.HPmax);
        }
        else
        {
            damageSkin.SetActive(false);
        }

        // The hint swings ±30 units at 5 radians per second of real time, so it still animates
        // while Time.timeScale is 0.
        if (leftThumb.activeSelf)
        {
            if (leftThumbAxis == "X")
            {
                float x = Mathf.Sin(Time.realtimeSinceStartup * 5) * 30;

                leftThumbImage.transform.localPosition = new Vector3(x, 0, 0);
            }
            else if (leftThumbAxis == "Y")
            {
                float y = Mathf.Sin(Time.realtimeSinceStartup * 5) * 30;

                leftThumbImage.transform.localPosition = new Vector3(0, y, 0);
            }
        }

        // The message expires after its duration in Time.time, which does not advance while the
        // game is frozen, so paused time does not use up a message.
        if (currentMessage != null)
        {
            if (Time.time > lastMessageShownAt + currentMessage.Value.duration)
            {
                title.SetActive(false);
                subtitle.SetActive(false);
            }
        }

        // The next message is taken only once the title is hidden, so queued messages play one
        // after another. A bundle with an empty title and subtitle shows blank text for its
        // duration, acting as a gap.
        if (title.activeSelf == false && messagesQueue.Count > 0)
        {
            currentMessage = messagesQueue.Dequeue();

            Text title_text = title.GetComponent<Text>();
            Text subtitle_text = subtitle.GetComponent<Text>();

            if (currentMessage.Value.title != string.Empty || currentMessage.Value.subtitle != string.Empty)
            {
                // For example, the title "wave two" is shown as "<<WAVE TWO>>" in the bundle's
                // team color.
                title_text.text = "<<" + currentMessage.Value.title.ToUpper() + ">>";
                subtitle_text.text = (currentMessage.Value.subtitle);
                title_text.color = currentMessage.Value.titleColor;
            }
            else
            {
                title_text.text = string.Empty;
                subtitle_text.text = string.Empty;
            }

            title.SetActive(true);
            subtitle.SetActive(true);

            lastMessageShownAt = Time.time;
        }

        // The banner pulses and hides itself 3 seconds of game time after it was shown. Resetting
        // the timestamp to 0 stops this check.
        if (respawnedAt != 0)
        {
            respawnSubtitle.transform.localScale = new Vector3(Scale, Scale, 1.0f);

            if (Time.time > respawnedAt + 3.0f)
            {
                respawnPanel.SetActive(false);

                respawnedAt = 0;
            }
        }
    }

    /// <summary>
    /// Maps Input Manager buttons and axes onto the same actions as the on-screen controls. Each
    /// action is gated on its on-screen control being active, so controls hidden by focus or by
    /// game state cannot be triggered by keys either.
    /// </summary>
    public void invisibleControls()
    {
        if (Player == null)
            return;

        if (Player.flight == null)
            return;

        if ((Input.GetButtonDown("MissileFire")) && missileButton.activeInHierarchy == true)
        {
            Player.flight.WeaponControl.LaunchWeapon();
        }

        // Minigun firing is cleared each frame and set again only while a fire input is held.
        Player.flight.isFiringMinigun = false;
        gunRangeShade.SetActive(false);

        if (Input.GetButton("MinigunFire") && fireMinigunArea.activeInHierarchy == true)
        {
            Player.flight.isFiringMinigun = true;

            gunRangeShade.SetActive(true);
            Player.flight.WeaponControl.LaunchMinigun();
        }

        if (Input.GetButtonDown("Cruise"))
        {
            OnCruiseClick();
        }

        if (Input.GetButtonDown("Throttle"))
        {
            OnThrusterClick();
        }

        if (Input.GetButtonDown("Switch"))
        {
            OnNextMissileClick();
        }

        // "Special" is read with GetButton, so it repeats every frame while held and picks
        // whichever special button is showing.
        if (Input.GetButton("Special"))
        {
            ActivateSpecial();
        }

        if (Input.GetButtonDown("NVG"))
        {
            OnNvgClick();
        }

        if (Input.GetButtonDown("Pause"))
        {
            OnPauseClick();
        }

        joypadDown = false;

        Vector2 direction = new Vector2(0, 0);

        // A non-zero keyboard or gamepad axis wins outright, and touch input is then ignored for
        // this frame.
        var direct = new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical") * (Player.invertY ? -1 : 1));

        if (Mathf.Abs(direct.x) > 0 || Mathf.Abs(direct.y) > 0)
        {
            direction = direct;
        }
        else
        {
            var wasTouched = false;

            if (Input.touchCount >= 1)
            {
                foreach (var touch in Input.touches)
                {
                    var position = touch.position;

                    // Only touches in the left half of the screen and the lower three quarters
                    // steer. The first qualifying touch anchors the stick and yields no direction
                    // on that frame.
                    if (position.x <= Screen.width / 2 && position.y <= Screen.height * 0.75f)
                    {
                        if (initialTouchX == null)
                        {
                            initialTouchX = position.x;
                            initialTouchY = position.y;

                            wasTouched = true;
                        }
                        else
                        {
                            // Displacement is scaled so that a quarter of the screen width or a
                            // third of its height equals 1. For example, on 1920×1080 with the
                            // anchor at (400,300) and the finger at (640,480), x = 240/480 = 0.5
                            // and y = 180/360 = 0.5.
                            var x = (position.x - initialTouchX.Value) / (Screen.width / 4);
                            var y = (position.y - initialTouchY.Value) / (Screen.height / 3);

                            // Each axis is blended slightly toward last frame's value. At 60 fps
                            // the weight is about 0.008, so nearly all of the new value is kept.
                            x = Mathf.Lerp(x, previousDeltaX, Time.deltaTime * 0.5f);
                            y = Mathf.Lerp(y, previousDeltaY, Time.deltaTime * 0.5f);

                            direction = new Vector2(x, y * (Player.invertY ? -1 : 1));
                            wasTouched = true;

                            previousDeltaX = x;
                            previousDeltaY = y;

                            joypadTransform.localRotation = Quaternion.Euler(0, 0, (x + y) * 180);
                            joypadTransform.position = new Vector3(position.x, position.y, 0);

                            joypadDown = true;

                            // Once a steering direction is produced, the remaining touches are
                            // skipped for this frame.
                            break;
                        }
                    }
                }
            }

            // With no qualifying touch, the anchor is dropped, so the next touch re-anchors the
            // stick where it lands.
            if (wasTouched == false)
            {
                direction = new Vector2();

                initialTouchX = null;
                initialTouchY = null;
            }
        }

        if (Player && Player.flight)
        {
            Player.flight.AxisControl(direction);

            // OnAxis is raised only for a non-zero direction, although AxisControl also receives
            // zero to let the stick settle.
            if (Mathf.Abs(direction.x) > 0 || Mathf.Abs(direction.y) > 0)
            {
                if (Player.OnAxis != null)
                    Player.OnAxis();
            }
        }

        // The stick image fades in at rate 7 and out at rate 4.5 per second of scaled time. It
        // stops fading while Time.timeScale is 0.
        joypadImage.color = Color.Lerp(joypadImage.color, new Color(1, 1, 1, (joypadDown == true ? 1 : 0)), Time.deltaTime * (joypadDown == true ? 7 : 4.5f));
    }

    public void keyboardControls()
    {
        // Submit dismisses whichever mission-end panel is open.
        if (Input.GetButtonDown("Submit"))
        {
            if (successPanel.activeSelf)
                OnSuccessTap();

            if (failedPanel.activeSelf)
                OnFailedTap();
        }
    }

    /// <summary>
    /// Freezes the game and strips the HUD down to a tutorial view. The "fire" item brings back
    /// only the missile controls. The camera is pointed through Player.View.focusAt, and the
    /// callback is kept for triggerFocusCallback.
    /// </summary>
    public void focusAt(string item, Action callback = null)
    {
        focusCallback = callback;

        pauseButton.SetActive(false);
        indicator.gameObject.SetActive(false);
        rings.gameObject.SetActive(false);
        dogFightRings.gameObject.SetActive(false);
        damageSkin.SetActive(false);
        thrusterButton.SetActive(false);
        thrusterButtonBackdrop.SetActive(false);
        cruiseButton.SetActive(false);
        cruiseButtonBackdrop.SetActive(false);
        flaresButton.SetActive(false);
        counterButton.SetActive(false);
        dogFightButton.SetActive(false);
        currentMissileImage.SetActive(false);
        missileButton.SetActive(false);
        missileReloadProgress.SetActive(false);
        gunButton.SetActive(false);
        leftArrow.SetActive(false);
        rightArrow.SetActive(false);
        fireMinigunArea.SetActive(false);
        fireMissileArea.SetActive(false);

        if (item == "fire")
        {
            Player.View.focusAt(0.8f, 0.1f);

            missileButton.SetActive(true);
            fireMissileArea.SetActive(true);
            currentMissileImage.SetActive(true);
        }

        if (item == "centerIcon")
        {
            Player.View.focusAt(0.5f, 0.8f);
        }

        focusedAt = item;

        Time.timeScale = 0.0f;

        // Update is run at once, so the per-frame HUD refresh happens under the new focus state
        // without waiting for the next frame.
        Update();
    }

    /// <summary>
    /// Turns every control in the list back on and restores Time.timeScale to 1. On later frames
    /// Update hides again whichever of these its own conditions do not allow, such as the special
    /// buttons, arrows, indicator and backdrops.
    /// </summary>
    public void endFocus()
    {
        focusedAt = string.Empty;

        Player.View.endFocus();

        Time.timeScale = 1.0f;

        pauseButton.SetActive(true);
        indicator.gameObject.SetActive(true);
        rings.gameObject.SetActive(true);
        damageSkin.SetActive(true);
        thrusterButton.SetActive(true);
        thrusterButtonBackdrop.SetActive(true);
        cruiseButton.SetActive(true);
        cruiseButtonBackdrop.SetActive(true);
        flaresButton.SetActive(true);
        counterButton.SetActive(true);
        dogFightButton.SetActive(true);
        currentMissileImage.SetActive(true);
        missileButton.SetActive(true);
        missileReloadProgress.SetActive(true);
        gunButton.SetActive(true);
        leftArrow.SetActive(true);
        rightArrow.SetActive(true);
        fireMinigunArea.SetActive(true);
        fireMissileArea.SetActive(true);
    }

    private void triggerFocusCallback()
    {
        if (focusCallback != null)
            focusCallback();
    }

    /// <summary>
    /// The axis decides which way the hint image slides; see leftThumbAxis.
    /// </summary>
    public void activateLeftThumb(string axis = "")
    {
        leftThumbAxis = axis;
        leftThumb.SetActive(true);
    }

    public void dectivateLeftThumb()
    {
        leftThumb.SetActive(false);
    }

    /// <summary>
    /// Called on pointer-down and then again every frame by Update until OnMinigunUp clears the
    /// flag.
    /// </summary>
    public void OnMinigunDown()
    {
        gunRangeShade.SetActive(true);
        Player.flight.isFiringMinigun = true;
        isMinigunButtonDown = true;

        Player.flight.WeaponControl.LaunchMinigun();
    }

    public void OnMinigunUp()
    {
        gunRangeShade.SetActive(false);
        Player.flight.isFiringMinigun = false;
        isMinigunButtonDown = false;
    }

    /// <summary>
    /// LaunchWeapon is called every frame while the missile button is held, through Update. Any
    /// limit on launch rate comes from WeaponControl.
    /// </summary>
    public void OnMissileDown()
    {
        isMissileButtonDown = true;

        Player.flight.WeaponControl.LaunchWeapon();
    }

    public void OnMissileUp()
    {
        isMissileButtonDown = false;
    }

    public void OnFlaresDown()
    {
        isFlareDown = true;
    }

    public void OnFlaresUp()
    {
        // Releasing the flares button also ends a pending flare tutorial focus through the stored
        // callback.
        triggerFocusCallback();

        isFlareDown = false;
    }

    /// <summary>
    /// The instance ID of the weapon last drawn. It starts at 0, and the icon and name are
    /// rewritten only when the current weapon's ID differs.
    /// </summary>
    private int previousMissile = 0;

    public void OnNextMissileClick()
    {
        // Each cycle action is gated on the visibility of its arrow: next on leftArrow, previous
        // on rightArrow.
        if (leftArrow.activeInHierarchy == true)
        {
            Player.flight.WeaponControl.NextMissile();

            refreshMissileImage();

            SfxManager.Play("switch");
        }
    }

    public void OnPreviousMissileClick()
    {
        if (rightArrow.activeInHierarchy == true)
        {
            Player.flight.WeaponControl.PreviousMissile();

            refreshMissileImage();

            SfxManager.Play("switch");
        }
    }

    void refreshMissileImage()
    {
        // Does nothing until the player, its flight component and the controller are all present
        // and enabled. The icon alpha is reset to fully opaque whenever the icon is redrawn.
        if (Player && Player.flight && Player.enabled)
        {
            var currentWeapon = Player.flight.WeaponControl.GetCurrentWeapon();

            if (currentWeapon.GetInstanceID() != previousMissile)
            {
                Image image = currentMissileImage.GetComponent<Image>();
                image.color = new Color(1, 1, 1, 1);
                image.sprite = currentWeapon.WeaponIcon;

                previousMissile = currentWeapon.GetInstanceID();

                missileName.text = currentWeapon.RealName.ToUpper();
            }
        }
    }

    private void OnCruiseClick()
    {
        if (cruiseButton.activeInHierarchy == true)
        {
            SfxManager.Play("ClickMetallic");

            // Leaving cruise switches back at once. Entering it shows a confirmation panel until
            // the player has accepted once, which is recorded under "cruise:aware" by OnCruiseYes.
            if (Player.flight.ControlType == "cruise")
            {
                Player.swapControls();
            }
            else
            {
                if (EncryptedPrefs.GetBool("cruise:aware", false) == false)
                {
                    cruiseControlPanel.SetActive(true);

                    // Preselecting the No button gives gamepad and keyboard navigation a starting
                    // focus. The panel is activated first because GameObject.Find only finds
                    // active objects.
                    EventSystem.current.SetSelectedGameObject(GameObject.Find("CruiseNo"));

                    Time.timeScale = 0.0f;
                }
                else
                {
                    Player.swapControls();
                }
            }
        }
    }

    private void OnThrusterClick()
    {
        if (thrusterButton.activeInHierarchy == true)
        {
            SfxManager.Play("ClickMetallic");
            Player.flight.toggleThrottle();
        }
    }

    /// <summary>
    /// Swap the subtitle between white text with a black outline and black text with a white
    /// outline.
    /// </summary>
    public void lightText()
    {
        subtitle.GetComponent<Text>().color = Color.white;
        subtitle.GetComponent<Outline>().effectColor = Color.black;
    }
    public void darkText()
    {
        subtitle.GetComponent<Text>().color = Color.black;
        subtitle.GetComponent<Outline>().effectColor = Color.white;
    }

    public void initNVG()
    {
        // The button is activated first because OnNvgClick only acts while nvgButton is active in
        // the hierarchy.
        nvgButton.SetActive(true);

        realAmbientIntensity = RenderSettings.ambientIntensity;
        realAmbientLight = RenderSettings.ambientLight;

        lightText();

        // Cleared in advance so that the following OnNvgClick turns night vision on. The real
        // ambient values are captured first so they can be restored later.
        nvgActive = false;

        OnNvgClick();
    }

    private void OnNvgClick()
    {
        if (nvgButton.activeInHierarchy == true)
        {
            // Turning night vision off restores the ambient values captured in initNVG. Turning it
            // on applies a fixed tint and intensity 2.
            if (nvgActive == true)
            {
                nvgButtonBackdrop.SetActive(false);

                RenderSettings.ambientLight = realAmbientLight;
                RenderSettings.ambientIntensity = realAmbientIntensity;

                nvgActive = false;
            }
            else
            {
                nvgButtonBackdrop.SetActive(true);

                RenderSettings.ambientLight = new Color(0, 1, 0.3372549f);
                RenderSettings.ambientIntensity = 2.0f;

                nvgActive = true;
            }
        }
    }

    private void OnCounterClick()
    {
        if (counterButton.activeInHierarchy == true)
        {
            Player.flight.randomCounterManeuver(null);
        }
    }

    /// <summary>
    /// Only one special action fires per call, in the priority flares, then dog fight, then
    /// counter, following which button Update is showing.
    /// </summary>
    public void ActivateSpecial()
    {
        if (flaresButton.activeInHierarchy == true)
        {
            Player.flight.throwFlare();
        }
        else if (dogFightButton.activeInHierarchy == true)
        {
            OnDogFightClick();
        }
        else if (counterButton.activeInHierarchy == true)
        {
            OnCounterClick();
        }
    }

    private void OnDogFightClick()
    {
        if (dogFightButton.activeInHierarchy == true)
        {
            // Clicking dog fight also ends a pending dog-fight tutorial focus through the stored
            // callback.
            triggerFocusCallback();

            Player.flight.dogFight(Player.flight.dogFightOption);
        }
    }

    public void OnPauseClick()
    {
        if (pauseButton.activeInHierarchy == true)
        {
            showPauseMenu();
            SfxManager.Play("ClickMetallic");
        }
    }

    /// <summary>
    /// The panel is activated before the GameObject.Find calls because Find only returns active
    /// objects. Saved values are loaded into the widgets, with defaults of 0.7 music, 1.0 effects
    /// and no Y inversion.
    /// </summary>
    public void showSettingsPanel()
    {
        SfxManager.Play("ClickMetallic");

        settingsPanel.SetActive(true);

        EventSystem.current.SetSelectedGameObject(GameObject.Find("SaveButton"));

        Time.timeScale = 0.0f;

        float musicVolume = EncryptedPrefs.GetFloat("MusicVolume", 0.7f);

        GameObject.Find("MusicSlider").GetComponent<Slider>().value = musicVolume;

        float sfxVolume = EncryptedPrefs.GetFloat("SFXVolume", 1.0f);

        GameObject.Find("SFXSlider").GetComponent<Slider>().value = sfxVolume;

        bool invertY = EncryptedPrefs.GetInt("invertY", 0) != 0;

        GameObject.Find("InvertYToggle").GetComponent<Toggle>().isOn = invertY;
    }

    public void OnSettingsSave()
    {
        // Time is left frozen, and control returns to the pause menu's Resume button.
        EncryptedPrefs.SetFloat("MusicVolume", GameObject.Find("MusicSlider").GetComponent<Slider>().value);
        EncryptedPrefs.SetFloat("SFXVolume", GameObject.Find("SFXSlider").GetComponent<Slider>().value);
        EncryptedPrefs.SetInt("invertY", (GameObject.Find("InvertYToggle").GetComponent<Toggle>().isOn == true ? 1 : 0));

        // The player's inversion flag is read back from the value just stored. Effects volume is
        // applied as the global AudioListener volume.
        Player.invertY = EncryptedPrefs.GetInt("invertY", 0) != 0;

        AudioListener.volume = EncryptedPrefs.GetFloat("SFXVolume", 1.0f);

        BgmManager.RefreshVolume();

        settingsPanel.SetActive(false);

        EventSystem.current.SetSelectedGameObject(GameObject.Find("ResumeButton"));

        SfxManager.Play("ClickMetallic");
    }

    public void OnSettingsCancel()
    {
        settingsPanel.SetActive(false);

        EventSystem.current.SetSelectedGameObject(GameObject.Find("ResumeButton"));

        SfxManager.Play("ClickMetallic");
    }

    /// <summary>
    /// Unlike the other panels, this one freezes time through Loom.QueueOnMainThread rather than
    /// directly.
    /// </summary>
    public void showInvertYAxisPanel()
    {
        invertYAxisPanel.SetActive(true);

        EventSystem.current.SetSelectedGameObject(GameObject.Find("AxisYes"));

        Loom.QueueOnMainThread(() =>
        {
            Time.timeScale = 0.0f;
        });
    }

    /// <summary>
    /// Records the player's Y-axis choice, applies it to the player at once and unfreezes the game.
    /// OnInvertYAxisNo does the same for the opposite choice.
    /// </summary>
    public void OnInvertYAxisYes()
    {
        EncryptedPrefs.SetInt("invertY", 1);
        Player.invertY = true;

        invertYAxisPanel.SetActive(false);

        Time.timeScale = 1.0f;

        Debug.Log("y");

        SfxManager.Play("ClickMetallic");
    }

    public void OnInvertYAxisNo()
    {
        EncryptedPrefs.SetInt("invertY", 0);
        Player.invertY = false;

        invertYAxisPanel.SetActive(false);

        Time.timeScale = 1.0f;

        SfxManager.Play("ClickMetallic");
    }

    /// <summary>
    /// Accepting records "cruise:aware", so later cruise clicks switch directly without the panel.
    /// </summary>
    public void OnCruiseYes()
    {
        EncryptedPrefs.SetBool("cruise:aware", true);

        cruiseControlPanel.SetActive(false);

        Time.timeScale = 1.0f;

        Player.swapControls();

        SfxManager.Play("ClickMetallic");
    }

    public void OnCruiseNo()
    {
        cruiseControlPanel.SetActive(false);

        Time.timeScale = 1.0f;

        SfxManager.Play("ClickMetallic");
    }

    public void showPauseMenu()
    {
        // The menu is activated before GameObject.Find so the Resume button can be found and
        // selected.
        pauseMenu.SetActive(true);

        EventSystem.current.SetSelectedGameObject(GameObject.Find("ResumeButton"));

        Time.timeScale = 0.0f;
    }

    public void OnResumeClick()
    {
        pauseMenu.SetActive(false);
        Time.timeScale = 1.0f;

        SfxManager.Play("ClickMetallic");
    }

    public void OnRestartClick()
    {
        respawnPanel.SetActive(false);
        pauseMenu.SetActive(false);
        // Time.timeScale is global and carries across scene loads, so it is reset before loading.
        // The scene to reload comes from the "scene" pref and falls back to "LevelSelector".
        Time.timeScale = 1.0f;

        SceneManager.LoadScene(EncryptedPrefs.GetString("scene", "LevelSelector"));

        SfxManager.Play("ClickMetallic");
    }

    public void OnMainMenuClick()
    {
        pauseMenu.SetActive(false);
        Time.timeScale = 1.0f;

        SceneManager.LoadScene("LevelSelector");
        SfxManager.Play("ClickMetallic");
    }

    public void OnSettingsClick()
    {
        showSettingsPanel();

        SfxManager.Play("ClickMetallic");
    }

    /// <summary>
    /// Counts real time since Start, so paused time is included. For example, 3725 s formats as
    /// "01h:02m:05s". TimeSpan.Hours only covers 0–23, so whole days are not shown.
    /// </summary>
    string calculateMissionTime()
    {
        var time = TimeSpan.FromSeconds(Time.realtimeSinceStartup - startedAt);
        var missionTime = string.Format("{0:D2}h:{1:D2}m:{2:D2}s", time.Hours, time.Minutes, time.Seconds);

        return missionTime;
    }

    public void showSuccessPanel()
    {
        // The shared finished flag makes this and showFailedPanel one-shot: whichever runs first
        // wins, and later calls return.
        if (finished)
            return;

        finished = true;

        successPanel.SetActive(true);

        var game = FindObjectOfType<GameManager>();

        var sceneName = SceneManager.GetActiveScene().name;
        var currentCredits = game.Score + game.Reward;
        var previousCredits = EncryptedPrefs.GetInt("mission:" + sceneName + ":credits", 0);
        // Only what this run's credits add over the stored best for the scene is granted. For
        // example, a previous 500 and a current 800 give 300; a current 400 gives none. The
        // stored value then keeps the higher of the two.
        var creditsDifference = Mathf.Max(currentCredits - previousCredits, 0);

        EncryptedPrefs.SetInt("mission:" + sceneName + ":credits", Mathf.Max(currentCredits, previousCredits));
        // The score is always overwritten with this run's value, unlike credits, which keep the
        // best. "mission:success" records the scene that was just passed.
        EncryptedPrefs.SetInt("mission:" + sceneName + ":score", game.Score);
        EncryptedPrefs.SetString("mission:success", sceneName);

        Economy.addCredits(creditsDifference);

        // These lookups work only because successPanel was activated above and GameObject.Find
        // returns active objects only.
        GameObject.Find("TimeText").GetComponent<Text>().text = calculateMissionTime();
        GameObject.Find("KillsText").GetComponent<Text>().text = game.Killed.ToString();
        GameObject.Find("ScoreText").GetComponent<Text>().text = game.Score.ToString();
        GameObject.Find("CreditsText").GetComponent<Text>().text = currentCredits.ToString();

        if (isIndeterminate)
        {
            GameObject.Find("MissionStatus").GetComponent<Text>().text = "Arena Closed".ToUpper();
        }

        disablePlayer();

        BgmManager.Stop();

        SfxManager.Play("pass");
    }

    public void OnSuccessTap()
    {
        SceneManager.LoadScene("LevelSelector");

        SfxManager.Play("ClickMetallic");
    }

    public void showFailedPanel()
    {
        // In indeterminate arenas a loss counts as a finish, so this check comes before the
        // finished guard.
        if (isIndeterminate)
        {
            showSuccessPanel();

            return;
        }

        if (finished)
            return;

        finished = true;

        failedPanel.SetActive(true);

        var game = FindObjectOfType<GameManager>();

        GameObject.Find("TimeText").GetComponent<Text>().text = calculateMissionTime();
        GameObject.Find("KillsText").GetComponent<Text>().text = game.Killed.ToString();

        disablePlayer();

        BgmManager.Stop();

        SfxManager.Play("fail");
    }

    /// <summary>
    /// Stabilizes the player's flight and stops its controls and audio once the mission has ended.
    /// </summary>
    void disablePlayer()
    {
        if (Player != null)
        {
            Player.flight.stablize();
            Player.flight.disableControls();
            Player.flight.disableAudio();

            Player.flight.enabled = true;
            Player.enabled = true;
        }
    }

    public void OnFailedTap()
    {
        CheckpointSystem.Revert();

        SfxManager.Play("ClickMetallic");
    }

    /// <summary>
    /// One queued title message. team only chooses titleColor in AddMessage, and Update does not
    /// read it.
    /// </summary>
    public struct messageBundle
    {
        public string title;
        public string team;
        public string subtitle;
        public float duration;
        public Color titleColor;
    }

    Queue<messageBundle> messagesQueue = new Queue<messageBundle>();

    float lastMessageShownAt = 0;

    messageBundle? currentMessage;

    /// <summary>
    /// Queues a blank message that holds back the following messages for the given duration, 4 s by
    /// default.
    /// </summary>
    public void AddMessageDelay(float _duration = 4.0f)
    {
        messageBundle bundle;

        bundle = new messageBundle();
        bundle.title = string.Empty;
        bundle.subtitle = string.Empty;
        bundle.team = string.Empty;
        bundle.duration = _duration;
        bundle.titleColor = Color.white;

        messagesQueue.Enqueue(bundle);
    }

    public void AddMessage(string _team, string _title, string _subtitle, float _duration = 3.0f)
    {
        messageBundle bundle;

        var color = Color.white;

        // The base, ally and enemy teams each get a fixed title color. Any other team string
        // leaves the title white.
        if (_team == "base")
            color = new Color32(26, 188, 156, 255);
        else if (_team == "ally")
            color = new Color32(41, 128, 185, 255);
        else if (_team == "enemy")
            color = new Color32(231, 76, 60, 255);

        bundle = new messageBundle();
        bundle.title = _title;
        bundle.subtitle = _subtitle;
        bundle.team = _team;
        bundle.duration = _duration;
        bundle.titleColor = color;

        messagesQueue.Enqueue(bundle);
    }

    /// <summary>
    /// Hides the message now on screen and drops all pending ones. The next enqueued message then
    /// shows on the following Update.
    /// </summary>
    public void ClearMessages()
    {
        title.SetActive(false);
        subtitle.SetActive(false);
        messagesQueue.Clear();
    }

    /// <summary>
    /// Shows the boss bar with the given label and starts it full.
    /// </summary>
    public void OnBossActive(string title = "BOSS")
    {
        bossLabel.GetComponent<Text>().text = title;
        bossDamage.SetActive(true);
        OnBossDamage(1.0f);
    }

    /// <summary>
    /// health is expected as a 0–1 fraction. Color.Lerp clamps it, so 0 gives the first color, 1
    /// the second and 0.5 their midpoint, while the bar's scale uses the value as it is.
    /// </summary>
    public void OnBossDamage(float health)
    {
        bossDamageBar.transform.localScale = new Vector3(health, 1.0f, 1.0f);

        var color = Color.Lerp(new Color(231.0f / 255.0f, 76.0f / 255.0f, 60.0f / 255.0f), new Color(46.0f / 255.0f, 204.0f / 255.0f, 113.0f / 255.0f), health);

        bossDamageBar.GetComponent<Image>().color = color;
    }

    public void OnBossInactive()
    {
        bossDamage.SetActive(false);
    }

    public void AddCheckpoint()
    {
        CheckpointSystem.Pin();
    }

    /// <summary>
    /// The special buttons are hidden, but Update may show them again on the next frame if their
    /// conditions still hold. For example, 1 life gives "1 LIFE REMAINING" and 2 give "2 LIVES
    /// REMAINING".
    /// </summary>
    public void showRespawnMessage(int lives)
    {
        flaresButton.SetActive(false);
        dogFightButton.SetActive(false);

        respawnPanel.SetActive(true);

        paidRespawnsPanel.SetActive(false);

        respawnSubtitle.GetComponent<Text>().text = lives.ToString() + " " + ((lives == 1) ? "LIFE" : "LIVES") + " REMAINING";
        respawnedAt = Time.time;

        SfxManager.Play("fail");
    }

    /// <summary>
    /// No respawnedAt is set here, so the panel stays up until a purchase succeeds or the player
    /// leaves through the menu.
    /// </summary>
    public void showPaidRespawns()
    {
        flaresButton.SetActive(false);
        dogFightButton.SetActive(false);

        initializeIAP();

        SfxManager.Play("fail");

        respawnPanel.SetActive(true);

        paidRespawnsPanel.SetActive(true);

        respawnSubtitle.GetComponent<Text>().text = "ALL LIVES EXHAUSTED";
    }

    /// <summary>
    /// Runs once per controller. It instantiates the store container under this object and
    /// initializes Economy before any purchase button can be used.
    /// </summary>
    private void initializeIAP()
    {
        if (iapInitialized == true)
            return;

        iapContainer = Instantiate(iapContainer, Vector3.zero, Quaternion.identity);
        iapContainer.transform.parent = this.transform;

        Economy.initialize(false);

        iapInitialized = true;
    }

    /// <summary>
    /// On a successful purchase, the panel closes, the bought lives are added and the player
    /// respawns at once. No failure callback is passed. OnAdditionalSpawnThree and
    /// OnAdditionalSpawnFour do the same for 3 and 4 lives.
    /// </summary>
    public void OnAdditionalSpawnOne()
    {
        Economy.BuyAndConsumeSpecific("lives_1", "Buy 1 extra life.", () =>
        {
            respawnPanel.SetActive(false);

            var manager = FindObjectOfType<PlayerSpawner>();

            manager.AddExtraLives(1);
            manager.DoRespawn();
        }, null);
    }

    public void OnAdditionalSpawnThree()
    {
        Economy.BuyAndConsumeSpecific("lives_3", "Buy 3 extra lives.", () =>
        {
            respawnPanel.SetActive(false);

            var manager = FindObjectOfType<PlayerSpawner>();

            manager.AddExtraLives(3);
            manager.DoRespawn();
        }, null);
    }

    public void OnAdditionalSpawnFour()
    {
        Economy.BuyAndConsumeSpecific("lives_4", "Buy 4 extra lives.", () =>
        {
            respawnPanel.SetActive(false);

            var manager = FindObjectOfType<PlayerSpawner>();

            manager.AddExtraLives(4);
            manager.DoRespawn();
        }, null);
    }
}
