// Stand-in for the Unity engine's immediate-mode GUI: nothing is drawn; the host presses buttons by label,
// the button's own text or the text of the label drawn just before it on the same row.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		private static GUISkin s_Skin;
		private static HashSet<string> s_DrawnButtons = new HashSet<string>();
		private static HashSet<string> s_LastDrawnButtons = new HashSet<string>();
		private static string s_PressedLabel;
		private static bool s_PressArmed;
		private static string s_RowLabel;
		private static float s_RowLabelY;

		public static Color color { get; set; } = Color.white;
		public static Color backgroundColor { get; set; } = Color.white;
		public static Color contentColor { get; set; } = Color.white;

		public static GUISkin skin
		{
			get
			{
				if (s_Skin == null)
				{
					s_Skin = ScriptableObject.CreateInstance<GUISkin>();
				}
				return s_Skin;
			}
		}

		public static void Box(Rect aPosition, string aText)
		{
		}

		public static void Box(Rect aPosition, string aText, GUIStyle aStyle)
		{
		}

		public static void Label(Rect aPosition, string aText)
		{
			s_RowLabel = aText.Trim();
			s_RowLabelY = aPosition.y;
		}

		// No keyboard reaches the field, so the text comes back unchanged.
		public static string TextField(Rect aPosition, string aText)
		{
			return aText;
		}

		public static bool Button(Rect aPosition, string aText)
		{
			return Button(aPosition, aText, skin.button);
		}

		public static bool Button(Rect aPosition, string aText, GUIStyle aStyle)
		{
			string lLabel = aText.Trim();
			string lRowLabel = s_RowLabelY == aPosition.y ? s_RowLabel : null;
			s_DrawnButtons.Add(lLabel);
			if (lRowLabel != null)
			{
				s_DrawnButtons.Add(lRowLabel);
			}
			if (s_PressedLabel == lLabel || (s_PressedLabel != null && s_PressedLabel == lRowLabel))
			{
				s_PressedLabel = null;
				return true;
			}
			return false;
		}

		internal static bool Host_Press(string aLabel)
		{
			s_PressedLabel = aLabel.Trim();
			s_PressArmed = false;
			return s_LastDrawnButtons.Contains(s_PressedLabel);
		}

		internal static void Host_BeginFrame()
		{
			s_PressArmed = s_PressedLabel != null;
		}

		// A press not taken by the frame after it was asked for is dropped.
		internal static void Host_EndFrame()
		{
			if (s_PressArmed)
			{
				s_PressedLabel = null;
				s_PressArmed = false;
			}
			HashSet<string> lSwap = s_LastDrawnButtons;
			s_LastDrawnButtons = s_DrawnButtons;
			s_DrawnButtons = lSwap;
			s_DrawnButtons.Clear();
		}
	}

	public class GUIStyleState
	{
		public Texture2D background;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
		public int fontSize;
	}

	public sealed class GUISkin : ScriptableObject
	{
		public GUIStyle box = new GUIStyle();
		public GUIStyle label = new GUIStyle();
		public GUIStyle button = new GUIStyle();
	}
}
