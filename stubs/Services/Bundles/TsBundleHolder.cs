// Stand-in for the game's asset-bundle downloader (TsBundle.Holder, WWWItem, TsImmortal.bundleService): a requested
// bundle is served on the next frame from the resource folders (its path without the bundle extension); bundle art is
// not shipped, so the asset is the blank placeholder Resources.Load gives, and the item's callback runs with it. The game's
// data files (quests, tables) are served from the streaming assets folder whatever protocol asks for them.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TsBundle
{
	public enum ItemType
	{
		GUI,
		ASSET_BUNDLE,
		ITEM_SCENE,
	}

	public enum Protocol
	{
		HttpPhp,
		File,
		ASSETBUNDLE_LZ4,
	}

	public enum DownGroup
	{
		BEFORE_LOADING,
		MAP,
	}

	public static class Option
	{
		public const string extAsset = ".assetbundle";

		// the stack of the bundles that outlive a stage (a stage clears it when it starts)
		public const string IndependentFromStageStackName = "IndependentFromStage";

		public static Protocol DataSource
		{
			get { return Protocol.File; }
		}

		// the root the relative "data/..." paths hang from
		public static string GetProtocolRootPathWithoutData(Protocol protocol)
		{
			return new Uri(Application.streamingAssetsPath + "/").AbsoluteUri;
		}
	}

	public delegate void PostProcPerItem(IDownloadedItem wItem, object obj);

	public class WWWItem : IDownloadedItem
	{
		public enum StateWI
		{
			Waiting,
			Completed,
			Failed,
			FAIL = Failed,
		}

		private readonly string m_path;
		private ItemType m_itemType;
		private PostProcPerItem m_callback;
		private object m_callbackParam;
		private ResourceItem m_item;

		public StateWI wiState = StateWI.Waiting;

		// the bundle is dropped as soon as its scene is loaded
		public bool unloadImmediate = false;

		private string m_sceneName;

		public WWWItem(string path)
		{
			m_path = path;
		}

		public string assetPath
		{
			get { return m_path; }
		}

		public void SetItemType(ItemType itemType)
		{
			m_itemType = itemType;
		}

		// a scene bundle holds the scene of this name (the view Scenes/<name>, loaded by the caller)
		public void SetSceneName(string sceneName)
		{
			m_sceneName = sceneName;
		}

		public string assetName
		{
			get { return m_sceneName; }
		}

		public bool isCompleteAsyncOp
		{
			get { return wiState != StateWI.Waiting; }
		}

		public void ReleaseStream()
		{
			m_item = null;
		}

		// the bundles come uncompressed from the resource folders: the protocol changes nothing here
		public void SetProtocol(Protocol protocol)
		{
		}

		public void SetCallback(PostProcPerItem callback, object param = null)
		{
			m_callback = callback;
			m_callbackParam = param;
		}

		internal void Download()
		{
			if (m_itemType == ItemType.ITEM_SCENE)
			{
				wiState = StateWI.Completed;
			}
			else
			{
				string path = m_path.EndsWith(Option.extAsset) ? m_path.Substring(0, m_path.Length - Option.extAsset.Length) : m_path;
				m_item = new ResourceItem(path, m_itemType == ItemType.GUI ? typeof(Texture2D) : typeof(UnityEngine.Object));
				wiState = (m_item.mainAsset != null) ? StateWI.Completed : StateWI.Failed;
			}
			if (m_callback != null)
			{
				m_callback(this, m_callbackParam);
			}
		}

		public bool isCanceled
		{
			get { return false; }
		}

		public SafeBundle safeBundle
		{
			get { return (m_item != null) ? m_item.safeBundle : null; }
		}

		public UnityEngine.Object mainAsset
		{
			get { return (m_item != null) ? m_item.mainAsset : null; }
		}

		public void SafeBundleUnload(bool unloadAllLoadedObjects)
		{
			if (m_item != null)
			{
				m_item.SafeBundleUnload(unloadAllLoadedObjects);
			}
		}
	}

	// The bundles by stack name and path: a path asked twice on one stack gives the same item.
	public static class Holder
	{
		private static readonly Dictionary<string, WWWItem> s_items = new Dictionary<string, WWWItem>();

		public static WWWItem TryGetOrCreateBundle(string path, string stackName)
		{
			string key = (stackName ?? string.Empty) + "|" + path;
			WWWItem item;
			if (!s_items.TryGetValue(key, out item))
			{
				item = new WWWItem(path);
				s_items.Add(key, item);
			}
			return item;
		}

		// the stack's bundles are let go (unloaded, with the objects made from them when bUnloadAllLoadedObjects);
		// a path asked again on the stack gives a new item
		public static void ClearStackItem(string stackName, bool bUnloadAllLoadedObjects = true)
		{
			string prefix = (stackName ?? string.Empty) + "|";
			List<string> keys = new List<string>();
			foreach (KeyValuePair<string, WWWItem> pair in s_items)
			{
				if (pair.Key.StartsWith(prefix, StringComparison.Ordinal))
				{
					keys.Add(pair.Key);
				}
			}
			foreach (string key in keys)
			{
				s_items[key].SafeBundleUnload(bUnloadAllLoadedObjects);
				s_items.Remove(key);
			}
		}
	}
}

public class TsBundleService : MonoBehaviour
{
	// the download runs on the service's coroutine: the item is there (and its callback called) on a later frame
	public void RequestDownloadCoroutine(TsBundle.WWWItem wItem, TsBundle.DownGroup group)
	{
		StartCoroutine(_DownloadPerItem(wItem, (int)group, false, false));
	}

	// the download of one item, for a coroutine to yield: the item is there when it ends
	public static IEnumerator _DownloadPerItem(TsBundle.WWWItem wItem, int group, bool bUnloadAfter, bool bKeep)
	{
		yield return null;
		wItem.Download();
	}
}

public static class TsImmortal
{
	static TsBundleService s_bundleService;

	// the service lives on an object of its own that stays across scenes
	public static TsBundleService bundleService
	{
		get
		{
			if (s_bundleService == null)
			{
				GameObject go = new GameObject("TsImmortal");
				UnityEngine.Object.DontDestroyOnLoad(go);
				s_bundleService = go.AddComponent<TsBundleService>();
			}
			return s_bundleService;
		}
	}
}
