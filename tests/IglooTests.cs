using System;
using System.IO;
using System.Linq;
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
	public void ARefreshOrADestroyDestroysTheSpritesAndPaddedTexturesMadeBeforeButNotTheAtlas()
	{
		// Icon_Pressed has padding, so each widget makes a texture of its own for it.
		var Image = Widget<ImageIgloo>("Button");
		var Icon = Widget<LinkImageIgloo>("Button/Icon");
		var Selectables = new Selectable[] { Widget<ButtonIgloo>("Button"), Widget<ToggleIgloo>("Toggle"), Widget<ScrollbarIgloo>("Scrollbar"), Widget<SliderIgloo>("Slider") };
		var Atlas = Image.sprite.texture;
		foreach (var Swap in Selectables)
		{
			((ISpriteSwapOverride)Swap).PressedSpriteName = "Icon_Pressed";
		}
		Action Refresh = () =>
		{
			Image.Refresh();
			foreach (var Swap in Selectables)
			{
				((ISpriteSwapOverride)Swap).Refresh();
			}
			Icon.Refresh();
		};
		Func<Object[]> Made = () =>
		{
			var Sprites = new[] { Image.sprite, Icon.sprite, Icon.spriteState.pressedSprite, Selectables[0].spriteState.pressedSprite,
				Selectables[1].spriteState.pressedSprite, Selectables[2].spriteState.pressedSprite, Selectables[3].spriteState.pressedSprite };
			return Array.ConvertAll(Sprites, aSprite => (Object)aSprite).Concat(Array.ConvertAll(Sprites, aSprite => (Object)aSprite.texture)).Where(aMade => aMade != Atlas).ToArray();
		};
		Step(() => Image.ChangeSprite("Icon_Pressed"));
		Step(Refresh);
		var First = Made();
		Assert.Equal(13, First.Length);

		// Pressed, the link goes on showing its pressed sprite, the rebuilt one.
		Step(() => Selectables[0].OnPointerDown(m_Pointer));
		Step(Refresh);
		Assert.All(First, aMade => Assert.True(aMade == null));
		var Second = Made();
		Assert.All(Second, aMade => Assert.True(aMade != null));
		Assert.Same(Icon.spriteState.pressedSprite, Icon.overrideSprite);

		Step(() => Object.Destroy(m_Panel));
		Assert.All(Second, aMade => Assert.True(aMade == null));
		Assert.True(Atlas != null);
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

	[Fact]
	public void AFlippedPaddedSpriteIsMirroredInsideItsOwnTexture()
	{
		var Image = new GameObject("Flipped").AddComponent<FlippedImage>();
		Image.Flip(true, false);
		Step(() => Image.ChangeAtlasAndSprite(Resources.Load<AtlasIgloo>("IglooAtlas"), "Icon_Pressed"));
		var Quad = new System.Collections.Generic.List<UIVertex>();
		foreach (var Uv in new[] { new Vector2(0f, 0f), new Vector2(0f, 1f), new Vector2(1f, 1f), new Vector2(1f, 0f) })
		{
			var Vertex = UIVertex.simpleVert;
			Vertex.uv0 = Uv;
			Quad.Add(Vertex);
		}
		Image.Fill(Quad);
		Assert.Equal(new[] { 1f, 1f, 0f, 0f }, Quad.ConvertAll(aVertex => aVertex.uv0.x));
		Assert.Equal(new[] { 0f, 1f, 1f, 0f }, Quad.ConvertAll(aVertex => aVertex.uv0.y));
	}
}

/// <summary>
/// An ImageIgloo whose flipped mesh a test can read back.
/// </summary>
public class FlippedImage : ImageIgloo
{
	public void Fill(System.Collections.Generic.List<UIVertex> aVbo)
	{
		_OnFillVBO(aVbo);
	}
}
