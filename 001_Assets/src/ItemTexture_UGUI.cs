/*
 * Shows an item icon or a portrait on this GameObject, either as a sprite through a UI Image or as
 * a bundle texture through a RawImage, and swaps one component for the other as needed. Each
 * texture setter builds an asset key and asks UIImageBundleManager for a cached texture. On a hit
 * it releases the previously held key, records the new key, adds a reference and displays the
 * texture. On a miss it stores the key in m_requestKey and asks the manager to download it, with
 * SetCharImage as the callback. SetCharImage shows a download only if its key still matches
 * m_requestKey, and OnDestroy releases whatever key is held.
 */
using UnityEngine.UI;
using UnityEngine;
using PROTOCOL.BASE;
using UnityForms;
using PROTOCOL.GAME;
using GAME;

public class ItemTexture_UGUI : MonoBehaviour {
  /// <summary>
  /// Set by SetImageTexture and cleared by SetImageSprite, which sets m_imgIcon instead, so after
  /// either display path only one of the two is in use.
  /// </summary>
  private RawImage m_bundleRawImage = null;
  private Image m_imgIcon = null;
  /// <summary>
  /// Key this component holds a reference under in UIImageBundleManager; it is released when a
  /// different texture replaces it and again in OnDestroy.
  /// </summary>
  private string m_imageKey = string.Empty;
  private Texture2D m_Texture = null;
  /// <summary>
  /// Key of the download still awaited. SetImageTexture clears it, and SetCharImage drops any
  /// finished download whose key differs, so a slow older request cannot overwrite a newer image.
  /// </summary>
  private string m_requestKey = null;

  /// <summary>
  /// Read only inside SetImageTexture, so it must be set before a texture is shown or arrives from
  /// a download.
  /// </summary>
  private bool m_bGreyOut = false;

  /// <summary>
  /// Greyscale base material shared by every instance and loaded on the first grey-out; each
  /// grey-out then clones it, so instances don't share one texture setting.
  /// </summary>
  private static Material m_greyOutMat = null;

  public delegate void OnDownloadPortrait();

  /// <summary>
  /// Invoked after an image is shown, either at once on a cache hit or later from SetCharImage.
  /// </summary>
  protected OnDownloadPortrait m_onDownloadPortrait = null;

  /// <summary>
  /// The RawImage is only disabled, while the Image is destroyed; no texture reference is released
  /// here.
  /// </summary>
  public void ClearGraphicComponents() {
    RawImage raw = GetComponent<RawImage>();
    if(raw != null) {
      raw.enabled = false;
    }
    Image img = GetComponent<Image>();
    if(img != null) {
      Destroy(img);
    }
  }


  /// <summary>
  /// Compound items and enhancement materials use icon textures from bundles, and every other item
  /// type uses the shared sprite sheet through SetImageSprite.
  /// </summary>
  public void SetTextureItem(int itemUnique, eCharImageType type = eCharImageType.MIDDLE) {
    switch (NrTSingleton<ItemManager>.Instance.GetItemTypeByItemUnique(itemUnique)) {
      case eITEM_TYPE.COMPOUND:
        SetCompoundImageTexture(itemUnique);
        break;
      case eITEM_TYPE.ENHANCE_MATERIAL:
        SetEnhanceMaterialImageTexture(itemUnique);
        break;
      default:
        SetImageSprite(itemUnique);
        break;
    }
  }

  /// <summary>
  /// The key is "ui_patch_gang_" plus the lower-cased name, so "Red" gives "ui_patch_gang_red". The
  /// grey-out flag is left as it was.
  /// </summary>
  public void SetGangPatchImageTexture(string gang) {
    string assetPath = string.Empty;
    m_onDownloadPortrait = null;

    assetPath = "ui_patch";
    assetPath += "_gang_"  + gang.ToLower();

    Texture2D texture = NrTSingleton<UIImageBundleManager>.Instance.GetTexture(assetPath);

    // The old reference is released only when the texture actually changes, but AddReference runs
    // on every hit, even when the texture is the same.
    if (null != texture) {
      if (null != m_Texture && m_Texture != texture) {
        NrTSingleton<UIImageBundleManager>.Instance.ReleaseTexture(m_imageKey, this);
      }
      m_Texture = texture;
      m_imageKey = assetPath;
      NrTSingleton<UIImageBundleManager>.Instance.AddReference(m_imageKey, this);
      SetImageTexture(m_Texture);
      if (m_onDownloadPortrait != null)
        m_onDownloadPortrait();
    }
    else {
      m_requestKey = assetPath;
      NrTSingleton<UIImageBundleManager>.Instance.RequestPatchImage(assetPath, SetCharImage);
    }
  }

