using System.Collections.Generic;
using UnityEngine;
using UnityForms;

// The images of the screens that come in bundles (soldiers, patches, skills, gear, gacha panels): one texture per
// image, kept while an ItemTexture_UGUI shows it.
public class UIImageBundleManager
{
	public delegate void ImageLoadedCallback(TsBundle.IDownloadedItem item, object param);

	const string BUNDLE_ROOT = "UI/Bundles/";

	// the folder of each image size, by its first name: ToString may give any of a size's other names
	static readonly string[] CHAR_FOLDERS = { "SMALL", "MIDDLE", "BIG" };

	private Dictionary<string, Texture2D> m_textures = new Dictionary<string, Texture2D>();
	private Dictionary<string, List<object>> m_references = new Dictionary<string, List<object>>();

	private UIImageBundleManager()
	{
	}

	// the "PortraitFileName" message: the portrait image of a soldier kind at a grade ("" for an unknown kind)
	public static string PortraitFileName(int charKind, int solGrade)
	{
		NrCharKindInfo info = NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindInfo(charKind);
		return info == null ? string.Empty : info.GetPortraitFile1(solGrade);
	}

	public Texture2D GetTexture(string key)
	{
		Texture2D texture;
		return m_textures.TryGetValue(key, out texture) ? texture : null;
	}

	public void AddTexture(string key, Texture2D texture)
	{
		m_textures[key] = texture;
	}

	public void AddReference(string key, object owner)
	{
		List<object> owners;
		if (!m_references.TryGetValue(key, out owners))
		{
			owners = new List<object>();
			m_references[key] = owners;
		}
		if (!owners.Contains(owner))
		{
			owners.Add(owner);
		}
	}

	// the texture is dropped once nothing shows it any more
	public void ReleaseTexture(string key, object owner)
	{
		List<object> owners;
		if (!m_references.TryGetValue(key, out owners))
		{
			return;
		}
		owners.Remove(owner);
		if (owners.Count == 0)
		{
			m_references.Remove(key);
			m_textures.Remove(key);
		}
	}

	// the folder of the character images of one size
	public static string _ImagePath(eCharImageType type)
	{
		return BUNDLE_ROOT + "Char/" + CHAR_FOLDERS[(int)type];
	}

	public void RequestCharImage(string assetPath, eCharImageType type, ImageLoadedCallback callback)
	{
		Request("Char/" + CHAR_FOLDERS[(int)type] + "/", assetPath, callback);
	}

	public void RequestPatchImage(string assetPath, ImageLoadedCallback callback)
	{
		Request("Patch/", assetPath, callback);
	}

	public void RequestGachaPanelImage(string assetPath, ImageLoadedCallback callback)
	{
		Request("Gacha/", assetPath, callback);
	}

	public void RequestSkillImage(string assetPath, ImageLoadedCallback callback)
	{
		Request("Skill/", assetPath, callback);
	}

	public void RequestCompoundImage(string assetPath, ImageLoadedCallback callback)
	{
		Request("Compound/", assetPath, callback);
	}

	public void RequestInventoryImage(string assetPath, ImageLoadedCallback callback)
	{
		Request("Inventory/", assetPath, callback);
	}

	public void RequestEnhanceMaterialImage(string assetPath, ImageLoadedCallback callback)
	{
		Request("Enhance/", assetPath, callback);
	}

	void Request(string folder, string assetPath, ImageLoadedCallback callback)
	{
		callback(new TsBundle.ResourceItem(BUNDLE_ROOT + folder + assetPath, typeof(Texture2D)), assetPath);
	}
}
