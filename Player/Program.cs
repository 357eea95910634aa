// The host's part of the Unity player: sets the data folder and the debug flag, loads the launcher
// scene's boot object, lets ManagerLauncher create the managers, shows the title screen once Starter
// has preloaded, then steps frames while it reads typed commands from standard input, one a line.
// Arguments: [--data FOLDER] (the saves; default Data beside the program) [--release] (Debug.isDebugBuild false).
using System;
using System.Globalization;
using System.IO;
using BelmeZa;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program
{
	// The launcher scene's boot object: ApplicationManager and the scene's other singletons.
	public const string BOOT_OBJECT = "Scenes/ApplicationLauncher";
	const float MAX_LOADING_SECONDS = 60f;

	public static void Main(string[] aArgs)
	{
		int lData = Array.IndexOf(aArgs, "--data");
		string lDataPath = lData >= 0 && lData + 1 < aArgs.Length ? aArgs[lData + 1] : Path.Combine(AppContext.BaseDirectory, "Data");
		if (!Boot(lDataPath, Array.IndexOf(aArgs, "--release") < 0))
		{
			Console.WriteLine("The initial loading did not complete.");
		}
		string lLine;
		while (!EngineHost.QuitRequested && (lLine = Console.ReadLine()) != null && lLine.Trim() != "quit")
		{
			Command(lLine.Trim());
			EngineHost.Run(1f);
		}
		Console.WriteLine(EngineHost.QuitRequested ? "Application.Quit: the game ends." : "The game ends.");
	}

	// The start: true once Starter's preload has completed and the title screen has been asked for.
	public static bool Boot(string aDataPath, bool aDebugBuild)
	{
		EngineHost.DataPath = aDataPath;
		EngineHost.IsDebugBuild = aDebugBuild;

		bool lLoaded = false;
		Starter.LoadComplete lOnLoaded = () => lLoaded = true;
		Starter.OnInitialLoadingComplete += lOnLoaded;
		Object.Instantiate(Resources.Load<GameObject>(BOOT_OBJECT)).name = "ApplicationManager";
		_ = ManagerLauncher.Instance;
		for (float lTime = 0f; !lLoaded && lTime < MAX_LOADING_SECONDS && !EngineHost.QuitRequested; lTime += EngineHost.FrameTime)
		{
			EngineHost.Step();
		}
		Starter.OnInitialLoadingComplete -= lOnLoaded;
		if (lLoaded)
		{
			Starter.Instance.LaunchTitleScreen();
			EngineHost.Run(1f);
		}
		return lLoaded;
	}

	static void Command(string aLine)
	{
		string[] lWords = aLine.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		string lRest = lWords.Length > 1 ? aLine.Substring(lWords[0].Length).Trim() : "";
		KeyCode lKey;
		try
		{
			switch (lWords.Length > 0 ? lWords[0] : "")
			{
				case "":
					break;
				case "click":
					// A UI object of that name, else an IMGUI button with that label (the cheat console's).
					if (!EngineHost.Click(lRest) && !EngineHost.PressGUIButton(lRest))
					{
						Console.WriteLine("No active object or button named '" + lRest + "' takes a click.");
					}
					break;
				case "drag":
					if (!Drag(lWords[1], Number(lWords[2])))
					{
						Console.WriteLine("No active object named '" + lWords[1] + "' takes a drag.");
					}
					break;
				case "type":
					// LABEL: TEXT, into the IMGUI field drawn after that label (a cheat's title).
					int lColon = lRest.IndexOf(':');
					if (lColon < 0 || !EngineHost.TypeGUIText(lRest.Substring(0, lColon), lRest.Substring(lColon + 1).Trim()))
					{
						Console.WriteLine("No text field beside a label '" + (lColon < 0 ? lRest : lRest.Substring(0, lColon)) + "' (type LABEL: TEXT).");
					}
					break;
				case "back":
					EngineHost.PressKey(KeyCode.Escape);
					break;
				case "tap":
					EngineHost.Tap(Number(lWords[1]), Number(lWords[2]));
					break;
				case "swipe":
					EngineHost.Swipe(Number(lWords[1]), Number(lWords[2]), Number(lWords[3]), Number(lWords[4]));
					break;
				case "key":
					if (Enum.TryParse(lRest, true, out lKey))
					{
						EngineHost.PressKey(lKey);
					}
					else
					{
						Console.WriteLine("No key named '" + lRest + "'.");
					}
					break;
				case "wait":
					EngineHost.Run(Number(lWords[1]));
					break;
				case "screens":
					PrintScreens();
					break;
				default:
					Console.WriteLine("Unknown command '" + lWords[0] + "'. Commands: click NAME, drag NAME X, type LABEL: TEXT, back, tap X Y, swipe X1 Y1 X2 Y2, key NAME, wait SECONDS, screens, quit.");
					break;
			}
		}
		catch (Exception lException) when (lException is FormatException || lException is IndexOutOfRangeException)
		{
			Console.WriteLine("'" + aLine + "': missing or wrong numbers.");
		}
	}

	// A pointer drag on the active object of that name, from its centre across to aX of its width (0 its left edge, 1 its right).
	public static bool Drag(string aName, float aX)
	{
		GameObject lTarget = GameObject.Find(aName);
		RectTransform lRect = lTarget != null ? lTarget.transform as RectTransform : null;
		if (lRect == null)
		{
			return false;
		}
		Vector3[] lCorners = new Vector3[4];
		lRect.GetWorldCorners(lCorners);
		Vector2 lFrom = lRect.position;
		return EngineHost.Drag(aName, lFrom, new Vector2(Mathf.Lerp(lCorners[0].x, lCorners[3].x, aX), lFrom.y));
	}

	static float Number(string aText)
	{
		return float.Parse(aText, CultureInfo.InvariantCulture);
	}

	// The open screens, with the active buttons, sliders, texts and animator states in them, then what IMGUI drew last frame.
	static void PrintScreens()
	{
		foreach (UIScreen lScreen in Object.FindObjectsOfType<UIScreen>())
		{
			Console.WriteLine("Screen " + lScreen.name + " (" + lScreen.transform.parent.name + ")");
			foreach (Transform lChild in lScreen.GetComponentsInChildren<Transform>())
			{
				Button lButton = lChild.GetComponent<Button>();
				Slider lSlider = lChild.GetComponent<Slider>();
				Text lText = lChild.GetComponent<Text>();
				Animator lAnimator = lChild.GetComponent<Animator>();
				if (lButton != null && lButton.IsInteractable())
				{
					Console.WriteLine("  button " + lChild.name);
				}
				if (lSlider != null && lSlider.IsInteractable())
				{
					Console.WriteLine("  slider " + lChild.name + ": " + lSlider.value.ToString(CultureInfo.InvariantCulture));
				}
				if (lText != null && lText.enabled)
				{
					Console.WriteLine("  text " + lChild.name + ": \"" + lText.text + "\"");
				}
				if (lAnimator != null && lAnimator.runtimeAnimatorController != null)
				{
					AnimatorStateInfo lState = lAnimator.GetCurrentAnimatorStateInfo(0);
					foreach (AnimationClip lClip in lAnimator.runtimeAnimatorController.animationClips)
					{
						if (lState.IsName(lClip.name))
						{
							Console.WriteLine("  animator " + lChild.name + ": " + lClip.name);
						}
					}
				}
			}
		}
		if (EngineHost.DrawnGUI.Count > 0)
		{
			Console.WriteLine("IMGUI\n  " + string.Join("\n  ", EngineHost.DrawnGUI));
		}
	}
}
