/*
 * Drives a side panel that reports how a baron node challenge ended. After the panel prefab is
 * instantiated, SetComponent finds its parts by child name, wires both buttons and sets their
 * localized captions. ConfigureForChallengeEnd writes through those found references, so it must
 * run after SetComponent. Ignoring only closes the panel, while the other button closes it, moves
 * to the player's territory view and asks that view to open the baron node dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityForms;
using UnityEngine.EventSystems;
using Debug = UnityEngine.Debug;
using PROTOCOL.GAME;
using PROTOCOL;
using PROTOCOL.GUILD;
using PROTOCOL.GUILD.TERRITORY;
using GAME;
using StageHelper;


public class BaronNode_Challenge_SidepanelDlg_UGUI : Form_UGUI
{
	private Text m_txtHeader;
	private Button m_btnBaronNode;
	private Button m_btnIgnore;

	private GameObject m_goClan;
	private GameObject m_goBoss;
	private GameObject m_goEnd;
	private Text m_txtResult;
	private Text m_txtBody;
	private Text m_txtAttackerClanName;
	private Text m_txtOwnerClanName;

	public override void InitializeComponent()
	{
		ShowSceneType = FormsManager.FORM_TYPE_MAIN;
		InstantiatePanel("Mobile/DLG_UGUI_NEW/Territory/Side Baron Message", FormLayer_UGUI.MAIN);
	}

	public override void SetComponent()
	{
		// Passing true includes inactive children, so parts under a section that is hidden at the
		// time are still bound.
		Transform[] pChildren = Panel.GetComponentsInChildren<Transform>(true);

		for (int i = 0; i < pChildren.Length; ++i)
		{
			switch (pChildren[i].name)
			{
			case "txt_header":
				m_txtHeader = pChildren[i].GetComponent<Text>();
				break;

			case "BTN_battlefield":
				m_btnBaronNode = pChildren[i].GetComponent<Button>();
				break;

			case "BTN_ignore":
				m_btnIgnore = pChildren[i].GetComponent<Button>();
				break;

			case "Clan":
				m_goClan = pChildren[i].gameObject;
				break;

			case "Boss":
				m_goBoss = pChildren[i].gameObject;
				break;

			case "End":
				m_goEnd = pChildren[i].gameObject;
				// If a named child is missing, FindChild yields null and the chained GetComponent
				// throws.
				m_txtResult = pChildren[i].FindChild("txt_result").GetComponent<Text>();
				m_txtBody = pChildren[i].FindChild("txt_body").GetComponent<Text>();
				m_txtAttackerClanName = pChildren[i].FindChild("txt_clanname_left").GetComponent<Text>();
				m_txtOwnerClanName = pChildren[i].FindChild("txt_clanname_right").GetComponent<Text>();
				break;
			}
		}

		m_btnBaronNode.onClick.AddListener(OnClickBaronNode);
		m_btnBaronNode.transform.FindChild("Button/txt").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32022");

		m_btnIgnore.onClick.AddListener(OnClickIgnore);
		m_btnIgnore.transform.FindChild("Button/txt").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("865");
	}

	public void ConfigureForChallengeEnd(GS_BARONNODE_CHALLENGE_END_NFY NFY)
	{
		m_goEnd.SetActive(true);

		// Counts as a win when the attacker won and we are the attacker, or when the owner held
		// and we are the owner; e.g. guild 42 as attacker with i8DidAttackerWin 0 gets the red
		// loss text, and a guild that is neither side also gets the loss text.
		bool bDidGuildWin = false;
		long guildID = NrTSingleton<NewGuildManager>.Instance.GetGuildID();
		if (NFY.i8DidAttackerWin == 1 && guildID == NFY.i64AttackerGuildID)
		{
			bDidGuildWin = true;
		}
		else if (NFY.i8DidAttackerWin == 0 && guildID == NFY.i64OwnerGuildID)
		{
			bDidGuildWin = true;
		}

		m_txtHeader.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32099");
		string strResultTextId = bDidGuildWin ? "32096" : "32097";
		m_txtResult.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface(strResultTextId);
		m_txtResult.color = bDidGuildWin ? CommonDefine.UGUI_COLOR_GREEN : CommonDefine.UGUI_COLOR_RED;
		m_txtBody.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32098");
		// new string over the whole char array keeps every element, including any padding
		// characters after the name.
		m_txtAttackerClanName.text = new string(NFY.strAttackerGuildName);
		m_txtOwnerClanName.text = new string(NFY.strOwnerGuildName);
	}

	void OnClickIgnore()
	{
		Close();
	}

	void OnClickBaronNode()
	{
		Close();
		long territoryID = NrTSingleton<NkCharManager>.Instance.GetMyCharInfo().m_nTerritoryID;
		CommonTasks.GoToTerritoryView(territoryID, false);
		// The result is null-checked, so if no territory view form is found the dialog request is
		// skipped.
		TerritoryViewDlg_UGUI territoryViewDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;
		if (territoryViewDlg != null)
		{
			territoryViewDlg.TryToOpenBaronNodeDialog();
		}
	}

	public void BringToFront()
	{
		// Moving the panel to the last sibling makes UGUI draw it over its siblings.
		Panel.transform.SetAsLastSibling();
	}
}
