/*
 * LevelCollection subtype whose own Start and Update do nothing.
 */
using UnityEngine;

public class KillboxSelector : LevelCollection
{
	private void Start()
	{
	}

	private void Update()
	{
	}
}
