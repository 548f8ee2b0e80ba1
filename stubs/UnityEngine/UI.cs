// Stand-in of the Unity engine API: UnityEngine.Events (UnityEvent, UnityAction) and UnityEngine.UI widgets.
using System.Collections.Generic;
using UnityEngine.EventSystems;
namespace UnityEngine.Events {
public delegate void UnityAction();
public class UnityEvent {
	List<UnityAction> calls = new List<UnityAction>();
	public void AddListener(UnityAction call) => calls.Add(call);
	public void Invoke() { foreach (var c in calls.ToArray()) c(); }
}
}
namespace UnityEngine.UI {
using UnityEngine.Events;
[RequireComponent(typeof(RectTransform))]
public class Graphic : MonoBehaviour {
	public Color color = Color.white;
	public RectTransform rectTransform => transform as RectTransform;
}
public class Text : Graphic {
	public string text = "";
}
public class Image : Graphic {
	public Sprite sprite;
}
public class Outline : MonoBehaviour {
	public Color effectColor = new Color(0, 0, 0, 0.5f);
}
public struct Navigation {
	public enum Mode { None, Horizontal, Vertical, Automatic, Explicit }
	public Mode mode;
}
public class Selectable : MonoBehaviour {
	public enum Transition { None, ColorTint, SpriteSwap, Animation }
	public Navigation navigation = new Navigation { mode = Navigation.Mode.Automatic };
	public Transition transition = Transition.ColorTint;
}
public class Button : Selectable {
	public class ButtonClickedEvent : UnityEvent { }
	public ButtonClickedEvent onClick = new ButtonClickedEvent();
}
public class Slider : Selectable {
	float v;
	/// <summary>
	/// Always clamped to 0..1, whereas a Unity Slider clamps to its minValue and maxValue, which
	/// default to these.
	/// </summary>
	public float value { get => v; set => v = Mathf.Clamp01(value); }
}
public class Toggle : Selectable {
	public bool isOn = true;
}
}
