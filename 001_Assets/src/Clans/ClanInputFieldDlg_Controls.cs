/*
 * A component on the clan create/edit panel prefab holds inspector-assigned references to that
 * panel's widgets. ClanInputFieldDlg_UGUI fetches it from its panel and reads and wires every
 * widget through these fields, so it has no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClanInputFieldDlg_Controls : MonoBehaviour
{
	public Text					m_txtHeader;
	public Button				m_btnClose;
	public Button				m_btnHardCurrency;
	public Text					m_txtHardCurrency;

	public Text					m_txtClanNameLabel;
	public InputField			m_inputClanName;
	public Text					m_txtClanNameDefault;
	/// <summary>
	/// The create and save handlers read the entered clan name from this Text, not from
	/// m_inputClanName.text.
	/// </summary>
	public Text					m_txtClanNameValue;
	public Text					m_txtClanNameCharacterLimit;

	public Text					m_txtClanDescLabel;
	public InputField			m_inputClanDesc;
    public Text					m_txtClanDescDefault;
	public Text					m_txtClanDescValue;
	public Text					m_txtClanDescCharacterLimit;

	public Text					m_txtSymbolLabel;
	public Button				m_btnSigilLeft;
	public Button				m_btnSigilRight;
	public Image				m_imgSigil;
	public Image				m_imgBackground;

	public Text					m_txtChooseSigilColor;
	/// <summary>
	/// The dialog indexes both colour toggle arrays from 0 to 10 and uses each index as the colour
	/// ID, so each array needs at least 11 entries in that order.
	/// </summary>
	public Toggle[]				m_togSigilColor;

	public Text					m_txtChooseBackgroundColor;
	public Toggle[]				m_togBackgroundColor;

	public Text					m_txtCreateLabel;
	public Button				m_btnCreate;
	public Text					m_txtCreateButton;

	public GameObject			m_objNameLocked;
	public GameObject			m_objConfirmButtons;
	public Button				m_btnConfirmOK;
	public Button				m_btnConfirmCancel;
	

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
