// Stand-in for the Unity engine's Input: mouse and keys that the host sets, frame by frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		private static readonly Queue<Action> s_PendingFrames = new Queue<Action>();
		private static readonly bool[] s_Buttons = new bool[3];
		private static readonly bool[] s_ButtonsDown = new bool[3];
		private static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
		private static Vector3 s_MousePosition;
		private static Vector3 s_LastMousePosition;

		public static bool multiTouchEnabled { get; set; } = true;

		public static Vector3 mousePosition { get { return s_MousePosition; } }

		public static bool GetMouseButton(int aButton) { return s_Buttons[aButton]; }
		public static bool GetMouseButtonDown(int aButton) { return s_ButtonsDown[aButton]; }

		public static bool GetKey(KeyCode aKey) { return s_Keys.Contains(aKey); }
		public static bool GetKeyDown(KeyCode aKey) { return s_KeysDown.Contains(aKey); }
		public static bool GetKeyDown(string aName) { return GetKeyDown(ToKeyCode(aName)); }

		// Only the mouse axes exist, with Unity's default sensitivity of 0.1 per pixel.
		public static float GetAxis(string aAxisName)
		{
			switch (aAxisName)
			{
				case "Mouse X": return (s_MousePosition.x - s_LastMousePosition.x) * 0.1f;
				case "Mouse Y": return (s_MousePosition.y - s_LastMousePosition.y) * 0.1f;
				default: throw new ArgumentException("Input Axis " + aAxisName + " is not setup.");
			}
		}

		// Unity's key names: "space", "escape", "left shift", "a"...
		private static KeyCode ToKeyCode(string aName)
		{
			KeyCode lKey;
			// Names are matched to the enum names with spaces removed, so names Unity knows for
			// symbol keys, such as "+" or "[+]", throw here.
			if (!Enum.TryParse(aName.Replace(" ", ""), true, out lKey))
			{
				throw new ArgumentException("Input Key named: " + aName + " is unknown");
			}
			return lKey;
		}

		// Queues what happens at the start of one coming frame; frames play in the order queued.
		internal static void Host_QueueFrame(Action aFrame)
		{
			s_PendingFrames.Enqueue(aFrame);
		}

		internal static void Host_SetMouse(Vector2 aPosition, int aButton, bool? aPressed)
		{
			s_MousePosition = aPosition;
			if (aPressed.HasValue && s_Buttons[aButton] != aPressed.Value)
			{
				s_Buttons[aButton] = aPressed.Value;
				s_ButtonsDown[aButton] = aPressed.Value;
			}
		}

		internal static void Host_SetKey(KeyCode aKey, bool aPressed)
		{
			if (!aPressed)
			{
				s_Keys.Remove(aKey);
			}
			else if (s_Keys.Add(aKey))
			{
				s_KeysDown.Add(aKey);
			}
		}

		internal static void Host_BeginFrame()
		{
			if (s_PendingFrames.Count > 0)
			{
				s_PendingFrames.Dequeue()();
			}
			GUI.Host_BeginFrame();
		}

		internal static void Host_EndFrame()
		{
			Array.Clear(s_ButtonsDown, 0, s_ButtonsDown.Length);
			s_KeysDown.Clear();
			s_LastMousePosition = s_MousePosition;
			GUI.Host_EndFrame();
		}

		internal static void Host_Reset()
		{
			s_PendingFrames.Clear();
			Array.Clear(s_Buttons, 0, s_Buttons.Length);
			s_Keys.Clear();
			Host_EndFrame();
			s_MousePosition = s_LastMousePosition = Vector3.zero;
		}
	}
}
