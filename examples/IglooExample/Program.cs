// Example: the atlas ("Igloo") widgets on the engine stand-in. A button with a linked image and a
// linked text, a toggle and a scrollbar take their sprites from one atlas with an SD and an HD entry.
// After each pointer event it prints the sprite each widget shows, the linked tints and the toggle's
// value; then, on a 1920x1080 screen, the same widgets enabled again show the HD entry's sprites.
using System;
using BelmeZa;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

static class Program
{
	const string ROW = "{0,-18}{1,-26}{2,-24}{3,-21}{4,-21}{5,-26}{6}";

	static ButtonIgloo s_Button;
	static LinkImageIgloo s_Icon;
	static Text s_Label;
	static ToggleIgloo s_Toggle;
	static ScrollbarIgloo s_Scrollbar;

	static void Main()
	{
		// The example's own assets sit apart from the game's.
		EngineHost.ResourcesPath = System.IO.Path.Combine(AppContext.BaseDirectory, "ExampleResources");
		// Atlas textures load through the cache, whose loads run on this manager.
		new GameObject("AtlasMakerCache").AddComponent<AtlasMakerCacheManager>();
		// Resources/IglooPanel.json: every widget of the panel is enabled in the same frame.
		var Panel = Object.Instantiate(Resources.Load<GameObject>("IglooPanel"));
		s_Button = Panel.transform.Find("Button").GetComponent<ButtonIgloo>();
		s_Icon = s_Button.transform.Find("Icon").GetComponent<LinkImageIgloo>();
		s_Label = s_Button.transform.Find("Label").GetComponent<Text>();
		s_Toggle = Panel.transform.Find("Toggle").GetComponent<ToggleIgloo>();
		s_Scrollbar = Panel.transform.Find("Scrollbar").GetComponent<ScrollbarIgloo>();
		var Pointer = new PointerEventData(EventSystem.current);

		Console.WriteLine(ROW, "screen " + Screen.width + "x" + Screen.height, "Button", "Icon", "Icon tint", "Label tint", "Toggle", "Scrollbar");
		Step("start", () => { });
		Step("hover Button", () => s_Button.OnPointerEnter(Pointer));
		Step("press Button", () => s_Button.OnPointerDown(Pointer));
		Step("release Button", () => s_Button.OnPointerUp(Pointer));
		Step("disable Button", () => s_Button.interactable = false);
		Step("click Toggle", () => EngineHost.Click("Toggle"));
		Step("hover Scrollbar", () => s_Scrollbar.OnPointerEnter(Pointer));
		Step("press Scrollbar", () => s_Scrollbar.OnPointerDown(Pointer));
		Step("disable Scrollbar", () => s_Scrollbar.interactable = false);

		// A screen at least 1080 pixels tall takes the HD entry; the widgets load it when enabled again.
		s_Button.interactable = true;
		s_Scrollbar.interactable = true;
		EngineHost.SetScreenSize(1920, 1080);
		Console.WriteLine("screen {0}x{1}", Screen.width, Screen.height);
		Panel.SetActive(false);
		Panel.SetActive(true);
		EngineHost.Run(0.2f);
		Step("hover Button", () => s_Button.OnPointerEnter(Pointer));
		Step("press Button", () => s_Button.OnPointerDown(Pointer));
	}

	static void Step(string aStep, Action aAction)
	{
		aAction();
		EngineHost.Run(0.2f);
		Console.WriteLine(ROW, aStep, Name(s_Button.image.overrideSprite), Name(s_Icon.overrideSprite),
			Tint(s_Icon), Tint(s_Label), Name(s_Toggle.image.overrideSprite) + (s_Toggle.isOn ? " on" : " off"), Name(s_Scrollbar.image.overrideSprite));
	}

	// The atlas sprite shown, found by its rect in the SD and HD entries: a padded sprite has a texture
	// of its own, of the padded size.
	static string Name(Sprite aSprite)
	{
		foreach (var Resolution in new[] { EScreenResolution.SD, EScreenResolution.HD })
		{
			foreach (var Data in s_Button.Atlas.GetAtlasData((int)Resolution).m_Sprites)
			{
				if (aSprite != null && aSprite.rect == (Data.HasPadding ? new Rect(0, 0, Data.TotalWidth, Data.TotalHeight) : Data.UVRect))
					return Data.m_Name + " (" + Resolution + ")";
			}
		}
		return "none";
	}

	static string Tint(Graphic aGraphic)
	{
		var Color = aGraphic.canvasRenderer.GetColor();
		return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:F2} {1:F2} {2:F2} {3:F2}", Color.r, Color.g, Color.b, Color.a);
	}
}
