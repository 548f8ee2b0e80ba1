using UnityEngine;

/// <summary>
/// Only sets reward and music; the mission itself is driven by the scene.
/// </summary>
public class Motherland : MonoBehaviour {

	UiController ui;

	// Use this for initialization
	void Start () {
		ui = FindObjectOfType<UiController> ();
		GameManager gm = FindObjectOfType<GameManager> ();
		gm.Reward = 5000;
		BgmManager.Play ("Motherland");
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
