/*
 * Shows the idle-boss tab of a baron node dialog: the boss name and full HP, the last clan that
 * tried and how many days ago, and an attack button. Initialize binds widgets by child name, then
 * enables the real button only for a guild master or sub-master whose guild has at least three
 * members and whose node state is valid. Otherwise a disabled button explains the reason on click.
 * Pressing attack sends a roster-info request that starts the challenge. Refresh simply runs
 * Initialize again.
 */
using GAME;
using System;
using UnityEngine;
using UnityEngine.UI;

public class TerritoryBaronNodeDlg_TabBaron_BossIdle_UGUI : MonoBehaviour
{
	private Text m_txtBossName;

	private Text m_txtBossHealthNumerator;

	private Text m_txtClanName;

	private Text m_txtPreviousAttempt;

	private Text m_txtDamageDealt;

	private GameObject m_objPrevClan;

	private Button m_btn;

	private Button m_btnDisabled;

	/// <summary>
	/// Node ID kept from the reply so the attack request can name the node.
	/// </summary>
	private long m_nBaronNodeID;

	private long m_nTerritoryID;

	/// <summary>
	/// State kept so OnDisabled can report an invalid node.
	/// </summary>
	private BaronNodeDefine.eBARON_NODE_STATE m_state;

	public void Initialize(PROTOCOL.GAME.GS_BARON_NODE_INFO_BOSS_IDLE_ACK ack, BaronNodeDefine.eBARON_NODE_STATE state, long lTerritoryID, long lLastUnoccupiedAttemptTime)
	{
		this.m_nBaronNodeID = ack.i64BaronNodeID;
		this.m_nTerritoryID = lTerritoryID;
		Transform[] componentsInChildren = base.gameObject.GetComponentsInChildren<Transform>(true);
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			Transform transform = componentsInChildren[i];
			switch (transform.name)
			{
			case "BTN_Attack":
				this.m_btn = transform.GetComponent<Button>();
				break;
			case "BTN_Attack_Disabled":
				this.m_btnDisabled = transform.GetComponent<Button>();
				break;
			case "txt_HP":
				this.m_txtBossHealthNumerator = transform.GetComponent<Text>();
				break;
			case "txt_name":
				this.m_txtBossName = transform.GetComponent<Text>();
				break;
			case "lbl_previous":
				this.m_txtPreviousAttempt = transform.GetComponent<Text>();
				break;
			case "txt_clan":
				this.m_txtClanName = transform.GetComponent<Text>();
				break;
			case "txt_damage":
				this.m_txtDamageDealt = transform.GetComponent<Text>();
				break;
			case "previous_attempt":
				this.m_objPrevClan = transform.gameObject;
				break;
			}
		}
		this.m_state = state;
		// Both conditions must hold: at least 3 guild members, and the local player is master or
		// sub-master.
		bool canAttack = NrTSingleton<NewGuildManager>.Instance.GetMemberCount() >= 3 && (NrTSingleton<NewGuildManager>.Instance.IsMaster(NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID) || NrTSingleton<NewGuildManager>.Instance.IsSubMaster(NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID));
		if (!canAttack || state == BaronNodeDefine.eBARON_NODE_STATE.BARON_NODE_INVALID)
		{
			this.m_btn.gameObject.SetActive(false);
			this.m_btnDisabled.gameObject.SetActive(true);
			// Removing the same method first keeps Refresh from adding a second click handler.
			this.m_btnDisabled.onClick.RemoveListener(new UnityEngine.Events.UnityAction(this.OnDisabled));
			this.m_btnDisabled.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnDisabled));
		}
		else
		{
			this.m_btn.gameObject.SetActive(true);
			this.m_btnDisabled.gameObject.SetActive(false);
			this.m_btn.onClick.RemoveListener(new UnityEngine.Events.UnityAction(this.AttackBaronNode));
			this.m_btn.onClick.AddListener(new UnityEngine.Events.UnityAction(this.AttackBaronNode));
		}
		global::BABEL_GUILDBOSS babelGuildBossinfo = NrTSingleton<BabelTowerManager>.Instance.GetBabelGuildBossinfo((short)ack.i32BossID);
		this.m_txtBossName.text = babelGuildBossinfo.m_strBossName;
		// While idle, the boss is shown at full health, so maximum HP serves as the current value.
		this.m_txtBossHealthNumerator.text = babelGuildBossinfo.m_nBossMaxHP.ToString();
		// Padding null characters are removed before the length check, so a name made only of
		// padding counts as empty and hides the previous-attempt panel.
		string prevGuildName = new string(ack.szPrevGuildName).Replace("\0", string.Empty);
		if (prevGuildName.Length > 0)
		{
			this.m_txtClanName.text = new string(ack.szPrevGuildName);
			this.m_txtDamageDealt.text = ack.i64DamageDealt.ToString();
			long nowTicks = DateTime.UtcNow.Ticks - new DateTime(1970, 1, 1).Ticks;
			// Seconds are converted to ticks, where one second is 1000 × 10000 = 10,000,000 ticks,
			// to match nowTicks measured from the Unix epoch.
			long prevAttackTicks = ack.i64PrevAttackTimestamp * 1000L * 10000L;
			long elapsedTicks = nowTicks - prevAttackTicks;
			System.TimeSpan timeSpan = new System.TimeSpan(elapsedTicks);
			// Only whole days are shown; for example, 3.5 days elapsed displays as 3.
			this.m_txtPreviousAttempt.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32148").Replace("@daysago@", timeSpan.Days.ToString());
		}
		else
		{
			this.m_objPrevClan.SetActive(false);
		}
		base.gameObject.transform.Find("Description/lbl_header").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32145");
		base.gameObject.transform.Find("Description/txt_desc").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32146");
		base.gameObject.transform.Find("Description/txt_note").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32147");
		base.gameObject.transform.Find("Description/previous_attempt/lbl_clan").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32149");
		base.gameObject.transform.Find("Description/previous_attempt/lbl_damage").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32150");
		base.gameObject.transform.Find("Description/BTN_Attack/Button/txt").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32151");
		base.gameObject.transform.Find("Description/BTN_Attack_Disabled/Button/txt").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32151");
	}

	public void Refresh(PROTOCOL.GAME.GS_BARON_NODE_INFO_BOSS_IDLE_ACK ack, BaronNodeDefine.eBARON_NODE_STATE state, long lTerritoryID, long lLastUnoccupiedAttemptTime)
	{
		this.Initialize(ack, state, lTerritoryID, lLastUnoccupiedAttemptTime);
	}

	private void AttackBaronNode()
	{
		PROTOCOL.GAME.GS_BARONNODE_NEWGUILD_ROSTERINFO_REQ rosterInfoReq = new PROTOCOL.GAME.GS_BARONNODE_NEWGUILD_ROSTERINFO_REQ();
		rosterInfoReq.i64BaronNodeID = this.m_nBaronNodeID;
		rosterInfoReq.i8IsStartingBaronNodeChallenge = 1;
		PROTOCOL.SendPacket.GetInstance().SendObject((int)PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_BARONNODE_NEWGUILD_ROSTERINFO_REQ, rosterInfoReq);
	}

	private void OnDisabled()
	{
		string message = string.Empty;
		if (this.m_state == BaronNodeDefine.eBARON_NODE_STATE.BARON_NODE_INVALID)
		{
			message = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32030");
		}
		if (!NrTSingleton<NewGuildManager>.Instance.IsMaster(NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID) && !NrTSingleton<NewGuildManager>.Instance.IsSubMaster(NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID))
		{
			message = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32224");
		}
		else if (NrTSingleton<NewGuildManager>.Instance.GetMemberCount() < 3)
		{
			// The required member count, 3, is inserted into the message text.
			message = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32223").Replace("@number@", 3.ToString());
		}
		Main_UI_SystemMessage_UGUI.ADDMessage(message, SYSTEM_MESSAGE_TYPE.KEY_BUTTON_INFO);
	}
}
