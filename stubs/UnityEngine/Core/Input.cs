// Stand-in for the Unity engine (UnityEngine.Input, Touch, TouchPhase, KeyCode, TouchScreenKeyboard): the player's input,
// fed by the host (the player console, tests) through the Set* methods. A button/key change made between frames is
// seen as "Down"/"Up" during the next frame; one made while a frame runs (from a frame hook) during that frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	public struct Touch
	{
		public int fingerId { get; }
		public Vector2 position { get; }
		public TouchPhase phase { get; }
	}

	public enum KeyCode
	{
		None = 0,
		UpArrow = 273,
		DownArrow = 274,
		Mouse0 = 323,
		Mouse1 = 324,
		Mouse2 = 325
	}

	public static class Input
	{
		// Per button/key: held, and the frame in which it went down / up.
		sealed class ButtonState
		{
			public bool Held;
			public int DownFrame = -1;
			public int UpFrame = -1;
		}

		static readonly Dictionary<int, ButtonState> s_buttons = new Dictionary<int, ButtonState>();
		static Vector3 s_mousePosition;
		static int s_tapReleaseFrame = -1;

		public static bool simulateMouseWithTouches { get; set; }

		public static bool touchSupported
		{
			get { return false; }
		}

		public static Vector3 mousePosition
		{
			get { return s_mousePosition; }
		}

		// The console has no scroll wheel and no touch screen.
		public static Vector2 mouseScrollDelta
		{
			get { return Vector2.zero; }
		}

		public static int touchCount
		{
			get { return 0; }
		}

		public static Touch[] touches
		{
			get { return new Touch[0]; }
		}

		public static Touch GetTouch(int index)
		{
			throw new ArgumentException("Index out of bounds.");
		}

		public static bool GetMouseButton(int button)
		{
			return State((int)KeyCode.Mouse0 + button).Held;
		}

		public static bool GetMouseButtonDown(int button)
		{
			return State((int)KeyCode.Mouse0 + button).DownFrame == Time.frameCount;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return State((int)KeyCode.Mouse0 + button).UpFrame == Time.frameCount;
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return State((int)key).DownFrame == Time.frameCount;
		}

		static ButtonState State(int code)
		{
			ButtonState s;
			if (!s_buttons.TryGetValue(code, out s))
			{
				s = new ButtonState();
				s_buttons[code] = s;
			}
			return s;
		}

		// ---- the host's side ----

		public static void SetMousePosition(Vector3 position)
		{
			s_mousePosition = position;
		}

		public static void SetMouseButton(int button, bool down)
		{
			SetKey((KeyCode)((int)KeyCode.Mouse0 + button), down);
		}

		public static void SetKey(KeyCode key, bool down)
		{
			ButtonState s = State((int)key);
			if (s.Held == down)
			{
				return;
			}
			s.Held = down;
			int frame = PlayerLoop.InFrame ? Time.frameCount : Time.frameCount + 1;
			if (down)
			{
				s.DownFrame = frame;
			}
			else
			{
				s.UpFrame = frame;
			}
		}

		// A tap (click) at a screen position: the left button goes down in the next frame and up in the one after.
		public static void TapAt(Vector2 position)
		{
			SetMousePosition(position);
			SetMouseButton(0, false);
			SetMouseButton(0, true);
			s_tapReleaseFrame = State((int)KeyCode.Mouse0).DownFrame + 1;
		}

		// Called by the PlayerLoop at the start of each frame.
		internal static void BeginFrame()
		{
			if (s_tapReleaseFrame == Time.frameCount)
			{
				s_tapReleaseFrame = -1;
				SetMouseButton(0, false);
			}
		}

		internal static void ResetInput()
		{
			s_buttons.Clear();
			s_tapReleaseFrame = -1;
			s_mousePosition = Vector3.zero;
			simulateMouseWithTouches = false;
		}
	}

	public enum TouchScreenKeyboardType
	{
		Default = 0,
		ASCIICapable = 1,
		NumbersAndPunctuation = 2,
		URL = 3,
		NumberPad = 4,
		PhonePad = 5,
		NamePhonePad = 6,
		EmailAddress = 7
	}

	// The on-screen keyboard of a phone; a desktop player has none (Open returns null there).
	public class TouchScreenKeyboard
	{
		public string text { get; set; }

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection)
		{
			RuntimePlatform p = Application.platform;
			if (p != RuntimePlatform.Android && p != RuntimePlatform.IPhonePlayer)
			{
				return null;
			}
			TouchScreenKeyboard keyboard = new TouchScreenKeyboard();
			keyboard.text = text;
			return keyboard;
		}
	}
}
