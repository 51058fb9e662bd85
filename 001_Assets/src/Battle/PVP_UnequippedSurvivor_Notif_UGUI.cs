/*
 * Shows a message panel naming a survivor and its squad. SetComponent finds the OK button and both
 * text fields by child name, makes OK close the panel and sets a fixed header. SetUnequippedSolID
 * then fills the body, so it needs the fields that SetComponent found.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PVP_UnequippedSurvivor_Notif_UGUI : Form_UGUI
{
	private Button m_btnOK;

	private Text m_txtHeader;

	private Text m_txtBody;

	public override void InitializeComponent()
	{
		InstantiatePanel("Mobile/DLG_UGUI_NEW/Messages/Side No Weapon", FormLayer_UGUI.MAIN);
	}

	public override void SetComponent()
	{
		// Passing true includes inactive children. If a name occurs twice, the last match is kept,
		// and a missing OK button or header makes the lines after the loop throw.
		Transform[] componentsInChildren = base.Panel.GetComponentsInChildren<Transform>(true);
		foreach (Transform transform in componentsInChildren)
		{
			switch (transform.name)
			{
			case "BTN_auto":
				m_btnOK = transform.GetComponent<Button>();
				break;
			case "txt_header":
				m_txtHeader = transform.GetComponent<Text>();
				break;
			case "txt_body":
				m_txtBody = transform.GetComponent<Text>();
				break;
			}
		}
		m_btnOK.onClick.AddListener(Close);
		m_txtHeader.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("430");
	}

	public void SetUnequippedSolID(long unequippedSolID, bool bIsInScavengeSquad, bool bIsInPvPAttackSquad, bool bIsInPvPDefenseSquad, int numSquads)
	{
		NkSoldierInfo soldierInfo = InfiBattleCommon.GetSoldierInfoFromSolID(unequippedSolID);
		// An unknown soldier ID or missing kind info leaves the body text unchanged.
		if (soldierInfo == null)
		{
			return;
		}
		NrCharKindInfo charKindInfo = soldierInfo.GetCharKindInfo();
		if (charKindInfo == null)
		{
			return;
		}
		if (numSquads == 0)
		{
			Close();
		}
		string squadName = string.Empty;
		// A count above one takes priority over the flags. Otherwise scavenge, attack and defense
		// are checked in that order, and with no flag set the squad name stays empty.
		if (numSquads > 1)
		{
			squadName = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("99453");
		}
		else if (bIsInScavengeSquad)
		{
			squadName = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("99452");
		}
		else if (bIsInPvPAttackSquad)
		{
			squadName = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("99451");
		}
		else if (bIsInPvPDefenseSquad)
		{
			squadName = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("99450");
		}
		CHARKIND_INFO kindInfo = charKindInfo.GetCHARKIND_INFO();
		string survivorName = NrTSingleton<NrTextMgr>.Instance.GetTextFromCharInfo(kindInfo.TEXTKEY_NAME);
		string bodyText = string.Empty;
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref bodyText, NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("99454"), "SurvivorName", survivorName, "SquadName", squadName);
		m_txtBody.text = bodyText;
	}
}
