// Stand-in for the Unity engine's Screen: a window size the host sets (EngineHost.SetScreenSize; 1280x720 unless told).
namespace UnityEngine
{
	public struct Resolution
	{
		public int width;
		public int height;
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 1280;
		public static int height { get; internal set; } = 720;

		public static Resolution currentResolution
		{
			get { return new Resolution { width = width, height = height }; }
		}

		// Obsolete in Unity 5, still read and written by the game's free camera.
		public static bool lockCursor { get; set; }

	}
}
