/*
 * Shows a gang intel screen with one toggle per gang from the gang manager and a detail area for
 * the chosen gang: patch, name, date formed, description, boss, turf and member list. SetComponent
 * wires the buttons, fills the static labels and hides the templates. It then builds the toggles
 * by cloning the gang template and turns on the first one, which fires OnToggleGang to fill the
 * details. The prev/next buttons and the toggle listeners share m_selectedToggleIndex. Selecting a
 * gang pushes a screen view to the state tracker when the name changes, and closing pops it with
 * the last name and shows the main HUD again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityForms;
using UnityEngine.UI;

public class IntelGangsDlg_UGUI : Form_UGUI
{
	private IntelGangsDlg_Controls m_controls;
	/// <summary>
	/// Position in m_gangToggles of the selected gang. The prev/next buttons move it, and each
	/// toggle's listener sets it to that toggle's own position.
	/// </summary>
	private int m_selectedToggleIndex = 0;
	private List<UnityEngine.UI.Toggle> m_gangToggles = new List<UnityEngine.UI.Toggle>();
	/// <summary>
	/// Upper-cased name of the gang being shown. It is compared to detect a change before pushing a
	/// screen view, and it is passed when the view is popped on close.
	/// </summary>
	private string m_currentGangName = string.Empty;

	public IntelGangsDlg_UGUI()
	{
	}

	public override void InitializeComponent()
	{
        ShowSceneType = UnityForms.FormsManager.FORM_TYPE_MAIN;
        InstantiatePanel("Mobile/GUI/Survivors/Intel", FormLayer_UGUI.MAIN);

        m_controls = Panel.GetComponent<IntelGangsDlg_Controls>();
	}

	public override void SetComponent()
	{
		m_controls.m_btnClose.onClick.AddListener(OnClickClose);
		m_controls.m_btnPrev.onClick.AddListener(OnClickPrevGang);
		m_controls.m_btnNext.onClick.AddListener(OnClickNextGang);

		m_controls.m_txtHeader.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32970");
		m_controls.m_lblMembers.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32971");
		m_controls.m_lblOwned.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32972");

		// The templates stay inactive so that only their clones are visible; each clone is
		// activated after it is instantiated.
		m_controls.m_goGangTemplate.SetActive(false);
        m_controls.m_goGangLockedTemplate.SetActive(false);
		m_controls.m_goMemberTemplate.SetActive(false);

		SetData();

		// Setting isOn fires the first toggle's listener, which fills the detail area for the
		// first gang. With no gangs, the details are left as they are.
		if(m_gangToggles.Count > 0)
			m_gangToggles[0].isOn = true;
	}

	public void OnClickClose()
	{
		Close();
	}

    public override void OnClose()
    {
        base.OnClose();

        NrTSingleton<StateTracker>.Instance.PopScreenView(eScreenViewType.eScreenViewType_GANGS, m_currentGangName);

        Main_HUD_Dlg_UGUI main_hud_dlg = (NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIN_HUD_DLG) as Main_HUD_Dlg_UGUI);
        if (main_hud_dlg != null)
        {
            main_hud_dlg.Show();
            main_hud_dlg.ReturnFromDlg();
        }
    }
	
	/// <summary>
	/// Wraps around: with three gangs, index 0 becomes -1 and then 2. Setting isOn fires that
	/// toggle's listener, which sets the index again from the toggle's position.
	/// </summary>
	private void OnClickPrevGang()
	{
		m_selectedToggleIndex--;

		if(m_selectedToggleIndex < 0)
			m_selectedToggleIndex = m_gangToggles.Count - 1;

		m_gangToggles[m_selectedToggleIndex].isOn = true;
	}

	/// <summary>
	/// With three gangs, index 2 becomes 3 and wraps to 0.
	/// </summary>
	private void OnClickNextGang()
	{
		m_selectedToggleIndex++;

		if(m_selectedToggleIndex >= m_gangToggles.Count)
			m_selectedToggleIndex = 0;

		m_gangToggles[m_selectedToggleIndex].isOn = true;
	}

	private void SetData()
	{
		List<NrGangInfo> gangInfoList = NrTSingleton<NrGangInfoManager>.Instance.GetGangList();

		for(int i = 0; i < gangInfoList.Count; ++i)
		{
			NrGangInfo gangInfo = gangInfoList[i];
			GameObject goGang = GameObject.Instantiate(m_controls.m_goGangTemplate) as GameObject;
			// Each clone goes under the template's parent, next to the template. Its scale is
			// reset to 1 because SetParent keeps the world transform by default.
			goGang.transform.SetParent(m_controls.m_goGangTemplate.transform.parent);
			goGang.transform.localScale = new Vector3(1, 1, 1);
			goGang.SetActive(true);

			GameObject goGangPatch = goGang.transform.FindChild("patch").gameObject;
			ItemTexture_UGUI itPatch = goGangPatch.GetComponent<ItemTexture_UGUI>();
			if( itPatch == null) {
				itPatch = goGangPatch.AddComponent<ItemTexture_UGUI>();
			}
			string gangCode = gangInfo.GetCode();
			itPatch.SetGangPatchImageTexture(gangCode);

			Toggle tglGang = goGang.GetComponent<Toggle>();
			// gangInfo and tglGang are declared inside the loop, so each closure captures its own
			// gang and toggle. The listener runs on both on and off changes.
			tglGang.onValueChanged.AddListener(delegate(bool isOn) { OnToggleGang(isOn, gangInfo); m_selectedToggleIndex = FindToggleIndex(tglGang); });

			m_gangToggles.Add(tglGang);
		}
	}

	/// <summary>
	/// Linear search by reference; returns -1 when the toggle is not in the list.
	/// </summary>
	private int FindToggleIndex(UnityEngine.UI.Toggle tglGang)
	{
		for(int i = 0; i < m_gangToggles.Count; ++i)
			if(tglGang == m_gangToggles[i]) return i;
		return -1;
	}

	private void OnToggleGang(bool isOn, NrGangInfo gangInfo)
	{
        // Only the toggle that turns on updates the details.
        if (isOn == false)
            return;

        ItemTexture_UGUI itPatch = m_controls.m_goPatch.GetComponent<ItemTexture_UGUI>();
        if (itPatch == null) {
            itPatch = m_controls.m_goPatch.AddComponent<ItemTexture_UGUI>();
        }
        string gangCode = gangInfo.GetCode();
        itPatch.SetGangPatchImageTexture(gangCode);
		
		m_controls.m_txtName.text = gangInfo.GetName().ToUpper();
		m_controls.m_txtDateFormed.text = gangInfo.GetDateFormed();
		m_controls.m_txtDescription.text = gangInfo.GetDescription();

        // A view is pushed only when the name changes, so reselecting the same gang does not add
        // another entry.
        String beforeGangName = m_currentGangName;
        m_currentGangName = gangInfo.GetName().ToUpper();
        if (beforeGangName != m_currentGangName)
        {
            NrTSingleton<StateTracker>.Instance.PushScreenView(eScreenViewType.eScreenViewType_GANGS, m_currentGangName);
        }

        NrCharKindInfo bossCharKindInfo = GetGangBossCharKindInfo(gangInfo);

        if (bossCharKindInfo == null)
            m_controls.m_txtBossName.text = "FIX ME!";
        else
            m_controls.m_txtBossName.text = bossCharKindInfo.GetName();
		
		m_controls.m_txtBossTurf.text = gangInfo.GetTurf();
        // The old listener is removed first so the portrait never opens the previous gang's boss.
        // When no boss is found, the button is left with no listener.
        m_controls.m_goBossPortrait.GetComponent<Button>().onClick.RemoveAllListeners();
        if (bossCharKindInfo != null) {
            GameObject goBossHead = m_controls.m_goBossPortrait.transform.FindChild("profile").gameObject;
            ItemTexture_UGUI itTex = goBossHead.GetComponent<ItemTexture_UGUI>();
            if (itTex == null) {
                itTex = goBossHead.gameObject.AddComponent<ItemTexture_UGUI>();
            }
            itTex.SetSolImageTexture(eCharImageType.SMALL, bossCharKindInfo.GetCharKind(), 1, false, null);
            m_controls.m_goBossPortrait.GetComponent<Button>().onClick.AddListener(() => { OnClickBoss(bossCharKindInfo); });
        }

        string turfImgName = gangInfo.GetTurfImageName();
        m_controls.m_imgBossTurf.sprite = SpriteSheetCommon.GetMissionBG(turfImgName);
		
		RefreshMembers(gangInfo);
	}

	/// <summary>
	/// Rebuilds the member list: it clears the earlier clones, then clones the member template for
	/// each char kind that passes the filters below.
	/// </summary>
	private void RefreshMembers(NrGangInfo gangInfo)
	{
		// Delete all member slots
		foreach(Transform child in m_controls.m_goMembers.transform)
		{
			// The template is kept because it is the source for new clones. Unity defers Destroy
			// to the end of the frame, so the old clones stay in the hierarchy until then.
			if(child.gameObject != m_controls.m_goMemberTemplate)
				Destroy(child.gameObject);
		}

		NrCharKindInfo[] kindInfoArray = NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindInfoArray();

        foreach (NrCharKindInfo kindInfo in kindInfoArray)
        {
            if (kindInfo == null)
                continue;
            // Entries with this attribute are the ones GetGangBossCharKindInfo picks as bosses, so
            // they are left out of the member list.
            if (kindInfo.IsATB(1152921504606846976L))
                continue;
            // The name is upper-cased before the check, so "tba-" in any letter case is skipped.
            if (kindInfo.GetName().ToUpper().Contains("TBA-"))
                continue;
            if (kindInfo.GetCHARKIND_INFO() == null)
                continue;
            if (kindInfo.GetCHARKIND_INFO().IS_AVAILABLE == false)
                continue;
            // Only char kinds whose GANG equals this gang's code are listed.
            if (kindInfo.GetCHARKIND_INFO().GANG != gangInfo.GetCode())
                continue;

			GenerateMemberGameObject(kindInfo);
		}
	}

	private void GenerateMemberGameObject(NrCharKindInfo charKindInfo)
	{
		GameObject goMember = GameObject.Instantiate(m_controls.m_goMemberTemplate) as GameObject;
		goMember.transform.SetParent(m_controls.m_goMemberTemplate.transform.parent);
		goMember.transform.localScale = new Vector3(1, 1, 1);
		goMember.SetActive(true);
        goMember.GetComponent<Button>().onClick.AddListener(() => { OnClickMember(charKindInfo); });

		goMember.transform.Find("character_txt").GetComponent<Text>().text = charKindInfo.GetName().ToUpper();

        GameObject goHead = goMember.transform.FindChild("profile").gameObject;
        ItemTexture_UGUI itTex = goHead.GetComponent<ItemTexture_UGUI>();
        if (itTex == null) {
            itTex = goHead.gameObject.AddComponent<ItemTexture_UGUI>();
        }
        itTex.SetSolImageTexture(eCharImageType.SMALL, charKindInfo.GetCharKind(), 1, false, null);

		NkSoldierInfo soldierInfo = NrTSingleton<NkCharManager>.Instance.GetSolInfoByCharKind(charKindInfo.GetCharKind());

        // The "owned" marker shows only when the player has a soldier of this kind and that
        // soldier is not locked.
        if (soldierInfo != null && soldierInfo.IsLocked() == false)
        {
			goMember.transform.FindChild("owned").gameObject.SetActive(true);
		}
		else
		{
			goMember.transform.FindChild("owned").gameObject.SetActive(false);
		}

        string classCode = charKindInfo.GetCHARKIND_CLASSINFO().CLASSCODE;
        goMember.transform.FindChild("class_img").GetComponent<Image>().sprite = SpriteSheetCommon.GetClassSprite(classCode);
       
    }

	private void OnClickMember(NrCharKindInfo charKindInfo)
	{
        IntelSurvivorsDlg_UGUI intelSurvivorsDlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.INTEL_SURVIVORS_DLG) as IntelSurvivorsDlg_UGUI;
        if (intelSurvivorsDlg != null)
        {
            intelSurvivorsDlg.SetSurvivorInfo(charKindInfo);
        }
    }

    private void OnClickBoss(NrCharKindInfo charKindInfo)
    {
        IntelBossesDlg_UGUI intelBossesDlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.INTEL_BOSSES_DLG) as IntelBossesDlg_UGUI;
        if (intelBossesDlg != null)
        {
            intelBossesDlg.SetBossInfo(charKindInfo);
        }
    }

    /// <summary>
    /// Returns the first char kind, in array order, that has the boss attribute and matches the
    /// gang code. It returns null when there is none.
    /// </summary>
    private NrCharKindInfo GetGangBossCharKindInfo(NrGangInfo gangInfo)
    {
        NrCharKindInfo charKindInfo = null;

        NrCharKindInfo[] charKindInfoArray =  NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindInfoArray();
        for (int index = 0; index < charKindInfoArray.Length; index++)
        {
            charKindInfo = charKindInfoArray[index];
            if (charKindInfo == null)
                continue;
            if (charKindInfo.IsATB(1152921504606846976L) == false)
                continue;
            if (null == charKindInfo.GetCHARKIND_INFO())
                continue;
            if (charKindInfo.GetCHARKIND_INFO().GANG != gangInfo.GetCode())
                continue;
            return charKindInfo;
        }
        return null;
    }

    /// <summary>
    /// Finds the child at the path "&lt;gangCode&gt;/patch" under m_goGangs and returns the sprite
    /// of its Image.
    /// </summary>
    public Sprite GetGangPatchSprite(string gangCode)
    {
        Image img = m_controls.m_goGangs.transform.FindChild(string.Format("{0}/patch", gangCode)).GetComponent<Image>();
        return img.sprite;
    }
}
