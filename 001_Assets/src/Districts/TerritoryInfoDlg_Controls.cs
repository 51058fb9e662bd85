/*
 * Holds Inspector-assigned references to the territory info dialog's buttons, header and caption
 * labels, value texts and option panels, with no logic of its own; other code reads these fields
 * to fill in and show or hide parts of the dialog.
 */
using UnityEngine;
using UnityEngine.UI;


public class TerritoryInfoDlg_Controls : MonoBehaviour
{
	public Button   m_btnClose;

	/// <summary>
	/// Free and paid moves each come as two separate button objects, one enabled and one disabled.
	/// </summary>
	public Button m_btnFreeMove;
	public Button m_btnFreeMoveDisabled;
	public Button m_btnPaidMove;
	public Button m_btnPaidMoveDisabled;

	public Text	m_lblHeader;
	
	public Text	m_lblAveragePlayerLevel;
	
	public Text m_lblPopulation;
	public Text m_lblPopulationTotal;
	public Text m_lblPopulationAllies;
	public Text m_lblSupplyDepots;
	public Text m_lblSupplyDepotsTotal;
	public Text m_lblSupplyDepotsOccupied;
	
	public Text m_lblFreeMoveDisclaimer;
	public Text m_lblFreeMoveIn;
	public Text m_lblAbleToMove;
	public Text m_lblUnableToMove;

	public Text m_txtTerritoryName;
	public Text m_txtEligibleLevels;
	public Text m_txtAveragePlayerLevel;
	public Text m_txtPopulationTotal;
	public Text m_txtPopulationAllies;
	public Text m_txtSupplyDepotsTotal;
	public Text m_txtSupplyDepotsOccupied;
	public Text m_txtFreeMoveTime;

	public GameObject m_goOptionEmpty;
	public GameObject m_goOptionCooldown;
	public GameObject m_goOptionAbleToMove;
	public GameObject m_goOptionUnableToMove;
	public GameObject m_goFreeMoveDisclaimer;
}
