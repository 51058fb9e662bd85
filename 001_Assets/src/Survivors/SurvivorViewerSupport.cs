using System.Collections.Generic;
using UnityEngine;

// Hierarchy helpers.
public static class NkUtil
{
	// puts the object and everything under it on the layer (e.g. SURVIVOR_VIEWER, seen only by the viewer camera)
	public static void SetAllChildLayer(GameObject go, int layer)
	{
		if (go == null)
		{
			return;
		}
		go.layer = layer;
		foreach (Transform child in go.transform)
		{
			SetAllChildLayer(child.gameObject, layer);
		}
	}
}

// The effects loaded for the models on screen, by bundle name; a screen that unloads its models clears them.
public class NkEffectManager
{
	private Dictionary<string, GameObject> m_dicEffectCache = new Dictionary<string, GameObject>();

	private NkEffectManager()
	{
	}

	public void ClearEffectCache()
	{
		foreach (GameObject effect in m_dicEffectCache.Values)
		{
			if (effect != null)
			{
				Object.Destroy(effect);
			}
		}
		m_dicEffectCache.Clear();
	}
}

// Names of the bundle stacks (TsBundle.Holder) the models are loaded into.
public static class NkBundleCallBack
{
	public const string NPCBundleStackName = "NPCBundleStack";
}

// Keeps a map unit on the terrain; the survivor viewers switch it off for the model they show.
public class TsPositionFollowerTerrain : MonoBehaviour
{
}
