using UnityEngine;

/// <summary>
/// One weapon of an aircraft (weapon_minigun, weapon_iris, weapon_meteor, weapon_mk82...). Shoot()
/// fires its projectile prefab when reloaded, handing it the aircraft, the target and the
/// WeaponController's target tags.
/// </summary>
public class WeaponLauncher : MonoBehaviour {

	public GameObject target;
	public Sprite WeaponIcon;
	public string RealName = "";
	public GameObject Missile;
	public float ReloadTime = 1;

	float readyAt;

	/// <summary>
	/// The projectile, or null while reloading. The player's shot with no target set goes at the
	/// player's nearest target.
	/// </summary>
	public GameObject Shoot () {
		if (!Missile || ReloadProgress () < 1)
			return null;
		readyAt = Time.time + ReloadTime;

		WeaponController controller = null;
		for (Transform t = transform; t && !controller; t = t.parent)
			controller = t.GetComponent<WeaponController> ();
		GameObject owner = controller ? controller.gameObject : transform.root.gameObject;
		GameObject aim = target;
		PlayerController player = owner.GetComponent<PlayerController> ();
		if (!aim && player)
			aim = player.nearestTarget;

		GameObject projectile = Instantiate (Missile, transform.position, transform.rotation);
		WeaponBase weapon = projectile.GetComponent<WeaponBase> ();
		if (weapon) {
			weapon.Owner = owner;
			weapon.Target = aim;
			weapon.TargetTag = controller ? controller.TargetTag : null;
		}
		projectile.SetActive (true);
		return projectile;
	}

	/// <summary>
	/// 0 just after a shot, 1 when ready.
	/// </summary>
	public float ReloadProgress () {
		return ReloadTime <= 0 ? 1 : Mathf.Clamp01 (1 - (readyAt - Time.time) / ReloadTime);
	}
}
