using System;
using UnityEngine;

/// <summary>
/// An aircraft's weapons: deploys the WeaponPlaceholders below it, gathers the WeaponLaunchers
/// there and fires them at TargetTag. weapon_minigun is the gun; every other launcher is a
/// missile, CurrentWeapon the one selected.
/// </summary>
public class WeaponController : MonoBehaviour {

	public string[] TargetTag;
	public Action<WeaponLauncher> OnBeforeShoot;

	WeaponLauncher[] WeaponLists;
	int CurrentWeapon;

	void Awake () {
		foreach (WeaponPlaceholder holder in GetComponentsInChildren<WeaponPlaceholder> (true))
			if (holder.Weapon && holder.GetComponentsInChildren<WeaponLauncher> (true).Length == 0)
				holder.deploy ().name = holder.Weapon.name;
		WeaponLists = GetComponentsInChildren<WeaponLauncher> (true);
		if (!IsMissile (CurrentWeapon))
			Step (1);
	}

	bool IsMissile (int i) {
		return i >= 0 && i < WeaponLists.Length && WeaponLists[i] && WeaponLists[i].name != "weapon_minigun";
	}

	void Step (int direction) {
		for (int i = 1; i <= WeaponLists.Length; i++) {
			int next = ((CurrentWeapon + direction * i) % WeaponLists.Length + WeaponLists.Length) % WeaponLists.Length;
			if (IsMissile (next)) {
				CurrentWeapon = next;
				return;
			}
		}
	}

	int Find (string weapon) {
		for (int i = 0; i < WeaponLists.Length; i++)
			if (WeaponLists[i] && WeaponLists[i].name == weapon)
				return i;
		return -1;
	}

	/// <summary>
	/// The nearest object carrying one of TargetTag within range (and in front when ahead).
	/// </summary>
	public GameObject Nearest (float range, bool ahead) {
		GameObject nearest = null;
		if (TargetTag == null)
			return null;
		foreach (string tag in TargetTag) {
			foreach (GameObject o in GameObject.FindGameObjectsWithTag (tag)) {
				float d = Vector3.Distance (o.transform.position, transform.position);
				if (o != gameObject && d < range && (!ahead || transform.InverseTransformPoint (o.transform.position).z > 0)) {
					range = d;
					nearest = o;
				}
			}
		}
		return nearest;
	}

	public void SwitchByName (string weapon) {
		int i = Find (weapon);
		if (i >= 0)
			CurrentWeapon = i;
	}

	public WeaponLauncher GetCurrentWeapon () {
		return CurrentWeapon >= 0 && CurrentWeapon < WeaponLists.Length ? WeaponLists[CurrentWeapon] : null;
	}

	public void NextMissile () {
		Step (1);
	}

	public void PreviousMissile () {
		Step (-1);
	}

	public float reloadProgress () {
		WeaponLauncher current = GetCurrentWeapon ();
		return current ? current.ReloadProgress () : 0;
	}

	public GameObject LaunchByName (string weapon) {
		int i = Find (weapon);
		return i < 0 ? null : Fire (WeaponLists[i]);
	}

	public GameObject LaunchMinigun () {
		return LaunchByName ("weapon_minigun");
	}

	/// <summary>
	/// Fires the current missile. The player's missile at a target is followed by the missile camera.
	/// </summary>
	public GameObject LaunchWeapon () {
		GameObject missile = Fire (GetCurrentWeapon ());
		MoverMissile mover = missile ? missile.GetComponent<MoverMissile> () : null;
		PlayerController player = GetComponent<PlayerController> ();
		MissileCamController cam = FindObjectOfType<MissileCamController> ();
		if (mover && mover.Target && player && cam) {
			cam.setMissile (missile);
			player.switchCamera ("missile");
		}
		return missile;
	}

	GameObject Fire (WeaponLauncher launcher) {
		if (!launcher || !enabled || launcher.ReloadProgress () < 1)
			return null;
		if (OnBeforeShoot != null)
			OnBeforeShoot (launcher);
		return launcher.Shoot ();
	}
}
