// Stand-in for the Unity engine (UnityEngine.SceneManagement.SceneManager): loads a scene, written as the view "Scenes/<name>"
// whose root's children become roots of the running scene (scene assets themselves are not shipped).
namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single = 0,
		Additive = 1
	}

	// The start scene is the one scene; every root object lies in it, but those kept by DontDestroyOnLoad (Unity holds
	// them in a scene of their own, which sceneCount does not count).
	public struct Scene
	{
		public bool isLoaded
		{
			get { return true; }
		}

		public GameObject[] GetRootGameObjects()
		{
			return System.Array.FindAll(SceneRegistry.Roots(), root => !root.m_dontDestroyOnLoad);
		}
	}

	public static class SceneManager
	{
		public static int sceneCount
		{
			get { return 1; }
		}

		/// <summary>
		/// The index is ignored here, whereas Unity throws for an index outside 0..sceneCount-1.
		/// </summary>
		public static Scene GetSceneAt(int index)
		{
			return new Scene();
		}

		public static void LoadScene(string sceneName)
		{
			LoadScene(sceneName, LoadSceneMode.Single);
		}

		/// <summary>
		/// Here the load runs at once and destroys roots immediately, whereas Unity finishes a
		/// LoadScene on the next frame.
		/// </summary>
		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Single)
			{
				foreach (GameObject root in SceneRegistry.Roots())
				{
					if (!root.m_dontDestroyOnLoad)
					{
						Object.DestroyImmediate(root);
					}
				}
			}
			GameObject template = Resources.Load<GameObject>("Scenes/" + sceneName);
			if (template == null)
			{
				Debug.LogWarning("Scene '" + sceneName + "' has no view Scenes/" + sceneName);
				return;
			}
			GameObject holder = Object.Instantiate(template);
			foreach (Transform child in holder.transform)
			{
				child.SetParent(null, true);
			}
			Object.DestroyImmediate(holder);
		}
	}
}
