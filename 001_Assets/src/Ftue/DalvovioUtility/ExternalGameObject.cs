using UnityEngine;
using UnityEngine.SceneManagement;

namespace DalvovioUtility
{
    /////////////////////////////////////////////////////////////////////////// class : ExternalGameObject
    // A reference kept in the tutorial's prefab to an object that lives elsewhere in the scene (a form's button,
    // a spawned popup's text): found by its path "Root/Child/..." each time it is asked for, inactive objects too.
    public class ExternalGameObject : MonoBehaviour
    {
        public string gameObjectPath = string.Empty;

        // the object at gameObjectPath, or null when it is not in the scene
        public new GameObject gameObject
        {
            // Each read searches the scene again. Code that reaches this component through a
            // Component or MonoBehaviour reference gets this object's own gameObject, because
            // `new` only hides the base member.
            get { return Resolve(gameObjectPath); }
        }

        public void LogWarning()
        {
            Debug.LogWarning("DalvovioUtility.ExternalGameObject: failed to find \"" + gameObjectPath + "\"");
        }

        static GameObject Resolve(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            // Slashes at either end are dropped, so "/A/B/" finds the same object as "A/B".
            path = path.Trim('/');
            int slash = path.IndexOf('/');
            if (slash < 0)
            {
                return FindAny(path);
            }
            // Only the first segment is searched for by name. The rest is a path under it for
            // Transform.Find, which also returns inactive children.
            GameObject root = FindAny(path.Substring(0, slash));
            if (null == root)
            {
                return null;
            }
            Transform found = root.transform.Find(path.Substring(slash + 1));
            return null == found ? null : found.gameObject;
        }

        static GameObject FindAny(string name)
        {
            // GameObject.Find returns active objects only. The loop below also searches inactive
            // ones and returns the first name match, in scene order, across every loaded scene.
            GameObject active = GameObject.Find(name);
            if (null != active)
            {
                return active;
            }
            for (int i = 0; i < SceneManager.sceneCount; ++i)
            {
                Scene scene = SceneManager.GetSceneAt(i);
                if (!scene.isLoaded)
                {
                    continue;
                }
                foreach (GameObject sceneRoot in scene.GetRootGameObjects())
                {
                    foreach (Transform t in sceneRoot.GetComponentsInChildren<Transform>(true))
                    {
                        if (t.name == name)
                        {
                            return t.gameObject;
                        }
                    }
                }
            }
            return null;
        }
    }
}
