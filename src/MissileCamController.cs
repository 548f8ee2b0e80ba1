/*
 * Chases a missile after setMissile, then shows its impact, then hands the view back to the
 * aircraft camera through PlayerController. FixedUpdate follows the missile with a wandering
 * offset. When the missile reference becomes null, it either returns at once if the chase was
 * marked missed, or fixes an epicenter and orbits it with noise for two seconds. Update marks the
 * chase missed on any new touch or key press, which FixedUpdate then turns into an immediate
 * return.
 */
using UnityEngine;

public class MissileCamController : MonoBehaviour {

	GameObject missile;
	MoverMissile missileMover;
	bool hasMissile;

	Vector3? epicenter;
	Vector3 epicenterOffset;
	bool missed;
	GameObject target;
	float launchTime;
	float impactTime;
	Vector3 lastPosition;
	Quaternion lastRotation;

	Vector3 seekerOffset = new Vector3();
	Vector3 smoothSeekerOffset = new Vector3();
	float seekerOffsetTime;
	float seekerOffsetChangeInterval = 0.25f;

	public float followSpeed = 10;

	Camera camera;

	// Use this for initialization
	void Start () {

	}

	/// <summary>
	/// Resets chase state for a new missile, which must carry MoverMissile; hasMissile is set only
	/// after FixedUpdate's first follow step.
	/// </summary>
	public void setMissile(GameObject _missile) {
		missile = _missile;

		missileMover = missile.GetComponent<MoverMissile>();

		camera = GetComponent<Camera>();
		launchTime = Time.time;

		missed = false;
		epicenter = null;

		seekerOffsetTime = Time.time;
		randomizeSeekerOffset(10);

		target = missileMover.Target;
	}

	// Update is called once per frame
	void Update () {
		if (hasMissile && missile && !missed) {
			if (Input.touchCount > 0) {
				// detect touch
				for (int i = 0; i < Input.touchCount; i++ ) {
					if (Input.GetTouch(i).phase == TouchPhase.Began) {
						missile = null;
						missed = true;
						Debug.Log("touch");
						return;
					}
				}
			}
			if (Input.anyKeyDown) {
				// detect key press
				missile = null;
				missed = true;
				Debug.Log("key");
			}
		}
	}

	void FixedUpdate () {
		if (missile) {
			if (Time.time > seekerOffsetTime + seekerOffsetChangeInterval) {
				seekerOffsetTime = Time.time;
				randomizeSeekerOffset(10);
			}
			smoothSeekerOffset = Vector3.Lerp(smoothSeekerOffset, seekerOffset, Time.fixedDeltaTime * 2);
			smoothSeekerOffset += transform.right * (Mathf.PerlinNoise(Time.time*0.6f, 0) - 0.5f) * 2 +
				                  transform.up * (Mathf.PerlinNoise(0, Time.time*0.6f) - 0.5f) * 2;
			transform.LookAt(missile.transform);
			// Aims for 2 up and 2 back in world space plus the offset turned into camera space,
			// closing followSpeed times the step of the gap; 10 at a 0.02 step closes a fifth.
			transform.position = Vector3.Lerp(transform.position, missile.transform.position + new Vector3(0, 2, -2) + transform.rotation*smoothSeekerOffset, Time.fixedDeltaTime*followSpeed);
			lastPosition = missile.transform.position;
			lastRotation = missile.transform.rotation;
			hasMissile = true;
			// After five seconds the chase is dropped as a miss.
			if (Time.time - launchTime > 5) {
				// abort aim
				missile = null;
				missed = true;
			}
			if (missileMover.missed)
			{
				// stop aiming right away if the missile already missed
				missile = null;
				missed = true;
			}
		}
		if (epicenter != null) {
			// display epicenter

			float impactTimePassed = Mathf.Min(Mathf.Pow(Time.time - impactTime, 1f / 7), 1);
			Vector3 lookOffset = transform.right * (Mathf.PerlinNoise(Time.time * 7, 0) - 0.5f) * 0.5f * impactTimePassed +
				                 transform.up * (Mathf.PerlinNoise(0, Time.time*7) - 0.5f) * 0.5f * impactTimePassed;
			float epicenterOffsetTime = Time.time * 3;
			float epicenterOffsetRange = 150;
			epicenterOffset = Vector3.Lerp(epicenterOffset, new Vector3(Mathf.PerlinNoise(0, epicenterOffsetTime), Mathf.PerlinNoise(epicenterOffsetTime, 0), Mathf.PerlinNoise(0, epicenterOffsetTime + 1129)) * epicenterOffsetRange, Time.fixedDeltaTime * 2);
			// Zooms in toward a 30 degree field of view.
			camera.fieldOfView = Mathf.Lerp(camera.fieldOfView, 30, Time.fixedDeltaTime * 0.6f);
			if (target) {
				epicenter = target.transform.position;
			}
			transform.position = Vector3.Lerp(transform.position, (Vector3)epicenter + epicenterOffset, Time.deltaTime * 3);
			transform.LookAt((Vector3)epicenter + lookOffset);
			if (Time.time - impactTime > 2) {
				// return to the aircraft camera
				PlayerController player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
				player.switchCamera("aircraft");
				epicenter = null;
			}
		}
		if (!missile && hasMissile) {
			if (missed) {
				// game control
				PlayerController player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
				player.switchCamera("aircraft");
				epicenter = null;
				hasMissile = false;
			} else {
				if (target)
				{
					epicenter = target.transform.position;
				}
				else
				{
					// Without a target, the epicenter is 10 units ahead of the missile's last
					// pose.
					epicenter = lastPosition + lastRotation * Vector3.forward * 10;
				}
				// Starts the view 10 units behind the missile's last heading plus a random point
				// 230 away, with its height then halved.
				epicenterOffset = lastRotation * Vector3.back * 10 +
					              UnityEngine.Random.onUnitSphere * 230;
				epicenterOffset.y /= 2;
				hasMissile = false;
				impactTime = Time.time;
			}
		}
	}

	void randomizeSeekerOffset(float radius = 10) {
		seekerOffset = UnityEngine.Random.onUnitSphere * radius;
	}
}
