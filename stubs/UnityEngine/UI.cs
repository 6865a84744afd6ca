// Stand-in for the Unity engine's UI (Text, Image, Button and its UnityEvent) and immediate-mode GUI
// (TextField, Label, focus, Event.current). What OnGUI draws in a frame is kept for the player to show.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		// Listeners set in a scene, as the inspector does; they are copied, retargeted, with the object.
		internal List<(Object target, string method)> persistent = new List<(Object, string)>();
		List<UnityAction> calls = new List<UnityAction>();

		public void AddListener(UnityAction call) => calls.Add(call);

		/// <summary>
		/// Unity has no such method on UnityEvent; its editor adds persistent listeners through
		/// UnityEventTools.
		/// </summary>
		public void AddPersistentListener(UnityAction call) => persistent.Add(((Object)call.Target, call.Method.Name));

		public void Invoke()
		{
			foreach (var (target, method) in persistent)
				if (target is MonoBehaviour mb && mb != null) Loop.Message(mb, method);
			foreach (var call in calls.ToArray()) call();
		}

		internal UnityEvent Copy(Dictionary<Object, Object> map) => new UnityEvent
		{
			persistent = persistent.Select(p => (map.TryGetValue(p.target, out var n) ? n : p.target, p.method)).ToList()
		};
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
	}

	public class Image : Behaviour
	{
		public Sprite sprite;
		public RectTransform rectTransform => transform as RectTransform;
	}

	public class Button : Behaviour
	{
		public UnityEvent onClick = new UnityEvent();

		internal override void Remap(Dictionary<Object, Object> map) => onClick = onClick.Copy(map);
	}
}

namespace UnityEngine
{
	/// <summary>
	/// Two event types only, where Unity's EventType has many more, such as KeyDown and MouseUp.
	/// </summary>
	public enum EventType { MouseDown, Repaint }

	public class Event
	{
		public static Event current;
		public EventType type;
		public Vector2 mousePosition;
	}

	public class GUIStyle
	{
		public int fontSize;
	}

	public class GUISettings
	{
		public Color cursorColor;
	}

	public class GUISkin
	{
		public GUISettings settings = new GUISettings();
	}

	public static class GUI
	{
		public static GUISkin skin = new GUISkin();
		public static Color color = Color.white;
		internal static List<string> drawn = new List<string>();
		internal static string focused, typed;
		internal static bool hitField;
		static string next;

		static void Draw(string what)
		{
			if (Event.current.type == EventType.Repaint) drawn.Add(what);
			next = null;
		}

		public static void SetNextControlName(string name) => next = name;
		public static string GetNameOfFocusedControl() => focused ?? "";

		public static void Label(Rect position, string text, GUIStyle style = null) => Draw(text);

		public static void DrawTexture(Rect position, Texture image) => Draw($"[texture, alpha {color.a:0.00}]");

		public static string TextField(Rect position, string text, int maxLength, GUIStyle style = null)
		{
			string name = next ?? "";
			var e = Event.current;
			if (e.type == EventType.MouseDown && position.Contains(e.mousePosition)) { focused = name; hitField = true; }
			if (focused == name && typed != null) { text += typed; typed = null; }
			if (text.Length > maxLength) text = text.Substring(0, maxLength);
			Draw("[" + text + "]");
			return text;
		}
	}
}
