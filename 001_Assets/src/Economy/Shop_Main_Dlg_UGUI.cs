/*
 * Runs the in-game shop window: it binds named nodes of a loaded prefab to fields, builds one
 * scrolling list of item cards for whichever tab toggle is on, and sends purchase, pawn-refresh
 * and gacha requests to the server. Each tab handler clears the shared content panel, copies one
 * group of mall items from ItemMallItemManager, clones one of three card templates per item and
 * fills it through GetItemTemplateContents and SetupContentItemSupply. A card's purchase button
 * opens a confirm dialog, and the chosen item is kept for ShowReceivedLoot. The pawn-shop timer
 * and refresh buttons are updated every frame from Update, gated by a waiting flag that only
 * RefreshPawnShop clears. Closing the received-loot overlay rebuilds the shop and restores the
 * scroll position saved at purchase time.
 */
using GameDataMessages;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using SimpleJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// SetComponent resolves every UI field, so the tab, currency, pawn and loot methods depend on it
/// having run first.
/// </summary>
public class Shop_Main_Dlg_UGUI : Form_UGUI
{
    /// <summary>
    /// Sizes the three featured arrays below; SetFeaturedItem walks exactly this many slots, so
    /// featured entries beyond the third get no pip.
    /// </summary>
    private const int MAX_FEATURED_ITEMS = 3;

    private Button m_btnClose;

    /// <summary>
    /// Header currency buttons and their count labels; UpdateCurrency fills the labels and the
    /// soft-currency fill slider from inventory counts.
    /// </summary>
    private Button m_btnCurrHC;
    private Button m_btnCurrSC;
    private Button m_btnCurrPC;
    private Text m_txtCurrHC;
    private Text m_txtCurrSC;
    private Text m_txtCurrPC;
    private Slider m_sliCurrSC;

    /// <summary>
    /// Content_Panel node under the ScrollView; it is also the parent of the three card templates,
    /// so the clear-out loops that walk the templates' parent empty this same panel.
    /// </summary>
    private GameObject m_goContentPanel;
    /// <summary>
    /// Reset to 0 on every tab build; its value is saved into m_scrollBarCurrPos on purchase and
    /// put back by RefreshShop.
    /// </summary>
    private Scrollbar m_scrContentScrollbar;
    /// <summary>
    /// Card templates kept inside the content panel and skipped by every clear-out loop; cards are
    /// clones of them, with the sold template used whenever IsBuyCountLimit returns false.
    /// </summary>
    private GameObject m_goItemTemplate;
    private GameObject m_goItemSoldTemplate;
    private Text m_txtItemSoldOut;

    /////////////////////////////////////////////////////////////////////////////////////
    private bool m_featuredSelected;
    private Toggle m_tglFeaturedTab;
    // content related objects
    private List<ContentItem> m_featuredItems;
    /// <summary>
    /// Indexed by featured slot; SetFeaturedItem colours the pip, toggles the buy button and sets
    /// the image opacity for each slot.
    /// </summary>
    private Image[] m_imgFeaturedPips = new UnityEngine.UI.Image[MAX_FEATURED_ITEMS];
    private Button[] m_btnFeaturedBuy = new UnityEngine.UI.Button[MAX_FEATURED_ITEMS];
    private GameObject[] m_goFeaturedImage = new GameObject[MAX_FEATURED_ITEMS];
    private Animator m_animFeaturedStatic;
    private bool m_doFeaturedStatic;

    /// <summary>
    /// Swipe state: OnFeaturedSwipe compares the first child's local x with m_lastSwipePosX, and
    /// Update counts m_swipeTimer down by frame time.
    /// </summary>
    private ScrollRect m_srSwipeRect;
    private float m_swipeTimer;
    private float m_lastSwipePosX;

    private Toggle m_tglResourcesTab;
    // content related objects
    private List<ContentItem> m_resourcesItems;

    private Toggle m_tglBattleTab;
    private GameObject m_goBattleItemTemplate;
    // content related objects
    private List<ContentItem> m_battleItems;

    private int[] m_boostTimesLeft;
    private float m_boostTimer;

    private Toggle m_tglSpecialsTab;
    private GameObject m_goBundleItemTemplate;
    // content related objects
    private List<ContentItem> m_specialsItems;

    private Toggle m_tglDailyDealsTab;
    // content related objects
    private List<ContentItem> m_dailyDealsItems;

    private GameObject m_goPawnTab;
    private Toggle m_tglPawnTab;
    // content related objects
    private List<ContentItem> m_pawnItems;
    /// <summary>
    /// Reset description and time texts, shown only while the pawn tab is built and hidden by every
    /// other tab build.
    /// </summary>
    private Text m_txtPawnResetDesc;
    private Text m_txtPawnResetTime;
    private Text m_lblPawnRefresh;
    private Button m_btnPawnRefresh;
    private Button m_btnPawnRefreshDisabled;
    /// <summary>
    /// Set while a pawn timer update or a paid refresh is pending; while set, UpdatePawnShopInfo
    /// neither requests another timer update nor switches the refresh buttons, and only
    /// RefreshPawnShop clears it.
    /// </summary>
    private bool m_bIsWaitingForPawnRefresh;
    /////////////////////////////////////////////////////////////////////////////////
    private ITEM_MALL_ITEM m_purchasedItem;
    /// <summary>
    /// Public so other code can hand in an item; ShowReceivedLoot uses it in place of
    /// m_purchasedItem when set and then nulls it.
    /// </summary>
    public ITEM_MALL_ITEM m_outOfCurrencyItem;

    /// <summary>
    /// Six received-loot slots bound to the prefab's spoils/item_template_1 to item_template_6
    /// nodes; ShowYouObtainedUI stops filling at this count.
    /// </summary>
    private GameObject[] m_goReceivedItems = new GameObject[6];// received items
    private Text m_txtReceivedItemsComplete;
    private GameObject m_goReceivedHeading;

    /// <summary>
    /// Scroll position saved by OnClickItemPurchase and restored once by RefreshShop, which then
    /// resets it to 0.
    /// </summary>
    private float m_scrollBarCurrPos;
    /// <summary>
    /// Slot compared against each index in SetFeaturedItem to decide which featured item is
    /// highlighted.
    /// </summary>
    private int m_currFeaturedItem;

    /// <summary>
    /// One mall item list per tab, each a fresh copy of a manager group made when its tab is built
    /// or by JumpToItem; entry i pairs with entry i of the matching ContentItem list.
    /// </summary>
    private List<ITEM_MALL_ITEM> m_featuredList;
    private List<ITEM_MALL_ITEM> m_resourcesList;
    private List<ITEM_MALL_ITEM> m_battleList;
    private List<ITEM_MALL_ITEM> m_specialsList;
    private List<ITEM_MALL_ITEM> m_dailyDealsList;
    private List<ITEM_MALL_ITEM> m_pawnList;
    /// <summary>
    /// References into one cloned card, gathered by GetItemTemplateContents; a field stays null
    /// when the card's template has no node of that name.
    /// </summary>
    private class ContentItem
    {
        public GameObject goUnlocked;
        public GameObject goLocked;
        public Text txtName;
        public Image imgItemIcon;
        public Text txtItemCount;
        public Image imgItemImage;
        public RawImage imgBundleImage;
        public RawImage imgItemEnhancementTexture;
        public GameObject goShardTexture;
        public RawImage imgShardTexture;
        public Image imgItemLimit;
        public Text txtItemLimitLabel;
        public Text txtItemLimitAmount;
        public Image imgItemTimeLimit;
        public Text lblItemTimeLimit;
        public Text txtItemTimeLimit;
        public Image imgItemImageLocked;
        public GameObject goCooldown;
        public Text txtCooldown;
        public GameObject goSale;
        public Text txtSale;
        public Toggle togInfo;
        public GameObject goInfo;
        public Text txtInfo;
        public GameObject goPriceCash;
        public Text txtPriceCash;
        public GameObject goPriceNotCash;
        public Image imgPriceNotCash;
        public Text txtPriceNotCash;
        public Button btnPurchase;
    };

    /// <summary>
    /// Tab ids for SelectTab; MAX is a count, matches no toggle, and SelectTab does nothing for it.
    /// </summary>
    public enum eSHOP_MAIN_TAB
    {
        FEATURED = 0,
        RESOURCES = 1,
        BATTLE = 2,
        SPECIALS = 3,
        DAILY_DEALS = 4,
        PAWN_SHOP = 5,
        MAX = 6,
    }

    /// <summary>
    /// Loads the shop prefab onto the main form layer; SetComponent then resolves the nodes inside
    /// it.
    /// </summary>
    public override void InitializeComponent()
    {
        InstantiatePanel("Mobile/GUI/Shop/Shop", FormLayer_UGUI.MAIN);
    }

