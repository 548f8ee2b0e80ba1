/*
 * Waits for Submit, then plays a click and loads the EarphonesMessage scene.
 */
using UnityEngine;

public class Disclaimer : MonoBehaviour
{
	private void Start()
	{
	}

	// Update is called once per frame
	private void Update()
	{
		if (Input.GetButtonDown("Submit"))
		{
			OnClicked();
		}
	}

	private void OnClicked()
	{
		SfxManager.Play("ClickMetallic");
		UnityEngine.SceneManagement.SceneManager.LoadScene("EarphonesMessage");
	}
}
