// Stand-in for the game's asset-bundle downloader (TsBundle.Holder, WWWItem, TsImmortal.bundleService): a requested
// bundle is served at once from the resource folders (its path without the bundle extension); bundle art is not
// shipped, so the asset is the blank placeholder Resources.Load gives, and the item's callback runs with it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TsBundle
{
	public enum ItemType
	{
		GUI,
	}

	public enum DownGroup
	{
		BEFORE_LOADING,
	}

	public static class Option
	{
		public const string extAsset = ".assetbundle";
	}

	public delegate void PostProcPerItem(IDownloadedItem wItem, object obj);

	public class WWWItem : IDownloadedItem
	{
		public enum StateWI
		{
			Waiting,
			Completed,
			Failed,
		}

		private readonly string m_path;
		private ItemType m_itemType;
		private PostProcPerItem m_callback;
		private object m_callbackParam;
		private ResourceItem m_item;

		public StateWI wiState = StateWI.Waiting;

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

		public void SetCallback(PostProcPerItem callback, object param = null)
		{
			m_callback = callback;
			m_callbackParam = param;
		}

		internal void Download()
		{
			string path = m_path.EndsWith(Option.extAsset) ? m_path.Substring(0, m_path.Length - Option.extAsset.Length) : m_path;
			m_item = new ResourceItem(path, m_itemType == ItemType.GUI ? typeof(Texture2D) : typeof(UnityEngine.Object));
			wiState = (m_item.mainAsset != null) ? StateWI.Completed : StateWI.Failed;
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
	}
}

public class TsBundleService
{
	public void RequestDownloadCoroutine(TsBundle.WWWItem wItem, TsBundle.DownGroup group)
	{
		wItem.Download();
	}
}

public static class TsImmortal
{
	public static readonly TsBundleService bundleService = new TsBundleService();
}
