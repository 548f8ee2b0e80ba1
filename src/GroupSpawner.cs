using UnityEngine;

/// <summary>
/// Keeps its children hidden until every spawner in dependenies is finished. It marks itself
/// finished once all its children are gone.
/// </summary>
public class GroupSpawner : MonoBehaviour {
	public GroupSpawner[] dependenies;
	public string messageTeam = string.Empty;
	public string messageTitle = string.Empty;
	public string messageSubtitle = string.Empty;
	public bool winningStreak;
	[HideInInspector]
	public bool finished;

	int spawnedNpcs;
	int destroyedNpcs;

	UiController UI;

	public System.Action OnFinished;
	public System.Action OnSpawn;
	public bool addCheckpoint;

	public bool showAd;

	GameObject[] children;
	bool childrenActive;
	float lastCheck;
	float checkInterval = 2;

	// Use this for initialization
	void Start () {
		
		UI = FindObjectOfType<UiController>();

		// Set random check interval
		checkInterval = Random.Range(2, 2.5f);

		GameManager gm = FindObjectOfType<GameManager>();
		gm.Reward = 5000;

		// First: hide all children
		foreach (Transform child in transform) {
			// Children are hidden before the dependency check, so a group with an empty
			// dependenies array shows them again at once.
			child.gameObject.SetActive(false);
		}

		// Then: check for dependencies
		checkDependencies();
	}

	public void checkDependencies() {
		
		//check if all dependencies are finished
		bool dependenciesFinished = true;
		// An empty array leaves dependenciesFinished true, so the group spawns immediately.
		foreach (GroupSpawner dependency in dependenies) {
			if (!dependency.finished) {
				dependenciesFinished = false;
			}
		}

		// If they are, show all children, start the mission (`childrenActive`) and run any Action
		if (dependenciesFinished) {

			// Show all children
			foreach (Transform child in transform) {
				child.gameObject.SetActive(true);
			}

			// Start mission
			childrenActive = true;

			// Run any Action
			if (OnSpawn != null)
				OnSpawn();

            // Add any checkpoint
            if (addCheckpoint) UI.AddCheckpoint();

			if(showAd) AdsManager.showInterstitialAd();

		}

		// Display the message once the group spawns
		if (dependenciesFinished && enabled && (messageTitle != string.Empty))
			UI.AddMessage(messageTeam, messageTitle, messageSubtitle, 3f);
	}

	void Update() {

		// The child count is polled every 2 to 2.5 seconds, not every frame. The random interval
		// staggers checks across spawners.
		if (childrenActive && Time.time > lastCheck + checkInterval) {
			if (transform.childCount == 0) {
				allDestroyed();
				// Deactivating stops Update, so allDestroyed runs only once.
				gameObject.SetActive(false);
			}
			lastCheck = Time.time;
		}

	}

	void allDestroyed() {
		
		// Mission marked as accomplished
		finished = true;

		// Run any Action
		if (OnFinished != null)
			OnFinished();

		// Loop once: check for any groupspawner that have dependency on this finished mission
		GroupSpawner[] groupSpawners = FindObjectsOfType<GroupSpawner>();
		// Only spawners that list this one are told; they recheck all their own dependencies.
		foreach (GroupSpawner groupSpawner in groupSpawners) {
			foreach (GroupSpawner dependency in groupSpawner.dependenies) {
				if (dependency == this) {
					groupSpawner.checkDependencies();
					break;
				}
			}
		}

		if (winningStreak)
		{
			UiController UI = FindObjectOfType<UiController>();
			UI.showSuccessPanel();
		}
	}

}
