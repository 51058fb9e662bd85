/*
 * Holds the Unity references that a warehouse dialog prefab exposes, so that the code driving the
 * dialog can reach its buttons, toggles, panels and text fields without searching the hierarchy.
 * Every field starts as null and only gets a value when it is assigned on the component in the
 * Unity inspector. Any script reading a field that was never assigned there will get null. The
 * class has no behaviour of its own: its Start and Update are empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class WarehouseDlg_Controls : MonoBehaviour
{
	public Button                           m_btnClose              = null;
	public Button                           m_btnSoftCurrency       = null;

	/// <summary>
	/// Three tab toggles, one each for the warehouse, the supply exchange and the supply report;
	/// the three GameObjects below have matching names and act as the page roots.
	/// </summary>
	public Toggle                           m_tglWarehouse          = null;
	public Toggle                           m_tglSupplyExchange     = null;
	public Toggle                           m_tglSupplyReport       = null;
    /// <summary>
    /// A separate button sits next to the supply report toggle, so the locked state can be shown
    /// and clicked apart from the toggle.
    /// </summary>
    public Button                           m_btnSupplyReportLocked = null;

    public GameObject                       m_goWarehouse           = null;
	public GameObject                       m_goSupplyExchange      = null;
	public GameObject                       m_goSupplyReport        = null;

	public Text 		                    m_lblHeader             = null;
	public Text 		                    m_txtOwnedSoftCurrency  = null;
                            
	/// <summary>
	/// Fields numbered 1 to 4 come in parallel sets (names, buttons, rate totals, amounts in the
	/// warehouse), and the same number refers to the same resource slot in each set.
	/// </summary>
	public Text 		                    m_lblResourceName1      = null;
	public Text 		                    m_lblResourceName2      = null;
	public Text 		                    m_lblResourceName3      = null;
	public Text 		                    m_lblResourceName4      = null;
                            
	public Text 		                    m_lblResourcesDelivered = null;
	public Text 		                    m_lblWarehouseLevel     = null;
	public Text 		                    m_lblSuppliesProtectedPct   = null;
	public Text 		                    m_txtWarehouseLevel     = null;
	public Text 		                    m_txtSuppliesProtectedPct   = null;
                            
	public Button                           m_btnCollect            = null;
	/// <summary>
	/// Collect has both an active and a disabled button, so the calling code can show one or the
	/// other rather than toggling interactable on a single button.
	/// </summary>
	public Button 		                    m_btnCollectDisabled    = null;
	public Button                           m_btnUpgrade            = null;

	/// <summary>
	/// Root and texts of the overlay that explains why collecting is locked.
	/// </summary>
	public GameObject		                m_goCollectLocked		= null;
	public Text 		                    m_lblCollectLocked		= null;
	public Text 		                    m_txtCollectLocked  	= null;

	public Button                           m_btnResource1          = null;
	public Button                           m_btnResource2          = null;
	public Button                           m_btnResource3          = null;
	public Button                           m_btnResource4          = null;

	/// <summary>
	/// Tooltip for a resource slot: the image, the close button, and label/value pairs that share a
	/// suffix (a lbl field holds the caption and the txt field with the same suffix holds its
	/// value).
	/// </summary>
	public GameObject 						m_goResourceTooltip     = null;
	public Image 							m_imgResourceTooltip    = null;
	public Button 							m_btnResourceTooltipClose = null;
	public Text 						m_lblResourceTooltipWhatImGetting = null;
	public Text 						m_lblResourceTooltipDistrict = null;
	public Text 						m_lblResourceTooltipOwnedPlusOnYourTurf = null;
	public Text 						m_lblResourceTooltipOwned = null;
	public Text 						m_lblResourceTooltipAllyOwnedPlusOnYourTurf = null;
	public Text 						m_lblResourceTooltipOnYourTurf = null;
	public Text 						m_txtResourceTooltipDistrict = null;
	public Text 						m_txtResourceTooltipOwnedPlusOnYourTurf = null;
	public Text 						m_txtResourceTooltipOwned = null;
	public Text 						m_txtResourceTooltipAllyOwnedPlusOnYourTurf = null;
	public Text 						m_txtResourceTooltipOnYourTurf = null;

	public Text 						m_txtResourceRateTotal1   = null;
	public Text 						m_txtResourceRateTotal2   = null;
	public Text 						m_txtResourceRateTotal3   = null;
	public Text 						m_txtResourceRateTotal4   = null;
			                
	public Text 						m_txtResourceInWarehouse1 = null;
	public Text 						m_txtResourceInWarehouse2 = null;
	public Text 						m_txtResourceInWarehouse3 = null;
	public Text 						m_txtResourceInWarehouse4 = null;

	/// <summary>
	/// Supply exchange page: each pair of arrows steps through the source or destination supply,
	/// the images and amount texts show the current pair, and the slider sets the amount.
	/// </summary>
	public Text 						m_lblSelectSupplyToExchange = null;
	public Text 						m_lblSelectWantedSupply = null;
	public Text 						m_lblSupplyExchangeTax	= null;
	public Button 						m_btnLeftArrowSrc		= null;
	public Button 						m_btnRightArrowSrc		= null;
	public Button 						m_btnLeftArrowDest		= null;
	public Button 						m_btnRightArrowDest		= null;
	public Button 						m_btnExchange			= null;
	/// <summary>
	/// As with collect, exchange has an active and a disabled variant.
	/// </summary>
	public Button 						m_btnExchangeDisabled	= null;
	public Image		 				m_imgSupplyExchangeSrc	= null;
	public Image 						m_imgSupplyExchangeDest = null;
	public Text 						m_txtExchangeAmountSrc 	= null;
	public Text 						m_txtExchangeAmountDest = null;
	public Slider 						m_sldExchangeAmount		= null;

    public Text                         m_lblSuppliesAndPawnCoins = null;
    public Text                         m_lblHarvestRate          = null;
    public Text                         m_lblTimeLeft             = null;
    public Text                         m_lblAmountLeft           = null;

    /// <summary>
    /// Template object for supply report rows, plus the object and label shown when there are no
    /// depots to list.
    /// </summary>
    public GameObject                   m_goSupplyDepotTemplate   = null;
    public GameObject                   m_goSupplyReportNoDepots  = null;
    public Text                         m_lblSupplyReportNoDepots = null;

    /// <summary>
    /// Empty Unity callbacks; they do nothing.
    /// </summary>
    private void Start() {}
	private void Update() {}
}
