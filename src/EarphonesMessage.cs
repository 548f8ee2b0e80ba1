using UnityEngine;

/// <summary>
/// The preloader is hidden on entry and shown while the main menu loads.
/// </summary>
public class EarphonesMessage : MonoBehaviour
{
	public GameObject Preloader;

	// Use this for initialization
	private void Start()
	{
		Preloader.SetActive(false);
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
		Preloader.SetActive(true);
		SfxManager.Play("ClickMetallic");
		UnityEngine.SceneManagement.SceneManager.LoadScene("MainMenu");
	}
}
