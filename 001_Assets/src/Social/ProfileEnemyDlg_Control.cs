/*
 * Extends the profile panel with inspector-bound widgets for an enemy view (attack, spar, clan
 * actions, info and battle-log tabs, cooldown) and adds their captions on top of the base ones.
 * This class itself wires no data or listeners to those widgets.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProfileEnemyDlg_Control : ProfileBaseDlg_Control
{
	public GameObject m_objAttack;

	public Text m_txtAttack;

	public Text m_lblAttack;

	public GameObject m_objSpar;

	public Text m_txtSpar;

	public Text m_lblBtnAttack;

	public Text m_lblBtnAttackDisabled;

	public Text m_lblBtnMoveDistrict;

	public Text m_lblInfo;

	public Text m_lblBattleLogs;

	public Text m_txtLastOnline;

	public Button m_btnAttack;

	public Button m_btnAttackDisabled;

	public Button m_btnClanInvite;

	public Button m_btnClanRank;

	public Button m_btnClanKick;

	public Button m_btnMoveDistrict;

	public Toggle m_btnInfo;

	public Toggle m_btnRecords;

	public Button m_btnEnergy;

	public GameObject m_objPanel;

	public GameObject m_objAllyBG;

	public GameObject m_objEnemyBG;

	public GameObject m_objInfo;

	public GameObject m_objLogs;

	public GameObject m_objLogTemplate;

	public GameObject m_objSupplies;

	public GameObject m_objRequirement;

	public GameObject m_objCooldown;

	public Text m_txtCooldownRemaining;

	private void Start()
	{
	}

	private void Update()
	{
	}

	/// <summary>
	/// Runs the base captions first, then hides the last-online text and sets the move-district,
	/// info, battle-log and spar captions from NrTextMgr keys.
	/// </summary>
	public override void SetComponentCommon()
	{
		base.SetComponentCommon();
		this.m_txtLastOnline.gameObject.SetActive(false);
		this.m_lblBtnMoveDistrict.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("196072");
		this.m_lblInfo.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("196076");
		this.m_lblBattleLogs.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("196064");
		this.m_txtSpar.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("196077");
	}
}
