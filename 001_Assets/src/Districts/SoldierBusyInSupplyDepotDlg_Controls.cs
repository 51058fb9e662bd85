/*
 * Holds the Inspector-set references to a dialog's buttons, labels, icons, slider and soldier
 * slots about a soldier busy on a supply depot, with empty Start and Update, so any behavior must
 * come from other scripts reading these public fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoldierBusyInSupplyDepotDlg_Controls : MonoBehaviour
{
	public Button m_btnClose;
	public Button m_btnGoToSupplyDepot;
	public Button m_btnAbandon;
	public Button m_btnCancel;

	public Text m_lblHeader;
	public Text m_lblBody;
	public Text m_lblOtherSoldiersOnDepot;
	public Text m_lblAmountLeft;
	public Text m_lblTimeLeft;
	public Text m_lblSquadSize;
	public Text m_lblWhatYoureGetting;
	public Text m_lblAbandoningThisDepot;

	public GameObject m_goSoldier;
	/// <summary>
	/// The rank-off color is a plain field, so it stays at its serialized value unless set in the
	/// Inspector or by other code.
	/// </summary>
	public Color m_clrRankOff;
	/// <summary>
	/// An array of slot objects for other soldiers; its length is whatever was assigned in the
	/// Inspector.
	/// </summary>
	public GameObject[] m_goOtherSoldiers;

	public Text m_txtDepotDesc;
	public Image m_imgDepotIcon;
	public Image m_imgResourceIcon;
	public Slider m_sldTimeLeft;

	public Text m_txtAmountLeft;
	public Text m_txtTimeLeft;
	public Text m_txtSquadSize;
	public Image m_imgHarvestIcon;
	public Text m_txtHarvestRate;
	public Text m_txtPawnCoinRate;

	void Start()
	{

	}

	void Update()
	{

	}
}
