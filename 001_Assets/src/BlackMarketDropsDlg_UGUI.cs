/*
 * Builds a dialog that previews what a black-market draw can drop. Callers pass reward entries to
 * AddSoldierDrop and AddItemDrop, then call Refresh to render them. InitializeComponent loads the
 * panel and finds its controls, which SetComponent needs. SetComponent wires the close button,
 * sets the two labels, hides the row template, caches the compound item list and calls Init. Init
 * creates the soldier dictionary, so AddSoldierDrop must not run before it, while the item list
 * exists from construction and Init does not clear it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;

using System;
using PROTOCOL;
using GAME;
using UnityForms;

public class BlackMarketDropsDlg_UGUI : Form_UGUI {

	private BlackMarketDropsDlg_Controls  m_controls;
	private Dictionary<int, BlackMarketSoldierDrop> m_dicCharKindToSoldierDrop;
	private Dictionary<int, GameObject> m_dicCharKindToGameObject;

	private ITEMINFO[] m_compoundInfoArray;
	private List<int> m_itemDrops = new List<int>();
	/// <summary>
	/// Per-char-kind summary merged from every reward entry of that kind; each flag only goes from
	/// false to true, so it records whether any entry was shards and whether any was a full
	/// soldier.
	/// </summary>
	private class BlackMarketSoldierDrop
	{
		public BlackMarketSoldierDrop() 
		{
			isShards = false;
			isFullSoldier = false;
			maxFullSoldierShards = 0;
		}
		public bool isShards;
		public bool isFullSoldier;
		/// <summary>
		/// Largest i32NumShards seen on a full-soldier entry; shard-only entries never change it.
		/// </summary>
		public int maxFullSoldierShards;
	}


    #region - Framework -
    public override void InitializeComponent()
	{
		ShowSceneType = FormsManager.FORM_TYPE_MAIN;
		InstantiatePanel("Mobile/GUI/Shop/Black_Market_Drops", FormLayer_UGUI.MAIN); 

		m_controls = Panel.GetComponent<BlackMarketDropsDlg_Controls>();
	}
    public override void SetComponent()
	{
		m_controls.m_btnClose.onClick.AddListener (OnClickClose);
		//
		m_controls.m_lblHeader.text = (NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33150"));
		m_controls.m_lblAdditionalDrops.text = (NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33154"));

		m_controls.m_goCharacterTemplate.SetActive (false);

		m_compoundInfoArray = NrTSingleton<ItemManager>.Instance.Get_Values(eITEM_PART.COMPOUND);
		Init();
	}

    void OnClickClose() {
		Close ();
	}
    #endregion

	#region - Interacting -
	public void Init ()
	{
		m_dicCharKindToSoldierDrop = new Dictionary<int, BlackMarketSoldierDrop>();
		m_dicCharKindToGameObject = new Dictionary<int, GameObject>();
	}

	/// <summary>
	/// Keeps the item list free of duplicates, so repeated rewards of the same item add nothing.
	/// </summary>
	public void AddItemDrop(GACHA_REWARD_ITEM rewardItem)
	{
		if (!m_itemDrops.Contains (rewardItem.i32ItemUnique)) {
			m_itemDrops.Add (rewardItem.i32ItemUnique);
		}
	}

	/// <summary>
	/// Merges one soldier reward into the entry for its char kind, creating the entry the first
	/// time that kind is seen. Example: entries with i8IsFullSoldier 0, then 1 with 30 shards, then
	/// 1 with 20 shards leave isShards and isFullSoldier true and maxFullSoldierShards 30. An
	/// i8IsFullSoldier value other than 0 or 1 creates the entry but sets neither flag.
	/// </summary>
	public void AddSoldierDrop(GACHA_REWARD_SOLDIER rewardSoldier)
	{
		BlackMarketSoldierDrop drop = null;
		if (m_dicCharKindToSoldierDrop.ContainsKey (rewardSoldier.i32CharKind)) {
			drop = m_dicCharKindToSoldierDrop[rewardSoldier.i32CharKind];
		} else {
			drop = new BlackMarketSoldierDrop ();
			m_dicCharKindToSoldierDrop.Add (rewardSoldier.i32CharKind, drop);
		}

		if (!drop.isShards) {
			drop.isShards = (rewardSoldier.i8IsFullSoldier == 0);
		}
		if (!drop.isFullSoldier) {
			drop.isFullSoldier = (rewardSoldier.i8IsFullSoldier == 1);
		}

		if (rewardSoldier.i8IsFullSoldier == 1 && rewardSoldier.i32NumShards > drop.maxFullSoldierShards) {
			drop.maxFullSoldierShards = rewardSoldier.i32NumShards;
		}
	}

	/// <summary>
	/// Rebuilds the soldier rows from scratch and activates item icons; icons are only switched on
	/// here and never switched off, so an icon shown by an earlier call stays visible.
	/// </summary>
	public void Refresh()
	{
		// Destroys every earlier clone under the template's parent but keeps the template itself,
		// which stays inactive as the source for new rows.
		foreach (Transform child in m_controls.m_goCharacterTemplate.transform.parent) {
			if (child.gameObject != m_controls.m_goCharacterTemplate) {
				Destroy(child.gameObject);
			}
		}

		foreach( KeyValuePair<int, BlackMarketSoldierDrop> KeyPair in m_dicCharKindToSoldierDrop)
		{
			int nCharKind = KeyPair.Key;
			BlackMarketSoldierDrop drop = KeyPair.Value;
			
			
			NrCharKindInfo kCharKindInfo = NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindInfo(nCharKind);
			// Kinds with no char-kind info get no row.
			if (kCharKindInfo == null)
			{
				continue;
			}

			GameObject goCharacter = Instantiate(m_controls.m_goCharacterTemplate) as GameObject;
			// Parenting the clone under the template's parent puts it in the same list container,
			// and its scale is reset to one after reparenting.
			goCharacter.transform.SetParent(m_controls.m_goCharacterTemplate.transform.parent);
			goCharacter.transform.localScale = new Vector3(1f, 1f, 1f);
			goCharacter.SetActive(true);

			Text lblCharacter = goCharacter.transform.FindChild("character_txt").GetComponent<Text>();
			lblCharacter.text = kCharKindInfo.GetName();

			Text lblNote = goCharacter.transform.FindChild("lbl_unlock").GetComponent<Text>();
			// Both flags pick text 33153, full soldier only picks 33152, and shards only (or
			// neither flag) falls through to 33151.
			if (drop.isShards && drop.isFullSoldier)
			{
				lblNote.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33153");
			}
			else if (drop.isFullSoldier)
			{
				lblNote.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33152");
			}
			else
			{
				lblNote.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33151");
			}

			string strClassName = kCharKindInfo.GetCHARKIND_CLASSINFO().CLASSCODE;
			Sprite spClass = SpriteSheetCommon.GetClassSprite(strClassName);
			Image imgClass = goCharacter.transform.FindChild("class_img").GetComponent<Image>();
			imgClass.sprite = spClass;

			// Stars up to the kind's minimum rank take the class colour and the rest are grey;
			// with a minimum rank of 3, star_1 to star_3 are coloured and star_4 and star_5 are
			// grey.
			int nMinimumRank = kCharKindInfo.GetCHARKIND_RANKINFO().GetMinimumRank();
			for (int nLoop = 1; nLoop <= 5; ++nLoop)
			{
				string strName = string.Format("Rank/star_{0}", nLoop);
				Image image = goCharacter.transform.FindChild(strName).GetComponent<Image>();

				if (nLoop <= nMinimumRank ) 
				{
					image.color = SpriteSheetCommon.GetClassColor(strClassName);
				}
				else
				{
					image.color = CommonDefine.GUI_COLOR_RANK_STAR_GRAY;
				}  
			}

			ItemTexture_UGUI itemTexture = goCharacter.transform.FindChild("profile").GetComponent<ItemTexture_UGUI>();
			// The profile child may lack an ItemTexture_UGUI, so one is added on demand before the
			// profile image is set for the minimum rank.
			if (itemTexture == null)
			{
				itemTexture = goCharacter.transform.FindChild("profile").gameObject.AddComponent<ItemTexture_UGUI>();
			}
			itemTexture.SetSolImageTexture(eCharImageType.PROFILE, kCharKindInfo.GetCharKind(), nMinimumRank);
			
		}


		// 드롭 아이템
		for (int nLoop = 0; nLoop < m_itemDrops.Count; ++nLoop)
		{
			int nItemUnique = m_itemDrops[nLoop];
			ShowIconByItemUnique(nItemUnique);
		}
	}

	/// <summary>
	/// Maps an item unique to one fixed icon slot and sets its tooltip. Exact IDs are tested before
	/// the ranges, and the compound lookup comes last, so an ID matched by an earlier branch is
	/// never checked against the compound list. An ID that matches no branch shows nothing, and
	/// several items can land on the same slot, which is simply activated again.
	/// </summary>
	private void ShowIconByItemUnique(int itemUnique)
	{
		if ( itemUnique == 70000)          // Premium currency
		{
			m_controls.m_goDropHardCurrency.SetActive(true);
			SpriteSheetCommon.SetUpItemTooltip(m_controls.m_goDropHardCurrency.GetComponent<DalvovioButton>(), itemUnique);
		}
		else if( itemUnique == 78007 )     // Standard currency
		{
			m_controls.m_goDropSoftCurrency.SetActive(true);
			SpriteSheetCommon.SetUpItemTooltip(m_controls.m_goDropSoftCurrency.GetComponent<DalvovioButton>(), itemUnique);
		}
		else if( itemUnique == 40001 )     // 철재
		{
			m_controls.m_goDropResource1.SetActive(true);
			SpriteSheetCommon.SetUpItemTooltip(m_controls.m_goDropResource1.GetComponent<DalvovioButton>(), itemUnique);
		}
		else if( itemUnique == 40002 )     // 석재
		{
			m_controls.m_goDropResource2.SetActive(true);
			SpriteSheetCommon.SetUpItemTooltip(m_controls.m_goDropResource2.GetComponent<DalvovioButton>(), itemUnique);
		}
		else if( itemUnique == 40003 )     // 원석
		{
			m_controls.m_goDropResource3.SetActive(true);
			SpriteSheetCommon.SetUpItemTooltip(m_controls.m_goDropResource3.GetComponent<DalvovioButton>(), itemUnique);
		}
		else if( itemUnique == 40004 )     // 세포 융합 도구
		{
			m_controls.m_goDropResource4.SetActive(true);
			SpriteSheetCommon.SetUpItemTooltip(m_controls.m_goDropResource4.GetComponent<DalvovioButton>(), itemUnique);
		}
		else if( itemUnique == 40005 )     // 육신 융합 도구
		{
			m_controls.m_goDropResource5.SetActive(true);
			SpriteSheetCommon.SetUpItemTooltip(m_controls.m_goDropResource5.GetComponent<DalvovioButton>(), itemUnique);
		}
		else if( itemUnique == 1337973 )   // 모험 에너지
		{
			m_controls.m_goDropEnergyPVE.SetActive(true);
			SpriteSheetCommon.SetUpItemTooltip(m_controls.m_goDropEnergyPVE.GetComponent<DalvovioButton>(), itemUnique);
		}
		else if( itemUnique == 1337979 )   // 대결 에너지
		{
			m_controls.m_goDropEnergyPVP.SetActive(true);
			SpriteSheetCommon.SetUpItemTooltip(m_controls.m_goDropEnergyPVP.GetComponent<DalvovioButton>(), itemUnique);
		}
		else if (itemUnique >= 9000 && itemUnique <= 9004) // 혈청
		{
			m_controls.m_goDropSerum.SetActive(true);
			SpriteSheetCommon.SetUpItemTooltip(m_controls.m_goDropSerum.GetComponent<DalvovioButton>(), 90000000);
		}
		else if( itemUnique >= 9112 && itemUnique <= 9154 ) // 승급 수단
		{
			m_controls.m_goDropEnhancement.SetActive(true);
			SpriteSheetCommon.SetUpItemTooltip(m_controls.m_goDropEnhancement.GetComponent<DalvovioButton>(), 93000000);
		}
		else if( itemUnique >= 1000 && itemUnique <= 2999 ) // 패치
		{
			m_controls.m_goDropPatch.SetActive(true);
			SpriteSheetCommon.SetUpItemTooltip(m_controls.m_goDropPatch.GetComponent<DalvovioButton>(), 10000000);
		}
		else if( itemUnique == 70001 )     // 용병 전투 코인
		{
			m_controls.m_goDropPawnCoin.SetActive(true);
			SpriteSheetCommon.SetUpItemTooltip(m_controls.m_goDropPawnCoin.GetComponent<DalvovioButton>(), itemUnique);
		}
		else if( itemUnique == 3141592 )   // 정예 토벌전 코인
		{
			m_controls.m_goDropRaidCoin.SetActive(true);
			SpriteSheetCommon.SetUpItemTooltip(m_controls.m_goDropRaidCoin.GetComponent<DalvovioButton>(), itemUnique);
		}
		else if( itemUnique == 8675309 )   // 전투 티켓(친선 리그)
		{
			m_controls.m_goDropBattleTicket.SetActive(true);
			SpriteSheetCommon.SetUpItemTooltip(m_controls.m_goDropBattleTicket.GetComponent<DalvovioButton>(), itemUnique);
		}
		else if (IsCompound(itemUnique) == true)  // 합성 재료
		{
			m_controls.m_goDropGear.SetActive(true);
			SpriteSheetCommon.SetUpItemTooltip(m_controls.m_goDropGear.GetComponent<DalvovioButton>(), 20000000);
		}
	}

	/// <summary>
	/// Linear scan of the compound item list cached in SetComponent; a null list gives false.
	/// </summary>
	bool IsCompound(int itemUnique)
	{
		if (m_compoundInfoArray != null)
		{
			for (int i = 0; i < m_compoundInfoArray.Length; i++)
			{
				if (itemUnique == m_compoundInfoArray[i].m_nItemUnique)
					return true;
			}
		}
		
		return false;
	}
    #endregion






}