  /// <summary>
  /// This method stores greyOut first because SetImageTexture reads it when the texture is applied,
  /// whether that happens now or after the download.
  /// </summary>
  public void SetPatchImageTexture(UnityForms.eCharImageType type, string assetPath, bool greyOut = false) {
    m_bGreyOut = greyOut;
    m_onDownloadPortrait = null;

    Texture2D texture = NrTSingleton<UIImageBundleManager>.Instance.GetTexture(assetPath);

    if (null != texture) {
      if (null != m_Texture && m_Texture != texture) {
        NrTSingleton<UIImageBundleManager>.Instance.ReleaseTexture(m_imageKey, this);
      }
      m_Texture = texture;
      m_imageKey = assetPath;
      NrTSingleton<UIImageBundleManager>.Instance.AddReference(m_imageKey, this);
      SetImageTexture(m_Texture);
      if (m_onDownloadPortrait != null)
        m_onDownloadPortrait();
    }
    else {
      m_requestKey = assetPath;
      NrTSingleton<UIImageBundleManager>.Instance.RequestPatchImage(assetPath, SetCharImage);
    }
  }

  /// <summary>
  /// Unlike the patch setters, this one keeps the caller's callback. It runs right after a cache
  /// hit, or from SetCharImage once the download completes.
  /// </summary>
  public void SetGachaPanelImageTexture(string assetPath, OnDownloadPortrait onDownloadPortrait = null) {
    m_onDownloadPortrait = onDownloadPortrait;
    Texture2D texture = NrTSingleton<UIImageBundleManager>.Instance.GetTexture(assetPath);

    if (null != texture) {
      if (null != m_Texture && m_Texture != texture) {
        NrTSingleton<UIImageBundleManager>.Instance.ReleaseTexture(m_imageKey, this);
      }
      m_Texture = texture;
      m_imageKey = assetPath;
      NrTSingleton<UIImageBundleManager>.Instance.AddReference(m_imageKey, this);
      SetImageTexture(m_Texture);
      if (m_onDownloadPortrait != null)
        m_onDownloadPortrait();
    }
    else {
      m_requestKey = assetPath;
      NrTSingleton<UIImageBundleManager>.Instance.RequestGachaPanelImage(assetPath, SetCharImage);
    }
  }

  /// <summary>
  /// Releases whatever key is held, which is the empty string if nothing was ever shown.
  /// </summary>
  public void OnDestroy() {
    NrTSingleton<UIImageBundleManager>.Instance.ReleaseTexture(m_imageKey, this);
  }

  public void SetSolImageTexture(eCharImageType type, int charkind, int solgrade) {
    SetSolImageTexture(type, charkind, solgrade, false);
  }

