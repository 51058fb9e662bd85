/*
 * Holds the wallet panel's widget references, assigned in the inspector. PlayerWalletDlg_UGUI
 * takes this component from the panel root, reads and writes these fields, and runs its
 * tooltip-closing coroutine on it. The component has no logic of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerWalletDlg_Controls : MonoBehaviour {

    /// <summary>
    /// Labels for owned counts, filled from inventory items 40001–40005 in that order.
    /// </summary>
    public Text m_txtOwnedAmmo;
    public Text m_txtOwnedArmor;
    public Text m_txtOwnedMeds;
    public Text m_txtOwnedExplosives;
    public Text m_txtOwnedRads;

    public Button m_btnOwnedAmmo;
    public Button m_btnOwnedArmor;
    public Button m_btnOwnedMeds;
    public Button m_btnOwnedExplosives;
    public Button m_btnOwnedRads;

    /// <summary>
    /// Tooltip group for the warehouse. For collecting, the dialog shows the enabled button, the
    /// disabled button or the locked countdown group.
    /// </summary>
    public GameObject m_goWarehouseTooltip;
    public Button m_btnWarehouse;
    public Button m_btnWarehouseDisabled;
    public Text m_lblWarehouseTooltipHeader;
    public Text m_txtWarehouseTooltipAmmo;
    public Text m_txtWarehouseTooltipArmor;
    public Text m_txtWarehouseTooltipMeds;
    public Text m_txtWarehouseTooltipExplosives;
    public Button m_btnWarehouseTooltipCollect;
    public Button m_btnWarehouseTooltipCollectDisabled;
    public GameObject m_goWarehouseTooltipCollectLocked;
    public Text m_lblWarehouseTooltipCollectLocked;
    public Text m_txtWarehouseTooltipCollectLocked;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
