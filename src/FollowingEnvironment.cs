using UnityEngine;

/// <summary>
/// Keeps the sky dome and snow just in front of the main camera, tilts the inner dome with the
/// view, and switches snow on or off by altitude.
/// </summary>
public class FollowingEnvironment : MonoBehaviour {

	// Inner environment
	GameObject innerEnvironment;

	// List of snow particle systems
	ParticleSystem[] particleSystems;

	// Maximum elevation to rotate to
	public float elevation = 60.0f;

	// Minimum altitude to enable snow
	public float minAltitude = 1400f;
	/// <summary>
	/// Snow plays only while camera height is within minAltitude to maxAltitude, both ends
	/// included.
	/// </summary>
	public float maxAltitude = 5000f;

	/// <summary>
	/// Needs a child named InnerEnvironment and at least one ParticleSystem below this object.
	/// </summary>
	void Start () {

		// Get references
		innerEnvironment = transform.FindChild("InnerEnvironment").gameObject;

		// Get all snow particle systems
		particleSystems = GetComponentsInChildren<ParticleSystem>();

	}
	
	/// <summary>
	/// Only the first particle system's state is checked, so all systems must be started and
	/// stopped together.
	/// </summary>
	void Update () {

		// Get the angle that the camera is looking at, its heading taken out
		float angle = Mathf.Abs(Mathf.DeltaAngle((Quaternion.Inverse(Quaternion.Euler(0, Camera.main.transform.eulerAngles.y, 0)) * Camera.main.transform.rotation).x, 0));

		// Invert
		float invert = 0.5f - angle;

		// Get the elevation
		float rotation = invert * (elevation * 2);

		// Orient inner environment dome
		innerEnvironment.transform.rotation =  Quaternion.Euler(rotation, transform.rotation.eulerAngles.y, 0);

		// Make environment follow camera
		transform.position = Camera.main.transform.position + Camera.main.transform.forward * 10;
		// The dome rotation above took its yaw before this copy, so it trails the camera by one
		// frame.
		transform.rotation = Camera.main.transform.rotation;

		// Switch on snow particles?
		if (Camera.main.transform.position.y >= minAltitude && Camera.main.transform.position.y <= maxAltitude) {

			// Turn on snow particles if not already
			if (particleSystems[0].isStopped) foreach (ParticleSystem ps in particleSystems) ps.Play();

		} else {
			//else switch off snow

			// Turn off snow particles if not already
			if (particleSystems[0].isPlaying) foreach (ParticleSystem ps in particleSystems) ps.Stop();

		}

	}

	void FixedUpdate () {
		
	}
	
}
