/*
 * Draws an in-game cheat panel with Unity's immediate-mode GUI, showing the active section of the
 * CheatModule singleton and one row per cheat in it. Each OnGUI pass reads the active section and
 * draws << and >> buttons that switch sections. It then lays out rows whose controls depend on the
 * cheat type, and forwards clicks to that cheat's Execute methods. Sizes scale with screen width
 * through ScaleValue and FontSize, and skin font sizes are set at the start of each pass and reset
 * at the end. Text typed into input cheats is kept in a per-cheat map between passes.
 */
using BelmeZa;
using UnityEngine;
using System.Collections.Generic;

public class CheatConsole : UnityBehaviour {

	const string HD_RETINA_VALUE = "HD";

	Texture2D mDummyColor = null;
	/// <summary>
	/// Holds the text typed for each input cheat, because immediate-mode text fields keep no state
	/// of their own; an entry is seeded with the cheat's DefaultValue the first time that cheat is
	/// drawn.
	/// </summary>
	Dictionary<AbstractCheat, string> mInputCheatToValueMap = new Dictionary<AbstractCheat, string>();

	protected override void OnDestroy() {
		// Empties the input text map and drops the texture reference before running the base
		// teardown.
		mInputCheatToValueMap.Clear();
		mInputCheatToValueMap = null;
		mDummyColor = null;

		base.OnDestroy();
	}

	void Start () {
		// A 1x1 white texture that serves as the solid background of the navigation buttons and
		// row boxes.
		mDummyColor = new Texture2D(1 , 1);
		mDummyColor.SetPixel(0 , 0 , Color.white);
		mDummyColor.Apply();
	}

	public static int ScaleValue {
		get {
			// Integer step factor for layout: because of integer division, widths below 2048 give
			// 1, 2048 to 4095 give 2, and 4096 gives 3.
			return (( (int) Screen.width / 2048 ) + 1);
		}
	}

	public static int FontSize {
		get {
			// Float division makes the font size grow smoothly with width: 1536 pixels gives 30,
			// and 2048 gives 40.
			return (int)(((float) Screen.width / 2048) * 40);
		}
	}

