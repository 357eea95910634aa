// Stand-in for the Unity engine's scene loading: no scene is written, so a load destroys every object not kept by DontDestroyOnLoad and the scene comes up empty.
namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene()
		{
			return new Scene { name = Application.s_LoadedLevelName };
		}

		public static AsyncOperation LoadSceneAsync(string aName)
		{
			AsyncOperation operation = new AsyncOperation();
			EngineHost.s_SceneLoads.Add((aName, operation));
			return operation;
		}
	}
}
