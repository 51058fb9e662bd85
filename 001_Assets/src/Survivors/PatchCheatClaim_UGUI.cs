/*
 * Shows the details of one patch at a time, lets the user step through the whole set, and claims
 * the shown patch by sending a chat command. SetComponent wires the buttons, relabels the profile
 * button and hides the panel. SetPatchLists takes five parallel lists and finds the starting
 * entry, then SetData fills the name, description, rarity colour and label, and image before
 * showing the panel. Prev and Next move the shared index with wraparound and call SetData again,
 * so the lists must stay the same length and index-aligned.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityForms;
using System.Collections.Generic;
using GAME;
using ClientCommon;

public class PatchCheatClaim_UGUI : Form_UGUI
{
	/// <summary>
	/// Rarity as cast from the stored int; numbering starts at 1, so an int of 3 becomes RARE.
	/// eSORT_TYPE_MAX follows EPIC with value 5, and SetData has no case for it.
	/// </summary>
	private enum eRARITY_TYPE
	{
		eRARITY_TYPE_COMMON = 1,    // 일반
		eRARITY_TYPE_UNCOMMON,      // 고급
		eRARITY_TYPE_RARE,          // 희귀
		eRARITY_TYPE_EPIC,          // 영웅

		eSORT_TYPE_MAX
	};

	PatchDetailDlg_Control	m_Controls;

	/// <summary>
	/// Position in the parallel lists of the patch on screen; -1 until SetPatchLists runs.
	/// </summary>
	int							m_patchInfoIndex = -1;
	/// <summary>
	/// Entry i of each of these five lists describes the same patch. SetPatchLists assigns the
	/// caller's list references here, so the caller and this form share the same list objects.
	/// </summary>
	List<int>					m_patchIDList = new List<int>();
	List<string>				m_assetPathList = new List<string>();
	List<string>				m_nameKeyList = new List<string>();
	List<string>				m_descKeyList = new List<string>();
	List<int>					m_rarityList = new List<int>();

	public PatchCheatClaim_UGUI()
	{

	}

	public override void InitializeComponent()
	{
		InstantiatePanel("Mobile/GUI/Main/Patch_detail",
			FormLayer_UGUI.MAIN);

		m_Controls = Panel.GetComponent<PatchDetailDlg_Control>();

	}

	public override void SetComponent()
	{
		// The close button is checked for null, but the other three buttons below are used without
		// a check.
		if (m_Controls.m_btnClose != null)
		{
			m_Controls.m_btnClose.onClick.AddListener(delegate () { Close(); });
		}
		m_Controls.m_btnPrev.onClick.AddListener(delegate () { OnBtnPrev(); });
		m_Controls.m_btnNext.onClick.AddListener(delegate () { OnBtnNext(); });
		m_Controls.m_btnSetProfile.onClick.AddListener(delegate () { OnCheatAquire(); });

		// Relabels the child text "btn_txt" so the profile button reads as the claim action.
		Transform tr = m_Controls.m_btnSetProfile.gameObject.transform.FindChild("btn_txt");
		Text txt = tr.GetComponent<Text>();
		txt.text = "Cheat Claim";

		// The panel stays hidden until SetData calls Show.
		Hide();
	}

	public void SetPatchLists(int patchID, List<int> patchIdList, List<string> assetPathList, List<string> nameKeyList, List<string> descKeyList, List<int> rarityList)
	{
		m_patchIDList = patchIdList;
		m_assetPathList = assetPathList;
		m_nameKeyList = nameKeyList;
		m_descKeyList = descKeyList;
		m_rarityList = rarityList;
		m_patchInfoIndex = 0;
		// Linear search for patchID. For example, ids [10, 20, 30] with patchID 20 stop at index
		// 1.
		while ( m_patchInfoIndex < m_patchIDList.Count )
		{
			if ( m_patchIDList[m_patchInfoIndex] == patchID )
			{
				break;
			}
			++m_patchInfoIndex;
		}
		SetData(m_patchInfoIndex);		
	}

	public void SetData(int patchInfoIndex)
	{
		m_patchInfoIndex = patchInfoIndex;
		int patchID = m_patchIDList[m_patchInfoIndex];
		string assetPath = m_assetPathList[m_patchInfoIndex];
		string nameKey = m_nameKeyList[m_patchInfoIndex];
		string descKey = m_descKeyList[m_patchInfoIndex];
		int rarity = m_rarityList[m_patchInfoIndex];

		m_Controls.m_txtName.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface(nameKey);
		m_Controls.m_txtDescription.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface(descKey);

		// A rarity outside 1..4 matches no case, so the colour and label from the previously shown
		// patch stay.
		PatchCheatClaim_UGUI.eRARITY_TYPE rt = (PatchCheatClaim_UGUI.eRARITY_TYPE)rarity;
		switch ( rt )
		{
		case PatchCheatClaim_UGUI.eRARITY_TYPE.eRARITY_TYPE_COMMON:
			m_Controls.m_imgRarity.color = m_Controls.m_clrCommon;
			m_Controls.m_txtRarity.text = "Common";
			break;
		case PatchCheatClaim_UGUI.eRARITY_TYPE.eRARITY_TYPE_UNCOMMON:
			m_Controls.m_imgRarity.color = m_Controls.m_clrUncommon;
			m_Controls.m_txtRarity.text = "Uncommon";
			break;
		case PatchCheatClaim_UGUI.eRARITY_TYPE.eRARITY_TYPE_RARE:
			m_Controls.m_imgRarity.color = m_Controls.m_clrRare;
			m_Controls.m_txtRarity.text = "Rare";
			break;
		case PatchCheatClaim_UGUI.eRARITY_TYPE.eRARITY_TYPE_EPIC:
			m_Controls.m_imgRarity.color = m_Controls.m_clrEpic;
			m_Controls.m_txtRarity.text = "Epic";
			break;
		}

		// Reuses an existing ItemTexture_UGUI or adds one the first time, so repeated SetData
		// calls do not stack components.
		ItemTexture_UGUI inputPatchComponent = m_Controls.m_objPatchComponent.GetComponent<ItemTexture_UGUI>();
		if ( inputPatchComponent == null )
		{
			inputPatchComponent = m_Controls.m_objPatchComponent.AddComponent<ItemTexture_UGUI>();
		}
		inputPatchComponent.SetPatchImageTexture(eCharImageType.VERY_LARGE, assetPath, true);

		// Hides the obtained text and shows the claim button on every SetData call.
		m_Controls.m_txtObtained.gameObject.SetActive(false);
		m_Controls.m_btnSetProfile.gameObject.SetActive(true);
	
		Show();
	}

	void OnBtnPrev()
	{
		// Wraps backward: from index 0 with 3 entries, the index becomes 2.
		m_patchInfoIndex = (m_patchInfoIndex <= 0) ? m_patchIDList.Count - 1 : m_patchInfoIndex - 1;
		SetData(m_patchInfoIndex);
	}

	void OnBtnNext()
	{
		// Wraps forward: from the last index, the index goes back to 0.
		m_patchInfoIndex = (m_patchInfoIndex >= m_patchIDList.Count - 1) ? 0 : m_patchInfoIndex + 1;
		SetData(m_patchInfoIndex);
	}

	void OnCheatAquire()
	{
		int patchID = m_patchIDList[m_patchInfoIndex];
		// The patch id is appended to the command. For example, id 37 gives "/gpatch 0 37", which
		// is sent on the general chat channel.
		string command = "/gpatch 0 " + patchID;
		NrTSingleton<ChatManager>.Instance.SendMessage(CHAT_TYPE.CHAT_TYPE_GENERAL, command);
	}
}
