// Part of the plain stand-in for the Unity engine (Unity isn't on these machines).
// This file: Input (the mouse path, driven by EngineHost.Press/Move/Release/PressKey; no touches),
// Touch, TouchPhase, KeyCode and Screen.
namespace UnityEngine
{
	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled,
	}

	public enum KeyCode
	{
		None = 0,
		Escape = 27,
	}

	public struct Touch
	{
		public Vector2 position { get; internal set; }
		public TouchPhase phase { get; internal set; }
	}

	public static class Input
	{
		// what the host asked for, taken over at the start of the next frame
		internal static bool s_held, s_downPending, s_upPending;
		internal static Vector3 s_pendingPosition;
		internal static System.Collections.Generic.List<KeyCode> s_keysPending = new System.Collections.Generic.List<KeyCode>();
		// what this frame sees
		static bool s_button, s_down, s_up;
		static Vector3 s_position;
		static System.Collections.Generic.List<KeyCode> s_keysUp = new System.Collections.Generic.List<KeyCode>();

		internal static void BeginFrame()
		{
			s_down = s_downPending;
			s_up = s_upPending;
			s_downPending = s_upPending = false;
			s_button = s_held || s_down;
			s_position = s_pendingPosition;
			s_keysUp = new System.Collections.Generic.List<KeyCode>(s_keysPending);
			s_keysPending.Clear();
		}

		internal static void Reset()
		{
			s_held = s_downPending = s_upPending = s_button = s_down = s_up = false;
			s_pendingPosition = s_position = Vector3.zero;
			s_keysPending.Clear();
			s_keysUp.Clear();
		}

		public static int touchCount { get { return 0; } }
		public static Touch[] touches { get { return new Touch[0]; } }
		public static Touch GetTouch(int _index) { throw new System.ArgumentException("Index out of bounds."); }

		public static Vector3 mousePosition { get { return s_position; } }
		public static bool GetMouseButton(int _button) { return _button == 0 && s_button; }
		public static bool GetMouseButtonDown(int _button) { return _button == 0 && s_down; }
		public static bool GetMouseButtonUp(int _button) { return _button == 0 && s_up; }
		public static bool GetKeyUp(KeyCode _key) { return s_keysUp.Contains(_key); }
	}

	public static class Screen
	{
		public static int width { get { return EngineHost.ScreenWidth; } }
		public static int height { get { return EngineHost.ScreenHeight; } }
	}
}
