/*
 * Drives a random storm on two independent timers, one firing lightning bolts and one playing a
 * grudge sound. Start finds the child overlay Image, Light and Canvas, hides them and records the
 * light's intensity as the flash peak. Each bolt shows the overlay and light, moves the light to a
 * random spot and plays thunder scaled by distance and bolt length. Update then fades both out
 * over that bolt's duration and hides them.
 */
using UnityEngine;
using UnityEngine.UI;
using BlendModes;

public class Lightning : MonoBehaviour {

	GameObject lightningCanvas;
	Image overlay;
	new Light light;
	

	[Header("Thunder")]
	public float minWait = 7.0f;
	public float maxWait = 14.0f;
	public float minDuration = 0.5f;
	public float maxDuration = 2.0f;
	float thisWait;
	float thisDuration;
	float lastLightningAt;
	bool isBolting;
	float maxLighting;
	public AudioClip thunder;
	public AudioSource thunderSource;
	
	/// <summary>
	/// When set, Start leaves the grudge timer at zero, so Update plays the first grudge as soon as
	/// Time.time passes zero.
	/// </summary>
	public bool immediateGrudge;
	
	[Header("Grudge")]
	public float minGrudgeWait = 7.0f;
	public float maxGrudgeWait = 14.0f;
	public AudioClip grudge;
	public AudioSource grudgeSource;
	float thisGrudgeWait;
	float lastGrudgeAt;

	// Use this for initialization
	void Start () {
		
		overlay = transform.GetComponentInChildren<BlendModeEffect>().GetComponent<Image>();
		light = transform.GetComponentInChildren<Light>();
		lightningCanvas = transform.GetComponentInChildren<Canvas>().gameObject;
		
		// Hide lightning
		lightningCanvas.SetActive(false);
		light.gameObject.SetActive(false);
		
		
		// Lightning
		thisWait = Random.Range(minWait, maxWait);
		lastLightningAt = Time.time;
		
		// Peak intensity read from the scene light; the fade in Update scales it down from here.
		maxLighting = light.intensity;
		
		
		// Grudge
		if (!immediateGrudge)
		{
		    thisGrudgeWait = Random.Range(minGrudgeWait, maxGrudgeWait);
		    lastGrudgeAt = Time.time;
		}
		
	}
	
	
	// Update is called once per frame
	void Update () {

		// Grudge
		if (Time.time > lastGrudgeAt + thisGrudgeWait)
		{
		    Grudge();

		    thisGrudgeWait = Random.Range(minGrudgeWait, maxGrudgeWait);
		    lastGrudgeAt = Time.time;
		}


		// Lightning
		if (Time.time > lastLightningAt + thisWait) {

			Bolt();

			thisWait = Random.Range(minWait, maxWait);
			lastLightningAt = Time.time;

		}

		// Show lightning & lighting
		if (isBolting) {

			// Runs from 1 at the bolt to 0 at thisDuration, then is cubed, so halfway through the
			// overlay and light are at 0.125.
			float alpha = 1.0f - (Time.time - lastLightningAt)/thisDuration;
			alpha = Mathf.Pow(alpha, 3.0f);
			
			overlay.color = new Color(0.9f, 0.95f, 1.0f, alpha);
			light.intensity = alpha * maxLighting;

			if (Time.time > lastLightningAt + thisDuration) {

				// Hide lightning
				lightningCanvas.SetActive(false);
				light.gameObject.SetActive(false);

				isBolting = false;

			}

		}

	}

	
	
	
	float getMaxRadius() {
		return 30000;
	}
	
	float getMaxHeight() {
		return 1000;
	}

	Vector3 getRandomPosition() {
		
		float maxRadius = getMaxRadius();
		float maxHeight = getMaxHeight();
		
		// Picks a point in a box around the world origin, up to 30000 out on x and z and 1000 on
		// y.
		Vector3 pos = new Vector3(Random.Range(-maxRadius, maxRadius), Random.Range(-maxHeight, maxHeight), Random.Range(-maxRadius, maxRadius));
		
		return pos;
	}
	
	void Bolt() {

		// Show lightning
		isBolting = true;

		lightningCanvas.SetActive(true);
		light.gameObject.SetActive(true);
		light.enabled = true;
		
		overlay.color = new Color(1,1,1,1);
		overlay.enabled = true;

		// Random position for lighting
		light.transform.position = getRandomPosition() + new Vector3(0, light.transform.position.y, 0);
		
		// Random duration
		thisDuration = Random.Range(minDuration, maxDuration);
		
		// Compute random volume
		float durationScale = (thisDuration - minDuration) / (maxDuration - minDuration);
		durationScale = Mathf.Pow(durationScale, 1.5f);
		
		// Compute random soundDelay
		float distance = Vector3.Distance(light.transform.position, Camera.main.transform.position) ;
		// One bolt in five gets a delay that grows with distance: 30000 away gives 3 seconds, 3000
		// away about 1.2.
		float delay = Random.value > 0.8f ? Mathf.Pow(distance/getMaxRadius(), 0.4f) * 3 : 0;
		
		// Play thunder sound
		Thunder(delay, durationScale);
		
	}
	
	void Thunder(float delay = 0.0f, float volumeScale = 1.0f) {
		
		// Change thunder sound
		thunderSource.clip = thunder;

		// Play thunder
		thunderSource.PlayDelayed(delay);
		
		// Compute distance
		float distance = Vector3.Distance(light.transform.position, Camera.main.transform.position) ;
		// Volume falls from 1 at the camera to 0 at 30000; for example, 15000 gives 0.5.
		float volume = 1 - distance/getMaxRadius();
		
		// Clamp
		volume = Mathf.Max(volume, 0);
		
		// Scale by the bolt's duration factor
		thunderSource.volume = volume * volumeScale;
		
	}
	
	void Grudge() {
		
		// Change grudge sound
		grudgeSource.clip = grudge;
		
		// Play grudge
		grudgeSource.Play();
		
		// Compute distance
		float distance = Vector3.Distance(getRandomPosition(), Camera.main.transform.position) ;
		// Uses a fresh random point, not the light, so volume varies per call and points beyond
		// 30000 are silent.
		float volume = 1 - distance/getMaxRadius();
		
		// Clamp
		volume = Mathf.Max(volume, 0);
		
		// Apply volume
		grudgeSource.volume = volume;
	}

}
