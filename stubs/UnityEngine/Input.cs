// Stand-in for Unity's Input, KeyCode, Touch and TouchPhase: the mouse, buttons, keys and touches the host feeds in, with per-frame down/up.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { None = 0, Escape = 27 }

	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }

		public Touch(int fingerId, Vector2 position, TouchPhase phase) : this()
		{
			this.fingerId = fingerId;
			this.position = position;
			this.phase = phase;
			tapCount = 1;
		}
	}

	public static class Input
	{
		static readonly bool[] s_hostButtons = new bool[3];
		static readonly bool[] s_held = new bool[3];
		static readonly bool[] s_down = new bool[3];
		static readonly bool[] s_up = new bool[3];
		static readonly HashSet<string> s_hostNamed = new HashSet<string>();
		static readonly HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();
		static Touch[] s_touches = new Touch[0];
		static GameObject s_mouseTarget;

		public static Vector3 mousePosition { get; private set; }
		public static int touchCount { get { return s_touches.Length; } }
		public static Touch[] touches { get { return (Touch[])s_touches.Clone(); } }

		public static Touch GetTouch(int index) { return s_touches[index]; }
		public static bool GetMouseButton(int button) { return button >= 0 && button < 3 && s_held[button]; }
		public static bool GetMouseButtonDown(int button) { return button >= 0 && button < 3 && s_down[button]; }
		public static bool GetMouseButtonUp(int button) { return button >= 0 && button < 3 && s_up[button]; }
		public static bool GetKeyDown(KeyCode key) { return s_keysDown.Contains(key); }

		// "Fire1" is also the left mouse button, as in Unity's default input settings.
		public static bool GetButton(string buttonName)
		{
			return s_hostNamed.Contains(buttonName) || (buttonName == "Fire1" && s_held[0]);
		}

		// ---- host side ----

		public static void SetMouse(Vector3 position, bool leftDown)
		{
			mousePosition = position;
			s_hostButtons[0] = leftDown;
		}

		public static void SetMouseButton(int button, bool down)
		{
			s_hostButtons[button] = down;
		}

		public static void SetButton(string buttonName, bool down)
		{
			if (down)
			{
				s_hostNamed.Add(buttonName);
			}
			else
			{
				s_hostNamed.Remove(buttonName);
			}
		}

		public static void SetTouches(params Touch[] touches)
		{
			s_touches = touches != null ? (Touch[])touches.Clone() : new Touch[0];
		}

		// A tap at a screen point: the finger and left button go down for one frame and up the next, and the
		// collider under the point gets OnMouseDown and OnMouseUp.
		public static void Tap(Vector2 screenPoint)
		{
			SetMouse(screenPoint, true);
			SetTouches(new Touch(0, screenPoint, TouchPhase.Began));
			EngineHost.Step();
			SetMouse(screenPoint, false);
			SetTouches(new Touch(0, screenPoint, TouchPhase.Ended));
			EngineHost.Step();
			SetTouches();
		}

		// A key pressed and let go: it is down for one frame (the device's back key is Escape).
		public static void PressKey(KeyCode key)
		{
			s_keysDown.Add(key);
			EngineHost.Step();
			s_keysDown.Remove(key);
		}

		internal static void Clear()
		{
			s_keysDown.Clear();
			for (int i = 0; i < 3; i++)
			{
				s_hostButtons[i] = s_held[i] = s_down[i] = s_up[i] = false;
			}
			s_hostNamed.Clear();
			s_touches = new Touch[0];
			s_mouseTarget = null;
			mousePosition = Vector3.zero;
		}

		// Once a frame before Update: the buttons' down/up for this frame, then OnMouseDown to the collider under the
		// mouse when the left button goes down and OnMouseUp to that same object when it comes up.
		internal static void BeginFrame()
		{
			for (int i = 0; i < 3; i++)
			{
				s_down[i] = s_hostButtons[i] && !s_held[i];
				s_up[i] = !s_hostButtons[i] && s_held[i];
				s_held[i] = s_hostButtons[i];
			}
			if (s_down[0])
			{
				s_mouseTarget = null;
				Camera cam = Camera.main;
				RaycastHit hit;
				if (cam != null && Physics.Raycast(cam.ScreenPointToRay(mousePosition), out hit, float.PositiveInfinity, cam.cullingMask & Physics.DefaultRaycastLayers))
				{
					s_mouseTarget = hit.collider.gameObject;
					EngineHooks.Send(s_mouseTarget, "OnMouseDown", null);
				}
			}
			if (s_up[0] && s_mouseTarget != null)
			{
				GameObject target = s_mouseTarget;
				s_mouseTarget = null;
				if (target.activeInHierarchy)
				{
					EngineHooks.Send(target, "OnMouseUp", null);
				}
			}
		}
	}
}
