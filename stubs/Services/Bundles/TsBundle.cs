// Stand-in for the game's asset-bundle downloader (TsBundle): an item is served from the resource folders at once; the
// bundles' art is not shipped, so its asset is the blank placeholder Resources.Load gives.
using System;
using UnityEngine;

namespace TsBundle
{
	public class SafeBundle
	{
		public UnityEngine.Object mainAsset;
	}

	public interface IDownloadedItem
	{
		bool isCanceled { get; }
		SafeBundle safeBundle { get; }
		UnityEngine.Object mainAsset { get; }
		void SafeBundleUnload(bool unloadAllLoadedObjects);
	}

	// A bundle item read from the resource folders.
	public class ResourceItem : IDownloadedItem
	{
		readonly SafeBundle m_bundle = new SafeBundle();

		public ResourceItem(string path, Type assetType)
		{
			m_bundle.mainAsset = Resources.Load(path, assetType);
		}

		public bool isCanceled
		{
			get { return false; }
		}

		public SafeBundle safeBundle
		{
			get { return m_bundle; }
		}

		public UnityEngine.Object mainAsset
		{
			get { return m_bundle.mainAsset; }
		}

		public void SafeBundleUnload(bool unloadAllLoadedObjects)
		{
			m_bundle.mainAsset = null;
		}
	}
}
