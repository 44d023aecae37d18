// Stand-in for the Unity engine (not the engine): input (mouse, touches, keys, acceleration, typed text, on-screen keyboard), fed by the Player.
//
// Feed API for the Player (all internal, UnityEngine.Input unless said otherwise). Feed calls may come at
// any time between frames; what they change is seen by the game from the next frame on.
// PlayerLoop.Frame() calls Input.BeginFrame() at its start (it turns what was fed into this frame's
// state and the Down/Up edges) and Input.EndFrame() at its end.
//   Mouse:   SetMousePosition(Vector3 screenPos)        pixels, origin bottom-left as in Unity
//            SetMouseButton(int button, bool down)      0 left, 1 right, 2 middle
//            SetMouse(Vector3 screenPos, bool button0Down)
//   Touches: TouchBegin(int fingerId, Vector2 pos)      phase Began in the next frame (points are kept on the screen)
//            TouchMove(int fingerId, Vector2 pos)       Moved (Stationary in frames where it did not move)
//            TouchEnd(int fingerId) / TouchCancel(int fingerId)   Ended / Canceled in the next frame, then gone
//            A finger that begins and ends between two frames is still seen: Began, then Ended a frame later.
//            As on a device, the mouse follows touch 0: mousePosition is its position and mouse button 0 is
//            held while it is down (Down in its Began frame, Up in its Ended frame).
//            tapCount counts quick taps (a new touch within 0.5 s and 40 px of the last tap's end).
//   Keys:    PressKey(KeyCode key)                      down for one frame (GetKeyDown, GetKey), up the next
//            SetKey(KeyCode key, bool down)             hold / release
//   Tilt:    SetAcceleration(Vector3 g)                 default (0, 0, -1): device flat, face up
//   Text:    TypeText(string text)                      while a TouchScreenKeyboard is open the text goes into it
//            ('\b' deletes, '\n' or '\r' finishes it: done = true, active = false); otherwise it is
//            Input.inputString for the next frame.
//            TouchScreenKeyboard.Current is the keyboard last opened (null if none).
//   Reset(): forgets all input state (tests, PlayerLoop.Reset).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static partial class Input
	{
		/// <summary>One button or key: what was fed, and this frame's held/down/up.</summary>
		class ButtonState
		{
			public bool fedHeld, pendingDown, pendingUp, releaseAfterFrame;
			public bool held, down, up;

			public void Feed(bool press)
			{
				if (press && !fedHeld) { fedHeld = true; pendingDown = true; releaseAfterFrame = false; }
				else if (!press && fedHeld)
				{
					fedHeld = false;
					if (pendingDown) { releaseAfterFrame = true; } else { pendingUp = true; }
				}
			}

			public void Begin()
			{
				down = pendingDown;
				up = pendingUp;
				held = fedHeld || down;
				pendingDown = false;
				pendingUp = false;
			}

			public void End()
			{
				if (releaseAfterFrame) { releaseAfterFrame = false; pendingUp = true; }
				down = false;
				up = false;
			}

			public bool Idle { get { return !fedHeld && !pendingDown && !pendingUp && !releaseAfterFrame && !held && !down && !up; } }
		}

		class Finger
		{
			public int id;
			public Vector2 pos, prevPos;
			public bool pendingBegin, beganReported, endRequested, canceled, reportedEnd;
			public int tapCount;
		}

		static Vector3 s_mousePosition;
		static readonly ButtonState[] s_mouse = { new ButtonState(), new ButtonState(), new ButtonState() };
		static readonly Dictionary<KeyCode, ButtonState> s_keys = new Dictionary<KeyCode, ButtonState>();
		static readonly List<Finger> s_fingers = new List<Finger>();
		static Touch[] s_touches = new Touch[0];
		static Vector3 s_acceleration = new Vector3(0f, 0f, -1f);
		static string s_pendingText = "", s_inputString = "";
		static bool s_touchMouseHeld, s_touchMouseDown, s_touchMouseUp;
		static float s_lastTapTime = -100f;
		static Vector2 s_lastTapPos;
		static int s_lastTapCount;

		public static bool multiTouchEnabled = true;

		// ---- feed (Player) ----

		internal static void SetMousePosition(Vector3 position) { s_mousePosition = position; }

		internal static void SetMouseButton(int button, bool down)
		{
			if (button >= 0 && button < s_mouse.Length) { s_mouse[button].Feed(down); }
		}

		internal static void SetMouse(Vector3 position, bool button0Down)
		{
			SetMousePosition(position);
			SetMouseButton(0, button0Down);
		}

		static Finger FindFinger(int fingerId)
		{
			foreach (Finger f in s_fingers) { if (f.id == fingerId && !f.endRequested) { return f; } }
			return null;
		}

		/// <summary>A device reports touches only on its screen: a point past an edge is seen at that edge.</summary>
		static Vector2 OnScreen(Vector2 position)
		{
			return new Vector2(Mathf.Clamp(position.x, 0f, Screen.width - 1), Mathf.Clamp(position.y, 0f, Screen.height - 1));
		}

		internal static void TouchBegin(int fingerId, Vector2 position)
		{
			position = OnScreen(position);
			Finger old = FindFinger(fingerId);
			if (old != null) { old.endRequested = true; }
			s_fingers.Add(new Finger { id = fingerId, pos = position, prevPos = position, pendingBegin = true });
		}

		internal static void TouchMove(int fingerId, Vector2 position)
		{
			Finger f = FindFinger(fingerId);
			if (f == null) { TouchBegin(fingerId, position); return; }
			f.pos = OnScreen(position);
		}

		internal static void TouchEnd(int fingerId)
		{
			Finger f = FindFinger(fingerId);
			if (f != null) { f.endRequested = true; }
		}

		internal static void TouchCancel(int fingerId)
		{
			Finger f = FindFinger(fingerId);
			if (f != null) { f.endRequested = true; f.canceled = true; }
		}

		static ButtonState Key(KeyCode key)
		{
			ButtonState b;
			if (!s_keys.TryGetValue(key, out b)) { b = new ButtonState(); s_keys[key] = b; }
			return b;
		}

		internal static void PressKey(KeyCode key)
		{
			ButtonState b = Key(key);
			b.Feed(true);
			b.Feed(false);
		}

		internal static void SetKey(KeyCode key, bool down) { Key(key).Feed(down); }

		internal static void SetAcceleration(Vector3 acceleration) { s_acceleration = acceleration; }

		internal static void TypeText(string text)
		{
			if (string.IsNullOrEmpty(text)) { return; }
			TouchScreenKeyboard kb = TouchScreenKeyboard.Current;
			if (kb != null && kb.active) { kb.Type(text); }
			else { s_pendingText += text; }
		}

		internal static void Reset()
		{
			s_mousePosition = new Vector3(0f, 0f, 0f);
			foreach (ButtonState b in s_mouse) { b.fedHeld = b.pendingDown = b.pendingUp = b.releaseAfterFrame = b.held = b.down = b.up = false; }
			s_keys.Clear();
			s_fingers.Clear();
			s_touches = new Touch[0];
			s_acceleration = new Vector3(0f, 0f, -1f);
			s_pendingText = s_inputString = "";
			s_touchMouseHeld = s_touchMouseDown = s_touchMouseUp = false;
			s_lastTapTime = -100f;
			s_lastTapCount = 0;
			multiTouchEnabled = true;
			TouchScreenKeyboard.Current = null;
		}

		// ---- frame edges (PlayerLoop) ----

		internal static void BeginFrame()
		{
			foreach (ButtonState b in s_mouse) { b.Begin(); }
			foreach (ButtonState b in s_keys.Values) { b.Begin(); }
			s_inputString = s_pendingText;
			s_pendingText = "";

			float now = Time.time;
			float dt = Time.deltaTime;
			List<Touch> touches = new List<Touch>();
			foreach (Finger f in s_fingers)
			{
				TouchPhase phase;
				Vector2 delta = new Vector2(f.pos.x - f.prevPos.x, f.pos.y - f.prevPos.y);
				if (f.pendingBegin)
				{
					phase = TouchPhase.Began;
					f.pendingBegin = false;
					f.beganReported = true;
					delta = new Vector2(0f, 0f);
					float dx = f.pos.x - s_lastTapPos.x, dy = f.pos.y - s_lastTapPos.y;
					f.tapCount = (now - s_lastTapTime <= 0.5f && dx * dx + dy * dy <= 40f * 40f) ? s_lastTapCount + 1 : 1;
				}
				else if (f.endRequested)
				{
					phase = f.canceled ? TouchPhase.Canceled : TouchPhase.Ended;
					f.reportedEnd = true;
					s_lastTapTime = now;
					s_lastTapPos = f.pos;
					s_lastTapCount = f.tapCount;
				}
				else
				{
					phase = (delta.x != 0f || delta.y != 0f) ? TouchPhase.Moved : TouchPhase.Stationary;
				}
				touches.Add(new Touch(f.id, f.pos, delta, dt, f.tapCount, phase));
				if (!multiTouchEnabled) { break; }
			}
			s_touches = touches.ToArray();

			// The mouse follows touch 0, as on a device.
			s_touchMouseDown = s_touchMouseUp = false;
			if (s_touches.Length > 0)
			{
				Touch t = s_touches[0];
				s_mousePosition = new Vector3(t.position.x, t.position.y, 0f);
				s_touchMouseDown = t.phase == TouchPhase.Began;
				s_touchMouseUp = t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled;
				s_touchMouseHeld = !s_touchMouseUp;
			}
			else
			{
				s_touchMouseHeld = false;
			}
		}

		internal static void EndFrame()
		{
			foreach (ButtonState b in s_mouse) { b.End(); }
			foreach (ButtonState b in s_keys.Values) { b.End(); }
			s_inputString = "";
			s_fingers.RemoveAll(f => f.reportedEnd);
			foreach (Finger f in s_fingers) { f.prevPos = f.pos; }
			s_touchMouseDown = s_touchMouseUp = false;
		}

		// ---- what the game reads ----

		public static Vector3 mousePosition { get { return s_mousePosition; } }

		public static bool GetMouseButton(int button)
		{
			if (button == 0 && s_touchMouseHeld) { return true; }
			return button >= 0 && button < s_mouse.Length && s_mouse[button].held;
		}

		public static bool GetMouseButtonDown(int button)
		{
			if (button == 0 && s_touchMouseDown) { return true; }
			return button >= 0 && button < s_mouse.Length && s_mouse[button].down;
		}

		public static bool GetMouseButtonUp(int button)
		{
			if (button == 0 && s_touchMouseUp) { return true; }
			return button >= 0 && button < s_mouse.Length && s_mouse[button].up;
		}

		public static int touchCount { get { return s_touches.Length; } }

		public static Touch[] touches { get { return (Touch[])s_touches.Clone(); } }

		public static Touch GetTouch(int index)
		{
			if (index < 0 || index >= s_touches.Length) { throw new ArgumentOutOfRangeException("index", "Index out of bounds."); }
			return s_touches[index];
		}

		public static bool GetKey(KeyCode key) { ButtonState b; return s_keys.TryGetValue(key, out b) && b.held; }
		public static bool GetKeyDown(KeyCode key) { ButtonState b; return s_keys.TryGetValue(key, out b) && b.down; }
		public static bool GetKeyUp(KeyCode key) { ButtonState b; return s_keys.TryGetValue(key, out b) && b.up; }
		public static bool GetKey(string name) { return GetKey(KeyFromName(name)); }
		public static bool GetKeyDown(string name) { return GetKeyDown(KeyFromName(name)); }
		public static bool GetKeyUp(string name) { return GetKeyUp(KeyFromName(name)); }

		/// <summary>Any key or mouse button held (a touch holds mouse button 0).</summary>
		public static bool anyKey
		{
			get
			{
				foreach (ButtonState b in s_keys.Values) { if (b.held) { return true; } }
				for (int i = 0; i < s_mouse.Length; i++) { if (GetMouseButton(i)) { return true; } }
				return false;
			}
		}

		public static bool anyKeyDown
		{
			get
			{
				foreach (ButtonState b in s_keys.Values) { if (b.down) { return true; } }
				for (int i = 0; i < s_mouse.Length; i++) { if (GetMouseButtonDown(i)) { return true; } }
				return false;
			}
		}

		public static Vector3 acceleration { get { return s_acceleration; } }

		public static string inputString { get { return s_inputString; } }

		/// <summary>Unity's key names: "a", "1", "escape", "return", "enter", "space", "backspace", "tab", "delete", "up", "down", "left", "right", "menu".</summary>
		internal static KeyCode KeyFromName(string name)
		{
			if (name == null) { throw new ArgumentException("Input Key named: (null) is unknown"); }
			string n = name.Trim().ToLowerInvariant();
			if (n.Length == 1 && n[0] >= 'a' && n[0] <= 'z') { return (KeyCode)((int)KeyCode.A + (n[0] - 'a')); }
			if (n.Length == 1 && n[0] >= '0' && n[0] <= '9') { return (KeyCode)((int)KeyCode.Alpha0 + (n[0] - '0')); }
			switch (n)
			{
				case "escape": return KeyCode.Escape;
				case "return": return KeyCode.Return;
				case "enter": return KeyCode.Return;
				case "space": return KeyCode.Space;
				case "backspace": return KeyCode.Backspace;
				case "tab": return KeyCode.Tab;
				case "delete": return KeyCode.Delete;
				case "up": return KeyCode.UpArrow;
				case "down": return KeyCode.DownArrow;
				case "left": return KeyCode.LeftArrow;
				case "right": return KeyCode.RightArrow;
				case "menu": return KeyCode.Menu;
			}
			throw new ArgumentException("Input Key named: " + name + " is unknown");
		}
	}

	/// <summary>One finger on the screen in this frame.</summary>
	public partial struct Touch
	{
		int _fingerId, _tapCount;
		Vector2 _position, _deltaPosition;
		float _deltaTime;
		TouchPhase _phase;

		internal Touch(int fingerId, Vector2 position, Vector2 deltaPosition, float deltaTime, int tapCount, TouchPhase phase)
		{
			_fingerId = fingerId; _position = position; _deltaPosition = deltaPosition;
			_deltaTime = deltaTime; _tapCount = tapCount; _phase = phase;
		}

		public int fingerId { get { return _fingerId; } }
		public Vector2 position { get { return _position; } }
		public Vector2 deltaPosition { get { return _deltaPosition; } }
		public float deltaTime { get { return _deltaTime; } }
		public int tapCount { get { return _tapCount; } }
		public TouchPhase phase { get { return _phase; } }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	/// <summary>The keys the Player can press (Unity's codes).</summary>
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Menu = 319
	}

	/// <summary>The on-screen keyboard: Open logs and makes it Current; the Player types into it through Input.TypeText.</summary>
	public partial class TouchScreenKeyboard
	{
		internal static TouchScreenKeyboard Current;

		string _text;
		bool _done, _active;

		public static bool hideInput;

		TouchScreenKeyboard(string text, TouchScreenKeyboardType type)
		{
			_text = text ?? "";
			_active = true;
		}

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default, bool autocorrection = true, bool multiline = false, bool secure = false, bool alert = false, string textPlaceholder = "")
		{
			if (Current != null) { Current._active = false; }
			Current = new TouchScreenKeyboard(text, keyboardType);
			Debug.Log("TouchScreenKeyboard opened (" + keyboardType + ")");
			return Current;
		}

		public string text { get { return _text; } set { _text = value ?? ""; } }
		public bool done { get { return _done; } }

		public bool active
		{
			get { return _active; }
			set
			{
				_active = value;
				if (!value && Current == this) { Current = null; }
			}
		}

		internal void Type(string typed)
		{
			foreach (char c in typed)
			{
				if (c == '\b') { if (_text.Length > 0) { _text = _text.Substring(0, _text.Length - 1); } }
				else if (c == '\n' || c == '\r') { _done = true; active = false; Debug.Log("TouchScreenKeyboard done: " + _text); return; }
				else { _text += c; }
			}
		}
	}

	public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }
}
