// Stand-in for the Unity engine's Time: a fixed step per frame, so runs repeat.
namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		public static int frameCount { get; private set; }
		public static float timeScale { get; set; } = 1f;

		/// <summary>
		/// Steps only with each frame's fixed step here; in Unity it reads the real clock, even
		/// mid-frame.
		/// </summary>
		public static float realtimeSinceStartup
		{
			get { return unscaledTime; }
		}

		internal static void Host_Advance(float aFrameTime)
		{
			frameCount++;
			unscaledDeltaTime = aFrameTime;
			deltaTime = aFrameTime * timeScale;
			unscaledTime += aFrameTime;
			time += deltaTime;
		}

		internal static void Host_Reset()
		{
			deltaTime = unscaledDeltaTime = time = unscaledTime = 0f;
			frameCount = 0;
			timeScale = 1f;
		}
	}
}
