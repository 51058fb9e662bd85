/*
 * Holds the widget references for a vault upgrade dialog: close and upgrade buttons, header and
 * body text, level and requirement labels, and paired text fields for each resource. The fields
 * are assigned through the Inspector.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerVaultUpgradeDlg_Controls : MonoBehaviour
{
	public Button		m_btnClose;
	public Button		m_btnUpgrade;
	public Button		m_btnUpgradeDisabled;
	
	public Text			m_txtHeader;
	public Text			m_txtBody;
	
	public Text			m_lblResource;
	public Text			m_txtCurrentLevel;
	public Text			m_txtNextLevel;
	
	public Text			m_lblResourcesRequired;
	
	public Text			m_lblUpgradeButton;
	public Text			m_lblUpgradeDisabledButton;
	
	public Text			m_txtCashBefore;
	public Text			m_txtCashAfter;
	
	public Text			m_txtResourcesBefore;
	public Text			m_txtResourcesAfter;
	
	public Text			m_txtRadsBefore;
	public Text			m_txtRadsAfter;
	
	public Text			m_txtCashRequired;
	public Text			m_txtAmmoRequired;
	public Text			m_txtArmorRequired;
	public Text			m_txtMedsRequired;
	public Text			m_txtExplosivesRequired;
	public Text			m_txtRadsRequired;
	
	public Text			m_txtCashOwned;
	public Text			m_txtAmmoOwned;
	public Text			m_txtArmorOwned;
	public Text			m_txtMedsOwned;
	public Text			m_txtExplosivesOwned;
	public Text			m_txtRadsOwned;
	
	/// <summary>
	/// Both Unity message methods are empty, so the component only carries references and adds no
	/// per-frame work.
	/// </summary>
	private void Start()
	{
	}
	
	// Update is called once per frame
	private void Update()
	{
	}
}