  /// <summary>
  /// Returns true when the portrait is shown at once or no portrait name exists, and false when a
  /// download was started. The key depends on size: SMALL appends "_64", MIDDLE uses the name as
  /// is, and BIG appends "_512" unless 256 textures are in use. For example, name "p" with BIG
  /// gives "p_512". Any other type leaves the key empty.
  /// </summary>
  public bool SetSolImageTexture(eCharImageType type, int charkind, int solgrade, bool greyOut, OnDownloadPortrait onDownloadPortrait = null) {
    string assetPath = string.Empty;
    m_onDownloadPortrait = onDownloadPortrait;

    string SolImage = GameMessage.MsgHandler.HandleReturn<string>("PortraitFileName", charkind, solgrade);
    if (string.Empty == SolImage) {
      Debug.LogError("failed to find SolImage = " + charkind.ToString() + " SolGrade = "
        + solgrade + " " + Time.time);
      return true;
    }

    // Sets the grey-out flag before any texture is applied, so both the cache-hit path and the
    // download path honour it.
    SolInjuryStatus(greyOut);

    if (eCharImageType.SMALL == type) {
      assetPath = SolImage + "_64";
    } else if (eCharImageType.MIDDLE == type) {
      assetPath = SolImage;
    } else if (eCharImageType.BIG == type) {
      if (UnityForms.UIDataManager.IsUse256Texture()) {
        assetPath = SolImage;
      } else {
        assetPath = SolImage + "_512";
      }
    }

    Texture2D texture = NrTSingleton<UIImageBundleManager>.Instance.GetTexture(assetPath);

    if (null != texture) {
      if (null != m_Texture && m_Texture != texture) {
        NrTSingleton<UIImageBundleManager>.Instance.ReleaseTexture(m_imageKey, this);
      }
      m_Texture = texture;
      m_imageKey = assetPath;
      NrTSingleton<UIImageBundleManager>.Instance.AddReference(m_imageKey, this);
      SetImageTexture(m_Texture);
      if (m_onDownloadPortrait != null)
        m_onDownloadPortrait();

      return true;
    }
    else {
      m_requestKey = assetPath;
      // The image type is passed along so the manager can handle the size variant.
      NrTSingleton<UIImageBundleManager>.Instance.RequestCharImage(assetPath, type, SetCharImage);
      return false;
    }
  }

  // 1 기술정보 이미지.
  public void SetBattleSkillImageTexture(eCharImageType type, int nBattleSkillUnique, bool _bGreyscale = false)
  {
    // The flag is stored before the lookup, so it stays changed even when the lookup fails.
    m_bGreyOut = _bGreyscale;
    string SolImage = NrTSingleton<BattleSkill_Manager>.Instance.GetBattleSkillTexture(nBattleSkillUnique);
    // A null or empty name is logged and the current image is kept.
    if (string.Empty == SolImage || SolImage == null)
    {
      Debug.LogError("failed to find Battle Skill Image = " + nBattleSkillUnique.ToString() + " " + Time.time);
      return ;
    }

    string assetPath = SolImage;
    Texture2D texture = NrTSingleton<UIImageBundleManager>.Instance.GetTexture(assetPath);

    if (null != texture)
    {
      if (null != m_Texture && m_Texture != texture)
      {
        NrTSingleton<UIImageBundleManager>.Instance.ReleaseTexture(m_imageKey, this);
      }
      m_Texture = texture;
      m_imageKey = assetPath;
      NrTSingleton<UIImageBundleManager>.Instance.AddReference(m_imageKey, this);
      SetImageTexture(texture);
    }
    else
    {
      m_requestKey = assetPath;
      NrTSingleton<UIImageBundleManager>.Instance.RequestSkillImage(assetPath, SetCharImage);
    }
  }

  /// <summary>
  /// The key is the item's icon file path. An empty path is logged and leaves the current image
  /// untouched. The grey-out flag is not reset, so an earlier setting still applies.
  /// </summary>
  public void SetCompoundImageTexture(int itemUnique)
  {
    ITEMINFO item = NrTSingleton<ItemManager>.Instance.GetItemInfo(itemUnique);
    string itmeImgFilePath = string.Empty;
    itmeImgFilePath = item.m_strIconFile;

    if (string.Empty == itmeImgFilePath) {
      Debug.LogError("failed to find Compound Image = " + itemUnique.ToString() + " " + Time.time);
      return;
    }

    string assetPath = itmeImgFilePath;
    Texture2D texture = NrTSingleton<UIImageBundleManager>.Instance.GetTexture(assetPath);

    if (null != texture) {
      if (null != m_Texture && m_Texture != texture) {
        NrTSingleton<UIImageBundleManager>.Instance.ReleaseTexture(m_imageKey, this);
      }
      m_Texture = texture;
      m_imageKey = assetPath;
      NrTSingleton<UIImageBundleManager>.Instance.AddReference(m_imageKey, this);
      SetImageTexture(texture);
    }
    else {
      m_requestKey = assetPath;
      NrTSingleton<UIImageBundleManager>.Instance.RequestCompoundImage(assetPath, SetCharImage);
    }
  }

