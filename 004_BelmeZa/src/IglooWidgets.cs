/*
 * Closes the generic Igloo widget bases over AtlasIgloo, the atlas keyed by EScreenResolution.
 * Each widget keeps its atlas in a serialized field that the base reads through the Atlas
 * override. The button, slider, toggle and scrollbar bases use it in LoadAtlas to ask for the
 * entry of ResolutionIglooConfig.CurrentResolution. All but ImageIgloo also keep child
 * ImageIgloos, which the base gets through ChildrenImages.
 */
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;

/// <summary>
/// The game's atlas: one AtlasData per screen resolution.
/// </summary>
public class AtlasIgloo : AbstractAtlasIgloo<EScreenResolution>
{
}

public class ImageIgloo : AbstractImageIgloo<AtlasIgloo>
{
	/// <summary>
	/// Filled in the inspector; the Atlas property reads and writes this field directly.
	/// </summary>
	[SerializeField] private AtlasIgloo m_Atlas;

	public override AtlasIgloo Atlas
	{
		get { return m_Atlas; }
		set { m_Atlas = value; }
	}
}

/// <summary>
/// Image that follows a linked selectable; m_ChildrenImages are refreshed with it.
/// </summary>
public class LinkImageIgloo : AbstractLinkImageIgloo<AtlasIgloo>
{
	[SerializeField] private AtlasIgloo m_Atlas;
	/// <summary>
	/// Child images in inspector order; the ChildrenImages getter copies them out for the base to
	/// refresh along with this widget.
	/// </summary>
	[SerializeField] private List<ImageIgloo> m_ChildrenImages = new List<ImageIgloo>();

	public override AtlasIgloo Atlas
	{
		get { return m_Atlas; }
		set { m_Atlas = value; }
	}

	public override List<IImageOverride> ChildrenImages
	{
		// ConvertAll builds a fresh list on each read, so adding to or removing from the returned
		// list leaves m_ChildrenImages unchanged; each ImageIgloo goes in as its IImageOverride.
		get { return m_ChildrenImages.ConvertAll<IImageOverride>(aImage => aImage); }
	}
}

public class ButtonIgloo : AbstractButtonIgloo<AtlasIgloo>
{
	[SerializeField] private AtlasIgloo m_Atlas;
	[SerializeField] private List<ImageIgloo> m_ChildrenImages = new List<ImageIgloo>();

	public override AtlasIgloo Atlas
	{
		get { return m_Atlas; }
		set { m_Atlas = value; }
	}

	public override List<IImageOverride> ChildrenImages
	{
		// The same copy as in LinkImageIgloo: a new list on each read.
		get { return m_ChildrenImages.ConvertAll<IImageOverride>(aImage => aImage); }
	}
}

/// <summary>
/// Slider whose atlas is also given to m_ChildrenImages (background, fill, handle).
/// </summary>
public class SliderIgloo : AbstractSliderIgloo<AtlasIgloo>
{
	[SerializeField] private AtlasIgloo m_Atlas;
	[SerializeField] private List<ImageIgloo> m_ChildrenImages = new List<ImageIgloo>();

	public override AtlasIgloo Atlas
	{
		get { return m_Atlas; }
		set { m_Atlas = value; }
	}

	public override List<IImageOverride> ChildrenImages
	{
		get { return m_ChildrenImages.ConvertAll<IImageOverride>(aImage => aImage); }
	}
}

public class ToggleIgloo : AbstractToggleIgloo<AtlasIgloo>
{
	[SerializeField] private AtlasIgloo m_Atlas;
	[SerializeField] private List<ImageIgloo> m_ChildrenImages = new List<ImageIgloo>();

	public override AtlasIgloo Atlas
	{
		get { return m_Atlas; }
		set { m_Atlas = value; }
	}

	public override List<IImageOverride> ChildrenImages
	{
		get { return m_ChildrenImages.ConvertAll<IImageOverride>(aImage => aImage); }
	}
}

public class ScrollbarIgloo : AbstractScrollbarIgloo<AtlasIgloo>
{
	[SerializeField] private AtlasIgloo m_Atlas;
	[SerializeField] private List<ImageIgloo> m_ChildrenImages = new List<ImageIgloo>();

	public override AtlasIgloo Atlas
	{
		get { return m_Atlas; }
		set { m_Atlas = value; }
	}

	public override List<IImageOverride> ChildrenImages
	{
		get { return m_ChildrenImages.ConvertAll<IImageOverride>(aImage => aImage); }
	}
}
