/*
 * Startup gate for builds that ship an expansion file: each OnGUI pass checks external storage and
 * the main OBB, requests the download if the OBB is missing, and otherwise picks the next scene.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SplitChecker : MonoBehaviour {

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnGUI() {
        String expPath = GooglePlayDownloader.GetExpansionFilePath();

        if (expPath == null) {
            GUI.Label(new Rect(10, 10, Screen.width - 10, 20), "External storage is not available!");
        } else {
            string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);

            if (mainPath == null) {
                // We fetch the OBB by default
                GooglePlayDownloader.FetchOBB();
            }
            else {
                GoNext();
            }
        }
    }

    void GoNext() {
        // Any of graphics memory, processor frequency or system memory at or below 1000 loads
        // Disclaimer instead of EarphonesMessage.
        if (SystemInfo.graphicsMemorySize <= 1000 || SystemInfo.processorFrequency <= 1000 || SystemInfo.systemMemorySize <= 1000) {
            SceneManager.LoadScene("Disclaimer");
        } else {
            SceneManager.LoadScene("EarphonesMessage");
        }
    }
}
