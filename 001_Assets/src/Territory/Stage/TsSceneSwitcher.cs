using System.Collections.Generic;
using UnityEngine;

// The map scenes of the game (territory, battle, survivor positioning): each is loaded once from its scene view
// "Scenes/<name>" under one root object, switched on while it is the current one and off otherwise. The scene's own
// "Main Camera" stands in for the start scene's camera while the scene is on.
public class TsSceneSwitcher
{
	public enum ESceneType
	{
		TerritoryScene,
		BattleScene,
		SurvivorPositioningScene,
	}

	private static readonly Dictionary<ESceneType, string> s_sceneNames = new Dictionary<ESceneType, string>()
	{
		{ ESceneType.TerritoryScene, "Territory" },
		{ ESceneType.BattleScene, "Battle" },
		{ ESceneType.SurvivorPositioningScene, "SurvivorPositioning" },
	};

	private static TsSceneSwitcher s_instance;

	private Dictionary<ESceneType, GameObject> m_scenes = new Dictionary<ESceneType, GameObject>();
	private List<GameObject> m_hiddenCameras = new List<GameObject>();

	public static TsSceneSwitcher Instance
	{
		get
		{
			if (null == s_instance)
			{
				s_instance = new TsSceneSwitcher();
			}
			return s_instance;
		}
	}

	public GameObject GetScene(ESceneType type)
	{
		GameObject root;
		return (m_scenes.TryGetValue(type, out root) && null != root) ? root : null;
	}

	// takes the objects of a scene loaded by someone else (a root object named after the scene) under the switcher
	public void CollectAllMapGameObjects(ESceneType type, bool active)
	{
		if (null != GetScene(type))
		{
			GetScene(type).SetActive(active);
			return;
		}
		GameObject root = GameObject.Find(s_sceneNames[type]);
		if (null != root)
		{
			m_scenes[type] = root;
			root.SetActive(active);
		}
	}

	public void Switch(ESceneType type)
	{
		foreach (KeyValuePair<ESceneType, GameObject> scene in m_scenes)
		{
			if (null != scene.Value)
			{
				scene.Value.SetActive(false);
			}
		}
		GameObject root = GetScene(type);
		if (null == root)
		{
			GameObject template = Resources.Load<GameObject>("Scenes/" + s_sceneNames[type]);
			if (null == template)
			{
				Debug.LogError("TsSceneSwitcher: no scene view Scenes/" + s_sceneNames[type]);
				return;
			}
			root = Object.Instantiate(template);
			root.name = s_sceneNames[type];
			root.SetActive(false);
			m_scenes[type] = root;
		}
		if (null != root.transform.Find("Main Camera"))
		{
			for (GameObject other = GameObject.Find("Main Camera"); null != other; other = GameObject.Find("Main Camera"))
			{
				other.SetActive(false);
				m_hiddenCameras.Add(other);
			}
		}
		root.SetActive(true);
	}

	public void DeleteScene(ESceneType type)
	{
		GameObject root = GetScene(type);
		m_scenes.Remove(type);
		if (null != root)
		{
			bool hadCamera = null != root.transform.Find("Main Camera");
			Object.Destroy(root);
			if (hadCamera)
			{
				RestoreCameras();
			}
		}
	}

	public void ClearAllScene()
	{
		foreach (ESceneType type in new List<ESceneType>(m_scenes.Keys))
		{
			DeleteScene(type);
		}
		RestoreCameras();
	}

	private void RestoreCameras()
	{
		foreach (GameObject camera in m_hiddenCameras)
		{
			if (null != camera)
			{
				camera.SetActive(true);
			}
		}
		m_hiddenCameras.Clear();
	}
}