  /// <summary>
  /// This setter uses the same lookup as the compound one but requests the download as an inventory
  /// image.
  /// </summary>
  public void SetFusionImageTexture(int itemUnique)
  {
    ITEMINFO item = NrTSingleton<ItemManager>.Instance.GetItemInfo(itemUnique);
    string itmeImgFilePath = string.Empty;
    itmeImgFilePath = item.m_strIconFile;

    if (string.Empty == itmeImgFilePath) {
      Debug.LogError("failed to find Fusion Image = " + itemUnique.ToString() + " " + Time.time);
      return;
    }

    string assetPath = itmeImgFilePath;
    Texture2D texture = NrTSingleton<UIImageBundleManager>.Instance.GetTexture(assetPath);

    if (null != texture) {
      if (null != m_Texture && m_Texture != texture) {
        NrTSingleton<UIImageBundleManager>.Instance.ReleaseTexture(m_imageKey, this);
      }
      m_Texture = texture;
      m_imageKey = assetPath;
      NrTSingleton<UIImageBundleManager>.Instance.AddReference(m_imageKey, this);
      SetImageTexture(texture);
    }
    else {
      m_requestKey = assetPath;
      NrTSingleton<UIImageBundleManager>.Instance.RequestInventoryImage(assetPath, SetCharImage);
    }
  }

  /// <summary>
  /// This setter uses the same lookup as the compound one but requests the download as an
  /// enhancement-material image.
  /// </summary>
  public void SetEnhanceMaterialImageTexture(int itemUnique)
  {
    ITEMINFO item = NrTSingleton<ItemManager>.Instance.GetItemInfo(itemUnique);
    string itmeImgFilePath = string.Empty;
    itmeImgFilePath = item.m_strIconFile;

    if (string.Empty == itmeImgFilePath) {
      Debug.LogError("failed to find enhance material Image = " + itemUnique.ToString() + " " + Time.time);
      return;
    }

    string assetPath = itmeImgFilePath;
    Texture2D texture = NrTSingleton<UIImageBundleManager>.Instance.GetTexture(assetPath);

    if (null != texture) {
      if (null != m_Texture && m_Texture != texture) {
        NrTSingleton<UIImageBundleManager>.Instance.ReleaseTexture(m_imageKey, this);
      }
      m_Texture = texture;
      m_imageKey = assetPath;
      NrTSingleton<UIImageBundleManager>.Instance.AddReference(m_imageKey, this);
      SetImageTexture(texture);
    }
    else {
      m_requestKey = assetPath;
      NrTSingleton<UIImageBundleManager>.Instance.RequestEnhanceMaterialImage(assetPath, SetCharImage);
    }
  }

  /// <summary>
  /// Switches to sprite mode. It releases any held texture reference, removes the RawImage, then
  /// reuses or adds an Image. The GameObject is hidden when the sprite sheet has no sprite for the
  /// item.
  /// </summary>
  private void SetImageSprite(int itemUnique)
  {
    RawImage raw = gameObject.GetComponent<RawImage>();
    if (raw != null) {
      if (m_Texture != null) {
        NrTSingleton<UIImageBundleManager>.Instance.ReleaseTexture(m_imageKey, this);
      }
      // DestroyImmediate is needed because Unity allows only one Graphic component per GameObject,
      // so the Image cannot be added in the same frame while the RawImage still exists.
      DestroyImmediate(raw);
    }

    m_bundleRawImage = null;
    if (m_imgIcon == null) {
      m_imgIcon = gameObject.GetComponent<Image>();
      if (m_imgIcon == null) m_imgIcon = gameObject.AddComponent<Image>();
    }

    m_imgIcon.sprite = SpriteSheetCommon.GetSpriteByItemUnique(itemUnique);
    m_imgIcon.gameObject.SetActive(m_imgIcon.sprite != null);
  }

