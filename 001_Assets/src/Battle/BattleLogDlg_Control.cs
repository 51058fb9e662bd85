/*
 * Inspector-wired references to the battle records panel's texts, buttons and template objects.
 * BattleLogDlg_UGUI fetches this component from the instantiated panel and drives the panel
 * through these fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleLogDlg_Control : MonoBehaviour {
	public Button m_btnClose;

	public Text m_txtHeader;
	public GameObject m_objScrollTemplate;
	/// <summary>
	/// Base star objects. BattleLogDlg_UGUI toggles them and clones extra copies beside them so
	/// that three stars are shown.
	/// </summary>
	public GameObject m_objStarEmpty;
	public GameObject m_objStarFull;
	public Text m_txtMyElo;
	public Text m_txtEnemyElo;
	public Text m_txtMyClan;
	public Text m_txtEnemyClan;
	public Text m_lblScrollFooter;

	public GameObject m_resultWindow;

	public Text m_lblMySquad;
	public Text m_lblEnemySquad;

	public Text m_txtAmmo;
	public Text m_txtArmor;
	public Text m_txtMeds;
	public Text m_txtExplosives;

	public GameObject m_objVictory;
	public GameObject m_objDefeat;

	public GameObject m_objSpoilsWin;
	public GameObject m_objSpoilsLose;

	public GameObject m_objPlayerInfo;
	public GameObject m_objEnemyInfo;

	public Button m_btnReplay;

	public Button m_btnScout;
	public Button m_btnRevengeAttack;
	public Text m_txtRevengeAttackTime;


	void Start () {
	
	}
	
	void Update () {
	}
}
