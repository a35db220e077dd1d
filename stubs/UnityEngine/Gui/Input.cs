// Stand-in for the Unity engine: Input, mouse and keyboard state fed by the host; each host input also queues a GUI event.
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace UnityEngine
{
	public static class Input
	{
		static Vector2 guiMouse;
		static readonly bool[] mouseHeld = new bool[3];
		static readonly bool[] mouseDown = new bool[3];
		static readonly bool[] mouseUp = new bool[3];
		static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
		static readonly Stopwatch clock = Stopwatch.StartNew();
		static double lastClickTime = -10.0;
		static Vector2 lastClickPosition;
		static int clickCount;
		static int lastClickButton;
		static string typed = string.Empty;

		internal static Vector2 GuiMouse
		{
			get { return guiMouse; }
		}

		public static Vector3 mousePosition
		{
			get { return new Vector3(guiMouse.x, Screen.height - guiMouse.y, 0f); }
		}

		public static bool anyKey
		{
			get { return keysHeld.Count > 0 || mouseHeld[0] || mouseHeld[1] || mouseHeld[2]; }
		}

		public static bool anyKeyDown
		{
			get { return keysDown.Count > 0 || mouseDown[0] || mouseDown[1] || mouseDown[2]; }
		}

		public static string inputString
		{
			get { return typed; }
		}

		public static bool GetMouseButton(int button)
		{
			return button >= 0 && button < 3 && mouseHeld[button];
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button >= 0 && button < 3 && mouseDown[button];
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button >= 0 && button < 3 && mouseUp[button];
		}

		public static bool GetKey(KeyCode key)
		{
			return keysHeld.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return keysDown.Contains(key);
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return keysUp.Contains(key);
		}

		public static bool GetKey(string name)
		{
			return keysHeld.Contains(KeyFromName(name));
		}

		public static bool GetKeyDown(string name)
		{
			return keysDown.Contains(KeyFromName(name));
		}

		public static bool GetKeyUp(string name)
		{
			return keysUp.Contains(KeyFromName(name));
		}

		static KeyCode KeyFromName(string name)
		{
			string n = (name ?? string.Empty).Replace(" ", string.Empty);
			KeyCode key;
			if (n.Length == 1 && n[0] >= '0' && n[0] <= '9')
			{
				return KeyCode.Alpha0 + (n[0] - '0');
			}
			if (n.Length > 0 && !char.IsDigit(n[0]) && Enum.TryParse(n, true, out key))
			{
				return key;
			}
			if (Enum.TryParse(n + "Arrow", true, out key))
			{
				return key;
			}
			throw new ArgumentException("Input Key named: " + name + " is unknown");
		}

		public static void HostReset()
		{
			guiMouse = new Vector2(0f, 0f);
			for (int i = 0; i < 3; i++)
			{
				mouseHeld[i] = false;
				mouseDown[i] = false;
				mouseUp[i] = false;
			}
			keysHeld.Clear();
			keysDown.Clear();
			keysUp.Clear();
			lastClickTime = -10.0;
			clickCount = 0;
			typed = string.Empty;
		}

		public static void HostBeginFrame()
		{
		}

		public static void HostEndFrame()
		{
			for (int i = 0; i < 3; i++)
			{
				mouseDown[i] = false;
				mouseUp[i] = false;
			}
			keysDown.Clear();
			keysUp.Clear();
			typed = string.Empty;
		}

		public static void HostMouseMove(Vector2 guiPoint)
		{
			if (guiPoint.x == guiMouse.x && guiPoint.y == guiMouse.y)
			{
				return;
			}
			guiMouse = guiPoint;
			bool dragging = mouseHeld[0] || mouseHeld[1] || mouseHeld[2];
			Event e = NewEvent(dragging ? EventType.MouseDrag : EventType.MouseMove);
			e.button = mouseHeld[0] ? 0 : mouseHeld[1] ? 1 : mouseHeld[2] ? 2 : 0;
			GUI.QueueEvent(e);
		}

		public static void HostMouseButton(int button, bool down)
		{
			if (button < 0 || button >= 3 || mouseHeld[button] == down)
			{
				return;
			}
			mouseHeld[button] = down;
			if (down)
			{
				mouseDown[button] = true;
				double now = clock.Elapsed.TotalSeconds;
				bool near = Math.Abs(guiMouse.x - lastClickPosition.x) <= 4f && Math.Abs(guiMouse.y - lastClickPosition.y) <= 4f;
				clickCount = now - lastClickTime <= 0.5 && near && button == lastClickButton ? clickCount + 1 : 1;
				lastClickTime = now;
				lastClickButton = button;
				lastClickPosition = guiMouse;
			}
			else
			{
				mouseUp[button] = true;
			}
			Event e = NewEvent(down ? EventType.MouseDown : EventType.MouseUp);
			e.button = button;
			e.clickCount = clickCount;
			GUI.QueueEvent(e);
		}

		public static void HostKey(KeyCode key, bool down)
		{
			if (keysHeld.Contains(key) == down)
			{
				return;
			}
			if (down)
			{
				keysHeld.Add(key);
				keysDown.Add(key);
			}
			else
			{
				keysHeld.Remove(key);
				keysUp.Add(key);
			}
			Event e = NewEvent(down ? EventType.KeyDown : EventType.KeyUp);
			e.keyCode = key;
			if (down)
			{
				e.character = CharacterOf(key, e.shift);
				if (e.character != '\0')
				{
					typed += e.character;
				}
			}
			GUI.QueueEvent(e);
		}

		public static void HostType(string text)
		{
			foreach (char c in text ?? string.Empty)
			{
				Event e = NewEvent(EventType.KeyDown);
				e.character = c;
				typed += c;
				GUI.QueueEvent(e);
			}
		}

		static Event NewEvent(EventType type)
		{
			Event e = new Event(type, guiMouse);
			e.shift = keysHeld.Contains(KeyCode.LeftShift) || keysHeld.Contains(KeyCode.RightShift);
			return e;
		}

		static char CharacterOf(KeyCode key, bool shift)
		{
			if (key >= KeyCode.A && key <= KeyCode.Z)
			{
				char c = (char)('a' + (key - KeyCode.A));
				return shift ? char.ToUpperInvariant(c) : c;
			}
			// Backspace and Return lie below Space, so this stub adds nothing to inputString for
			// them, unlike Unity, where inputString carries '\b' for Backspace and '\n' for
			// Return.
			if (key >= KeyCode.Space && key <= KeyCode.BackQuote)
			{
				return (char)(int)key;
			}
			if (key >= KeyCode.Keypad0 && key <= KeyCode.Keypad9)
			{
				return (char)('0' + (key - KeyCode.Keypad0));
			}
			return '\0';
		}
	}
}
