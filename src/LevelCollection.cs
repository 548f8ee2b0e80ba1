/*
 * Holds per-level data in inspector-set string and sprite arrays; its Start and Update do nothing.
 */
using UnityEngine;

public class LevelCollection : MonoBehaviour
{
	public string[] SceneIDs;

	public string[] SceneNames;

	public string[] SceneDescriptions;

	public string[] SceneAircraftClasses;

	public string[] SceneAircraftBonuses;

	public Sprite[] SceneImages;

	private void Start()
	{
	}

	private void Update()
	{
	}
}
