using UnityEngine;

public class WeaponPlaceholder : MonoBehaviour {


    public GameObject Weapon;

	/// <summary>
	/// Copies Weapon under this placeholder at its local origin. The copy is activated even if the
	/// prefab was saved inactive.
	/// </summary>
	public GameObject deploy () {


        GameObject Weapon0 = Instantiate<GameObject>(Weapon);

        Weapon0.transform.parent = this.transform;
        Weapon0.transform.localPosition = new Vector3();
        Weapon0.transform.localRotation= Quaternion.identity;
        Weapon0.SetActive(true);

        
        return Weapon0;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
