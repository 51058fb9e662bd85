/*
 * Lets the player pick one of their own patches to equip into a skill slot of a soldier.
 * SetComponent builds the owned list once. SetData records the soldier and slot, rebuilds the
 * sorted toggle grid and fills the equipped panel. Turning a toggle on fills the selected panel
 * and binds the equip button either to sending SOLDIER_PATCH_SET_REQ or, when the patch sits on
 * another soldier, to opening the swap dialog. The sort button cycles modes and rebuilds. The
 * wallet is hidden in SetData and shown again on close.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

using UnityForms;

using System.Collections.Generic;

using ClientCommon;
using GAME;

public class PatchEquipDlg_UGUI : Form_UGUI
{
	// ------------------------------------
	// Inner classes
	enum eSORT_TYPE
	{
		/// <summary>
		/// MAX is not a sort mode; the cycle in OnClickCycleSortType never selects it.
		/// </summary>
		eSORT_TYPE_NEWEST = 0,
		eSORT_TYPE_RARITY = 1,
		eSORT_TYPE_NAME = 2,
		eSORT_TYPE_MAX
	};

	// ------------------------------------
	// Private fields
	// Sort
	eSORT_TYPE					m_currentSortType;
	PatchEquipDlg_Controls		m_control;

	// Patch info
	int							m_skillIndex;
	long						m_solId;
	/// <summary>
	/// Owned patches only. The list is built once in SetComponent, and each sort reorders it in
	/// place.
	/// </summary>
	List<PATCH_INFO>			m_patchList = new List<PATCH_INFO>();
	/// <summary>
	/// Set by PatchSelected and read by the equip and swap handlers.
	/// </summary>
	int							m_selectedPatchId;
	/// <summary>
	/// Soldier holding the selected patch; it is only updated when the selected patch is equipped.
	/// </summary>
	long						m_equippedSolId;
	/// <summary>
	/// Clones in display order, kept for GetPatchObjByIndex.
	/// </summary>
	List<GameObject>			m_patchObjects = new List<GameObject>();
	// ------------------------------------

	public PatchEquipDlg_UGUI()
	{
	}

	// ------------------------------------
	// Form methods
	public override void InitializeComponent()
	{
		InstantiatePanel("Mobile/GUI/Survivors/Equip_Patch", FormLayer_UGUI.MAIN);

		m_control = Panel.GetComponent<PatchEquipDlg_Controls>();
	}

	public override void SetComponent()
	{
		// GeneratePatchList runs only here; SetData and the sort cycle reuse the same list.
		GeneratePatchList();

        m_control.m_objPatchTemplate.SetActive(false);
        // The selected panel stays hidden until a toggle is turned on.
        m_control.m_objPatchSelected.SetActive(false);

        m_control.m_btnClose.onClick.AddListener(OnClickClose);
		m_control.m_txtSortLabel.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32951");
		m_control.m_btnSort.onClick.AddListener(OnClickCycleSortType);

		Hide();
	}

	public override void OnClose()
	{
		// Restores the wallet that SetData hid, then runs the base close.
		PlayerWalletDlg_UGUI.ShowWallet();

		base.OnClose();
	}
	// ------------------------------------

	// ------------------------------------
	// Private methods
	void GeneratePatchList()
	{
		m_patchList.Clear();

		foreach ( PATCH_INFO patchInfo in NrTSingleton<PatchManager>.Instance.GetPatchList() )
		{
			// Patches for which GetPlayerPatchInfo returns null are left out.
			PLAYER_PATCH_INFO playerPatchInfo = NrTSingleton<PatchManager>.Instance.GetPlayerPatchInfo(patchInfo.PATCH_ID);
			if ( playerPatchInfo != null )
			{
				m_patchList.Add(patchInfo);
			}
		}
	}

	void SortPatchList()
	{
		switch ( m_currentSortType )
		{
		case eSORT_TYPE.eSORT_TYPE_NEWEST:
			m_patchList.Sort(CompareByTimestamp);
			break;
		case eSORT_TYPE.eSORT_TYPE_RARITY:
			m_patchList.Sort(CompareByRarity);
			break;
		case eSORT_TYPE.eSORT_TYPE_NAME:
			m_patchList.Sort(CompareByName);
			break;
		}
	}

	/// <summary>
	/// Sorts newest first by descending timestamp. For example, timestamps 200 and 100 give
	/// 100.CompareTo(200) = -1, so the 200 entry comes first; ties fall back to name. Player info
	/// is present because GeneratePatchList filtered on it.
	/// </summary>
	int CompareByTimestamp(PATCH_INFO a, PATCH_INFO b)
	{
		long first = NrTSingleton<PatchManager>.Instance.GetPlayerPatchInfo(a.PATCH_ID).i64Timestamp;
		long second = NrTSingleton<PatchManager>.Instance.GetPlayerPatchInfo(b.PATCH_ID).i64Timestamp;

		if ( first == second )
		{
			return CompareByName(a, b);
		}
		return second.CompareTo(first);
	}

	/// <summary>
	/// Sorts higher rarity first. For example, 4 against 2 gives 2.CompareTo(4) &lt; 0, so the
	/// rarity-4 entry comes first; equal rarity falls back to name.
	/// </summary>
	int CompareByRarity(PATCH_INFO a, PATCH_INFO b)
	{
		byte first = a.RARITY;
		byte second = b.RARITY;
		if ( first == second )
		{
			return CompareByName(a, b);
		}
		return second.CompareTo(first);
	}

	/// <summary>
	/// Compares localized display names, so the order follows the translated text under
	/// string.CompareTo's culture-sensitive rules.
	/// </summary>
	int CompareByName(PATCH_INFO a, PATCH_INFO b)
	{
		string first = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface(a.NAME_KEY);
		string second = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface(b.NAME_KEY);
		return first.CompareTo(second);
	}

	/// <summary>
	/// Puts soldiers whose HasMinShards is true before those where it is false; two soldiers with
	/// the same result compare equal.
	/// </summary>
	int CompareByShards(NkSoldierInfo a, NkSoldierInfo b)
	{
		bool first = !a.HasMinShards();
		bool second = !b.HasMinShards();

		if ( first && !second )
		{
			return 1;
		}
		else if ( !first && second )
		{
			return -1;
		}
		else
		{
			return 0;
		}
	}
	// ------------------------------------

	// ------------------------------------
	// User actions
	void OnClickClose()
	{
		Close();
	}
	// ------------------------------------

	// ------------------------------------
	// Public methods
	public void SetData(long solId, int slot, int patchUnique)
	{
		// Soldier and slot are stored before RefreshList, because the equip markers compare
		// against m_solId.
		m_skillIndex = slot;
		m_solId = solId;

		RefreshList();

		// 탈착 시도시 들어가는 쓰레기값 방지 + 최초 접근시 스킬인덱스 넘버
		if ( patchUnique > 0 )
		{
			// A positive patchUnique fills the equipped panel from PatchManager; otherwise the
			// empty panel is shown instead.
			m_control.m_objPatchEmpty.SetActive(false);
			m_control.m_objPatchEquipped.SetActive(true);

			PATCH_INFO equippedPatchInfo = NrTSingleton<PatchManager>.Instance.GetPatchInfo(patchUnique);

			ItemTexture_UGUI inputPatchComponent = m_control.m_imgEquippedImage.GetComponent<ItemTexture_UGUI>();
			if ( inputPatchComponent == null )
			{
				inputPatchComponent = m_control.m_imgEquippedImage.gameObject.AddComponent<ItemTexture_UGUI>();
			}
			inputPatchComponent.SetPatchImageTexture(eCharImageType.VERY_LARGE, equippedPatchInfo.ASSET_PATH, false);

			// The name is uppercased, and the description comes from USE_KEY rather than DESC_KEY.
			m_control.m_txtEquippedName.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface(equippedPatchInfo.NAME_KEY).ToUpper();
			m_control.m_txtEquippedDescription.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface(equippedPatchInfo.USE_KEY);
		}
		else
		{
			m_control.m_objPatchEmpty.SetActive(true);
			m_control.m_objPatchEquipped.SetActive(false);
		}

		// The wallet stays hidden while the form is open; OnClose shows it again.
		PlayerWalletDlg_UGUI.HideWallet();
		Show();
	}

	void RefreshList()
	{
		// Sorts before rebuilding so the clones appear in sorted order, and updates the sort label
		// to match.
		SortPatchList();
		m_control.m_txtSortText.text = GetSortTypeString().ToUpper();

		foreach ( Transform childTr in m_control.m_objPatchTemplate.transform.parent )
		{
			if ( childTr.gameObject != m_control.m_objPatchTemplate )
			{
				Object.Destroy(childTr.gameObject);
			}
		}
		// Cleared together with destroying the clones so that indexes match the new grid.
		m_patchObjects.Clear();

		foreach ( PATCH_INFO patchInfo in m_patchList )
		{
			// Same ownership test as GeneratePatchList.
			PLAYER_PATCH_INFO playerPatchInfo = NrTSingleton<PatchManager>.Instance.GetPlayerPatchInfo(patchInfo.PATCH_ID);
			if ( playerPatchInfo != null )
			{
				GameObject patchObj = Object.Instantiate(m_control.m_objPatchTemplate);
				patchObj.transform.SetParent(m_control.m_objPatchTemplate.transform.parent);
				patchObj.transform.localScale = new Vector3(1, 1, 1);
				patchObj.SetActive(true);
				m_patchObjects.Add(patchObj);

				ItemTexture_UGUI inputPatchComponent = patchObj.transform.FindChild("patch_img").GetComponent<ItemTexture_UGUI>();
				if ( inputPatchComponent == null )
				{
					inputPatchComponent = patchObj.transform.FindChild("patch_img").gameObject.AddComponent<ItemTexture_UGUI>();
				}
				inputPatchComponent.SetPatchImageTexture(eCharImageType.VERY_LARGE, patchInfo.ASSET_PATH, false);


				// Patches already on this soldier get no listener, so turning their toggle on does
				// not open the selected panel.
				bool already_equipped = false;

				// Equip notification
				if ( NrTSingleton<PatchManager>.Instance.PatchEquipped(patchInfo.PATCH_ID) )
				{
					// equipped to this soldier
					if ( NrTSingleton<PatchManager>.Instance.GetEquippedSoldier(patchInfo.PATCH_ID) == m_solId )
					{
						// icon_equip marks a patch on this soldier and icon_soldier marks one on
						// another soldier. The whole notif node is hidden when the patch is not
						// equipped.
						patchObj.transform.FindChild("notif/icon_equip").gameObject.SetActive(true);
						patchObj.transform.FindChild("notif/icon_soldier").gameObject.SetActive(false);

						already_equipped = true;
					}
					else    // not this soldier
					{
                        patchObj.transform.FindChild("notif/icon_equip").gameObject.SetActive(false);
                        patchObj.transform.FindChild("notif/icon_soldier").gameObject.SetActive(true);
					}
				}
				else    // not equipped
				{
					patchObj.transform.FindChild("notif").gameObject.SetActive(false);
				}


				if ( !already_equipped )
				{
					int patchID = patchInfo.PATCH_ID;

					Toggle toggle = patchObj.transform.GetComponent<Toggle>();

					toggle.onValueChanged.AddListener(
					( isOn ) =>
					{
						// Acts only when the toggle turns on; turning it off leaves the selected
						// panel as it is.
						if ( isOn )
						{
							PatchSelected(patchID);
						}
					});
				}
			}
		}
	}

	void PatchSelected(int patchID)
	{		
		m_selectedPatchId = patchID;

		PATCH_INFO patchInfo = NrTSingleton<PatchManager>.Instance.GetPatchInfo(patchID);

		ItemTexture_UGUI inputPatchComponent = m_control.m_imgSelectedImage.GetComponent<ItemTexture_UGUI>();
		if ( inputPatchComponent == null )
		{
			inputPatchComponent = m_control.m_imgSelectedImage.gameObject.AddComponent<ItemTexture_UGUI>();
		}
		inputPatchComponent.SetPatchImageTexture(eCharImageType.VERY_LARGE, patchInfo.ASSET_PATH, false);

		m_control.m_txtSelectedName.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface(patchInfo.NAME_KEY).ToUpper();
		m_control.m_txtSelectedDescription.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface(patchInfo.USE_KEY);

		// An equipped patch shows the portrait of its holder and routes the equip button to the
		// swap dialog.
		if ( NrTSingleton<PatchManager>.Instance.PatchEquipped(patchInfo.PATCH_ID) )
		{
			// equipped to a soldier, select that soldier
			m_control.m_objPatchSelected.transform.Find("soldier_equipped").gameObject.SetActive(true);
			long equippedSolId = NrTSingleton<PatchManager>.Instance.GetEquippedSoldier(patchInfo.PATCH_ID);
			m_equippedSolId = equippedSolId;

			// The holder's kind and rank come from this person info and choose the portrait
			// texture.
			NrPersonInfoUser personInfo = (NrPersonInfoUser)NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1);

			// equpped to soldier, select soldier
			NkSoldierInfo soldierInfo = personInfo.GetSoldierInfoFromSolID(equippedSolId);

			inputPatchComponent = m_control.m_objPatchSelected.transform.FindChild("soldier_equipped/portrait").GetComponent<ItemTexture_UGUI>();
			if ( inputPatchComponent == null )
			{
				inputPatchComponent = m_control.m_objPatchSelected.transform.FindChild("soldier_equipped/portrait").gameObject.AddComponent<ItemTexture_UGUI>();
			}
			inputPatchComponent.SetSolImageTexture(eCharImageType.VERY_LARGE, soldierInfo.GetCharKind(), soldierInfo.GetRank());

			// Removes runtime listeners before adding the new one, so the button runs a single
			// handler after any number of selections.
			m_control.m_btnEquip.onClick.RemoveAllListeners();
			m_control.m_btnEquip.onClick.AddListener(OnClickAlreadyEquipped);

		}
		else
		{
			// not equipped to a soldier, hide soldier
			m_control.m_objPatchSelected.transform.Find("soldier_equipped").gameObject.SetActive(false);
			m_control.m_btnEquip.onClick.RemoveAllListeners();
			m_control.m_btnEquip.onClick.AddListener(OnClickEquip);
		}

		m_control.m_objPatchSelected.SetActive(true);
	}
	
	void OnClickAlreadyEquipped()
	{		
		// The swap dialog gets the current soldier, the soldier holding the patch, the slot and
		// the patch.
		PatchSwapDlg_UGUI dlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.PATCH_SWAP_DLG) as PatchSwapDlg_UGUI;
		dlg.SetData(m_solId, m_equippedSolId, m_skillIndex, m_selectedPatchId);
	}

	void OnClickEquip()
	{
		// Only sends the request; the form stays open and is closed through the public
		// OnEquipReceived.
		PROTOCOL.GAME.GS_SOLDIER_PATCH_SET_REQ kPacket = new PROTOCOL.GAME.GS_SOLDIER_PATCH_SET_REQ();
		kPacket.i64SolID = m_solId;
		kPacket.i32SkillIndex = m_skillIndex;
		kPacket.i32PatchID = m_selectedPatchId;

		PROTOCOL.SendPacket.GetInstance().SendObject((ushort)GAME.ID.SOLDIER_PATCH_SET_REQ, kPacket);
	}

	public void OnEquipReceived()
	{
		Close();
	}

	void OnClickCycleSortType()
	{
		// Cycles NEWEST → RARITY → NAME → NEWEST, then RefreshList re-sorts and rebuilds the grid.
		// The selected panel is left as it is.
		switch ( m_currentSortType )
		{
		case eSORT_TYPE.eSORT_TYPE_NEWEST:
			m_currentSortType = eSORT_TYPE.eSORT_TYPE_RARITY;
			break;
		case eSORT_TYPE.eSORT_TYPE_RARITY:
			m_currentSortType = eSORT_TYPE.eSORT_TYPE_NAME;
			break;
		case eSORT_TYPE.eSORT_TYPE_NAME:
			m_currentSortType = eSORT_TYPE.eSORT_TYPE_NEWEST;
			break;
		}
		RefreshList();
	}
	// ------------------------------------

	// ------------------------------------
	string GetSortTypeString()
	{
		switch ( m_currentSortType )
		{
		case eSORT_TYPE.eSORT_TYPE_NEWEST:
			return NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32957");
		case eSORT_TYPE.eSORT_TYPE_RARITY:
			return NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32958");
		case eSORT_TYPE.eSORT_TYPE_NAME:
			return NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32955");
		default:
			// Fallback for MAX or any value outside the three modes.
			return "Sort";
		}
	}

	public GameObject GetPatchObjByIndex(int index)
	{
		// Returns null rather than throwing. For example, with 3 clones, index 3 or -1 returns
		// null.
		if ( 0 > index || m_patchObjects.Count <= index )
		{
			return null;
		}
		return m_patchObjects[index];
	}
}
