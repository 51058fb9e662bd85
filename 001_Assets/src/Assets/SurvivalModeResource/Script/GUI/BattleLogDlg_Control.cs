/*
 * Exposes Text, Button and GameObject references as public fields, which Unity serializes so they
 * can be assigned in the Inspector; nothing in this class reads or changes them.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleLogDlg_Control : MonoBehaviour
{
	public Text m_txtHeader;

	public Button m_btnClose;

	public GameObject m_objScrollTemplate;

	public Text m_lblScrollFooter;

	public GameObject m_resultWindow;

	public GameObject m_objVictory;

	public GameObject m_objDefeat;

	public GameObject m_objSpoilsWin;

	public GameObject m_objSpoilsLose;

	public GameObject m_objStarFull;

	public GameObject m_objStarEmpty;

	public Text m_lblMySquad;

	public GameObject m_objPlayerInfo;

	public Text m_lblEnemySquad;

	public GameObject m_objEnemyInfo;

	public GameObject m_objOurPortraitTemplate;

	public GameObject m_objTheirPortraitTemplate;

	public Button m_btnReplay;

	public Button m_btnRevengeAttack;

	public Text m_lblRevengeAttackButton;

	public Text m_txtRevengeAttackTime;

	public Button m_btnScout;

	public Text m_txtAmmo;

	public Text m_txtArmor;

	public Text m_txtMeds;

	public Text m_txtExplosives;

	/// <summary>
	/// Unity calls Start once before the first Update; both bodies are empty, so no field is set up
	/// or checked for null here.
	/// </summary>
	private void Start()
	{
	}

	private void Update()
	{
	}
}
