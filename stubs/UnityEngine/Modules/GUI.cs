// Stand-in for the Unity engine's immediate-mode GUI: nothing is drawn; the host reads what was drawn last frame,
// presses buttons by label (the button's own text or the text of the label drawn just before it on the same row)
// and types into the text field drawn after a label.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		private static GUISkin s_Skin;
		private static HashSet<string> s_DrawnButtons = new HashSet<string>();
		private static HashSet<string> s_LastDrawnButtons = new HashSet<string>();
		private static List<string> s_Drawn = new List<string>();
		private static List<string> s_LastDrawn = new List<string>();
		private static string s_TypedLabel;
		private static string s_TypedText;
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
			Draw("box", aText);
		}

		public static void Box(Rect aPosition, string aText, GUIStyle aStyle)
		{
			Draw("box", aText);
		}

		public static void Label(Rect aPosition, string aText)
		{
			s_RowLabel = aText.Trim();
			s_RowLabelY = aPosition.y;
			Draw("label", aText);
		}

		// The text comes back unchanged, but for the host's typed text, once, in the field drawn after its label.
		public static string TextField(Rect aPosition, string aText)
		{
			if (s_TypedLabel != null && s_TypedLabel == s_RowLabel)
			{
				aText = s_TypedText;
				s_TypedLabel = null;
			}
			s_Drawn.Add("field " + s_RowLabel + ": \"" + aText + "\"");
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
			Draw("button", lLabel);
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

		private static void Draw(string aKind, string aText)
		{
			if (aText.Trim() != "")
			{
				s_Drawn.Add(aKind + " " + aText.Trim());
			}
		}

		internal static List<string> Host_LastDrawn
		{
			get { return s_LastDrawn; }
		}

		internal static bool Host_Type(string aLabel, string aText)
		{
			s_TypedLabel = aLabel.Trim();
			s_TypedText = aText;
			s_PressArmed = false;
			return s_LastDrawn.Exists(lLine => lLine.StartsWith("field " + s_TypedLabel + ": "));
		}

		internal static void Host_BeginFrame()
		{
			s_PressArmed = s_PressedLabel != null || s_TypedLabel != null;
		}

		// A press or typed text not taken by the frame after it was asked for is dropped.
		internal static void Host_EndFrame()
		{
			if (s_PressArmed)
			{
				s_PressedLabel = null;
				s_TypedLabel = null;
				s_PressArmed = false;
			}
			HashSet<string> lSwap = s_LastDrawnButtons;
			s_LastDrawnButtons = s_DrawnButtons;
			s_DrawnButtons = lSwap;
			s_DrawnButtons.Clear();
			s_LastDrawn = s_Drawn;
			s_Drawn = new List<string>();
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