    /// <summary>
    /// Binds the prefab by node name, wires listeners, then sets the starting state. The switch
    /// matches on trm.name, so each case expects one node of that name, and a second match would
    /// overwrite the fields. The fields read after the loop (sold-out text, pawn texts and buttons,
    /// the pawn tab clone, header buttons) need their nodes to exist in the prefab.
    /// </summary>
    public override void SetComponent()
    {
        // includeInactive is true, so hidden nodes such as the card templates are found as well.
        Transform[] trms = Panel.GetComponentsInChildren<Transform>(true);
        foreach (Transform trm in trms)
        {
            switch (trm.name)
            {
                // Received Items
                case "received":
                    m_txtReceivedItemsComplete = trm.Find("txt_tap").GetComponent<Text>();
                    m_txtReceivedItemsComplete.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromShop("10202");
                    // Tapping the received overlay closes it and rebuilds the shop.
                    trm.GetComponent<Button>().onClick.AddListener(() => { CloseReceivedWindow(); });
                    m_goReceivedHeading = trm.gameObject;

                    // Slot paths are 1-based, so i = 0 binds spoils/item_template_1.
                    for (int i = 0; i < 6; i++)
                        m_goReceivedItems[i] = trm.Find(string.Format("spoils/item_template_{0}", i + 1)).gameObject;
                    break;
                    
                // Header.
                case "Header":
                    m_btnClose = trm.Find("Right/btn_close").GetComponent<Button>();
                    m_btnCurrHC = trm.Find("Right/hc").GetComponent<Button>();
                    m_btnCurrSC = trm.Find("Right/sc").GetComponent<Button>();
                    m_btnCurrPC = trm.Find("Right/pc").GetComponent<Button>();
                    m_txtCurrHC = trm.Find("Right/hc/txt").GetComponent<Text>();
                    m_txtCurrSC = trm.Find("Right/sc/txt").GetComponent<Text>();
                    m_txtCurrPC = trm.Find("Right/pc/txt").GetComponent<Text>();
                    m_sliCurrSC = trm.Find("Right/sc/Slider").GetComponent<Slider>();
                    break;

                // Pawn Shop.
                case "pawn_shop":
                    m_txtPawnResetDesc = trm.Find("timer/desc_lbl").GetComponent<Text>();
                    m_txtPawnResetTime = trm.Find("timer/time_txt").GetComponent<Text>();
                    m_lblPawnRefresh = trm.Find("desc_lbl").GetComponent<Text>();
                    m_btnPawnRefresh = trm.Find("btn_refresh").GetComponent<Button>();
                    m_btnPawnRefreshDisabled = trm.Find("btn_refresh_disabled").GetComponent<Button>();
                    break;

                // Tabs.
                case "btn_featured":
                    m_tglFeaturedTab = trm.GetComponent<Toggle>();
                    // Each tab toggle rebuilds the content only when its value turns true; a false
                    // value returns early, and the pawn handler also hides its refresh controls.
                    m_tglFeaturedTab.onValueChanged.AddListener((bool value) => { InitFeaturedTab(value); });
                    break;
                case "btn_resources":
                    m_tglResourcesTab = trm.GetComponent<Toggle>();
                    trm.Find("viewing_txt").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromShop("10000");
                    m_tglResourcesTab.onValueChanged.AddListener((bool value) => { InitResourcesTab(value); });
                    break;
                case "btn_battle":
                    m_tglBattleTab = trm.GetComponent<Toggle>();
                    trm.Find("viewing_txt").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromShop("10002");
                    m_tglBattleTab.onValueChanged.AddListener((bool value) => { InitBattleTab(value); });
                    break;
                case "btn_specials":
                    m_tglSpecialsTab = trm.GetComponent<Toggle>();
                    trm.Find("viewing_txt").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromShop("10003");
                    m_tglSpecialsTab.onValueChanged.AddListener((bool value) => { InitSpecialsTab(value); });
                    break;
                case "btn_daily":
                    m_tglDailyDealsTab = trm.GetComponent<Toggle>();
                    trm.Find("viewing_txt").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromShop("10001");
                    m_tglDailyDealsTab.onValueChanged.AddListener((bool value) => { InitDailyDealsTab(value); });

                    // Create a Pawn Shop Tab.
                    m_goPawnTab = UnityEngine.Object.Instantiate<GameObject>(trm.gameObject);
                    m_goPawnTab.transform.SetParent(trm.transform.parent.transform);
                    break;

                // Content.
                case "ScrollView":
                    m_goContentPanel = trm.Find("Content_Panel").gameObject;
                    m_goItemTemplate = trm.Find("Content_Panel/item").gameObject;
                    m_goItemSoldTemplate = trm.Find("Content_Panel/item_sold").gameObject;
                    m_goBundleItemTemplate = trm.Find("Content_Panel/bundle").gameObject;

                    m_txtItemSoldOut = trm.Find("Content_Panel/item_sold/sold_out/banner/txt").GetComponent<Text>();
                    m_scrContentScrollbar = trm.Find("Scrollbar").GetComponent<Scrollbar>();
					break;
			}
		}

        // Set once on the sold template, so every sold card cloned from it carries this banner
        // text.
        m_txtItemSoldOut.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromShop("10201");
        m_txtPawnResetDesc.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromShop("10100");

        // Pawn timer texts start hidden; only InitPawnTab(true) shows them.
        m_txtPawnResetDesc.gameObject.SetActive(false);
        m_txtPawnResetTime.gameObject.SetActive(false);

        // Create a Pawn Shop Tab.
        m_goPawnTab.transform.Find("viewing_txt").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromShop("10004");
        m_goPawnTab.SetActive(true);
        m_tglPawnTab = m_goPawnTab.transform.GetComponent<Toggle>();
        // The clone gets its own listener; switching away from it calls InitPawnTab(false), which
        // hides the refresh controls.
        m_tglPawnTab.onValueChanged.AddListener((bool value) => { InitPawnTab(value); });

        m_btnClose.onClick.AddListener(() => { OnClickClose(); });
        m_btnCurrHC.onClick.AddListener(() => { OnClickHardCurrency(); });
        m_btnCurrSC.onClick.AddListener(() => { OnClickSoftCurrency(); });
        m_btnCurrPC.onClick.AddListener(() => { OnClickPawnCoins(); });

        m_btnPawnRefresh.onClick.AddListener(() => { OnClickPawnRefresh(); });
        m_btnPawnRefreshDisabled.onClick.AddListener(() => { OnClickPawnRefreshDisabled(); });

        // Refresh controls stay hidden until UpdatePawnShopInfo sees the pawn tab on.
        m_lblPawnRefresh.gameObject.SetActive(false);
        m_btnPawnRefresh.gameObject.SetActive(false);
        m_btnPawnRefreshDisabled.gameObject.SetActive(false);

        // Asks the manager for a fresh pawn timer and sets the waiting flag, so the refresh
        // buttons stay as they are until RefreshPawnShop clears it.
        UpdatePawnShopTimer();

		// Pushed here and popped in OnClose, so the two must stay paired.
		NrTSingleton<StateTracker>.Instance.PushScreenView (eScreenViewType.eScreenViewType_IAP);
		
        UpdateCurrency();

        // Built after the currency labels are written, so the first visible tab is Resources.
        InitShop();
    }

