/*
 * deploy makes a copy of the Weapon prefab as a child of this transform. It places the copy at the
 * local origin with identity rotation, activates it and returns it.
 */
using UnityEngine;

public class WeaponPlaceholder : MonoBehaviour {


    public GameObject Weapon;

	public GameObject deploy () {


        GameObject weapon = Instantiate(Weapon);

        weapon.transform.parent = this.transform;
        weapon.transform.localPosition = new Vector3();
        weapon.transform.localRotation= Quaternion.identity;
        weapon.SetActive(true);

        
        return weapon;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
