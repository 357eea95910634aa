using System;
using System.IO;
using BelmeZa;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The atlas widgets as a screen joins them: Data/Igloo's panel holds a button with a linked image
/// and a linked text, a toggle and a scrollbar on one atlas with an SD and an HD entry, all enabled
/// in the same frame.
/// </summary>
public class IglooTests : IDisposable
{
	private readonly string m_ResourcesPath = EngineHost.ResourcesPath;
	private readonly PointerEventData m_Pointer;
	private readonly GameObject m_Panel;

	public IglooTests()
	{
		TestSetup.Forget();
		EngineHost.ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Data", "Igloo", "Resources");
		new GameObject("AtlasMakerCache").AddComponent<AtlasMakerCacheManager>();
		m_Pointer = new PointerEventData(EventSystem.current);
		m_Panel = Object.Instantiate(Resources.Load<GameObject>("IglooPanel"));
		EngineHost.Run(0.2f);
	}

	public void Dispose()
	{
		TestSetup.Forget();
		EngineHost.SetScreenSize(1280, 720);
		EngineHost.ResourcesPath = m_ResourcesPath;
	}

	private T Widget<T>(string aPath) where T : Component
	{
		return m_Panel.transform.Find(aPath).GetComponent<T>();
	}

	private static void Step(Action aAction)
	{
		aAction();
		EngineHost.Run(0.2f);
	}

	[Fact]
	public void SelectablesShowTheirStateSpritesAndTheLinksFollowTheButton()
	{
		var Button = Widget<ButtonIgloo>("Button");
		var Icon = Widget<LinkImageIgloo>("Button/Icon");
		var Label = Widget<Text>("Button/Label");
		// The link's first swap, to Normal, came before the image's own atlas had loaded.
		Assert.Equal(new Rect(0, 16, 16, 16), Icon.overrideSprite.rect);

		Step(() => Button.OnPointerEnter(m_Pointer));
		Assert.Equal(new Rect(32, 0, 32, 16), Button.image.overrideSprite.rect);
		Assert.Equal(new Rect(16, 16, 16, 16), Icon.overrideSprite.rect);
		Assert.Equal(ColorBlock.defaultColorBlock.highlightedColor.r, Label.canvasRenderer.GetColor().r, 3);

		// The pressed icon has a pixel of padding on each side, so a texture of its own.
		Step(() => Button.OnPointerDown(m_Pointer));
		Assert.Equal(new Rect(64, 0, 32, 16), Button.image.overrideSprite.rect);
		Assert.Equal(new Rect(0, 0, 18, 18), Icon.overrideSprite.rect);

		Step(() => Button.interactable = false);
		Assert.Equal(new Rect(96, 0, 32, 16), Button.image.overrideSprite.rect);
		Assert.Equal(new Rect(48, 16, 16, 16), Icon.overrideSprite.rect);
		Assert.Equal(0.5f, Icon.canvasRenderer.GetColor().a, 2);
		Assert.Equal(0.5f, Label.canvasRenderer.GetColor().a, 2);

		// The toggle and the scrollbar heard the shared atlas load after the linked image.
		var Toggle = Widget<ToggleIgloo>("Toggle");
		var Scrollbar = Widget<ScrollbarIgloo>("Scrollbar");
		Step(() => Assert.True(EngineHost.Click("Toggle")));
		Assert.True(Toggle.isOn);
		Assert.Equal(new Rect(0, 32, 32, 16), Toggle.image.overrideSprite.rect);
		Step(() => Scrollbar.OnPointerEnter(m_Pointer));
		Assert.Equal(new Rect(32, 32, 32, 16), Scrollbar.image.overrideSprite.rect);
	}

	[Fact]
	public void WidgetsTakeTheHDEntryOnAScreenAtLeast1080Tall()
	{
		var Button = Widget<ButtonIgloo>("Button");
		Assert.Equal(128, Button.image.sprite.texture.width);

		EngineHost.SetScreenSize(1920, 1080);
		Step(() => { m_Panel.SetActive(false); m_Panel.SetActive(true); });
		Step(() => Button.OnPointerEnter(m_Pointer));
		Assert.Equal(256, Button.image.sprite.texture.width);
		Assert.Equal(new Rect(64, 0, 64, 32), Button.image.overrideSprite.rect);
		Assert.Equal(new Rect(32, 32, 32, 32), Widget<LinkImageIgloo>("Button/Icon").overrideSprite.rect);
	}

	[Fact]
	public void TheAtlasLoadedLastIsKeptAndOneLetGoIsUnloaded()
	{
		// Back to SD while the HD entry is still loading: HD's late load must not reach the widgets.
		var Button = Widget<ButtonIgloo>("Button");
		EngineHost.SetScreenSize(1920, 1080);
		m_Panel.SetActive(false);
		m_Panel.SetActive(true);
		EngineHost.SetScreenSize(1280, 720);
		Step(() => { m_Panel.SetActive(false); m_Panel.SetActive(true); });
		Step(() => Button.OnPointerEnter(m_Pointer));
		Assert.Equal(128, Button.image.sprite.texture.width);
		Assert.Equal(128, Button.image.overrideSprite.texture.width);

		// A holder given no atlas lets go of the one it had, so the last release unloads it.
		var Hd = Resources.Load<AtlasIgloo>("IglooAtlas").GetAtlasData((int)EScreenResolution.HD);
		var Holder = new AtlasDataController(() => { });
		Step(() => Holder.LoadTexture(Hd));
		var Loaded = Holder.Texture;
		Assert.Equal(256, Loaded.width);
		Holder.LoadTexture(null);
		Holder.Release();
		Assert.NotSame(Loaded, Resources.Load<Texture2D>("IglooAtlas_HD_Texture"));
	}
}
