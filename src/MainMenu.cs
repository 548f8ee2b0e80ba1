/*
 * Runs the main menu. Start restores music, SFX and invert-Y settings into their controls, hides
 * the overlay panels, shows a top banner ad and registers with the AudioProcessor, while Update
 * plays a short intro tween on Container and handles Cancel. Click handlers open and close panels,
 * moving EventSystem selection to a button in the visible panel so keyboard or gamepad navigation
 * continues there. The campaign and killbox handlers store GameType before loading LevelSelector,
 * which reads it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using GoogleMobileAds.Api;

public class MainMenu : MonoBehaviour, AudioProcessor.AudioCallbacks {

    float animationStartedAt;
    /// <summary>
    /// Stays zero while the intro tween runs; once set, Update stops moving the container.
    /// </summary>
    float animationEndedAt;
    private float animationDuration = 0.3f;
    public GameObject Container;
	public GameObject NotAvailablePanel;
	public GameObject TypeSelectionPanel;
	public GameObject SettingsPanel;
	public GameObject CreditsPanel;
	public GameObject MusicSlider;
	public GameObject SFXSlider;
	public GameObject InvertYToggle;
    public GameObject Preloader;

    CC_RadialBlur blur;
    CC_BrightnessContrastGamma adjustment;

    void Start () {
        blur = GetComponent<CC_RadialBlur>();
        adjustment = GetComponent<CC_BrightnessContrastGamma>();

        // BgmManager
        BgmManager.Play("MainMenu");

        // SfxManager
        AudioListener.volume = EncryptedPrefs.GetFloat("SFXVolume", 1f);

        // Economy
        Economy.initialize(true);

        // Animation settings
        animationStartedAt = Time.time;

		// Load settings
        checkSettings();

        TypeSelectionPanel.SetActive(false);
        SettingsPanel.SetActive(false);
        Preloader.SetActive(false);

        AdsManager.AddBanner(AdPosition.Top);

        AudioProcessor processor = FindObjectOfType<AudioProcessor>();
        // Registers this menu for the processor's beat and spectrum callbacks.
        processor.addAudioCallback(this);
    }

    public void OnbeatDetected(float value) {
    }

    public void onSpectrum(float[] spectrum) {
    }

    void Update () {

        if (Input.GetButtonDown("Cancel")) {

            // Cancel closes every overlay panel at once if any is open and returns selection to
            // PlayButton; with none open it quits the application.
            if (CreditsPanel.activeSelf || NotAvailablePanel.activeSelf || SettingsPanel.activeSelf || TypeSelectionPanel.activeSelf) {
                CreditsPanel.SetActive(false);
                NotAvailablePanel.SetActive(false);
                SettingsPanel.SetActive(false);
                TypeSelectionPanel.SetActive(false);
                EventSystem.current.SetSelectedGameObject(GameObject.Find("PlayButton"), null);
            } else {
                Application.Quit();
            }

        }

        // If animation has already ended, abort.
        if (animationEndedAt != 0) {
            return;
        }

        // Calculate transforms
        float elapsed = Time.time - animationStartedAt;
        // Container starts tilted -20 degrees and 170 units below its rest position and eases up;
        // at tween 0.5 Sinerp gives about 0.707, so yPos is about -49.8.
        float tween = Mathf.Clamp(elapsed / animationDuration, 0, 1);
        float lerpValue = Sinerp(0, 1, tween);

        Debug.Log(Time.time);

        float xRot = mapNumber(lerpValue, -20f, 0f);
        float yPos = mapNumber(lerpValue, -170f, 0f);

        // Apply transforms
        var rect = Container.GetComponent<RectTransform>();
        rect.localRotation = Quaternion.Euler(xRot, 0, 0);
        rect.localPosition = new Vector3(0, yPos, 0);

        // End animation
        if (elapsed > animationDuration) {
            animationEndedAt = Time.time;
        }
    }

    /// <summary>
    /// Maps s linearly from 0..1 onto b1..b2.
    /// </summary>
    float mapNumber (float s, float b1, float b2) {
        var a1 = 0;
        var a2 = 1;
        return b1 + (s-a1)*(b2-b1)/(a2-a1);
    }

    /// <summary>
    /// Quarter-sine ease: value 0 gives start, 1 gives end, and progress slows near the end.
    /// </summary>
    public static float Sinerp(float start, float end, float value) {  
        return Mathf.Lerp(start, end, Mathf.Sin(value * Mathf.PI * 0.5f));  
    }

    /// <summary>
    /// Each setting is read with its default and written straight back, so the defaults (music 0.7,
    /// SFX 1.0, invert-Y off) are stored on first run, then mirrored into the slider or toggle.
    /// </summary>
    public void checkSettings() {
        // Music volume
        var musicVolume = EncryptedPrefs.GetFloat("MusicVolume", 0.7f);
        EncryptedPrefs.SetFloat("MusicVolume", musicVolume);
        MusicSlider.GetComponent<Slider>().value = musicVolume;

        // SFX volume
        var sfxVolume = EncryptedPrefs.GetFloat("SFXVolume", 1.0f);
        EncryptedPrefs.SetFloat("SFXVolume", sfxVolume);
        SFXSlider.GetComponent<Slider>().value = sfxVolume;

        // Invert Y axis
        var invertY = EncryptedPrefs.GetInt("invertY", 0) != 0;
        EncryptedPrefs.SetInt("invertY", invertY ? 1 : 0);
        InvertYToggle.GetComponent<Toggle>().isOn = invertY;
    }

    public void OnPlayClick() {
        TypeSelectionPanel.SetActive(true);
        EventSystem.current.SetSelectedGameObject(GameObject.Find("CampaignIcon"), null);
        SfxManager.Play("ClickMetallic");
    }

    public void OnPlayDarkboxClick() {
        TypeSelectionPanel.SetActive(false);
        EventSystem.current.SetSelectedGameObject(GameObject.Find("PlayButton"), null);
        SfxManager.Play("ClickMetallic");
    }

    public void OnSettingsClick() {
        SettingsPanel.SetActive(true);
        EventSystem.current.SetSelectedGameObject(GameObject.Find("SaveButton"), null);
        SfxManager.Play("ClickMetallic");
    }

    public void OnSettingsDarkboxClick() {
        SettingsPanel.SetActive(false);
        EventSystem.current.SetSelectedGameObject(GameObject.Find("PlayButton"), null);
        SfxManager.Play("ClickMetallic");
    }

    /// <summary>
    /// Saves the controls' values, then applies them: BgmManager refreshes music volume and
    /// AudioListener.volume takes the stored SFX value.
    /// </summary>
    public void OnSettingsSave() {
        EncryptedPrefs.SetFloat("MusicVolume", MusicSlider.GetComponent<Slider>().value);
        EncryptedPrefs.SetFloat("SFXVolume", SFXSlider.GetComponent<Slider>().value);
        EncryptedPrefs.SetInt("invertY", InvertYToggle.GetComponent<Toggle>().isOn ? 1 : 0);

        BgmManager.RefreshVolume();
        AudioListener.volume = EncryptedPrefs.GetFloat("SFXVolume", 1f);
        SettingsPanel.SetActive(false);

        EventSystem.current.SetSelectedGameObject(GameObject.Find("PlayButton"), null);
        SfxManager.Play("ClickMetallic");
    }

    public void OnCampaignClick() {
        SfxManager.Play("ClickMetallic");
        EncryptedPrefs.SetString("GameType", "campaign");
        Preloader.SetActive(true);
        SceneManager.LoadScene("LevelSelector");
    }

    public void OnKillboxClick() {
        SfxManager.Play("ClickMetallic");
        // Killbox stays closed until the stored credits value for the Intrusion mission is
        // nonzero; until then the not-available panel explains why.
        if (EncryptedPrefs.GetInt("mission:Intrusion:credits", 0) == 0) {
            NotAvailablePanel.SetActive(true);
            EventSystem.current.SetSelectedGameObject(GameObject.Find("OkButton"), null);
            GameObject.Find("NotAvailableTitle").GetComponent<Text>().text = "NOT AVAILABLE";
            GameObject.Find("NotAvailableDescription").GetComponent<Text>().text = "You need to complete the first mission of campaign before you play the KillBox.";
        } else {
            Preloader.SetActive(true);
            EncryptedPrefs.SetString("GameType", "killbox");
            SceneManager.LoadScene("LevelSelector");
        }
    }

    public void OnMultiplayerClick() {
        // The panel is activated before GameObject.Find because Find only returns active objects,
        // and its labels live inside it.
        NotAvailablePanel.SetActive(true);
        GameObject.Find("NotAvailableTitle").GetComponent<Text>().text = "COMING SOON";
        GameObject.Find("NotAvailableDescription").GetComponent<Text>().text = "Stay tuned for updates regarding multiplayer and online gaming.";
        EventSystem.current.SetSelectedGameObject(GameObject.Find("OkButton"), null);
        SfxManager.Play("ClickMetallic");
    }

    public void OnNotAvailableOk() {
        NotAvailablePanel.SetActive(false);
        EventSystem.current.SetSelectedGameObject(GameObject.Find("PlayButton"), null);
        SfxManager.Play("ClickMetallic");
    }

    public void OnCreditsClick() {
        CreditsPanel.SetActive(true);
        EventSystem.current.SetSelectedGameObject(GameObject.Find("Darkbox"), null);
        SfxManager.Play("ClickMetallic");
    }

    public void OnCreditsDarkboxClick() {
        CreditsPanel.SetActive(false);
        EventSystem.current.SetSelectedGameObject(GameObject.Find("PlayButton"), null);
        SfxManager.Play("ClickMetallic");
    }

    public void OnLearnMoreClick() {
        Application.OpenURL("https://play.google.com/store/apps/developer?id=Example+Studio");
    }
}
