// Stand-in for the Unity engine (UnityEngine.SceneManagement.SceneManager): loads a scene, written as the view "Scenes/<name>"
// whose root's children become roots of the running scene (scene assets themselves are not shipped).
namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single = 0,
		Additive = 1
	}

	public static class SceneManager
	{
		public static void LoadScene(string sceneName)
		{
			LoadScene(sceneName, LoadSceneMode.Single);
		}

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
