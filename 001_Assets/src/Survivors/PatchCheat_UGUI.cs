/*
 * Lists every patch known to PatchManager as a grid of toggles cloned from a hidden template, and
 * opens the claim dialog on the chosen patch. RefreshList destroys the old clones, flattens the
 * patch list into five parallel lists, and instantiates one clone per patch whose toggle captures
 * those lists. Closing the form brings the main HUD back.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityForms;
using System.Collections.Generic;
using StageTemplate;
using GAME;
using ClientCommon;

public class PatchCheat_UGUI : Form_UGUI
{	
	PatchesDlg_Control	m_Controls;	

	public PatchCheat_UGUI()
	{

	}

	public override void InitializeComponent()
	{
		InstantiatePanel("Mobile/GUI/Main/Patches",
			FormLayer_UGUI.MAIN);

		m_Controls = Panel.GetComponent<PatchesDlg_Control>();

	}

	public override void SetComponent()
	{
		if (m_Controls.m_btnClose != null)
		{
			m_Controls.m_btnClose.onClick.AddListener(delegate () { OnClose(); });
		}

		// The template is hidden so that only clones show. It stays under the same parent, where
		// it is the source for Instantiate and is skipped when clearing.
		m_Controls.m_objPatchTemplate.SetActive(false);
	
		ShowPatches();
	}

	public void ShowPatches()
	{
		RefreshList();

		Show();
	}

	void OnClose()
	{
		Close();

		// After closing, the main HUD form is shown again and told it has returned from a dialog,
		// but only if the form manager returns it.
		Main_HUD_Dlg_UGUI form = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIN_HUD_DLG) as Main_HUD_Dlg_UGUI;
		if (form != null)
		{
			form.Show();
			form.ReturnFromDlg();
		}
	}

	void RefreshList()
	{
		// Every child except the template is destroyed. Object.Destroy takes effect at the end of
		// the frame, so the old clones still exist while this method runs.
		foreach (Transform childTr in m_Controls.m_objPatchTemplate.transform.parent)
		{
			if ( childTr.gameObject != m_Controls.m_objPatchTemplate )
			{
				Object.Destroy(childTr.gameObject);
			}
		}

		List<PATCH_INFO> patchList = NrTSingleton<PatchManager>.Instance.GetPatchList();

		// PatchCheatClaim_UGUI 에서 필요한 정보만 리스트로 추려냄
		List<int> patchIDList = new List<int>();
		// These list instances are shared by every toggle's listener and are passed by reference
		// to the claim dialog.
		List<string> assetPathList = new List<string>();
		List<string> nameKeyList = new List<string>();
		List<string> descKeyList = new List<string>();
		List<int> rarityList = new List<int>();
		foreach ( PATCH_INFO pi in patchList )
		{
			patchIDList.Add(pi.PATCH_ID);
			assetPathList.Add(pi.ASSET_PATH);
			nameKeyList.Add(pi.NAME_KEY);
			descKeyList.Add(pi.DESC_KEY);
			rarityList.Add((int)pi.RARITY);
		}


		foreach ( PATCH_INFO patchInfo in patchList )
		{
			GameObject patchObj = Object.Instantiate(m_Controls.m_objPatchTemplate);
			patchObj.transform.SetParent(m_Controls.m_objPatchTemplate.transform.parent);
			// SetParent keeps the world transform by default, which can change localScale, so the
			// scale is reset to 1.
			patchObj.transform.localScale = new Vector3(1, 1, 1);
			patchObj.SetActive(true);

			ItemTexture_UGUI itemTexUI = patchObj.transform.FindChild("patch_img").GetComponent<ItemTexture_UGUI>();
			if ( itemTexUI == null )
			{
				itemTexUI = patchObj.transform.FindChild("patch_img").gameObject.AddComponent<ItemTexture_UGUI>();
			}
			itemTexUI.SetPatchImageTexture(eCharImageType.VERY_LARGE, patchInfo.ASSET_PATH, true);

			patchObj.transform.FindChild("new_txt").gameObject.SetActive(false);

			// Per-iteration local copies; patchID is the one the listener captures, so each toggle
			// opens on its own patch.
			int patchID = patchInfo.PATCH_ID;
			string assetPath = patchInfo.ASSET_PATH;
			string nameKey = patchInfo.NAME_KEY;
			string descKey = patchInfo.DESC_KEY;
			int rarity = patchInfo.RARITY;
			Toggle toggle = patchObj.transform.GetComponent<Toggle>();

			// The listener fires on every value change, both on and off, and loads the claim
			// dialog in either case.
			toggle.onValueChanged.AddListener(
			( isOn ) =>
			{
				PatchCheatClaim_UGUI dlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.PATCH_CHEAT_CLAIM_DLG) as PatchCheatClaim_UGUI;
				if ( dlg != null )
				{
					dlg.SetPatchLists(patchID, patchIDList, assetPathList, nameKeyList, descKeyList, rarityList);
				}
			});
		}
	}
}
