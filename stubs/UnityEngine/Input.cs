// Stands in for the game engine (UnityEngine): keyboard, touch and mouse input, immediate-mode GUI and the screen,
// fed by the host and the tests instead of a device.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode
	{
		None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Menu = 319
	}

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public float deltaTime;
		public int tapCount;
		public TouchPhase phase;
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> _keys = new HashSet<KeyCode>();
		static Touch[] _touches = new Touch[0];
		static bool _mouseHeld, _mouseDown, _mouseUp;

		// Feeds for the next frame.
		public static void PressKey(KeyCode key) => _keys.Add(key);
		public static void SetTouches(params Touch[] touches) => _touches = touches ?? new Touch[0];
		public static void SetMouse(bool down, Vector3 position)
		{
			if (down && !_mouseHeld) _mouseDown = true;
			if (!down && _mouseHeld) _mouseUp = true;
			_mouseHeld = down;
			mousePosition = position;
		}

		public static bool GetKeyDown(KeyCode key) => _keys.Contains(key);
		/// <summary>
		/// GetKey reads the same one-frame set that GetKeyDown reads, so a key counts as held only
		/// in the frame it was fed; Unity's GetKey stays true while the key is down.
		/// </summary>
		public static bool GetKey(KeyCode key) => _keys.Contains(key);
		public static Vector3 mousePosition { get; private set; }
		public static bool GetMouseButtonDown(int button) => button == 0 && _mouseDown;
		public static bool GetMouseButtonUp(int button) => button == 0 && _mouseUp;
		/// <summary>
		/// Only button 0 exists here; Unity also reports the right and middle buttons.
		/// </summary>
		public static bool GetMouseButton(int button) => button == 0 && (_mouseHeld || _mouseDown);
		public static Touch[] touches => (Touch[])_touches.Clone();
		public static int touchCount => _touches.Length;
		public static Touch GetTouch(int index) => _touches[index];

		internal static void EndFrame()
		{
			_keys.Clear();
			// Touches vanish after one frame unless they are fed again; Unity reports a touch
			// every frame until the finger lifts.
			_touches = new Touch[0];
			_mouseDown = _mouseUp = false;
		}
		internal static void Reset()
		{
			EndFrame();
			_mouseHeld = false;
			mousePosition = Vector3.zero;
		}
	}

	public class GUIStyle { public int fontSize; }
	public class GUILayoutOption { }

	public static class GUI
	{
		public static bool enabled = true;
		// The texts of the buttons and labels drawn in the last OnGUI pass.
		public static List<string> Drawn = new List<string>();
		static readonly List<string> _taps = new List<string>();

		// The next GUI.Button with this text (in the next OnGUI pass) is pressed; a disabled one ignores it.
		public static void Tap(string label) => _taps.Add(label);

		public static bool Button(Rect position, string text) => Press(text);
		public static bool Button(Rect position, string text, GUIStyle style) => Press(text);
		public static void Label(Rect position, string text) => Drawn.Add(text);
		public static void Label(Rect position, string text, GUIStyle style) => Drawn.Add(text);

		internal static bool Press(string text)
		{
			Drawn.Add(text);
			int i = _taps.IndexOf(text);
			if (i < 0) return false;
			_taps.RemoveAt(i);
			return enabled;
		}
		internal static void BeginPass() { Drawn.Clear(); enabled = true; }
		internal static void EndPass() => _taps.Clear();
		internal static void Reset() { BeginPass(); _taps.Clear(); }
	}

	public static class GUILayout
	{
		public static bool Button(string text, params GUILayoutOption[] options) => GUI.Press(text);
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) => GUI.Press(text);
		public static void Label(string text, params GUILayoutOption[] options) => GUI.Drawn.Add(text);
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) => GUI.Drawn.Add(text);
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }
	}

	public static class Screen
	{
		public static int width { get; set; } = 640;
		public static int height { get; set; } = 1136;
		internal static void Reset() { width = 640; height = 1136; }
	}
}
