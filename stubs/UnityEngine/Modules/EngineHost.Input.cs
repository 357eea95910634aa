// Stand-in for the Unity player's input devices: the host's taps, swipes, keys, IMGUI button presses and typed text.
using System.Collections.Generic;

namespace UnityEngine
{
	public static partial class EngineHost
	{
		private const int SWIPE_MOVE_FRAMES = 5;

		// Mouse button 0 goes down at (x, y) on the next frame and up on the frame after.
		public static void Tap(float aX, float aY)
		{
			Vector2 lPoint = new Vector2(aX, aY);
			Input.Host_QueueFrame(() => Input.Host_SetMouse(lPoint, 0, true));
			Input.Host_QueueFrame(() => Input.Host_SetMouse(lPoint, 0, false));
		}

		// Button 0 goes down at the start, moves to the end over a few frames, then goes up there.
		public static void Swipe(float aX1, float aY1, float aX2, float aY2)
		{
			Vector2 lFrom = new Vector2(aX1, aY1);
			Vector2 lTo = new Vector2(aX2, aY2);
			Input.Host_QueueFrame(() => Input.Host_SetMouse(lFrom, 0, true));
			for (int i = 1; i <= SWIPE_MOVE_FRAMES; i++)
			{
				Vector2 lPoint = Vector2.Lerp(lFrom, lTo, (float)i / SWIPE_MOVE_FRAMES);
				Input.Host_QueueFrame(() => Input.Host_SetMouse(lPoint, 0, null));
			}
			Input.Host_QueueFrame(() => Input.Host_SetMouse(lTo, 0, false));
		}

		// The key is held (and down) for the next frame, released on the frame after.
		public static void PressKey(KeyCode aKey)
		{
			Input.Host_QueueFrame(() => Input.Host_SetKey(aKey, true));
			Input.Host_QueueFrame(() => Input.Host_SetKey(aKey, false));
		}

		// The next frame's GUI.Button with this label returns true. Tells whether one was drawn last frame.
		public static bool PressGUIButton(string aLabel)
		{
			return GUI.Host_Press(aLabel);
		}

		// The next frame's GUI.TextField drawn after the label aLabel returns aText. Tells whether one was drawn last frame.
		public static bool TypeGUIText(string aLabel, string aText)
		{
			return GUI.Host_Type(aLabel, aText);
		}

		// What GUI drew last frame, in order: "box TITLE", "label TEXT", "button TEXT", "field LABEL: \"TEXT\"".
		public static IReadOnlyList<string> DrawnGUI
		{
			get { return GUI.Host_LastDrawn; }
		}
	}
}
