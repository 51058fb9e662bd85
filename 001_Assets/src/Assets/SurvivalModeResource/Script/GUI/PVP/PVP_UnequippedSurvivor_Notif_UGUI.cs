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
		NkSoldierInfo soldierInfoFromSolID = InfiBattleCommon.GetSoldierInfoFromSolID(unequippedSolID);
		if (soldierInfoFromSolID == null)
		{
			return;
		}
		NrCharKindInfo charKindInfo = soldierInfoFromSolID.GetCharKindInfo();
		if (charKindInfo == null)
		{
			return;
		}
		if (numSquads == 0)
		{
			Close();
		}
		string empty = string.Empty;
		if (numSquads > 1)
		{
			empty = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("99453");
		}
		else if (bIsInScavengeSquad)
		{
			empty = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("99452");
		}
		else if (bIsInPvPAttackSquad)
		{
			empty = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("99451");
		}
		else if (bIsInPvPDefenseSquad)
		{
			empty = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("99450");
		}
		CHARKIND_INFO cHARKIND_INFO = charKindInfo.GetCHARKIND_INFO();
		string textFromCharInfo = NrTSingleton<NrTextMgr>.Instance.GetTextFromCharInfo(cHARKIND_INFO.TEXTKEY_NAME);
		string empty2 = string.Empty;
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref empty2, NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("99454"), "SurvivorName", textFromCharInfo, "SquadName", empty);
		m_txtBody.text = empty2;
	}
}
