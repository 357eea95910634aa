using UnityEngine;

namespace BelmeZa
{
	/// <summary>
	/// Picks the atlas resolution for the screen: HD atlases on screens at least HD_MIN_HEIGHT
	/// pixels tall, SD atlases (drawn at half size) below.
	/// </summary>
	public static class ResolutionIglooConfig
	{
		private const int HD_MIN_HEIGHT = 1080;

		/// <summary>
		/// An EScreenResolution as an int, the key of AtlasIgloo's entries.
		/// </summary>
		public static int CurrentResolution
		{
			get { return (int)(Screen.height >= HD_MIN_HEIGHT ? EScreenResolution.HD : EScreenResolution.SD); }
		}
	}

	/// <summary>
	/// Scale of the current resolution's atlases against the HD reference.
	/// </summary>
	public static class ResolutionManager
	{
		/// <summary>
		/// Multiplies pixels per unit, so a sprite from a half-size SD atlas keeps the HD sprite's size.
		/// </summary>
		public static float CurrentResolutionRefRatio
		{
			get { return ResolutionIglooConfig.CurrentResolution == (int)EScreenResolution.HD ? 1f : 0.5f; }
		}
	}
}
