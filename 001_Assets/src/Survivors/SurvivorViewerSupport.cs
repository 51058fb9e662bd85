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

	// the first object of that name under the transform, at any depth; null if there is none
	public static Transform GetChild(Transform parent, string name)
	{
		foreach (Transform child in parent)
		{
			if (child.name == name)
			{
				return child;
			}
			Transform found = GetChild(child, name);
			if (found != null)
			{
				return found;
			}
		}
		return null;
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

	public delegate void CreateCallback(GameObject goEffect);

	// an effect playing on a model
	private class EffectInfo
	{
		public GameObject m_goEffect;
		public bool m_bPersistent;
	}

	private Dictionary<uint, EffectInfo> m_dicEffect = new Dictionary<uint, EffectInfo>();
	private uint m_nLastEffectID = 0;

	// loads the effect of a bundle ("<fx>_mobile") once; bundle art is not shipped, so the effect is an empty object
	public void RequestEffectBundle(string bundleName, bool bKeep)
	{
		if (!m_dicEffectCache.ContainsKey(bundleName))
		{
			GameObject goTemplate = new GameObject(bundleName);
			goTemplate.SetActive(false);
			m_dicEffectCache.Add(bundleName, goTemplate);
		}
	}

	// a coupled effect follows the object it is put on; a grounded one stands on the ground below it
	public uint AddEffect(string bundleName, GameObject goAttach, bool bCoupled, bool bGrounded)
	{
		RequestEffectBundle(bundleName, true);
		GameObject goEffect = (GameObject)Object.Instantiate(m_dicEffectCache[bundleName]);
		goEffect.name = bundleName;
		if (goAttach != null)
		{
			goEffect.transform.position = goAttach.transform.position;
			goEffect.transform.rotation = goAttach.transform.rotation;
			if (bCoupled)
			{
				goEffect.transform.SetParent(goAttach.transform, true);
			}
		}
		if (bGrounded)
		{
			Vector3 pos = goEffect.transform.position;
			pos.y = 0f;
			goEffect.transform.position = pos;
		}
		goEffect.SetActive(true);
		EffectInfo info = new EffectInfo();
		info.m_goEffect = goEffect;
		m_dicEffect.Add(++m_nLastEffectID, info);
		return m_nLastEffectID;
	}

	public uint AddEffect(string bundleName, GameObject goAttach, CreateCallback callback)
	{
		uint effectID = AddEffect(bundleName, goAttach, true, false);
		if (callback != null)
		{
			callback(m_dicEffect[effectID].m_goEffect);
		}
		return effectID;
	}

	// an effect of a code (e.g. "LEVELUP") plays once on a character of the world
	public uint AddEffect(string effectCode, NrCharBase pkChar)
	{
		GameObject goChar = pkChar == null ? null : pkChar.GetCharObject();
		if (goChar == null)
		{
			return 0;
		}
		uint effectID = AddEffect(effectCode.ToLower() + "_mobile", goChar, true, false);
		ForceLooping(effectID, false);
		return effectID;
	}

	public void SetEffectPlaybackSpeed(uint effectID, float fSpeed)
	{
		EffectInfo info;
		if (m_dicEffect.TryGetValue(effectID, out info) && info.m_goEffect != null)
		{
			foreach (Animator animator in info.m_goEffect.GetComponentsInChildren<Animator>(true))
			{
				animator.speed = fSpeed;
			}
		}
	}

	// a non-looping effect ends by itself when its particles have played
	public void ForceLooping(uint effectID, bool bLoop)
	{
		EffectInfo info;
		if (bLoop || !m_dicEffect.TryGetValue(effectID, out info) || info.m_goEffect == null)
		{
			return;
		}
		float fLength = 0f;
		foreach (ParticleSystem ps in info.m_goEffect.GetComponentsInChildren<ParticleSystem>(true))
		{
			fLength = Mathf.Max(fLength, ps.startDelay + ps.duration);
		}
		Object.Destroy(info.m_goEffect, fLength);
	}

	// the effect keeps the place of the object but no longer follows it
	public void MakeEffectPositionalOnly(uint effectID, GameObject goRoot)
	{
		EffectInfo info;
		if (m_dicEffect.TryGetValue(effectID, out info) && info.m_goEffect != null)
		{
			info.m_goEffect.transform.SetParent(null, true);
			if (goRoot != null)
			{
				info.m_goEffect.transform.position = goRoot.transform.position;
			}
		}
	}

	// a persistent effect is not removed by DeleteEffect until it is made non-persistent again
	public void MakeEffectPersistent(uint effectID, bool bPersistent = true)
	{
		EffectInfo info;
		if (m_dicEffect.TryGetValue(effectID, out info))
		{
			info.m_bPersistent = bPersistent;
		}
	}

	// without forceStop the particles already emitted play out
	public void DeleteEffect(uint effectID, bool bForceStop = false)
	{
		EffectInfo info;
		if (!m_dicEffect.TryGetValue(effectID, out info) || info.m_bPersistent)
		{
			return;
		}
		m_dicEffect.Remove(effectID);
		if (info.m_goEffect == null)
		{
			return;
		}
		if (bForceStop)
		{
			Object.Destroy(info.m_goEffect);
			return;
		}
		float fLength = 0f;
		foreach (ParticleSystem ps in info.m_goEffect.GetComponentsInChildren<ParticleSystem>(true))
		{
			ps.enableEmission = false;
			fLength = Mathf.Max(fLength, ps.duration);
		}
		Object.Destroy(info.m_goEffect, fLength);
	}
}

// Loads the models' bundles into the bundle stacks (TsBundle.Holder) and hands each to its caller's callback.
public class NkBundleCallBack : NrTSingleton<NkBundleCallBack>
{
	public const string NPCBundleStackName = "NPCBundleStack";

	private NkBundleCallBack()
	{
	}

	// the callback gets the loaded item and param; the stand-in downloader serves every item at once, sync or not
	public void RequestBundleCallBackRunTime(string path, string stackName, NkBundleParam.funcParamBundleCallBack callback, object param, bool bSync)
	{
		TsBundle.WWWItem wItem = TsBundle.Holder.TryGetOrCreateBundle(path + TsBundle.Option.extAsset, stackName);
		wItem.SetItemType(TsBundle.ItemType.ASSET_BUNDLE);
		wItem.SetCallback((item, obj) =>
		{
			TsBundle.IDownloadedItem downloaded = item;
			callback(ref downloaded, obj);
		}, param);
		TsImmortal.bundleService.RequestDownloadCoroutine(wItem, TsBundle.DownGroup.BEFORE_LOADING);
	}
}

public class NkBundleParam
{
	public delegate void funcParamBundleCallBack(ref TsBundle.IDownloadedItem wItem, object obj);
}

// Keeps a map unit on the terrain; the survivor viewers switch it off for the model they show.
public class TsPositionFollowerTerrain : MonoBehaviour
{
}