  void SolInjuryStatus(bool Injury) {
    m_bGreyOut = Injury;
  }

  /// <summary>
  /// Clearing m_requestKey here makes any later download for an older key be ignored by
  /// SetCharImage.
  /// </summary>
  private void SetImageTexture(Texture2D tex)
  {
    m_requestKey = null;
    Image uimage = gameObject.GetComponent<Image>();
    if (uimage != null) {
      // The Image is removed immediately for the same one-Graphic rule before a RawImage is
      // fetched or added.
      DestroyImmediate(uimage);
    }

    m_imgIcon = null;
    if (m_bundleRawImage == null) {
      m_bundleRawImage = gameObject.GetComponent<RawImage>();
      if (m_bundleRawImage == null) m_bundleRawImage = gameObject.AddComponent<RawImage>();
    }
    if (m_bundleRawImage == null) {
      Debug.LogError("m_bundleRawImage = gameObject.AddComponent<RawImage>() failed");
      return;
    }

    // RawImage is used since it's free of any mesh or vertex alterations.
    m_bundleRawImage.texture = tex;

    // Grey-out creates a new material clone on every call, with the texture assigned to its
    // "_tex_2d" property.
    if (m_bGreyOut) {
      if (m_greyOutMat == null) {
        m_greyOutMat = Material.Instantiate(Resources.Load<Material>("Mobile/Material/Greyscale Material_mobile")) as Material;
      }

      Material greyMaterial = Material.Instantiate(m_greyOutMat) as Material;
      greyMaterial.SetTexture("_tex_2d", tex);
      m_bundleRawImage.material = greyMaterial;
    } else {
      // The default material is restored so a grey material from an earlier call does not carry
      // over.
      m_bundleRawImage.material = m_bundleRawImage.defaultMaterial;
    }

    m_bundleRawImage.enabled = true;
    // Reactivates the object, since SetImageSprite may have hidden it.
    gameObject.SetActive(true);
  }

  /// <summary>
  /// Download callback; _param carries the asset key that was requested.
  /// </summary>
  private void SetCharImage(TsBundle.IDownloadedItem _item, object _param)
  {
    // Unity's overloaded equality reports a destroyed component as null, so downloads that finish
    // after destruction are dropped.
    if(null == this) {
      return;
    }

    if(_item.isCanceled) {
      return;
    }


    // The texture is cached under its key even when this instance no longer wants it. If another
    // request already cached it, the bundle is unloaded and the cached copy is used.
    if (null != _item.safeBundle && null != _item.safeBundle.mainAsset && _param is string) {
      Texture2D texture = null;
      texture = NrTSingleton<UIImageBundleManager>.Instance.GetTexture((string)_param);
      if (texture == null) {
        texture = Object.Instantiate(_item.safeBundle.mainAsset) as Texture2D;
        if (null != texture) {
          string id = string.Empty;
          if (_param is string) {
            id = (string)_param;
            NrTSingleton<UIImageBundleManager>.Instance.AddTexture(id, texture);
          }
        }
      } else
        _item.SafeBundleUnload(false);
      // A response for a key other than the current request stops here, after caching.
      if ((string)_param != m_requestKey)
        return;
      if (null != m_Texture && m_Texture != texture) {
        NrTSingleton<UIImageBundleManager>.Instance.ReleaseTexture(m_imageKey, this);
      }
      m_Texture = texture;
      m_imageKey = (string)_param;
      NrTSingleton<UIImageBundleManager>.Instance.AddReference(m_imageKey, this);
      SetImageTexture(texture);
    }
    // This callback also runs when the bundle had no main asset.
    if (m_onDownloadPortrait != null)
      m_onDownloadPortrait();
  }

  /// <summary>
  /// Tints whichever graphic is currently in use.
  /// </summary>
  public void SetColor(Color colorToSet) {
    if (m_bundleRawImage) {
      m_bundleRawImage.color = colorToSet;
    }
    if (m_imgIcon) {
      m_imgIcon.color = colorToSet;
    }
  }
}
