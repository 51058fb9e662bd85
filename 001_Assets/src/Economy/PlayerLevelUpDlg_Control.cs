/*
 * Holds the level-up panel's labels, buttons and templates for PlayerLevelUpDlg_UGUI to fill;
 * Start and Update do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerLevelUpDlg_Control : MonoBehaviour
{
	public Text m_lblPlayerLevelUp;

	public Text m_lblMaxPVEEnergyUp;

	public Text m_lblMaxPVPEnergyUp;

	public Text m_lblEarnedRewards;

	public Button m_btnBgTap;

	public Button m_btnContinue;

	public Text m_txtNextLevel;

	public GameObject m_unlocksList;

	public GameObject m_unlockItemTemplate;

	public GameObject m_energyUnlocks;

	public GameObject m_unlockPVETemplate;

	public GameObject m_unlockPVPTemplate;

	/// <summary>
	/// Reward slots, filled in order; their length caps how many rewards are shown.
	/// </summary>
	public GameObject[] m_spoilsTemplate;

	private void Start()
	{
	}

	private void Update()
	{
	}
}