    #region [ Pawn Shop Refresh ]
    /// <summary>
    /// Runs every frame from Update. When the manager's pawn timer has passed and nothing is
    /// pending, it requests one timer update, and the waiting flag keeps that from repeating on
    /// later frames. With the pawn tab on it shows the remaining time clamped at 0, writes the
    /// refresh price on both buttons and, when no refresh is pending, shows the enabled button only
    /// if the player can afford it.
    /// </summary>
    private void UpdatePawnShopInfo()
    {
        long currTime = PublicMethod.GetCurTime();
        // Example: a timer 3,600 seconds ahead of the current time gives 3,600; one 20 seconds
        // past gives -20, which triggers the update below and is displayed as 0.
        int secondsLeft = (int)(NrTSingleton<ItemMallItemManager>.Instance.m_pawnTimer - currTime);
        if (secondsLeft < 0 && !m_bIsWaitingForPawnRefresh)
        {
            UpdatePawnShopTimer();
        }

        if (m_tglPawnTab.isOn)
        {
            secondsLeft = secondsLeft < 0 ? 0 : secondsLeft;
            m_txtPawnResetTime.text = TextHelper.SecondsToHoursMinutesLeft(secondsLeft);

            m_lblPawnRefresh.gameObject.SetActive(true);

            long price = GetPawnShopRefreshPrice();
            m_btnPawnRefresh.transform.Find("btn_txt").GetComponent<Text>().text = TextHelper.Display(price);
            m_btnPawnRefreshDisabled.transform.Find("btn_txt").GetComponent<Text>().GetComponent<Text>().text = TextHelper.Display(price);

            // While a refresh is pending the button pair is left as OnClickPawnRefresh set it,
            // with the disabled one showing.
            if (!m_bIsWaitingForPawnRefresh)
            {
                if (!CanAffordToRefreshPawnShop())
                {
                    m_btnPawnRefresh.gameObject.SetActive(false);
                    m_btnPawnRefreshDisabled.gameObject.SetActive(true);
                }
                else
                {
                    m_btnPawnRefresh.gameObject.SetActive(true);
                    m_btnPawnRefreshDisabled.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Compares the player's count of item 70000, the same count the header HC label shows, with
    /// the current refresh price; an equal count is enough.
    /// </summary>
    private bool CanAffordToRefreshPawnShop()
    {
        long price = GetPawnShopRefreshPrice();
        long coins = NkUserInventory.instance.Get_First_ItemCnt(70000);
        return coins >= price;
    }

    /// <summary>
    /// The pricing table is picked by a common constant and indexed by the character's vault-level
    /// sub data, so the refresh cost rises or falls with that level.
    /// </summary>
    private long GetPawnShopRefreshPrice()
    {
        NrMyCharInfo kCharInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
        int pricingIndex = COMMON_CONSTANT_Manager.GetInstance().GetValue(GAME.eCOMMON_CONSTANT.CommonConstant_PawnShopRefreshPricingIndex);

        PRICING_TABLE_INFO kPricingInfo = NrTSingleton<NrBaseTableManager>.Instance.GetPricingTableInfo(pricingIndex);
        long level = kCharInfo.GetCharSubData(GAME.eCHAR_SUBDATA.CharSubData_VaultLevel);
        // Example: vault level 3 reads index 3 of the refresh pricing table.
        long price = kPricingInfo.GetPriceByLevelIndex((int)level);
        return price;
    }
    #endregion

    /// <summary>
    /// Writes the three header counts and the soft-currency slider, which shows the held soft
    /// currency as a share of the capacity of the vault at the level of base entity 2.
    /// </summary>
    public void UpdateCurrency()
    {
        m_txtCurrHC.text = TextHelper.Display(NkUserInventory.GetInstance().Get_First_ItemCnt(70000));

        int softCurrency = NkUserInventory.GetInstance().Get_First_ItemCnt(78007);
        m_txtCurrSC.text = TextHelper.Display(softCurrency);

        m_txtCurrPC.text = TextHelper.Display(NkUserInventory.GetInstance().Get_First_ItemCnt(70001));

        NrMyCharInfo kCharInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;

        // get the current vault level
        NkBaseEntityList kEntityList = kCharInfo.GetBaseEntityList();
        NkBaseEntityInfo kVaultInfo = kEntityList.GetEntityInfo(2);
        int baseLevel = kVaultInfo.m_kBase.nLevel;
        VAULT_INFO vaultInfo = NrTSingleton<NrBaseTableManager>.Instance.GetVaultInfo(baseLevel);
        int maxSoftCurrency = vaultInfo.GetCapacitySoftCurrency();

        // Example: 2,500 held of a 10,000 capacity gives 0.25 times the slider's span, so a 0 to 1
        // slider shows 0.25.
        m_sliCurrSC.value = (softCurrency / (float)maxSoftCurrency) * (m_sliCurrSC.maxValue - m_sliCurrSC.minValue);
    }

    /// <summary>
    /// Builds the Resources content directly, then calls the other tab handlers with false, which
    /// return early, with the pawn handler also hiding its refresh controls. The featured toggle is
    /// hidden here, so it cannot be clicked; the featured content is built only when
    /// SelectTab(FEATURED) turns it on.
    /// </summary>
    public void InitShop()
    {
        // Initializes the tabs, starting on the Resource tab
        InitResourcesTab(true);
        InitBattleTab(false);
        InitSpecialsTab(false);
        InitDailyDealsTab(false);
        InitPawnTab(false);

        m_tglFeaturedTab.gameObject.SetActive(false);
        // Setting isOn fires the resources handler only if the value changes, so the content built
        // above is not rebuilt when the toggle was already on.
        m_tglResourcesTab.isOn = true;
    }
	
	/// <summary>
	/// Rebuilds only the tab whose toggle is on, because each handler returns early on false.
	/// </summary>
	public void RefreshShop()
	{
		InitResourcesTab (m_tglResourcesTab.isOn);
		InitBattleTab (m_tglBattleTab.isOn);
		InitSpecialsTab (m_tglSpecialsTab.isOn);
		InitDailyDealsTab (m_tglDailyDealsTab.isOn);
        InitPawnTab(m_tglPawnTab.isOn);

        // Restore the Scroll-Bar position.
        m_scrContentScrollbar.value = m_scrollBarCurrPos;
        m_scrollBarCurrPos = 0.0f;

        // Also asks the manager to update its pawn timer, so a purchase refresh picks up timer
        // changes.
        NrTSingleton<ItemMallItemManager>.Instance.UpdatePawnTimer();
	}

	/// <summary>
	/// Finds which tab holds the given mall index and selects it. InitShop runs first, so
	/// m_resourcesList is fresh; the other lists are copied from their groups here because they are
	/// filled only when their tab is built. SelectTab flips the toggle at the end of the frame,
	/// after RefreshShop has already run, and that toggle change rebuilds the matching tab. Groups
	/// are searched in tab order, so an index in two groups picks the earlier one, and an index in
	/// none leaves the shop on Resources.
	/// </summary>
	public void JumpToItem(long itemIndex)
	{
		Debug.Log("JUMPING TO ITEM ID: " + itemIndex);
        InitShop();

		foreach (ITEM_MALL_ITEM item in m_resourcesList)
		{
			if (item.m_Idx == itemIndex)
			{
				SelectTab(eSHOP_MAIN_TAB.RESOURCES);
                RefreshShop();
				return;
			}
		}
		
		// Same group ids as the tab handlers: 9 resources, 6 battle, 10 specials, 100 daily deals,
		// 101 pawn.
		m_battleList = new List<ITEM_MALL_ITEM>(NrTSingleton<ItemMallItemManager>.Instance.GetGroup(6));
		foreach (ITEM_MALL_ITEM item in m_battleList)
		{
			if (item.m_Idx == itemIndex)
			{
				SelectTab(eSHOP_MAIN_TAB.BATTLE);
                RefreshShop();
				return;
			}
		}
		
		m_specialsList = new List<ITEM_MALL_ITEM>(NrTSingleton<ItemMallItemManager>.Instance.GetGroup(10));
		foreach (ITEM_MALL_ITEM item in m_specialsList)
		{
			if (item.m_Idx == itemIndex)
			{
				SelectTab(eSHOP_MAIN_TAB.SPECIALS);
                RefreshShop();
				return;
			}
		}
		
		m_dailyDealsList = new List<ITEM_MALL_ITEM>(NrTSingleton<ItemMallItemManager>.Instance.GetGroup(100));
		foreach (ITEM_MALL_ITEM item in m_dailyDealsList)
		{
			if (item.m_Idx == itemIndex)
			{
				SelectTab(eSHOP_MAIN_TAB.DAILY_DEALS);
                RefreshShop();
				return;
			}
		}
		
		m_pawnList = new List<ITEM_MALL_ITEM>(NrTSingleton<ItemMallItemManager>.Instance.GetGroup(101));
		foreach (ITEM_MALL_ITEM item in m_pawnList)
		{
			if (item.m_Idx == itemIndex)
			{
				SelectTab(eSHOP_MAIN_TAB.PAWN_SHOP);
                RefreshShop();

				return;
			}
		}
	}
    #region [ Featured Tab ]

    /// <summary>
    /// Builds cards for the manager's featured items with the same clear-and-clone steps as the
    /// other tabs, choosing the sold template when IsBuyCountLimit is false and the bundle template
    /// for bundles; it also hides the pawn timer texts and resets the scrollbar.
    /// </summary>
    private void InitFeaturedTab(bool triggered)
    {
        if (triggered == false)
        {
            return;
        }

        m_txtPawnResetDesc.gameObject.SetActive(false);
        m_txtPawnResetTime.gameObject.SetActive(false);

        m_scrContentScrollbar.value = 0;

        // Clear out old content items.
        foreach (Transform child in m_goItemTemplate.transform.parent)
        {
            // Keeps the three templates, which share this parent with the cards; Destroy takes
            // effect only at the end of the frame, so the children stay in place while this loop
            // walks them.
            if (child.gameObject != m_goItemTemplate && child.gameObject != m_goItemSoldTemplate && child.gameObject != m_goBundleItemTemplate)
            {
                UnityEngine.Object.Destroy(child.gameObject);
            }
        }

        //Init featured items.
        m_featuredList = new List<ITEM_MALL_ITEM>(NrTSingleton<ItemMallItemManager>.Instance.GetFeaturedItems());

        m_featuredItems = new List<ContentItem>(m_featuredList.Count);
        for (int i = 0; i < m_featuredList.Count; i++)
        {
            GameObject goItem = UnityEngine.Object.Instantiate<GameObject>(m_goItemTemplate);

            if (!NrTSingleton<ItemMallItemManager>.Instance.IsBuyCountLimit(m_featuredList[i]))
            {
                goItem = UnityEngine.Object.Instantiate<GameObject>(m_goItemSoldTemplate);
            }
            else if (NrTSingleton<ItemMallItemManager>.Instance.IsBundleItem(m_featuredList[i]))
            {
                goItem = UnityEngine.Object.Instantiate<GameObject>(m_goBundleItemTemplate);
                goItem.transform.SetAsFirstSibling();
            }

            m_featuredItems.Add(new ContentItem());
            int index = i;
            GetItemTemplateContents(m_featuredItems[index], goItem);
            // Set it up so that if the content setup returns false (unavailable), delete the template.
            if (!SetupContentItem(m_featuredItems[index], m_featuredList[index]))
            {
                UnityEngine.Object.Destroy(goItem);
            }

            // Set the parent and show the new media item.
            goItem.transform.SetParent(m_goContentPanel.transform, false);
            goItem.SetActive(true);
        }

        m_goItemTemplate.SetActive(false);
    }

    /// <summary>
    /// Highlights the slot at m_currFeaturedItem with a white pip, a visible buy button and a fully
    /// opaque image; every other slot that has a featured item gets a gray pip, a hidden button and
    /// alpha 0. Slots at or past the featured count are left untouched. Example: with two featured
    /// items and slot 1 current, slot 0 is grayed, slot 1 highlighted and slot 2 skipped.
    /// </summary>
    private void SetFeaturedItem()
	{
		for (int i = 0; i < m_imgFeaturedPips.Length; i++)
		{
			if (i < m_featuredList.Count)
			{
				// selected featured item
				if (i == m_currFeaturedItem)
				{
					m_imgFeaturedPips[i].color = Color.white;
					m_btnFeaturedBuy[i].gameObject.SetActive(true);
					
					// make only this featured item visible
					CanvasGroup canvasGroup = m_goFeaturedImage[i].GetComponent<CanvasGroup>();
					// An image without a CanvasGroup keeps its opacity; only the pip and button
					// change.
					if (canvasGroup != null)
					{
						canvasGroup.alpha = 1;
					}
				}
				
				// de-selected featured item
				else
				{
					m_imgFeaturedPips[i].color = Color.gray;
					m_btnFeaturedBuy[i].gameObject.SetActive(false);
					
					// hide this featured item
					CanvasGroup canvasGroup = m_goFeaturedImage[i].GetComponent<CanvasGroup>();
					if (canvasGroup != null)
					{
						canvasGroup.alpha = 0;
					}
				}
			}
		}
	}

    /// <summary>
    /// Shows the static animator and restarts its Static_loop state from normalized time 0; layer
    /// -1 lets the animator play the first state with that name.
    /// </summary>
    private void StartFeaturedImgDL()
    {
        m_doFeaturedStatic = true;
        m_animFeaturedStatic.gameObject.SetActive(true);
        m_animFeaturedStatic.Play("Static_loop", -1, 0);
    }

    private void FinishFeaturedImgDL(bool isSuccessful)
    {
    }
    #endregion

    #region [ Resources Tab ]

    /// <summary>
    /// Builds the Resources content from manager group 9. For each item it picks the sold template
    /// when IsBuyCountLimit is false, otherwise the bundle template for bundles, otherwise the
    /// normal template, then gathers the card's nodes and fills it; a card whose setup returns
    /// false is destroyed. The battle, specials, daily deals and pawn handlers repeat these steps
    /// with their own groups.
    /// </summary>
    private void InitResourcesTab(bool triggered)
    {
        if (triggered == false)
        {
            return;
        }

        m_txtPawnResetDesc.gameObject.SetActive(false);
        m_txtPawnResetTime.gameObject.SetActive(false);

        // Each build starts the list at 0; RefreshShop restores a saved position afterwards.
        m_scrContentScrollbar.value = 0;

        // Clear out old content items.
        foreach (Transform child in m_goItemTemplate.transform.parent)
        {
            if (child.gameObject != m_goItemTemplate && child.gameObject != m_goItemSoldTemplate && child.gameObject != m_goBundleItemTemplate)
            {
                UnityEngine.Object.Destroy(child.gameObject);
            }
        }

        //Init Resource Items.
        m_resourcesList = new List<ITEM_MALL_ITEM>(NrTSingleton<ItemMallItemManager>.Instance.GetGroup(9));

        m_resourcesItems = new List<ContentItem>(m_resourcesList.Count);
        for (int i = 0; i < m_resourcesList.Count; i++)
        {
            GameObject goItem = null;

            if (!NrTSingleton<ItemMallItemManager>.Instance.IsBuyCountLimit(m_resourcesList[i]))
            {
                goItem = UnityEngine.Object.Instantiate<GameObject>(m_goItemSoldTemplate);
            }
            else if (NrTSingleton<ItemMallItemManager>.Instance.IsBundleItem(m_resourcesList[i]))
            {
                goItem = UnityEngine.Object.Instantiate<GameObject>(m_goBundleItemTemplate);
                goItem.transform.SetAsFirstSibling();
            }
            else
            {
                goItem = UnityEngine.Object.Instantiate<GameObject>(m_goItemTemplate);
            }

            m_resourcesItems.Add(new ContentItem());
            int index = i;
            GetItemTemplateContents(m_resourcesItems[index], goItem);
            // Set it up so that if the content setup returns false (unavailable), delete the template.
            if (!SetupContentItem(m_resourcesItems[index], m_resourcesList[index]))
            {
                // Destroy is deferred to the end of the frame, so the SetParent and SetActive
                // below still run on this card before it is removed.
                UnityEngine.Object.Destroy(goItem);
            }

            // Set the parent and show the new media item.
            goItem.transform.SetParent(m_goContentPanel.transform, false);
            // Passing false to SetParent keeps the template's local layout values, so the clone
            // sits in the panel as the template does.
            goItem.SetActive(true);
        }

        // Keeps the normal template hidden; only its clones are activated.
        m_goItemTemplate.SetActive(false);
    }
    #endregion

    #region [ Battle Tab ]
    /// <summary>
    /// Same steps as InitResourcesTab using group 6, with one extra rule for sold-out bundles
    /// below.
    /// </summary>
    private void InitBattleTab(bool triggered)
    {
        if (triggered == false)
        {
            return;
        }

        m_txtPawnResetDesc.gameObject.SetActive(false);
        m_txtPawnResetTime.gameObject.SetActive(false);

        m_scrContentScrollbar.value = 0;

        // Clear out old content items.
        foreach (Transform child in m_goItemTemplate.transform.parent)
        {
            if (child.gameObject != m_goItemTemplate && child.gameObject != m_goItemSoldTemplate && child.gameObject != m_goBundleItemTemplate)
            {
                UnityEngine.Object.Destroy(child.gameObject);
            }
        }

        //Init Battle Items.
        m_battleList = new List<ITEM_MALL_ITEM>(NrTSingleton<ItemMallItemManager>.Instance.GetGroup(6));

        m_battleItems = new List<ContentItem>(m_battleList.Count);
        for (int i = 0; i < m_battleList.Count; i++)
        {
            GameObject goItem = null;

            if (!NrTSingleton<ItemMallItemManager>.Instance.IsBuyCountLimit(m_battleList[i]))
            {
                goItem = UnityEngine.Object.Instantiate<GameObject>(m_goItemSoldTemplate);
            }
            else if (NrTSingleton<ItemMallItemManager>.Instance.IsBundleItem(m_battleList[i]))
            {
                goItem = UnityEngine.Object.Instantiate<GameObject>(m_goBundleItemTemplate);
                goItem.transform.SetAsFirstSibling();
            }
            else
            {
                goItem = UnityEngine.Object.Instantiate<GameObject>(m_goItemTemplate);
            }

            m_battleItems.Add(new ContentItem());
            int index = i;
            GetItemTemplateContents(m_battleItems[index], goItem);
            // Set it up so that if the content setup returns false (unavailable), delete the template.
            if (NrTSingleton<ItemMallItemManager>.Instance.IsBundleItem(m_battleList[i]) && !NrTSingleton<ItemMallItemManager>.Instance.IsBuyCountLimit(m_battleList[i]))
            {
                // A sold-out bundle (a bundle whose IsBuyCountLimit is false) is destroyed without
                // any setup; other sold-out items are still filled on the sold template.
                UnityEngine.Object.Destroy(goItem);
            }
            else if (!SetupContentItem(m_battleItems[index], m_battleList[index]))
            {
                UnityEngine.Object.Destroy(goItem);
            }
            
            // Set the parent and show the new media item.
            goItem.transform.SetParent(m_goContentPanel.transform, false);
            goItem.SetActive(true);
        }

        m_goItemTemplate.SetActive(false);
    }
    #endregion

    #region [ Specials Tab ]

    /// <summary>
    /// Same steps as InitResourcesTab using group 10.
    /// </summary>
    private void InitSpecialsTab(bool triggered)
    {
        if (triggered == false)
        {
            return;
        }

        m_txtPawnResetDesc.gameObject.SetActive(false);
        m_txtPawnResetTime.gameObject.SetActive(false);

        m_scrContentScrollbar.value = 0;

        // Clear out old content items.
        foreach (Transform child in m_goItemTemplate.transform.parent)
        {
            if (child.gameObject != m_goItemTemplate && child.gameObject != m_goItemSoldTemplate && child.gameObject != m_goBundleItemTemplate)
            {
                UnityEngine.Object.Destroy(child.gameObject);
            }
        }

        //Init Specials Items.
        m_specialsList = new List<ITEM_MALL_ITEM>(NrTSingleton<ItemMallItemManager>.Instance.GetGroup(10));
    
        m_specialsItems = new List<ContentItem>(m_specialsList.Count);
        for (int i = 0; i < m_specialsList.Count; i++)
        {
            GameObject goItem = null;

            if (!NrTSingleton<ItemMallItemManager>.Instance.IsBuyCountLimit(m_specialsList[i]))
            {
                goItem = UnityEngine.Object.Instantiate<GameObject>(m_goItemSoldTemplate);
            }
            else if (NrTSingleton<ItemMallItemManager>.Instance.IsBundleItem(m_specialsList[i]))
            {
                goItem = UnityEngine.Object.Instantiate<GameObject>(m_goBundleItemTemplate);
                goItem.transform.SetAsFirstSibling();
            }
            else
            {
                goItem = UnityEngine.Object.Instantiate<GameObject>(m_goItemTemplate);
            }

            m_specialsItems.Add(new ContentItem());
            int index = i;
            GetItemTemplateContents(m_specialsItems[index], goItem);
            // Set it up so that if the content setup returns false (unavailable), delete the template.
            if (!SetupContentItem(m_specialsItems[index], m_specialsList[index]))
            {
                UnityEngine.Object.Destroy(goItem);
            }

            // Set the parent and show the new media item.
            goItem.transform.SetParent(m_goContentPanel.transform, false);
            goItem.SetActive(true);
        }

        m_goItemTemplate.SetActive(false);
    }
    #endregion

    #region [ Daily Deals Tab ]

    /// <summary>
    /// Same steps as InitResourcesTab using group 100.
    /// </summary>
    private void InitDailyDealsTab(bool triggered)
    {
        if (triggered == false)
        {
            return;
        }

        m_txtPawnResetDesc.gameObject.SetActive(false);
        m_txtPawnResetTime.gameObject.SetActive(false);

        m_scrContentScrollbar.value = 0;

        // Clear out old content items.
        foreach (Transform child in m_goItemTemplate.transform.parent)
        {
            if (child.gameObject != m_goItemTemplate && child.gameObject != m_goItemSoldTemplate && child.gameObject != m_goBundleItemTemplate)
            {
                UnityEngine.Object.Destroy(child.gameObject);
            }
        }

        //Init DailyDeals Items.
        m_dailyDealsList = new List<ITEM_MALL_ITEM>(NrTSingleton<ItemMallItemManager>.Instance.GetGroup(100));

        m_dailyDealsItems = new List<ContentItem>(m_dailyDealsList.Count);
        for (int i = 0; i < m_dailyDealsList.Count; i++)
        {
            GameObject goItem = null;

            if (!NrTSingleton<ItemMallItemManager>.Instance.IsBuyCountLimit(m_dailyDealsList[i]))
            {
                goItem = UnityEngine.Object.Instantiate<GameObject>(m_goItemSoldTemplate);
            }
            else if (NrTSingleton<ItemMallItemManager>.Instance.IsBundleItem(m_dailyDealsList[i]))
            {
                goItem = UnityEngine.Object.Instantiate<GameObject>(m_goBundleItemTemplate);
                goItem.transform.SetAsFirstSibling();
            }
            else
            {
                goItem = UnityEngine.Object.Instantiate<GameObject>(m_goItemTemplate);
            }

            m_dailyDealsItems.Add(new ContentItem());
            int index = i;
            GetItemTemplateContents(m_dailyDealsItems[index], goItem);
            // Set it up so that if the content setup returns false (unavailable), delete the template.
            if (!SetupContentItem(m_dailyDealsItems[index], m_dailyDealsList[index]))
            {
                UnityEngine.Object.Destroy(goItem);
            }

            // Set the parent and show the new media item.
            goItem.transform.SetParent(m_goContentPanel.transform, false);
            goItem.SetActive(true);
        }

        m_goItemTemplate.SetActive(false);
    }
    #endregion

    #region [ Pawn Tab ]

    /// <summary>
    /// Same steps as InitResourcesTab using group 101, plus the pawn timer. On false it only hides
    /// the refresh label and both refresh buttons, so leaving the pawn tab removes them; on true it
    /// shows the reset texts with the time left until the manager's pawn timer, clamped at 0.
    /// </summary>
    private void InitPawnTab(bool triggered)
    {
        if (triggered == false)
        {
            m_lblPawnRefresh.gameObject.SetActive(false);
            m_btnPawnRefresh.gameObject.SetActive(false);
            m_btnPawnRefreshDisabled.gameObject.SetActive(false);

            return;
        }

        m_txtPawnResetDesc.gameObject.SetActive(true);
        m_txtPawnResetTime.gameObject.SetActive(true);

        long curTime = PublicMethod.GetCurTime();
        // Example: a timer 90 seconds ahead gives 90; one already passed gives a negative value
        // that the next line turns into 0.
        int nextRefresh = (int)(NrTSingleton<ItemMallItemManager>.Instance.m_pawnTimer - curTime);
        nextRefresh = nextRefresh < 0 ? 0 : nextRefresh;

        m_txtPawnResetTime.text = TextHelper.SecondsToHoursMinutesLeft(nextRefresh);
        // Clear the content.
        m_scrContentScrollbar.value = 0;

        // Clear out old content items.
        foreach (Transform child in m_goItemTemplate.transform.parent)
        {
            if (child.gameObject != m_goItemTemplate && child.gameObject != m_goItemSoldTemplate && child.gameObject != m_goBundleItemTemplate)
            {
                UnityEngine.Object.Destroy(child.gameObject);
            }
        }

        //Init Pawn Items.
        m_pawnList = new List<ITEM_MALL_ITEM>(NrTSingleton<ItemMallItemManager>.Instance.GetGroup(101));

        m_pawnItems = new List<ContentItem>(m_pawnList.Count);
        for (int i = 0; i < m_pawnList.Count; i++)
        {
            GameObject goItem = null;

            if (!NrTSingleton<ItemMallItemManager>.Instance.IsBuyCountLimit(m_pawnList[i]))
            {
                goItem = UnityEngine.Object.Instantiate<GameObject>(m_goItemSoldTemplate);
            }
            else if (NrTSingleton<ItemMallItemManager>.Instance.IsBundleItem(m_pawnList[i]))
            {
                goItem = UnityEngine.Object.Instantiate<GameObject>(m_goBundleItemTemplate);
                goItem.transform.SetAsFirstSibling();
            }
            else
            {
                goItem = UnityEngine.Object.Instantiate<GameObject>(m_goItemTemplate);
            }

            m_pawnItems.Add(new ContentItem());
            int index = i;
            GetItemTemplateContents(m_pawnItems[index], goItem);
            // Set it up so that if the content setup returns false (unavailable), delete the template.
            if (!SetupContentItem(m_pawnItems[index], m_pawnList[index]))
            {
                UnityEngine.Object.Destroy(goItem);
            }

            // Set the parent and show the new media item.
            goItem.transform.SetParent(m_goContentPanel.transform, false);
            goItem.SetActive(true);
        }

        m_goItemTemplate.SetActive(false);
    }

    /// <summary>
    /// Fills a ContentItem by scanning every node of the card, inactive ones included, and matching
    /// on names. The card root's Button becomes the purchase button. Nodes a template lacks leave
    /// their fields null, and a null card leaves the whole item empty.
    /// </summary>
    private void GetItemTemplateContents(ContentItem contentItem, GameObject goItem)
    {
        if (goItem == null)
        {
            return;
        }

        contentItem.btnPurchase = goItem.GetComponent<Button>();

        Transform[] components = goItem.GetComponentsInChildren<Transform>(true);
        foreach (Transform trm in components)
        {
            switch (trm.name)
            {
                // Names.
                case "name_txt":
                    contentItem.txtName = trm.GetComponent<Text>();
                    break;
                case "amount_txt":
                    contentItem.txtItemCount = trm.GetComponent<Text>();
                    break;

                // Limits.
                case "art":
                    contentItem.imgItemImage = trm.GetComponent<Image>();
                    break;
                case "banners":
                    // Once a banners or expires node exists, the child paths read here are
                    // required as well.
                    contentItem.imgItemLimit = trm.Find("sale").GetComponent<Image>();
                    contentItem.txtItemLimitLabel = trm.Find("sale/txt/lbl").GetComponent<Text>();
                    contentItem.txtItemLimitAmount = trm.Find("sale/txt/#_txt").GetComponent<Text>();
                    break;
                case "expires":
                    contentItem.imgItemTimeLimit = trm.GetComponent<Image>();
                    contentItem.lblItemTimeLimit = trm.Find("txt/lbl").GetComponent<Text>();
                    contentItem.txtItemTimeLimit = trm.Find("txt/#_txt").GetComponent<Text>();
                    break;

                // Images.
                case "single":
                    // The enhancement texture, shard root and shard portrait are all read from the
                    // single node, so a card with that node must carry all three.
                    contentItem.imgItemEnhancementTexture = trm.Find("enhancement").GetComponent<RawImage>();
                    contentItem.goShardTexture = trm.Find("soldier_shard").gameObject;
                    contentItem.imgShardTexture = trm.Find("soldier_shard/msk/portrait").GetComponent<RawImage>();
                    break;
                case "bundle_img":
                    contentItem.imgBundleImage = trm.GetComponent<RawImage>();
                    break;

                // Prices.
                case "price":
                    // goPriceCash is the price text node itself, while goPriceNotCash below is the
                    // whole currency node with its icon.
                    contentItem.txtPriceCash = trm.Find("price_txt").GetComponent<Text>();
                    contentItem.goPriceCash = trm.Find("price_txt").gameObject;
                    break;
                case "currency":
                    contentItem.txtPriceNotCash = trm.Find("price_txt").GetComponent<Text>();
                    contentItem.goPriceNotCash = trm.gameObject;
                    contentItem.imgPriceNotCash = trm.Find("hc").GetComponent<Image>();
                    break;
            }
        }
    }

    /// <summary>
    /// Returns the supply setup's result; false makes the calling tab handler destroy the card.
    /// </summary>
    private bool SetupContentItem(ContentItem contentItem, ITEM_MALL_ITEM mallItem)
    {
        bool canShow = SetupContentItemSupply(contentItem, mallItem);

        return canShow;
    }

    /// <summary>
    /// Fills one card and reports whether it may be shown. It rejects inactive items, pawn-coin
    /// items outside the manager's current pawn group, bundles with no matching enabled duration
    /// entry, and bundles with a purchase limit whose IsBuyCountLimit is false. It then sets art,
    /// soft-currency amounts, name, limit banner, item count and price, and adds the purchase
    /// listener only when IsBuyCountLimit is true.
    /// </summary>
    private bool SetupContentItemSupply(ContentItem contentItem, ITEM_MALL_ITEM mallItem)
    {
        bool canShow = true;
        if (!mallItem.m_isActive)
        {
            return false;
        }

        // Don't show any items that don't apply to the current pawn shop.
        if (mallItem.m_nMoneyType == (int)GAME.eITEMMALL_MONEY_TYPE.ITEMMALL_MONEY_PAWNCOIN &&
                mallItem.m_nEventParameter != NrTSingleton<ItemMallItemManager>.Instance.m_pawnGroup)
        {
            // Pawn-coin items are listed only for the pawn group the manager currently holds,
            // matched through m_nEventParameter.
            return false;
        }

        // Bundle prices and Time limits.
        if (NrTSingleton<ItemMallItemManager>.Instance.IsBundleItem(mallItem))
        {
            // A bundle is shown only while an enabled duration entry shares its loot table; each
            // match writes the expiry text, so with several matches the last one's time is shown.
            bool isItemValid = false;
            foreach (GAME.ITEMMALL_DURATION_INFO info in NrTSingleton<ItemMallItemManager>.Instance.m_enabledDurationItems)
            {
                if (info.i32LootTableUnique == mallItem.m_nLootTableUnique)
                {
                    // Seconds until the entry's end time, cast to int for the time-left text.
                    long timeLeft = (info.i64EndTime - PROTOCOL.PublicMethod.GetCurTime());

                    contentItem.lblItemTimeLimit.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromShop("10203");
                    contentItem.txtItemTimeLimit.text = TextHelper.SecondsToHoursMinutesLeft((int)timeLeft);
                    contentItem.imgItemTimeLimit.gameObject.SetActive(true);

                    isItemValid = true;
                }
            }

            if (!isItemValid)
            {
                return false;
            }

            // Handle Purchase limits.
            if (mallItem.m_nPurchaseLimit > 0 && !NrTSingleton<ItemMallItemManager>.Instance.IsBuyCountLimit(mallItem))
            {
                // A limited bundle whose IsBuyCountLimit is false is hidden rather than shown as
                // sold.
                return false;
            }
        }

        // Item Art.
        if (mallItem.m_nLootTableUnique > 0)
        {
            // Atlas art is used for featured items (m_strRecommendImg) and for plain items that
            // are neither bundles nor pawn-coin items (m_strImg). Bundles and pawn-coin items
            // leave sprite null and take the texture paths below.
            if (contentItem.imgItemImage != null)
            {
                Sprite sprite = null;
                if (mallItem.m_isFeatured)
                {
                    sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite(mallItem.m_strRecommendImg, SpriteSheetManager.SourceFile.SoC_Texture_Atlas_Art_2048);
                    contentItem.imgItemImage.sprite = sprite;
                }
                else if (!NrTSingleton<ItemMallItemManager>.Instance.IsBundleItem(mallItem) && mallItem.m_nMoneyType != (int)GAME.eITEMMALL_MONEY_TYPE.ITEMMALL_MONEY_PAWNCOIN)
                {
                    sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite(mallItem.m_strImg, SpriteSheetManager.SourceFile.SoC_Texture_Atlas_Art_2048);
                    contentItem.imgItemImage.sprite = sprite;
                }

                if (sprite == null)
                {
                    if (mallItem.m_nMoneyType == (int)GAME.eITEMMALL_MONEY_TYPE.ITEMMALL_MONEY_PAWNCOIN)
                    {
                        // Pawn items whose image name starts with ui_enhancement show an
                        // enhancement texture keyed by the loot table id; any other pawn image
                        // name is parsed as an integer for the shard portrait, so it must be
                        // numeric or Convert.ToInt32 throws.
                        if (mallItem.m_strImg.StartsWith("ui_enhancement"))
                        {
                            contentItem.imgItemEnhancementTexture.enabled = true;

                            // The texture component is added once and reused when the card's node
                            // already has one.
                            ItemTexture_UGUI itemTexture = contentItem.imgItemEnhancementTexture.gameObject.GetComponent<ItemTexture_UGUI>();
                            if (itemTexture == null)
                            {
                                itemTexture = contentItem.imgItemEnhancementTexture.gameObject.AddComponent<ItemTexture_UGUI>();
                            }
                            itemTexture.SetEnhanceMaterialImageTexture((int)mallItem.m_nLootTableUnique);
                        }
                        else
                        {
                            contentItem.goShardTexture.SetActive(true);

                            ItemTexture_UGUI itemTexture = contentItem.imgShardTexture.gameObject.GetComponent<ItemTexture_UGUI>();
                            if (itemTexture == null)
                            {
                                itemTexture = contentItem.imgShardTexture.gameObject.AddComponent<ItemTexture_UGUI>();
                            }
                            itemTexture.SetSolImageTexture(UnityForms.eCharImageType.ICT_SMALL, Convert.ToInt32(mallItem.m_strImg), 1);
                        }
                    }
                    else if (NrTSingleton<ItemMallItemManager>.Instance.IsBundleItem(mallItem))
                    {
                        // Bundle art goes to the bundle RawImage by image name.
                        ItemTexture_UGUI itemTexture = contentItem.imgBundleImage.gameObject.GetComponent<ItemTexture_UGUI>();
                        if (itemTexture == null)
                        {
                            itemTexture = contentItem.imgBundleImage.gameObject.AddComponent<ItemTexture_UGUI>();
                        }
                        itemTexture.SetGachaPanelImageTexture(mallItem.m_strImg, null);
                    }
                }
            }
        }
        // Soft Currency Art.
        else if (mallItem.m_nGetMoney > 0)
        {
            // Reached only by items without a loot table and with a positive m_nGetMoney, which
            // acts as a percentage of the vault space still free.
            if (contentItem.imgItemIcon != null)
            {
                contentItem.imgItemIcon.sprite = SpriteSheetCommon.GetSpriteByItemUnique(78007);
            }

            NrMyCharInfo myInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;

            // Get Current Vault level.
            NkBaseEntityList kEntityList = myInfo.GetBaseEntityList();
            // Same vault lookup as UpdateCurrency: the capacity comes from the vault table at the
            // level of base entity 2.
            NkBaseEntityInfo kVaultInfo = kEntityList.GetEntityInfo(2);
            int baseLevel = kVaultInfo.m_kBase.nLevel;
            VAULT_INFO vaultInfo = NrTSingleton<NrBaseTableManager>.Instance.GetVaultInfo(baseLevel);
            int maxSoftCurrency = vaultInfo.GetCapacitySoftCurrency();

            // Get the amount of soft currency we have left to fill
            int softCurrencyLeft = maxSoftCurrency - NkUserInventory.GetInstance().Get_First_ItemCnt(78007);
            // Clamped so a count above capacity counts as no space left.
            softCurrencyLeft = Mathf.Max(0, softCurrencyLeft);

            // Get the amount of soft currency we will receive.
            int softCurrencyAmount = (int)(softCurrencyLeft * (mallItem.m_nGetMoney / 100.0f));

            // If they're max SC, the amount to call in will be 0 SC. Set a min of 1000 SC.
            if (softCurrencyAmount == 0)
            {
                // Example: 5 free and m_nGetMoney 10 gives int(0.5) = 0, which is raised to 1,000
                // here and capped back to 5 below.
                softCurrencyAmount = 1000;
            }

            // But they can't receive more than still fits in the vault.
            if (softCurrencyAmount > softCurrencyLeft)
            {
                // Example: 20,000 free and m_nGetMoney 50 gives 10,000, which fits and is kept.
                softCurrencyAmount = softCurrencyLeft;
            }

            // Get the amount of gold for "x SC for 1 gold" prices.
            int goldAmount = (int)Mathf.CeilToInt(softCurrencyAmount / 1000.0f);

            // The gold price above is 1 per started 1,000: 10,000 gives 10, 1,500 gives 2 and 5
            // gives 1.
            if (contentItem.txtItemCount != null)
            {
                contentItem.txtItemCount.text = TextHelper.Display(softCurrencyAmount);
            }

            // For gem-priced offers the GEM case below leaves this text alone when m_nGetMoney is
            // positive, so this computed gold is the price shown.
            if (contentItem.txtPriceNotCash != null)
            {
                contentItem.txtPriceNotCash.text = TextHelper.Display(goldAmount);
            }
        }

        // Name.
        contentItem.txtName.text = NrTSingleton<ItemMallItemManager>.Instance.Get_ItemName(mallItem.m_strTextKey);
        // Item Limit.
        if (!NrTSingleton<ItemMallItemManager>.Instance.IsBundleItem(mallItem))
        {
            // Shows the total purchase limit, not the purchases left, and only while the player
            // has bought fewer than that limit.
            if (mallItem.m_nPurchaseLimit > 0 && NrTSingleton<ItemMallItemManager>.Instance.GetBuyCount(mallItem.m_Idx) < mallItem.m_nPurchaseLimit)
            {
                contentItem.txtItemLimitLabel.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromShop("10200");
                contentItem.txtItemLimitAmount.text = mallItem.m_nPurchaseLimit.ToString();
                contentItem.imgItemLimit.gameObject.SetActive(true);
            }

            // Item Amount.
            if (mallItem.m_nItemAmount > 0)
            {
                // For a soft-currency offer with no m_nItemAmount, the else branch disables the
                // amount label written above.
                contentItem.txtItemCount.text = "x" + TextHelper.Display(mallItem.m_nItemAmount);
                contentItem.txtItemCount.enabled = true;
            }
            else
            {
                contentItem.txtItemCount.enabled = false;
            }
        }

        // With a pricing table the price is indexed by the player's buy count, so the first
        // purchase reads index 0 and the second index 1; when the lookup returns null the flat
        // m_nPrice is used.
        PRICING_TABLE_INFO priceTableInfo = NrTSingleton<NrBaseTableManager>.Instance.GetPricingTableInfo(mallItem.m_nPriceTableID);
        int buyCount = NrTSingleton<ItemMallItemManager>.Instance.GetBuyCount(mallItem.m_Idx);
        // Price.
        switch ((GAME.eITEMMALL_MONEY_TYPE)mallItem.m_nMoneyType)
        {
            case (GAME.eITEMMALL_MONEY_TYPE.ITEMMALL_MONEY_REAL):
                contentItem.goPriceCash.SetActive(true);
                contentItem.goPriceNotCash.SetActive(false);

                // Real-money prices are stored in hundredths: 499 shows as 4.99, formatted by C2
                // with the current culture's currency symbol.
                float priceInDollars = mallItem.m_nPrice / 100.0f;
                if (priceTableInfo != null)
                {
                    priceInDollars = (float)priceTableInfo.GetPriceByLevelIndex(buyCount) / 100.0f;
                }

                contentItem.txtPriceCash.text = string.Format("{0:C2}", priceInDollars);
                break;

            case (GAME.eITEMMALL_MONEY_TYPE.ITEMMALL_MONEY_GEM):
                contentItem.goPriceCash.SetActive(false);
                contentItem.goPriceNotCash.SetActive(true);

                // The conditional check for sale items is to ensure that they can't buy a refill 10 SC for 10 gold.
                if (mallItem.m_nGetMoney <= 0)
                {
                    long priceInGold = mallItem.m_nPrice;
                    if (priceTableInfo != null)
                    {
                        priceInGold = priceTableInfo.GetPriceByLevelIndex(buyCount);
                    }

                    contentItem.txtPriceNotCash.text = TextHelper.Display(priceInGold);
                }

                // Gem prices use the icon of item 70000, the same item counted in the header HC
                // label; soft-currency prices below use 78007 and pawn-coin prices 70001, matching
                // the other two header labels.
                contentItem.imgPriceNotCash.sprite = SpriteSheetCommon.GetSpriteByItemUnique(70000);
                break;

            case (GAME.eITEMMALL_MONEY_TYPE.ITEMMALL_MONEY_SC):
                contentItem.goPriceCash.SetActive(false);
                contentItem.goPriceNotCash.SetActive(true);
                long priceInCoins = mallItem.m_nPrice;
                if (priceTableInfo != null)
                {
                    priceInCoins = priceTableInfo.GetPriceByLevelIndex(buyCount);
                }

                contentItem.txtPriceNotCash.text = TextHelper.Display(priceInCoins);
                contentItem.imgPriceNotCash.sprite = SpriteSheetCommon.GetSpriteByItemUnique(78007);
                break;

            case (GAME.eITEMMALL_MONEY_TYPE.ITEMMALL_MONEY_PAWNCOIN):
                contentItem.goPriceCash.SetActive(false);
                contentItem.goPriceNotCash.SetActive(true);
                long priceInPawnCoins = mallItem.m_nPrice;
                if (priceTableInfo != null)
                {
                    priceInPawnCoins = priceTableInfo.GetPriceByLevelIndex(buyCount);
                }

                contentItem.txtPriceNotCash.text = TextHelper.Display(priceInPawnCoins);
                contentItem.imgPriceNotCash.sprite = SpriteSheetCommon.GetSpriteByItemUnique(70001);
                break;
        }

        // Button.
        if (NrTSingleton<ItemMallItemManager>.Instance.IsBuyCountLimit(mallItem))
        {
            // The lambda captures this card and item; each card is rebuilt on every tab build, so
            // listeners do not accumulate on one button. Without the listener the card's button
            // does nothing.
            contentItem.btnPurchase.onClick.AddListener(() => OnClickItemPurchase(mallItem, contentItem));
        }
        return canShow;
    }

    private bool SetupContentItemBoost(ContentItem contentItem, ITEM_MALL_ITEM mallItem)
    {
        bool canShow = true;
        return canShow;
    }
    #endregion
    
    /// <summary>
    /// Runs per frame: counts the swipe timer down and updates the pawn timer text, prices and
    /// refresh buttons.
    /// </summary>
    public override void Update()
    {
        m_swipeTimer -= Time.deltaTime;
        UpdatePawnShopInfo();
    }

    /// <summary>
    /// Registers the item with the manager as an item-mall trade, then asks the server whether it
    /// can be traded, identified by m_Idx; a null item sends nothing.
    /// </summary>
    private void PurchaseItem(ITEM_MALL_ITEM itemMallInfo)
    {
        if (itemMallInfo == null)
        {
            return;
        }

        NrTSingleton<ItemMallItemManager>.Instance.SetTradeItem(itemMallInfo, ItemMallItemManager.eItemMall_SellType.ITEMMALL);

        GS_ITEMMALL_CHECK_CAN_TRADE_REQ req = new GS_ITEMMALL_CHECK_CAN_TRADE_REQ();
        req.MallIndex = itemMallInfo.m_Idx;
        SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.GP_CLI_GS_ITEMMALL_CHECK_CAN_TRADE_REQ, req);
    }

    /// <summary>
    /// Sends a user-buff purchase request for the given mall index.
    /// </summary>
    private void PurchaseBoost(long mallIndex)
    {
        GS_USERBUFF_PURCHASE_REQ req = new GS_USERBUFF_PURCHASE_REQ();
        req.nMallIndex = mallIndex;
        SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.GP_GS_CLI_USERBUFF_PURCHASE_REQ, req);
    }

    /// <summary>
    /// Pops the screen view pushed in SetComponent and, when the main HUD form exists, shows it
    /// again and lets it resume.
    /// </summary>
    public override void OnClose()
    {
        base.OnClose();
        NrTSingleton<StateTracker>.Instance.PopScreenView (eScreenViewType.eScreenViewType_IAP);
        Main_HUD_Dlg_UGUI hud = (NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIN_HUD_DLG) as Main_HUD_Dlg_UGUI);
        if (hud != null)
        {
            hud.Show();
            hud.ReturnFromDlg();
        }
    }
	
	private void OnClickClose()
	{
        Close();
    }
	
	/// <summary>
	/// Sends the gacha info and gacha event info requests back to back, without waiting on either.
	/// </summary>
	private void OnClickSatelliteTruck()
	{
		PlaySoundClick();
		
		PROTOCOL.GAME.GS_GACHA_INFO_REQ kReq = new PROTOCOL.GAME.GS_GACHA_INFO_REQ();
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GP_CLI_GS_GACHA_INFO_REQ, kReq );
		
		PROTOCOL.GAME.GS_GACHA_EVENT_INFO_REQ kEventReq = new PROTOCOL.GAME.GS_GACHA_EVENT_INFO_REQ();
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GP_GS_CLI_GACHA_EVENT_INFO_REQ, kEventReq );
	}
	
	/// <summary>
	/// Passes a null card to OnClickItemPurchase.
	/// </summary>
	private void OnClickFeaturedBuy(ITEM_MALL_ITEM itemMallInfo)
	{
		PlaySoundClick();
		OnClickItemPurchase(itemMallInfo, null);
	}

    /// <summary>
    /// Shows or hides the given info panel to match the toggle value.
    /// </summary>
    private void OnClickContentInfo(bool isOn, GameObject goInfoPanel)
    {
        PlaySoundClick();
        goInfoPanel.SetActive(isOn);
    }

    /// <summary>
    /// Saves the scroll position for RefreshShop and keeps the item in m_purchasedItem for
    /// ShowReceivedLoot, then opens the bundle or single-item confirm dialog. The single-item
    /// dialog receives the card's current sprite and whether the price is in pawn coins; no
    /// purchase request is sent here.
    /// </summary>
    private void OnClickItemPurchase(ITEM_MALL_ITEM itemMallInfo, ContentItem contentItem)
	{
        m_scrollBarCurrPos = m_scrContentScrollbar.value;

        m_purchasedItem = itemMallInfo;
        if (NrTSingleton<ItemMallItemManager>.Instance.IsBundleItem(m_purchasedItem))
        {
            Shop_Confirm_Purchase_Bundle_UGUI purchaseBundle = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.SHOP_CONFIRM_PURCHASE_BUNDLE_DLG) as Shop_Confirm_Purchase_Bundle_UGUI;
            purchaseBundle.SetItem(itemMallInfo, eShopPurchaseSource.eShopPurchaseSource_SHOP);
        }
        else
        {
            Shop_Confirm_Purchase_UGUI purchaseItem = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.SHOP_CONFIRM_PURCHASE_DLG) as Shop_Confirm_Purchase_UGUI;
            purchaseItem.SetItem(itemMallInfo, contentItem.imgItemImage.sprite, itemMallInfo.m_nMoneyType == (int)GAME.eITEMMALL_MONEY_TYPE.ITEMMALL_MONEY_PAWNCOIN, eShopPurchaseSource.eShopPurchaseSource_SHOP);
        }
	}
	
	/// <summary>
	/// Records how far the swipe rect's first child moved since the last call and stores its new x;
	/// calls made while m_swipeTimer is positive stop there.
	/// </summary>
	private void OnFeaturedSwipe(Vector2 moveVec)
	{
	    float snapDistance = m_lastSwipePosX - m_srSwipeRect.transform.GetChild(0).localPosition.x;
	    m_lastSwipePosX = m_srSwipeRect.transform.GetChild(0).localPosition.x;
	    
	    if (m_swipeTimer > 0)
			return;
	}

    private void PlaySoundClick()
    {
    }

    #region [ UI Button Functions ]
    /// <summary>Mini Shop Button Functions.</summary>
    private void OnClickHardCurrency()
    {
        // Opens the low-currency dialog for item 70000 with the held count and 0 as the last
        // argument.
        Shop_LowCurrency_UGUI miniShop = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.SHOP_LOWCURRENCY_DLG) as Shop_LowCurrency_UGUI;
        miniShop.SetMiniShopType(Shop_LowCurrency_UGUI.MINISHOP_TYPE.MINISHOP_HC, 70000, NkUserInventory.GetInstance().Get_First_ItemCnt(70000), 0);
    }

    private void OnClickSoftCurrency()
    {
        Shop_LowCurrency_UGUI miniShop = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.SHOP_LOWCURRENCY_DLG) as Shop_LowCurrency_UGUI;
        // Same dialog for item 78007, the soft currency shown in the header.
        miniShop.SetMiniShopType(Shop_LowCurrency_UGUI.MINISHOP_TYPE.MINISHOP_SC, 78007, NkUserInventory.GetInstance().Get_First_ItemCnt(78007), 0);
    }

    private void OnClickPawnCoins()
    {
    }

    /// <summary>
    /// Marks a refresh as pending before sending, so UpdatePawnShopInfo keeps the disabled button
    /// showing and a second tap cannot resend; RefreshPawnShop clears the flag.
    /// </summary>
    private void OnClickPawnRefresh()
    {
        m_bIsWaitingForPawnRefresh = true;

        // Disable the button so that they can't click it twice.
        m_btnPawnRefresh.gameObject.SetActive(false);
        m_btnPawnRefreshDisabled.gameObject.SetActive(true);

        GS_ITEMMALL_NEXT_PAWN_CYCLE_REQ kReq = new GS_ITEMMALL_NEXT_PAWN_CYCLE_REQ();
        SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.GP_CLI_GS_ITEMMALL_NEXT_PAWN_CYCLE_REQ, kReq);
    }

    private void OnClickPawnRefreshDisabled()
    {
        // If they can't afford the refresh and press the greyed-out button, open the
        // minishop to buy more hard currency. Otherwise do nothing.
        if (!CanAffordToRefreshPawnShop())
        {
            Shop_LowCurrency_UGUI miniShop = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.SHOP_LOWCURRENCY_DLG) as Shop_LowCurrency_UGUI;
            // Passes the current refresh price as the last argument, where the header buttons pass
            // 0.
            miniShop.SetMiniShopType(Shop_LowCurrency_UGUI.MINISHOP_TYPE.MINISHOP_HC, 70000, NkUserInventory.GetInstance().Get_First_ItemCnt(70000), GetPawnShopRefreshPrice());
        }
    }
    #endregion

    #region [ Received Loot Code ]
    /// <summary>
    /// Hides the overlay heading and tap text, then rebuilds the shop so new counts, sold states
    /// and the saved scroll position take effect.
    /// </summary>
    private void CloseReceivedWindow()
    {
        // get rid of the YOU OBTAINED, !!TAP TO CONTINUE words
        m_txtReceivedItemsComplete.gameObject.SetActive(false);
        m_goReceivedHeading.SetActive(false);

        RefreshShop();
    }

    // this function came about once we discovered that sometimes the shop products that you buy might not
    // contain an idx and that we get table & non-table based loot tables. we also keep track of the
    // amounts even though they differ from the loot table's amount because sometimes there is a bonus
    public void ShowReceivedLoot()
    {
        // Some items may try to pay with gems/coins, so if we had used the 
        //	currency then we will use the temporarily stored purchased item.
        if (m_outOfCurrencyItem != null)
        {
            m_purchasedItem = m_outOfCurrencyItem;
            m_outOfCurrencyItem = null;
        }

        // m_purchasedItem must have been set by a shop purchase or by m_outOfCurrencyItem
        // beforehand. Real-money purchases go to the completion dialog; every other money type
        // fills the received-loot slots here.
        if (m_purchasedItem.m_nMoneyType == (short)GAME.eITEMMALL_MONEY_TYPE.ITEMMALL_MONEY_REAL)
        {
            ShopPurchaseCompleteDlg_UGUI shoppingComplete = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.SHOP_PURCHASE_COMPLETE_DLG) as ShopPurchaseCompleteDlg_UGUI;
            if (shoppingComplete != null)
            {
                shoppingComplete.SetItemInfo(m_purchasedItem);
                shoppingComplete.Refresh();
            }
        }
        else
        {
            ShowYouObtainedUI();
        }
    }

    /// <summary>
    /// Shows the heading, hides all six slots, then fills one slot per loot entry of the purchased
    /// item's loot table, in order, stopping after six. Each slot's spoil controls are reset first
    /// so shard animation values from an earlier purchase do not carry over.
    /// </summary>
    private void ShowYouObtainedUI()
    {
        // Set top text to "You Obtained!"
        m_goReceivedHeading.SetActive(true);

        foreach (GameObject item in m_goReceivedItems)
        {
            item.SetActive(false);
        }

        // Looked up by the purchased item's loot table id.
        List<GAME.LOOT_TABLE_AMOUNT_INFO> lootInfo = NrTSingleton<ItemMallItemManager>.Instance.m_ItemMallAmounts[m_purchasedItem.m_nLootTableUnique];

        int index = 0;
        foreach (GAME.LOOT_TABLE_AMOUNT_INFO info in lootInfo)
        {
            SpoilItem_Controls[] items = m_goReceivedItems[index].GetComponentsInChildren<SpoilItem_Controls>(true);
            foreach (SpoilItem_Controls spoilItem in items)
            {
                // A shard id and count of -1 mark the slot as not a character shard; type 3
                // entries overwrite these below.
                spoilItem.m_characterShardId = -1;
                spoilItem.m_prevCharacterShardCount = 0;
                spoilItem.m_newCharacterShardCount = 0;
                spoilItem.m_characterShardCount = -1;
                spoilItem.m_rewardAnimationCallback = null;
                spoilItem.m_rewardAnimationEndCallback = null;
                spoilItem.m_showLevelUp = true;
            }

            if (info.i8ItemType == (int)Item_Type.ITEM_TYPE_GENERAL)
            {
                SpriteSheetCommon.SetSpoilItemIcon(m_goReceivedItems[index], (int)info.i64ItemId, info.i32Amount,
                    "img", "img/gear", "raw_img",
                    "soldier_shard", "patch",
                    "text/amount_txt", true);
            }
                // Solider Shard
            else if (info.i8ItemType == 2)
            {
                int charKind = 0;
                // The loot id is a pairing id, converted to a character kind for the portrait.
                NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindFromPairingId((int)info.i64ItemId, out charKind);

                SpriteSheetCommon.SetSoldierShard(m_goReceivedItems[index], charKind, info.i32Amount,
                    "text/amount_txt",
                    "img", "img/gear",
                    "raw_img",
                    "patch/", "soldier_shard", "soldier_shard/msk/portrait", true, 0);

            }
                // Character Shard
            else if (info.i8ItemType == 3)
            {
                int charKind = 0;
                NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindFromPairingId((int)info.i64ItemId, out charKind);

                SpriteSheetCommon.SetSoldierShard(m_goReceivedItems[index], charKind, info.i32Amount,
                    "text/amount_txt",
                    "img", "img/gear",
                    "raw_img",
                    "patch/", "soldier_shard", "soldier_shard/msk/portrait", true, 0);

                // Example: a soldier holding 40 shards and an entry of 10 gives a previous count
                // of 40 and a new count of 50; a kind the player lacks starts from 0.
                int shardCount = 0;
                NrPersonInfoUser kPersonInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1);
                NkSoldierInfo kSoldier = kPersonInfo.GetSoldierInfoFromCharKind(charKind);
                if (kSoldier != null)
                {
                    shardCount = kSoldier.GetShards();
                }

                foreach (SpoilItem_Controls spoilItem in items)
                {
                    spoilItem.m_characterShardId = charKind;
                    spoilItem.m_characterShardCount = -1;
                    spoilItem.m_prevCharacterShardCount = shardCount;
                    spoilItem.m_newCharacterShardCount = shardCount + info.i32Amount;
                    spoilItem.m_rewardAnimationCallback = null;
                    spoilItem.m_rewardAnimationEndCallback = null;
                }
            }
            else if (info.i8ItemType == (int)Item_Type.ITEM_TYPE_ENHANCE_MATERIAL)
            {
                // Enhancement materials show as a patch keyed by the item id.
                SpriteSheetCommon.SetSpoilPatch(m_goReceivedItems[index], (int)info.i64ItemId,
                    "text/amount_txt",
                    "img", "raw_img",
                    "soldier_shard", "patch");
            }

            m_goReceivedItems[index].SetActive(true);
            ++index;

            // Entries past the sixth are not shown.
            if (index >= 6)
                break;
        }

        m_txtReceivedItemsComplete.gameObject.SetActive(false);
    }
    #endregion

    /// <summary>
    /// Defers the toggle change to a coroutine run on the close button, which is a MonoBehaviour;
    /// before SetComponent has set m_btnClose the call does nothing.
    /// </summary>
    public void SelectTab(eSHOP_MAIN_TAB tab)
    {
        if (m_btnClose != null)
            m_btnClose.StartCoroutine(SelectTabCoroutine(tab));
    }

    /// <summary>
    /// Waits until the end of the frame, then turns the tab's toggle on, which fires that tab's
    /// handler and rebuilds the content; a tab whose toggle is already on is not rebuilt.
    /// </summary>
    IEnumerator SelectTabCoroutine(eSHOP_MAIN_TAB tab)
    {
        yield return new WaitForEndOfFrame();
        switch (tab)
        {
            case eSHOP_MAIN_TAB.FEATURED:
                m_tglFeaturedTab.isOn = true;
                break;
            case eSHOP_MAIN_TAB.RESOURCES:
                m_tglResourcesTab.isOn = true;
                break;
            case eSHOP_MAIN_TAB.BATTLE:
                m_tglBattleTab.isOn = true;
                break;
            case eSHOP_MAIN_TAB.SPECIALS:
                m_tglSpecialsTab.isOn = true;
                break;
            case eSHOP_MAIN_TAB.DAILY_DEALS:
                m_tglDailyDealsTab.isOn = true;
                break;
            case eSHOP_MAIN_TAB.PAWN_SHOP:
                m_tglPawnTab.isOn = true;
                break;
        }
    }

    /// <summary>
    /// Sets the waiting flag before asking the manager, so UpdatePawnShopInfo issues this request
    /// once per timeout until RefreshPawnShop clears it.
    /// </summary>
    private void UpdatePawnShopTimer()
    {
        m_bIsWaitingForPawnRefresh = true;
        NrTSingleton<ItemMallItemManager>.Instance.UpdatePawnTimer();
    }

    /// <summary>
    /// Clears the waiting flag so the refresh buttons follow affordability again, and rebuilds the
    /// pawn list only when the pawn tab is showing.
    /// </summary>
    public void RefreshPawnShop()
    {
        m_bIsWaitingForPawnRefresh = false;

        if (m_tglPawnTab.isOn)
        {
            InitPawnTab(true);
        }
    }
}
