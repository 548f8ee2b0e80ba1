// Stand-in of the Unity engine API: the host's calls into the other stand-ins (input, devices, plug-ins, physics).
namespace UnityEngine {
public static partial class Host {
	static void ResetOthers() {
		Input.Reset(); PlayerPrefs.DeleteAll(); Screen.Reset(); SystemInfo.Reset(); Application.Reset(); GUI.Reset();
		RenderSettings.Reset(); AudioListener.Reset(); EventSystems.EventSystem.Reset();
		GoogleIAB.Reset(); GoogleIABManager.Reset(); GoogleMobileAds.Api.AdStandIn.Reset(); GooglePlayDownloader.Reset(); Loom.Reset();
	}
	static void BeginFrameOthers() => Loom.RunQueued();
	static void FixedStepOthers() => Rigidbody.StepAll(Time.fixedDeltaTime);
	static void BeginGuiOthers() => GUI.BeginFrame();
	static void EndFrameOthers() => Input.EndFrame();
}
}
