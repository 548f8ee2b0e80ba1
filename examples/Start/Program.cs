// The start: does the engine's part for the game's first scene. It lays out the startup object
// with SplitChecker, steps frames and prints what the screen shows, the OBB fetch asked for, or
// the scene that loads next.
// Usage: dotnet run --project examples/Start -- [expansion folder] [low|high]
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Program
{
	static void Main(string[] args)
	{
		Host.Reset();
		GooglePlayDownloader.expansionFolder = args.Length > 0 ? args[0] : null;
		int figure = args.Length > 1 && args[1] == "low" ? 1000 : 2048;
		SystemInfo.graphicsMemorySize = figure;
		SystemInfo.processorFrequency = figure;
		SystemInfo.systemMemorySize = figure;

		Host.SetActiveScene("SplitChecker");
		new GameObject("SplitChecker").AddComponent<SplitChecker>();
		string loaded = null;
		SceneManager.sceneLoaded += (scene, mode) => loaded = scene.name;
		Host.Step(3);

		if (loaded != null)
			Console.WriteLine("Next scene: " + loaded);
		else if (GooglePlayDownloader.fetchRequested)
			Console.WriteLine("Expansion file missing: OBB fetch requested");
		else
			Console.WriteLine("Screen: " + string.Join(" | ", GUI.labels));
	}
}
