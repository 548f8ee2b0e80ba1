/*
 * Holds one public Flare object reference; Start and Update are empty.
 */
using UnityEngine;

public class GameResources : MonoBehaviour {

    public GameObject Flare;

	void Start () {
	
	}

	void Update () {
	
	}

}
