/*
 * A component on a clan list panel prefab holds inspector-assigned references to that panel's
 * widgets. They cover the close button, three tab toggles with their labels, the list's column
 * headers and empty-list label, the scroll view, the search area with its loading indicator, and
 * the create, benefits and clear buttons. It has no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClanListDlg_Controls : MonoBehaviour
{
	public Text					m_txtHeader;
	public Button				m_btnClose;

	/// <summary>
	/// Each tab toggle has a matching Text field for its label.
	/// </summary>
	public Toggle				m_togDistrict;
	public Text					m_txtDistrictToggle;
	public Toggle				m_togSuggested;
	public Text					m_txtSuggestedToggle;
	public Toggle				m_togSearch;
	public Text					m_txtSearchToggle;

	public Text					m_txtHeaderSyndicateLabel;
	public Text					m_txtHeaderMembersLabel;
	public Text					m_txtHeaderReputationLabel;
	public Text					m_txtHeaderPowerLabel;
	public Text					m_txtNoClanLabel;

	public GameObject			m_objScrollView;
	public GameObject			m_objClanInfo;

	public GameObject			m_objSearchClan;
	public SuperInputField		m_inputClanSearch;
	public Text					m_txtSearchlabel;
	public Text					m_txtSearchDefaultValue;
	public Text					m_txtSearchValue;
	public Text					m_txtBadSearchLabel;
	public GameObject			m_objResultsLoading;

	public Button				m_btnCreateClan;
	public Text					m_txtCreateButton;
	public Button			 	m_btnShowBenefits;

	public Button				m_btnClearResults;
	public Text					m_txtClearButton;

	// Use this for initialization
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
	}
}
