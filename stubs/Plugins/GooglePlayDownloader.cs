// Stand-in for the Google Play OBB downloader plug-in: the device's expansion-file storage is a
// folder set by the host; nothing is downloaded.
using System.IO;

public static class GooglePlayDownloader {
	/// <summary>The expansion folder; null = external storage unavailable.</summary>
	public static string expansionFolder;
	public static bool fetchRequested;

	public static string GetExpansionFilePath() { return expansionFolder; }
	public static string GetMainOBBPath(string expPath) {
		if (expPath == null || !Directory.Exists(expPath)) return null;
		string[] files = Directory.GetFiles(expPath, "main.*.obb");
		return files.Length > 0 ? files[0] : null;
	}
	public static void FetchOBB() { fetchRequested = true; }
	internal static void Reset() { expansionFolder = null; fetchRequested = false; }
}
