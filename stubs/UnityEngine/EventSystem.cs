// Stand-in of the Unity engine API: UnityEngine.EventSystems (EventSystem keeping the UI selection, BaseEventData).
namespace UnityEngine.EventSystems {
public class BaseEventData { }
public class EventSystem : MonoBehaviour {
	static EventSystem set;
	GameObject selected;
	public static EventSystem current {
		get {
			if (set) return set;
			var e = FindObjectOfType<EventSystem>();
			// Creates one when none exists; in Unity, current is then null.
			return e ? e : set = new GameObject("EventSystem (hidden)").AddComponent<EventSystem>();
		}
		set => set = value;
	}
	public GameObject currentSelectedGameObject => selected ? selected : null;
	public void SetSelectedGameObject(GameObject selected, BaseEventData pointer = null) => this.selected = selected;
	internal static void Reset() => set = null;
}
}