	void OnGUI () {
        // Save font size
        int backupFontSize = GUI.skin.label.fontSize;
        // This is the skin's own label style, not a copy, so setting its fontSize below changes
        // every label drawn in this pass.
        GUIStyle backupLabelStyle = GUI.skin.label;

        int fontSize = FontSize;
        GUI.skin.button.fontSize = fontSize;
        GUI.skin.box.fontSize = fontSize;
        backupLabelStyle.fontSize = fontSize;

        // The panel box starts 70 scaled units down, the first row sits 60 units below that, and
        // each row advances 55 units; at ScaleValue 1, rows start at 130, 185 and 240.
        int offsetY = 70 * ScaleValue;
        CheatSection activeCheatSection = MonoSingleton<CheatModule>.Instance.ActiveCheatSection;
        GUI.Box(new Rect(10 * ScaleValue, offsetY, 590 * ScaleValue, 790 * ScaleValue), activeCheatSection.Section.ToString());
		GUIStyle mTransparentStyle = new GUIStyle();
		mTransparentStyle.normal.background = mDummyColor;
		GUI.backgroundColor = Color.yellow;
		GUI.contentColor = Color.white;
		if(GUI.Button(new Rect(10 * ScaleValue, offsetY, 50 * ScaleValue, 50 * ScaleValue), " << ", mTransparentStyle) == true) {
			MonoSingleton<CheatModule>.Instance.GoToPreviousCheatSection();
		}
		if(GUI.Button(new Rect(540 * ScaleValue, offsetY, 50 * ScaleValue, 50 * ScaleValue), " >> ", mTransparentStyle) == true) {
			MonoSingleton<CheatModule>.Instance.GoToNextCheatSection();
		}

		offsetY += 60 * ScaleValue;
		List<AbstractCheat> cheatList = activeCheatSection.CheatList;
		int nCheatCount = cheatList.Count;
		GUI.backgroundColor = Color.white;
		GUI.color = Color.white;
		for(int i = 0; i < nCheatCount; ++i) {

			AbstractCheat rCheat = cheatList[i];
			// Callback-style cheats get a title and a GO button that calls Execute with no
			// argument.
			if(rCheat.CheatType == ECheatType.Callback || rCheat.CheatType == ECheatType.CallbackObject) {
				GUIStyle transparentStyle = new GUIStyle();
				transparentStyle.normal.background = mDummyColor;
				GUI.Box(new Rect(10 * ScaleValue, offsetY, 580 * ScaleValue, 50 * ScaleValue), string.Empty, transparentStyle);
				GUI.color = Color.black;
				GUI.Label(new Rect(10 * ScaleValue, offsetY, 530 * ScaleValue, 50 * ScaleValue), rCheat.Title);
				GUI.color = Color.white;
				if(GUI.Button(new Rect(540 * ScaleValue, offsetY, 50 * ScaleValue, 50 * ScaleValue), " GO ")) {
					rCheat.Execute();
				}
			}
			else if(rCheat.CheatType == ECheatType.Toggle) {
				// The button text and color follow IsActive, showing green ON or red OFF, and a
				// click calls Execute.
				CheatToggle rCheatToggle = rCheat as CheatToggle;
				GUIStyle transparentStyle = new GUIStyle();
				transparentStyle.normal.background = mDummyColor;
				GUI.Box(new Rect(10 * ScaleValue, offsetY, 580 * ScaleValue, 50 * ScaleValue), string.Empty, transparentStyle);
				GUI.color = Color.black;
				GUI.Label(new Rect(10 * ScaleValue, offsetY, 530 * ScaleValue, 50 * ScaleValue), rCheat.Title);
				string strToggleState = "";
				if(rCheatToggle.IsActive) {
					GUI.color = Color.green;
					strToggleState = "ON";
				}
				else {
					GUI.color = Color.red;
					strToggleState = "OFF";
				}
				if(GUI.Button(new Rect(540 * ScaleValue, offsetY, 50 * ScaleValue, 50 * ScaleValue), strToggleState)) {
					rCheatToggle.Execute();
				}
				GUI.color = Color.white;
			}
			else if(rCheat.CheatType == ECheatType.Input) {
				CheatInput rCheatInput = rCheat as CheatInput;
				if(mInputCheatToValueMap.ContainsKey(rCheatInput) == false) {
					mInputCheatToValueMap.Add(rCheatInput , rCheatInput.DefaultValue);
				}
				GUIStyle transparentStyle = new GUIStyle();
				transparentStyle.normal.background = mDummyColor;
				GUI.Box(new Rect(10 * ScaleValue, offsetY, 580 * ScaleValue, 50 * ScaleValue), string.Empty, transparentStyle);
				GUI.color = Color.black;
				GUI.Label(new Rect(10 * ScaleValue, offsetY, 530 * ScaleValue, 25 * ScaleValue), rCheat.Title);
				// The returned text is written back on every pass so edits survive to the next
				// frame, and GO passes the stored text to Execute.
				mInputCheatToValueMap[rCheatInput] = GUI.TextField(new Rect(10 * ScaleValue, offsetY + 25 * ScaleValue, 530 * ScaleValue, 25 * ScaleValue), mInputCheatToValueMap[rCheatInput]);
				GUI.color = Color.white;
				if(GUI.Button(new Rect(540 * ScaleValue, offsetY, 50 * ScaleValue, 50 * ScaleValue), " GO ")) {
					rCheatInput.Execute(mInputCheatToValueMap[rCheatInput]);
				}
			}
			else if(rCheat.CheatType == ECheatType.NumericValue) {
				CheatNumericValue rCheatNumberValue = rCheat as CheatNumericValue;
				GUIStyle transparentStyle = new GUIStyle();
				transparentStyle.normal.background = mDummyColor;
				GUI.Box(new Rect(10 * ScaleValue, offsetY, 580 * ScaleValue, 50 * ScaleValue), string.Empty, transparentStyle);
				GUI.color = Color.black;
				GUI.Label(new Rect(10 * ScaleValue, offsetY, 530 * ScaleValue, 50 * ScaleValue), rCheat.Title);
				GUI.color = Color.red;
				if(GUI.Button(new Rect(390 * ScaleValue, offsetY, 50 * ScaleValue, 50 * ScaleValue), "-")) {
					rCheatNumberValue.ExecuteDown();
				}
				GUI.color = Color.white;
				// The field is refilled from DefaultValue at the start of each pass; the edited
				// text only decides whether ExecuteChange is called.
				string strCheatValue = rCheatNumberValue.DefaultValue.ToString();
				strCheatValue = GUI.TextField(new Rect(440 * ScaleValue, offsetY, 100 * ScaleValue, 50 * ScaleValue), strCheatValue);
				// An emptied field counts as 0, so with DefaultValue 5, clearing the field calls
				// ExecuteChange(0); text that fails to parse falls back to DefaultValue and
				// triggers nothing.
				if(string.IsNullOrEmpty(strCheatValue) == true) {
					strCheatValue = "0";
				}
				float fCheatNewValue;
				if(float.TryParse(strCheatValue, out fCheatNewValue) == false) {
					fCheatNewValue = rCheatNumberValue.DefaultValue;
				}
				if(fCheatNewValue != rCheatNumberValue.DefaultValue) {
					rCheatNumberValue.ExecuteChange(fCheatNewValue);
				}
				GUI.color = Color.green;
				if(GUI.Button(new Rect(540 * ScaleValue, offsetY, 50 * ScaleValue, 50 * ScaleValue), "+")) {
					rCheatNumberValue.ExecuteUp();
				}
				GUI.color = Color.white;
			}
			else if(rCheat.CheatType == ECheatType.DisplayText) {
				// Display-only rows show the title with no control.
				GUIStyle transparentStyle = new GUIStyle();
				transparentStyle.normal.background = mDummyColor;
				GUI.Box(new Rect(10 * ScaleValue, offsetY, 580 * ScaleValue, 50 * ScaleValue), string.Empty, transparentStyle);
				GUI.color = Color.black;
				GUI.Label(new Rect(10 * ScaleValue, offsetY, 530 * ScaleValue, 50 * ScaleValue), rCheat.Title);
				GUI.color = Color.white;
			}
		
			offsetY += 55 * ScaleValue;
		}

        // Restore values
        fontSize = backupFontSize;
        // Puts the label's original font size back, and applies that same value to the button and
        // box styles as well.
        backupLabelStyle.fontSize = fontSize;
        GUI.skin.button.fontSize = fontSize;
        GUI.skin.box.fontSize = fontSize;
	}
}
