/*
 * Inspector-assigned references for the warehouse upgrade popup, read by WarehouseUpgradeDlg_UGUI
 * after it loads the prefab. Every field starts as null until the prefab sets it. Start and Update
 * are empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class WarehouseUpgradeDlg_Controls : MonoBehaviour
{
	/// <summary>
	/// The upgrade button has an active and a disabled twin; the dialog shows exactly one of them
	/// depending on whether the player can afford the upgrade.
	/// </summary>
	public Button m_btnUpgrade         = null;
	public Button m_btnUpgradeDisabled = null;
	public Button m_btnSoftCurrency    = null;
	public Button m_btnClose           = null;

	public Text   m_lblHeader                  = null;
    public Text   m_lblBody                    = null;
	public Text   m_lblWarehouseLevel          = null;
	public Text   m_lblProtectedResources      = null;
    public Text   m_lblMaxLevelReachedHeader   = null;
    public Text   m_lblMaxLevelReachedBody     = null;
                              
	public Text   m_txtCurrentLevel            = null;
	public Text   m_txtNextLevel               = null;
	public Text   m_txtCurrentProtection       = null;
	public Text   m_txtNextProtection          = null;
	public Text   m_txtUpgradeCost             = null;
	public Text   m_txtUpgradeDisabledCost     = null;
	public Text   m_txtOwnedSoftCurrency       = null;

    /// <summary>
    /// Overlay that the dialog turns on when the warehouse level has caught up with the character
    /// level.
    /// </summary>
    public GameObject m_goMaxLevelReached = null;

    private void Start() {}
	private void Update() {}
}
