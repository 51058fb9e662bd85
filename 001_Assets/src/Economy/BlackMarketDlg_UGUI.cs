/*
 * Runs the black market shop screen. It sets up a 3D crate stage and camera, lets the player pick
 * a gacha pool and buy one, five or ten crates, then plays each received crate's drop, open and
 * reward reveal in turn. A purchase goes out as a GS_GACHA_DATA_REQ. Each reward notification
 * appends one crate to m_receivedCrates, and the later data acknowledgement shuffles and reorders
 * that queue, downloads any missing character bundles and starts the first crate. Update polls
 * input and the crate animator, so opening a crate and showing its rewards depend on animation
 * states named drop, open and idle. SetComponent saves the camera and ambient lighting it changes,
 * and OnClose restores them and destroys the scene objects SetComponent created.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityForms;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using GAME;

/// <summary>
/// SetComponent reads m_controls, which InitializeComponent assigns, so InitializeComponent must
/// run first. OnClose undoes the camera, lighting, HUD and touch-simulation changes those two make.
/// </summary>
public class BlackMarketDlg_UGUI : Form_UGUI
{
    /// <summary>
    /// Item unique IDs compared against reward items and inventory counts. The three currency IDs
    /// drive the owned-currency labels and the pool prices. PLAYER_XP_ITEM_UNIQUE marks rewards
    /// that fill the first reward slots and count toward the level-up pause check.
    /// </summary>
    private const int                       INGAME_CASH_ITEM_UNIQUE             = 78007;
    private const int                       REAL_CASH_ITEM_UNIQUE               = 70000;
    private const int                       BATTLEPASS_POINTS_ITEM_UNIQUE       = 3141592;
    private const int                       PLAYER_XP_ITEM_UNIQUE               = 3691215;
    /// <summary>
    /// Holding at least one of this item makes a single Common Goods pull free whatever the
    /// cooldown timer says, because CanDoFreeCommonGoodsPull checks the inventory for it before
    /// looking at timestamps.
    /// </summary>
    private const int                       FREE_COMMON_GOOD_PULL_ITEM_UNIQUE   = 70002;
    /// <summary>
    /// Attribute tested with IsATB in MakeCharFromUI to choose between the Char/Player/ and
    /// characters/ bundle folders.
    /// </summary>
    private const long                      DIRECTORY_PLAYER_ATB                = 1L;

    /// <summary>
    /// One received crate. Its rarity selects the template model, the drop sound and the rarity
    /// label. The rewards list holds item, soldier and patch reward objects in the order the
    /// notification packet listed them, and readers sort them out with as casts, skipping anything
    /// of another type.
    /// </summary>
    public class BlackMarketCrate
    {
        public eGACHA_CRATE_RARITY      rarity;
        public List<System.Object>      rewards = new List<System.Object>();
    }

    /// <summary>
    /// Raised by StartCrateOpening with the pending crate list, including when that list is empty.
    /// </summary>
    public class ReceivedCratesEvent : UnityEvent<List<BlackMarketCrate>>
    {
    }

    /// <summary>
    /// Crate presentation state. Input only opens a crate while it is CRATE_STATE_DROPPED.
    /// OpenCrate moves it to CRATE_STATE_OPEN, so a second tap, or the simulated mouse release in
    /// the same frame, cannot open it again.
    /// </summary>
    private enum eCRATE_STATE
    {
        CRATE_STATE_RAISED,
        CRATE_STATE_DROPPED,
        CRATE_STATE_OPEN,
        CRATE_STATE_IDLE,
        CRATE_STATE_COUNT,
    }

    /// <summary>
    /// Listeners receive the m_receivedCrates list object itself, not a copy, so changes they make
    /// reach the queue this dialog drains.
    /// </summary>
    public ReceivedCratesEvent  m_blackMarketCratesReceived = new ReceivedCratesEvent();

    private BlackMarketDlg_Controls         m_controls              = null;
    /// <summary>
    /// Invoked by AllowInteraction once every crate template has loaded, right after the pool
    /// option cards get their listeners.
    /// </summary>
    public UnityEvent                       m_cratesInteractable    = new UnityEvent();

    /// <summary>
    /// Camera pose and field of view saved in SetComponent before the camera is moved to the
    /// origin, then written back in OnClose.
    /// </summary>
    private Vector3                         m_camPrevPos            = Vector3.zero;
    private Quaternion                      m_camPrevRot;
    private float                           m_camPrevFov            = 0.0f;
    
    /// <summary>
    /// Ambient intensity saved before SetComponent lowers it to 0.5, then restored in OnClose.
    /// </summary>
    private float                           m_lightingPrevAmbientIntensity = 0.0f;

    private GameObject                      m_goMainCamera          = null;
    private GameObject                      m_goSceneRoot           = null;
    /// <summary>
    /// gacha_scene holds the crate camera and crate slot and is found by name in the open scene.
    /// m_goSceneRoot is instantiated from resources and holds the character slot and character
    /// camera.
    /// </summary>
    private GameObject                      m_goGachaSceneRoot      = null;
    private GameObject                      m_goGachaCrateSlot      = null;
    private GameObject                      m_goGachaCrateCamera    = null;
    private GameObject                      m_goGachaCharacterCamera    = null;
    /// <summary>
    /// Local position given to the instantiated survivors scene root.
    /// </summary>
    private Vector3                         BLACK_MARKET_SCENE_POSITION = new Vector3( 220.0f, -40.0f, 102.0f );

    private eGACHA_TYPE                     m_selectedGachaType     = eGACHA_TYPE.eGACHA_TYPE_NONE;
    
    private bool                            m_bIsWaitingForGachaDataACK = false;
    /// <summary>
    /// Crates of the current purchase, front first. Reward notifications append to it, the
    /// acknowledgement shuffles and reorders it, and OnClickTapToContinue removes index 0 after
    /// each crate has been shown. It is not cleared anywhere else in this class.
    /// </summary>
    private List<BlackMarketCrate>          m_receivedCrates        = new List<BlackMarketCrate>();

    /// <summary>
    /// One template per rarity, indexed by the rarity cast to int, so rarity values must be 0 to 3.
    /// Slots stay null until OnLoadCrate fills them.
    /// </summary>
    private GameObject[]                    m_goCrateTemplates      = new GameObject[ 4 ];
    /// <summary>
    /// Template currently on screen. It stays null until the first crate starts, which is why the
    /// input handler checks it before reading its Animator.
    /// </summary>
    private GameObject                      m_goCrate               = null;
    private eCRATE_STATE                    m_currentCrateState     = eCRATE_STATE.CRATE_STATE_RAISED;
    /// <summary>
    /// Set by OpenCrate and cleared once UpdateItemsReceivedUI sees the open animation settle into
    /// idle and builds the reward slots, so that block runs once per crate.
    /// </summary>
    private bool                            m_bIsWaitingForCrateToOpen = false;

    /// <summary>
    /// Child of the character root whose name matches the model's expected clone name.
    /// Initialize3dModel sets it, and it is handed to the character obtained dialog when a full
    /// soldier is revealed.
    /// </summary>
    private Transform                       m_selectedTransform     = null;

    private GameObject                      m_goSoldierBatchCharRoot    = null;
    private GameObject                      m_goSurvivorSlot            = null;
    /// <summary>
    /// Char kind most recently requested through LoadSoldier. Initialize3dModel reads it for the
    /// viewer rotation.
    /// </summary>
    private int                             mCharKind                   = 0;

    /// <summary>
    /// Number of crate bundle requests still waiting for OnLoadCrate. When it reaches zero the pool
    /// option cards are wired.
    /// </summary>
    private int                             m_crateRefCount             = 0;

    private Animator                        m_spoilRewardAnimator       = null;
    /// <summary>
    /// Reward slots still animating for the current crate. Each EnableExit(true) subtracts one, and
    /// the exit buttons come back at zero.
    /// </summary>
    private int                             m_numOfRewards              = 0;

    /// <summary>
    /// Player XP and next-level threshold are snapshotted when a purchase is clicked, and m_xpGiven
    /// is the XP handed out by reward items since then. Their sum against the threshold decides
    /// whether a level-up pause is armed and whether continuing waits for level-up validation.
    /// </summary>
    private long                            m_currentPlayerXP           = 0;
    private long                            m_xpToNextLevel             = 0;
    private long                            m_xpGiven                   = 0;
    
    /// <summary>
    /// Local balances behind the owned-currency labels. RefreshCurrency reloads them from the
    /// inventory, and AddToCurrencyDisplay adds rewarded amounts without reading the inventory.
    /// </summary>
    private int                             m_softCurrencyCount         = 0;
    private int                             m_hardCurrencyCount         = 0;
    private int                             m_battlePointsCount         = 0;
    /// <summary>
    /// Static, so every instance and every Shuffle call draw from one shared generator.
    /// </summary>
    private static System.Random            m_rng                       = new System.Random();

    private SurvivorPositioningSetCharInfo  m_MakeUpCharInfo            = new SurvivorPositioningSetCharInfo();
    /// <summary>
    /// Filled by OnLoadedSurvivor from the IDs of the finished load request.
    /// </summary>
    public SurvivorPositioningSetCharInfo   MakeUpCharInfo              { get { return m_MakeUpCharInfo; } }

    /// <summary>
    /// Character holders created by MakeCharFromUI, keyed by char kind. AddCharFromSolID keeps the
    /// first object stored for a key, and nothing in this class removes entries.
    /// </summary>
    private Dictionary<long, GameObject>    m_dicSolChar                = new Dictionary<long, GameObject>();
    /// <summary>
    /// Per char kind, m_dicSolShards holds the shard count owned before this purchase, and
    /// m_dicSolShardCount holds a running total that grows as each crate's shards are revealed.
    /// PopulateCurrentShardsMap rebuilds both when a purchase acknowledgement arrives.
    /// </summary>
    private Dictionary<int, int>            m_dicSolShards              = new Dictionary<int, int>();
    private Dictionary<int, int>            m_dicSolShardCount          = new Dictionary<int, int>();
    /// <summary>
    /// Animators of the reward slots shown for the current crate. The list is rebuilt for each
    /// crate, so ResumeRewardAnimation pauses and resumes exactly those.
    /// </summary>
    private List<Animator>                  m_spoilsAnimatorList        = new List<Animator>();

    /// <summary>
    /// Purchase target taken from the matching purchase request and attached to each reward
    /// analytics event.
    /// </summary>
    private string                          m_purchasedGachaIdentifier  = string.Empty;

    /// <summary>
    /// Fisher-Yates shuffle in place. Walking n down from Count to 2, it swaps the last unshuffled
    /// slot with a random index from 0 to n, so every order is equally likely given a uniform
    /// generator. With three crates it first swaps index 2 with a pick from 0 to 2, then index 1
    /// with a pick from 0 to 1. Lists of zero or one element are left unchanged.
    /// </summary>
    public static void Shuffle<T>( IList<T> list )  
    {
        int     n   = list.Count;
        while ( n > 1 )
        {
            n--;
            // Next(n + 1) returns a value from 0 to n inclusive, so the current slot may be
            // swapped with itself and stay put.
            int k = m_rng.Next( n + 1);
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }

	/// <summary>
	/// Loads the panel prefab, takes its control references and hides the main HUD, which OnClose
	/// shows again. Enabling simulateMouseWithTouches lets a touch also satisfy the mouse release
	/// check in UpdateTouchAndMouse; OnClose turns it off again.
	/// </summary>
	public override void InitializeComponent()
	{
        InstantiatePanel("Mobile/GUI/Shop/Black_Market", FormLayer_UGUI.MAIN);
        
        ShowSceneType                   = FormsManager.FORM_TYPE_MAIN;
        m_controls                      = Panel.GetComponent<BlackMarketDlg_Controls>();
        UnityEngine.Input.simulateMouseWithTouches = true;

        Main_HUD_Dlg_UGUI   mainHud     = NrTSingleton< FormsManager_UGUI >.Instance.GetForm( G_ID_UGUI.MAIN_HUD_DLG ) as Main_HUD_Dlg_UGUI;
        if( mainHud != null )
        {
            mainHud.Hide();
        }

	}
    /// <summary>
    /// Fills the localized labels, wires the button listeners and sets the initial visibility. It
    /// then builds the 3D stage: it instantiates the survivors scene, saves and overrides the
    /// camera and lighting, and requests the four crate bundles. The pool option cards are not
    /// wired here; AllowInteraction adds them once every crate has loaded. Refresh runs last, so
    /// the Specific Set featuring text replaces the Specific Set name labels set above.
    /// </summary>
    public override void SetComponent()
	{
        //----------Overlay-UI Setup----------//
        m_controls.m_lblHeader.text                                     = NrTSingleton< NrTextMgr >.Instance.GetTextFromInterface( "33100" ); //Black Market

        //NPC PANEL TEXTS
        m_controls.m_lblOptionsCommonGoodsName.text                     = NrTSingleton< NrTextMgr >.Instance.GetTextFromInterface( "33101" ); //Common Goods
        m_controls.m_lblOptionsContrabandName.text                      = NrTSingleton< NrTextMgr >.Instance.GetTextFromInterface( "33102" ); //Contraband
        m_controls.m_lblOptionsSpoilsOfWarName.text                     = NrTSingleton< NrTextMgr >.Instance.GetTextFromInterface( "33103" ); //Spoils of War
        m_controls.m_lblOptionsSpecificSetName.text                     = NrTSingleton< NrTextMgr >.Instance.GetTextFromInterface( "33104" ); //There But For...
        m_controls.m_lblOptionsCommonGoodsDesc.text                     = NrTSingleton< NrTextMgr >.Instance.GetTextFromInterface( "33105" ); //Common weapons and gear
        m_controls.m_lblOptionsContrabandDesc.text                      = NrTSingleton< NrTextMgr >.Instance.GetTextFromInterface( "33106" ); //Rare weapons and gear
        m_controls.m_lblOptionsSpoilsOfWarDesc.text                     = NrTSingleton< NrTextMgr >.Instance.GetTextFromInterface( "33107" ); //Master weapons and gear
        m_controls.m_lblOptionsSpecificSetDesc.text                     = NrTSingleton< NrTextMgr >.Instance.GetTextFromInterface( "33108" ); //Chance to acquire a specific soldier
        m_controls.m_lblOptionsVIPDesc.text                             = NrTSingleton< NrTextMgr >.Instance.GetTextFromInterface( "33109" ); //Chance to acquire a variety of rare soldiers

        // The locked VIP card uses the same description key as the unlocked one.
        m_controls.m_lblOptionsVIPLockedDesc.text                       = NrTSingleton< NrTextMgr >.Instance.GetTextFromInterface( "33109" ); //Chance to acquire a variety of rare soldiers

        //PANELS PANEL TEXTS
        m_controls.m_lblPanelsCommonGoodsName.text                      = NrTSingleton< NrTextMgr >.Instance.GetTextFromInterface( "33101" ); //Common Goods
        m_controls.m_lblPanelsContrabandName.text                       = NrTSingleton< NrTextMgr >.Instance.GetTextFromInterface( "33102" ); //Contraband
        m_controls.m_lblPanelsSpoilsOfWarName.text                      = NrTSingleton< NrTextMgr >.Instance.GetTextFromInterface( "33103" ); //Spoils of War
        m_controls.m_lblPanelsSpecificSetName.text                      = NrTSingleton< NrTextMgr >.Instance.GetTextFromInterface( "33104" ); //There But For...
        m_controls.m_lblPanelsCommonGoodsDesc.text                      = NrTSingleton< NrTextMgr >.Instance.GetTextFromInterface( "33105" ); //Common weapons and gear
        m_controls.m_lblPanelsContrabandDesc.text                       = NrTSingleton< NrTextMgr >.Instance.GetTextFromInterface( "33106" ); //Rare weapons and gear
        m_controls.m_lblPanelsSpoilsOfWarDesc.text                      = NrTSingleton< NrTextMgr >.Instance.GetTextFromInterface( "33107" ); //Master weapons and gear
        m_controls.m_lblPanelsSpecificSetDesc.text                      = NrTSingleton< NrTextMgr >.Instance.GetTextFromInterface( "33108" ); //Chance to acquire a specific soldier
        m_controls.m_lblPanelsVIPDesc.text                              = NrTSingleton< NrTextMgr >.Instance.GetTextFromInterface( "33109" ); //Chance to acquire a variety of rare soldiers

        //NPC PANEL MISC TEXTS
        m_controls.m_lblOptionsCommonGoodsFreePull.text                 = NrTSingleton< NrTextMgr >.Instance.GetTextFromInterface( "33110" ); //Free pull!
        m_controls.m_lblPanelsCommonGoodsFreePull.text                  = NrTSingleton< NrTextMgr >.Instance.GetTextFromInterface( "33110" ); //Free pull!
        m_controls.m_lblOptionsContrabandFeaturing.text                 = NrTSingleton< NrTextMgr >.Instance.GetTextFromInterface( "33111" ); //Featuring
        m_controls.m_lblPanelsContrabandFeaturing.text                  = NrTSingleton< NrTextMgr >.Instance.GetTextFromInterface( "33111" ); //Featuring
        m_controls.m_lblOptionsSpoilsOfWarFeaturing.text                = NrTSingleton< NrTextMgr >.Instance.GetTextFromInterface( "33111" ); //Featuring
        m_controls.m_lblPanelsSppoilsOfWarFeaturing.text                = NrTSingleton< NrTextMgr >.Instance.GetTextFromInterface( "33111" ); //Featuring
        m_controls.m_lblOptionsSpecificSetFeaturing.text                = NrTSingleton< NrTextMgr >.Instance.GetTextFromInterface( "33111" ); //Featuring
        m_controls.m_lblPanelsSpecificSetFeaturing.text                 = NrTSingleton< NrTextMgr >.Instance.GetTextFromInterface( "33111" ); //Featuring

        m_controls.m_lblOptionsSpecificSetNewSoldiersIn.text            = NrTSingleton< NrTextMgr >.Instance.GetTextFromInterface( "33112" ); //New soldiers shuffle in
        m_controls.m_lblPanelsSpecificSetNewSoldiersIn.text             = NrTSingleton< NrTextMgr >.Instance.GetTextFromInterface( "33112" ); //New soldiers shuffle in
        m_controls.m_lblOptionsVIPNewSoldiersIn.text                    = NrTSingleton< NrTextMgr >.Instance.GetTextFromInterface( "33114" ); //Next selection refresh:
        m_controls.m_lblPanelsVIPNewSoldiersIn.text                     = NrTSingleton< NrTextMgr >.Instance.GetTextFromInterface( "33114" ); //Next selection refresh:

        //NPC PANEL SHOP TEXTS
        m_controls.m_lblDeploys1CrateNameSC.text                        = NrTSingleton< NrTextMgr >.Instance.GetTextFromInterface( "33115" ); //1 Crate
        m_controls.m_lblDeploys5CratesNameSC.text                       = NrTSingleton< NrTextMgr >.Instance.GetTextFromInterface( "33116" ); //5 Crates
        m_controls.m_lblDeploys10CratesNameSC.text                      = NrTSingleton< NrTextMgr >.Instance.GetTextFromInterface( "33117" ); //10 Crates
        m_controls.m_lblDeploys1CrateNameHC.text                        = NrTSingleton< NrTextMgr >.Instance.GetTextFromInterface( "33115" ); //1 Crate
        m_controls.m_lblDeploys5CratesNameHC.text                       = NrTSingleton< NrTextMgr >.Instance.GetTextFromInterface( "33116" ); //5 Crates
        m_controls.m_lblDeploys10CratesNameHC.text                      = NrTSingleton< NrTextMgr >.Instance.GetTextFromInterface( "33117" ); //10 Crates
        m_controls.m_lblDeploys1CrateNameBP.text                        = NrTSingleton< NrTextMgr >.Instance.GetTextFromInterface( "33115" ); //1 Crate
        m_controls.m_lblDeploys5CratesNameBP.text                       = NrTSingleton< NrTextMgr >.Instance.GetTextFromInterface( "33116" ); //5 Crates
        m_controls.m_lblDeploys10CratesNameBP.text                      = NrTSingleton< NrTextMgr >.Instance.GetTextFromInterface( "33117" ); //10 Crates

        //CRATE OPENING TEXT
        m_controls.m_lblTapToOpen.text                                  = NrTSingleton< NrTextMgr >.Instance.GetTextFromInterface( "33120" );    //Tap to open!
        m_controls.m_lblTapToContinue.text                              = NrTSingleton< NrTextMgr >.Instance.GetTextFromInterface( "33121" );  //Tap to continue

        //ANY ? BUTTON ON PANELS -> DROPS
        m_controls.m_btnPanelsDropsCommonGoods.transform.FindChild( "btn_txt" ).GetComponent<Text>().text     = NrTSingleton< NrTextMgr >.Instance.GetTextFromInterface( "33123" );   //SEE DROPS
        m_controls.m_btnPanelsDropsContraband.transform.FindChild( "btn_txt" ).GetComponent<Text>().text      = NrTSingleton< NrTextMgr >.Instance.GetTextFromInterface( "33123" );   //SEE DROPS
        m_controls.m_btnPanelsDropsSpoilsOfWar.transform.FindChild( "btn_txt" ).GetComponent<Text>().text     = NrTSingleton< NrTextMgr >.Instance.GetTextFromInterface( "33123" );   //SEE DROPS
        m_controls.m_btnPanelsDropsSpecificSet.transform.FindChild( "btn_txt" ).GetComponent<Text>().text     = NrTSingleton< NrTextMgr >.Instance.GetTextFromInterface( "33123" );   //SEE DROPS
        m_controls.m_btnPanelsDropsVIP.transform.FindChild( "btn_txt" ).GetComponent<Text>().text             = NrTSingleton< NrTextMgr >.Instance.GetTextFromInterface( "33123" );   //SEE DROPS


        //LISTENERS
        //Close and back overlay UI buttons
        m_controls.m_btnClose.onClick.AddListener(                          () => { OnClickClose(); } );
        m_controls.m_btnBack.onClick.AddListener(                           () => { OnClickBack(); } );

        // EnableExit also disables this button while rewards animate, and each reward slot's own
        // button forwards taps only while this one is enabled.
        m_controls.m_btnTapToContinue.onClick.AddListener(                  () => { OnClickTapToContinue(); } );

        //NPC PANEL LISTENERS
        m_controls.m_btnPanelsDropsCommonGoods.onClick.AddListener(         () => { OnClickDrops( eGACHA_TYPE.eGACHA_TYPE_COMMON_GOODS ); } );
        m_controls.m_btnPanelsDropsContraband.onClick.AddListener(          () => { OnClickDrops( eGACHA_TYPE.eGACHA_TYPE_CONTRABAND ); } );
        m_controls.m_btnPanelsDropsSpoilsOfWar.onClick.AddListener(         () => { OnClickDrops( eGACHA_TYPE.eGACHA_TYPE_SPOILS_OF_WAR ); } );
        m_controls.m_btnPanelsDropsSpecificSet.onClick.AddListener(         () => { OnClickDrops( eGACHA_TYPE.eGACHA_TYPE_SPECIFIC_SET ); } );
        m_controls.m_btnPanelsDropsVIP.onClick.AddListener(                 () => { OnClickDrops( eGACHA_TYPE.eGACHA_TYPE_VIP ); } );

        // The soft and hard currency buttons open the mini shop for that currency with a price of
        // 0.
        m_controls.m_btnSoftCurrency.onClick.AddListener(                   () => { OnClickSoftCurrency(); } );
        m_controls.m_btnHardCurrency.onClick.AddListener(                   () => { OnClickHardCurrency(); } );
        m_controls.m_btnBP.onClick.AddListener(                             () => { OnClickBP(); } );

        //LOAD INIT DATA
        m_controls.m_btnBack.gameObject                                    .SetActive( false );
        m_controls.m_goTapToOpen                                           .SetActive( false );
        m_controls.m_goShop                                                .SetActive( true );
        m_controls.m_goShopButtons                                         .SetActive( false );
        m_controls.m_goItemsReceived                                       .SetActive( false );
        m_controls.m_goPanels                                              .SetActive( false );

        //Load the Black Market Scene
        m_goMainCamera                                  = GameObject.Find( "Main Camera" );

        // The survivors scene supplies the character slot and character camera used to present
        // full soldiers. It stays inactive until OnScreenWipe switches to it, and OnClose destroys
        // it.
        UnityEngine.Object      tempObjectScene         = Resources.Load( "Mobile/GUI/Survivors/Manage_Survivors_Scene" );
        m_goSceneRoot                                   = GameObject.Instantiate( tempObjectScene ) as GameObject;
        m_goSceneRoot.transform.localPosition           = BLACK_MARKET_SCENE_POSITION;
        m_goSceneRoot.SetActive( false );

        // The pose must be captured before it is overwritten below, because OnClose restores
        // exactly these values.
        m_camPrevPos                                    = m_goMainCamera.transform.localPosition;
        m_camPrevRot                                    = m_goMainCamera.transform.localRotation;
        m_camPrevFov                                    = m_goMainCamera.GetComponent<Camera>().fieldOfView;

        m_goMainCamera.transform.localPosition          = Vector3.zero;
        m_goMainCamera.transform.localRotation          = Quaternion.identity;
        // Disabling the touch camera component stops its per-frame updates while the dialog owns
        // the camera; OnClose enables it again.
        m_goMainCamera.GetComponent<PerspTouchCamera>().enabled = false;
        m_goMainCamera.GetComponent<Camera>().fieldOfView = 35.0f;

        m_goSurvivorSlot                                = m_goSceneRoot.transform.FindChild( "gacha_character_slot" ).gameObject;

        m_goGachaCharacterCamera                        = m_goSceneRoot.transform.FindChild( "camera_root/gacha_character_camera" ).gameObject;
        m_goGachaCharacterCamera                        .SetActive( false );

        //Load the Crate
        m_goGachaSceneRoot                              = GameObject.Find( "gacha_scene" );

        // The crate stage is an existing scene object, not created here. OnClose only hides its
        // camera and does not destroy it, although it does destroy the crate templates parented
        // under it.
        m_goGachaCrateCamera                            = m_goGachaSceneRoot.transform.FindChild( "gacha_crate_camera" ).gameObject;
        m_goGachaCrateCamera                            .SetActive( true );

        // Materials in the crate stage get their shaders re-resolved by name before the crates are
        // shown.
        LinkShaders( m_goGachaSceneRoot );

        m_goGachaCrateSlot                              = m_goGachaSceneRoot.transform.FindChild( "gacha_crate_slot" ).gameObject;

        m_goSurvivorSlot                                .SetActive( false );

        m_lightingPrevAmbientIntensity                  = RenderSettings.ambientIntensity;
        // Lowered for the dialog; the value saved on the line above comes back in OnClose.
        RenderSettings.ambientIntensity                 = 0.5f;

        //Black Market Crate Preload//
        LoadCrate( "maps/mp_crate_legendary",       eGACHA_CRATE_RARITY.LEGENDARY );
        LoadCrate( "maps/mp_crate_epic",            eGACHA_CRATE_RARITY.EPIC );
        LoadCrate( "maps/mp_crate_rare",            eGACHA_CRATE_RARITY.RARE );
        LoadCrate( "maps/mp_crate_common",          eGACHA_CRATE_RARITY.COMMON );

        // Main reward animator that ResumeRewardAnimation pauses during a level-up prompt. The
        // level-up pause is only armed on XP slots when this is non-null.
        m_spoilRewardAnimator                           = m_controls.m_spoilsRootObject.GetComponent<Animator>();

        RefreshCurrencies();
        // Refresh sets timers, portraits, featuring text, prices and images from
        // BlackMarketManager data, so that data must be available when the dialog opens.
        Refresh();

        // Paired with PopScreenView in OnClose.
        NrTSingleton<StateTracker>.Instance.PushScreenView( eScreenViewType.eScreenViewType_BLACK_MARKET );
    }

    public override void OnClose()
    {
        base.OnClose();

        // Undoes the PushScreenView done at the end of SetComponent.
        NrTSingleton<StateTracker>.Instance.PopScreenView( eScreenViewType.eScreenViewType_BLACK_MARKET );

        // Camera position, rotation, touch control and field of view all go back to the values
        // saved in SetComponent.
        m_goMainCamera.SetActive( true );
        m_goMainCamera.transform.localPosition  = m_camPrevPos;
        m_goMainCamera.transform.localRotation  = m_camPrevRot;
        m_goMainCamera.GetComponent<PerspTouchCamera>().enabled = true;
        m_goMainCamera.GetComponent<Camera>().fieldOfView = m_camPrevFov;

        m_goGachaCrateCamera.SetActive( false );

        //Unload the Black Market Scene
        UnityEngine.Object.Destroy( m_goSceneRoot ) ;

        // The templates are parented under the crate slot of gacha_scene, which is not destroyed,
        // so each one has to be destroyed here.
        for( int i = 0; i < m_goCrateTemplates.Length; i++ )
        {
            UnityEngine.Object.Destroy( m_goCrateTemplates[ i ] );
        }

        RenderSettings.ambientIntensity                 = m_lightingPrevAmbientIntensity;
        UnityEngine.Input.simulateMouseWithTouches = false;

        Main_HUD_Dlg_UGUI   mainHud     = NrTSingleton< FormsManager_UGUI >.Instance.GetForm( G_ID_UGUI.MAIN_HUD_DLG ) as Main_HUD_Dlg_UGUI;
        if( mainHud != null )
        {
            mainHud.Show();
            mainHud.ReturnFromDlg();
        }

        // Closes any shard notifications the reward reveals left open.
        NrTSingleton<CharacterShardNotificationManager>.Instance.CloseAllShardNotifications();
    }

    /// <summary>
    /// Called from OnLoadCrate when the last crate template arrives. Until then the pool option
    /// cards have no listeners, so no pool can be selected and no purchase can start before
    /// StartCrateOpening has all four templates to index.
    /// </summary>
    private void AllowInteraction()
    {
        m_controls.m_btnOptionsCommonGoods.onClick.AddListener(             () => { SelectGachaPanel( eGACHA_TYPE.eGACHA_TYPE_COMMON_GOODS ); } );
        m_controls.m_btnOptionsContraband.onClick.AddListener(              () => { SelectGachaPanel( eGACHA_TYPE.eGACHA_TYPE_CONTRABAND ); } );
        m_controls.m_btnOptionsSpoilsOfWar.onClick.AddListener(             () => { SelectGachaPanel( eGACHA_TYPE.eGACHA_TYPE_SPOILS_OF_WAR ); } );
        m_controls.m_btnOptionsSpecificSet.onClick.AddListener(             () => { SelectGachaPanel( eGACHA_TYPE.eGACHA_TYPE_SPECIFIC_SET ); } );

        m_cratesInteractable.Invoke();
    }

    /// <summary>
    /// Runs every frame: crate taps, waiting for the open animation to settle, and the two
    /// countdown labels, which are rewritten each frame so they keep counting down.
    /// </summary>
    public override void Update()
    {
        UpdateTouchAndMouse();
        UpdateItemsReceivedUI( );
        UpdateCommonGoodsFreePull();
        UpdateNewSoldiers();
    }

    /// <summary>
    /// Opens the dropped crate when a tap or left click is released over it after its drop
    /// animation has finished. Touch and mouse are both checked because touches also simulate the
    /// mouse. The first check to succeed calls OpenCrate, which leaves CRATE_STATE_DROPPED, so the
    /// second check in the same frame fails.
    /// </summary>
    private void UpdateTouchAndMouse()
    {
        //MOBILE
        if( Input.touchCount == 1 )
        {
            // Only a single-finger touch counts, and the crate opens on release rather than on
            // press.
            Touch   theTouch    = Input.GetTouch( 0 );
            if( m_goCrate != null && theTouch.phase == TouchPhase.Ended )
            {
                Animator    tempAnimation       = m_goCrate.GetComponent<Animator>();

                if( IsTouchingCrate( theTouch.position ) )
                {
                    if( m_currentCrateState == eCRATE_STATE.CRATE_STATE_DROPPED )
                    {
                        // normalizedTime reaching 1.0 means the current layer-0 state, the drop
                        // started by Play, has run through once, so taps during the fall are
                        // ignored.
                        if( tempAnimation.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f )
                        {
                            OpenCrate();
                        }
                    }
                }
            }

        }

        //MOUSE
        if( m_goCrate != null && Input.GetMouseButtonUp( 0 ) )
        {
            // Same release test for the left mouse button; without a current crate nothing is
            // read.
            Animator    tempAnimation       = m_goCrate.GetComponent<Animator>();

            Vector2     mousePosition       = new Vector2( Input.mousePosition.x, Input.mousePosition.y );
            if( IsTouchingCrate( mousePosition ) )
            {
                if( m_currentCrateState == eCRATE_STATE.CRATE_STATE_DROPPED )
                {
                    if( tempAnimation.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f )
                    {
                        OpenCrate();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Polled each frame. Once a crate is opening and its animator has reached the idle state more
    /// than a tenth of the way in, it lays out the front crate's rewards in the template slots and
    /// arms the exit logic. Slots fill in a fixed order: XP items, other items, soldier shards,
    /// then patches, so XP items take the first slots. Full soldiers take no slot; they open the
    /// character obtained dialog instead. The template array needs an entry for each slot-taking
    /// reward, since itemIndex indexes it directly.
    /// </summary>
    public void UpdateItemsReceivedUI( )
    {
        if( m_bIsWaitingForCrateToOpen )
        {
            Animator crateAnimator                  = m_goCrate.GetComponent<Animator>();
            AnimatorStateInfo  stateInfo            = crateAnimator.GetCurrentAnimatorStateInfo( 0 );
            // The flag is cleared first, so the layout below runs once per opened crate.
            if( stateInfo.IsName( "idle" ) && stateInfo.normalizedTime > 0.1f )
            {
                m_bIsWaitingForCrateToOpen = false;
                m_controls.m_goItemsReceived.SetActive( true );
                m_controls.m_goItemsReceivedFlare.SetActive( false );
                m_controls.m_goItemsReceivedSpoils.SetActive( false );

                //Deactivate all templates first.
                for( int i = 0; i < m_controls.m_goItemReceivedTemplates.Length; i++ )
                {
                    GameObject goItem   = m_controls.m_goItemReceivedTemplates[ i ];
                    if( goItem != null )
                    {
                        goItem.SetActive( false );
                    }
                }

                int                         itemIndex               = 0;
                m_spoilsAnimatorList.Clear();
                Animator[]                  spoilsAnimators;
                bool                        bHasSounds              = false;
                bool                        bHasAnims               = false;

                // The shown crate is the front of the queue; OnClickTapToContinue removes it when
                // the player moves on.
                BlackMarketCrate            rewardCrate             = m_receivedCrates[ 0 ];
                List<GACHA_REWARD_ITEM>     rewardItems             = new List<GACHA_REWARD_ITEM>();
                List<GACHA_REWARD_ITEM>     rewardItemsOther        = new List<GACHA_REWARD_ITEM>();
                List<GACHA_REWARD_SOLDIER>  rewardSoldiers          = new List<GACHA_REWARD_SOLDIER>();
                List<GACHA_REWARD_PATCH>    rewardPatches           = new List<GACHA_REWARD_PATCH>();
                for( int i = 0; i < rewardCrate.rewards.Count; i++ )
                {
                    GACHA_REWARD_ITEM itemReward = rewardCrate.rewards[ i ] as GACHA_REWARD_ITEM;
                    if( itemReward != null )
                    {
                        // XP items go to their own list so they are laid out before every other
                        // reward.
                        if( itemReward.i32ItemUnique == PLAYER_XP_ITEM_UNIQUE )
                        {
                            rewardItems.Add( itemReward );
                        }
                        else
                        {
                            rewardItemsOther.Add( itemReward );
                        }

                        // Currency rewards are also added to the on-screen balances right away,
                        // while still showing as a normal item slot.
                        if( itemReward.i32ItemUnique == INGAME_CASH_ITEM_UNIQUE ||
                            itemReward.i32ItemUnique == REAL_CASH_ITEM_UNIQUE ||
                            itemReward.i32ItemUnique == BATTLEPASS_POINTS_ITEM_UNIQUE )
                        {
                            AddToCurrencyDisplay( itemReward );
                        }
                    }
                    else
                    {
                        // A reward that is neither an item, a soldier nor a patch is skipped.
                        GACHA_REWARD_SOLDIER soldierReward = rewardCrate.rewards[ i ] as GACHA_REWARD_SOLDIER;
                        if( soldierReward != null )
                        {
                            rewardSoldiers.Add( soldierReward );
                        }
                        else
                        {
                            GACHA_REWARD_PATCH patchReward = rewardCrate.rewards[ i ] as GACHA_REWARD_PATCH;
                            if( patchReward != null )
                            {
                                rewardPatches.Add( patchReward );
                            }
                        }
                    }
                }

                // XP slots. m_xpGiven accumulates XP across every crate of this purchase. When the
                // level-up manager reports a level-up and the running total reaches the threshold,
                // the slot is set to pause the animation and call ResumeRewardAnimation. With 900
                // XP, a 1000 threshold and a 150 XP reward, 900 + 150 >= 1000, so the pause is
                // armed.
                foreach( GACHA_REWARD_ITEM itemReward in rewardItems )
                {
                    bHasSounds  = true;
                    bHasAnims   = true;
                    GameObject  goRewardItem    = m_controls.m_goItemReceivedTemplates[ itemIndex++ ];
                    goRewardItem.SetActive( true );
                    SetDropItemIcon( itemReward.i32ItemUnique, itemReward.i32Amount, goRewardItem );

                    SpoilItem_Controls[]  itemControlls   = goRewardItem.GetComponentsInChildren<SpoilItem_Controls>( true );

                    // Added before the check below, so the reward that crosses the threshold is
                    // the one that pauses.
                    m_xpGiven += itemReward.i32Amount;

                    foreach( SpoilItem_Controls itemControl in itemControlls )
                    {
                        if( NrTSingleton<LevelUpStorageManager>.Instance.PlayerLeveledUp() && 
                            m_currentPlayerXP + m_xpGiven >= m_xpToNextLevel &&
                            m_spoilRewardAnimator != null )
                        {
                            itemControl.m_characterShardId              = -2;  //Indicates pausing the animation
                            itemControl.m_rewardAnimationCallback       = (SpoilItem_Controls.RewardAnimationCallback)ResumeRewardAnimation;
                        }
                        else
                        {
                            itemControl.m_characterShardId          = -1;   //-1 Means don't animate anything.
                            itemControl.m_rewardAnimationCallback   = null;
                        }

                        itemControl.m_characterShardCount           = -1;
                        itemControl.m_prevCharacterShardCount       = -1;
                        itemControl.m_newCharacterShardCount        = -1;

                        // Each slot's end callback is EnableExit, so finished slots count down
                        // m_numOfRewards.
                        itemControl.m_rewardAnimationEndCallback    = (SpoilItem_Controls.RewardAnimationEndCallback)EnableExit;
                    }

                    spoilsAnimators = goRewardItem.GetComponentsInChildren<Animator>( true );
                    foreach( Animator anim in spoilsAnimators )
                    {
                        m_spoilsAnimatorList.Add( anim );
                    }

                    // Listeners are replaced rather than added because the same template slot is
                    // reused for every crate.
                    DalvovioButton    btnTapToContinue                        = goRewardItem.GetComponent<DalvovioButton>();
                    if( btnTapToContinue != null )
                    {
                        btnTapToContinue.onClick.RemoveAllListeners();
                        // The slot forwards taps only while the main continue button is enabled,
                        // so a crate cannot be skipped while its rewards are still animating.
                        btnTapToContinue.onClick.AddListener(               () => { if( m_controls.m_btnTapToContinue.enabled ) { OnClickTapToContinue(); } } );
                    }
                }

                // Non-XP items are logged to analytics with the purchase identifier and never arm
                // the level-up pause.
                foreach( GACHA_REWARD_ITEM itemReward in rewardItemsOther )
                {
                    bHasSounds  = true;
                    bHasAnims   = true;
                    GameObject  goRewardItem    = m_controls.m_goItemReceivedTemplates[ itemIndex++ ];
                    goRewardItem.SetActive( true );

                    NrTSingleton<Analytics>.Instance.SendBlackMarketEconEvent( itemReward.i32ItemUnique, itemReward.i32Amount, m_purchasedGachaIdentifier );

                    SetDropItemIcon( itemReward.i32ItemUnique, itemReward.i32Amount, goRewardItem );

                    SpoilItem_Controls[]  itemControlls   = goRewardItem.GetComponentsInChildren<SpoilItem_Controls>( true );
                    foreach( SpoilItem_Controls itemControl in itemControlls )
                    {
                        itemControl.m_characterShardId          = -1;   //-1 Means don't animate anything.
                        itemControl.m_prevCharacterShardCount   = 0;
                        itemControl.m_newCharacterShardCount    = 0;

                        itemControl.m_rewardAnimationCallback    = null;

                        itemControl.m_rewardAnimationEndCallback= (SpoilItem_Controls.RewardAnimationEndCallback)EnableExit;
                    }

                    spoilsAnimators = goRewardItem.GetComponentsInChildren<Animator>( true );
                    foreach( Animator anim in spoilsAnimators )
                    {
                        m_spoilsAnimatorList.Add( anim );
                    }

                    DalvovioButton    btnTapToContinue                        = goRewardItem.GetComponent<DalvovioButton>();
                    if( btnTapToContinue != null )
                    {
                        btnTapToContinue.onClick.RemoveAllListeners();
                        btnTapToContinue.onClick.AddListener(               () => { if( m_controls.m_btnTapToContinue.enabled ) { OnClickTapToContinue(); } } );
                    }
                }

                // Soldier rewards. Shard rewards take a slot and show a running shard count, and
                // full soldiers open the character obtained dialog.
                foreach( GACHA_REWARD_SOLDIER itemReward in rewardSoldiers )
                {
                    NrPersonInfoUser    pInfo           = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo( 1 );
                    NkSoldierInfo       kSoldierInfo    = pInfo.GetSoldierInfoFromCharKind( itemReward.i32CharKind );
                    NrCharKindInfo      charKindInfo    = NrTSingleton< NrCharKindInfoManager >.Instance.GetCharKindInfo( itemReward.i32CharKind );

                    BASE_RANKINFO       rankInfo        = charKindInfo.GetCHARKIND_RANKINFO( 1 );
                    int                 shardReq        = rankInfo.nShardRequirement;

                    if( itemReward.i8IsFullSoldier == 0 )       //If it's shards
                    {
                        bHasSounds  = true;
                        bHasAnims   = true;

                        //We're going to display the amounts.
                        GameObject          goRewardSoldier = m_controls.m_goItemReceivedTemplates[ itemIndex++ ];
                        goRewardSoldier.SetActive( true );

                        // Shard rewards are logged with the char kind, shard amount and purchase
                        // identifier.
                        NrTSingleton<Analytics>.Instance.SendBlackMarketShardEconEvent( itemReward.i32CharKind, itemReward.i32NumShards, m_purchasedGachaIdentifier );

                        // The string arguments name the child objects inside the slot that the
                        // shard display fills.
                        SpriteSheetCommon.SetSoldierShard( goRewardSoldier, itemReward.i32CharKind, itemReward.i32NumShards, "text/amount_txt", "img", "img/gear", "raw_img", "patch", "soldier_shard", "soldier_shard/msk/portrait", true, 0 );
                        
                        SpoilItem_Controls[]  itemControlls   = goRewardSoldier.GetComponentsInChildren<SpoilItem_Controls>( true );
                        foreach( SpoilItem_Controls itemControl in itemControlls )
                        {
                            itemControl.m_characterShardId          = itemReward.i32CharKind;
                            itemControl.m_characterShardCount       = -1;
                            // The running total for each char kind starts from the count owned
                            // before the purchase, so successive crates show growth. Owning 10
                            // shards and receiving 5 and then 3 shows 10 to 15 on the first crate
                            // and 15 to 18 on the next. The key exists because
                            // PopulateCurrentShardsMap added every char kind that appears as
                            // shards in the queue.
                            itemControl.m_prevCharacterShardCount   = m_dicSolShardCount[ itemReward.i32CharKind ];
                            
                            m_dicSolShardCount[ itemReward.i32CharKind ] += ( int )itemReward.i32NumShards;
                            itemControl.m_newCharacterShardCount    = m_dicSolShardCount[ itemReward.i32CharKind ];

                            itemControl.m_rewardAnimationCallback    = null;

                            itemControl.m_rewardAnimationEndCallback= (SpoilItem_Controls.RewardAnimationEndCallback)EnableExit;
                        }

                        spoilsAnimators = goRewardSoldier.GetComponentsInChildren<Animator>( true );
                        foreach( Animator anim in spoilsAnimators )
                        {
                            m_spoilsAnimatorList.Add( anim );
                        }

                        DalvovioButton    btnTapToContinue                        = goRewardSoldier.GetComponent<DalvovioButton>();
                        if( btnTapToContinue != null )
                        {
                            btnTapToContinue.onClick.RemoveAllListeners();
                            btnTapToContinue.onClick.AddListener(               () => { if( m_controls.m_btnTapToContinue.enabled ) { OnClickTapToContinue(); } } );
                        }
                    }
                    else
                    {
                        // Create the character obtained dialog first and then set the character information in that dialog form.
                        CharacterObtainedDlg_UGUI  charObtainedDlg = NrTSingleton< FormsManager_UGUI >.Instance.LoadForm( G_ID_UGUI.CHARACTER_OBTAINED_DLG ) as CharacterObtainedDlg_UGUI;

                        // The dialog shows the soldier at its kind's minimum rank and gets
                        // whatever m_selectedTransform holds now, which Initialize3dModel sets
                        // once the model preloaded by StartCrateOpening or OnClickTapToContinue
                        // has loaded.
                        if( charObtainedDlg != null )
                        {
                            int rank = charKindInfo.GetCHARKIND_RANKINFO().GetMinimumRank();

                            charObtainedDlg.SetCharacterInfo( itemReward.i32CharKind, (byte)rank );
                            charObtainedDlg.SetSelectedTransform( m_selectedTransform );
                        }
                    }


                }

                // Patch slots force the amount label on before the icon is set.
                foreach( GACHA_REWARD_PATCH itemReward in rewardPatches )
                {
                    bHasSounds  = true;
                    bHasAnims   = true;
                    GameObject  goRewardItem    = m_controls.m_goItemReceivedTemplates[ itemIndex++ ];
                    // The amount label is switched on here because the template may have had it
                    // hidden by earlier use.
                    goRewardItem.transform.FindChild( "text/amount_txt" ).gameObject.SetActive( true );
                    goRewardItem.SetActive( true );
                    SetDropPatchIcon( itemReward.i32ItemUnique, goRewardItem );

                    SpoilItem_Controls[]  itemControlls   = goRewardItem.GetComponentsInChildren<SpoilItem_Controls>( true );
                    foreach( SpoilItem_Controls itemControl in itemControlls )
                    {
                        itemControl.m_characterShardId          = -1;   //-1 Means don't animate anything.
                        itemControl.m_characterShardCount       = -1;
                        itemControl.m_prevCharacterShardCount   = -1;
                        itemControl.m_newCharacterShardCount    = -1;

                        itemControl.m_rewardAnimationCallback   = null;

                        itemControl.m_rewardAnimationEndCallback= (SpoilItem_Controls.RewardAnimationEndCallback)EnableExit;
                    }

                    spoilsAnimators = goRewardItem.GetComponentsInChildren<Animator>( true );
                    foreach( Animator anim in spoilsAnimators )
                    {
                        m_spoilsAnimatorList.Add( anim );
                    }

                    DalvovioButton    btnTapToContinue                        = goRewardItem.GetComponent<DalvovioButton>();
                    if( btnTapToContinue != null )
                    {
                        btnTapToContinue.onClick.RemoveAllListeners();
                        btnTapToContinue.onClick.AddListener(               () => { if( m_controls.m_btnTapToContinue.enabled ) { OnClickTapToContinue(); } } );
                    }
                }

                // itemIndex now equals the number of filled slots. One XP item, two other items
                // and one shard reward give 4, so four EnableExit(true) calls are needed before
                // the exit buttons return.
                m_numOfRewards = itemIndex;
                if( m_numOfRewards > 0 )
                {
                    // When no slot was filled, for example a crate holding only a full soldier,
                    // the exit buttons are left as they were.
                    EnableExit( false );
                }
                
                // The reward sound plays, and the flare and spoils effects appear, only when at
                // least one slot was filled.
                if( bHasSounds )
                {
                    NrSound.ImmedatePlay( AudioItemTags.UI.REWARD );
                }

                if( bHasAnims )
                {
                    m_controls.m_goItemsReceivedFlare.SetActive( true );
                    m_controls.m_goItemsReceivedSpoils.SetActive( true );
                }
            }
        }
    }

    /// <summary>
    /// Adds a currency reward to the local balance and redraws its label so the display updates
    /// without an inventory refresh; other item IDs are ignored.
    /// </summary>
    private void AddToCurrencyDisplay( GACHA_REWARD_ITEM rewardItem )
    {
        if( rewardItem.i32ItemUnique == INGAME_CASH_ITEM_UNIQUE )
        {
            m_softCurrencyCount += rewardItem.i32Amount;
            m_controls.m_txtOwnedSoftCurrency.text = TextHelper.Display( m_softCurrencyCount );
        }
        else if( rewardItem.i32ItemUnique == REAL_CASH_ITEM_UNIQUE )
        {
            m_hardCurrencyCount += rewardItem.i32Amount;
            m_controls.m_txtOwnedHardCurrency.text = TextHelper.Display( m_hardCurrencyCount );
        }
        else if( rewardItem.i32ItemUnique == BATTLEPASS_POINTS_ITEM_UNIQUE )
        {
            m_battlePointsCount += rewardItem.i32Amount;
            m_controls.m_txtOwnedBattlePoints.text = TextHelper.Display( m_battlePointsCount );
        }
    }

    //Disables the exit buttons, or re-enables them once every reward has finished animating.
    public void EnableExit( bool enable )
    {
        // Disabling is immediate. Enabling counts down m_numOfRewards, so only the last reward's
        // end callback actually turns the close, back and continue buttons back on. The test is <=
        // 0, so enable calls after the count has reached zero also re-enable them.
        if( !enable )
        {
            if( m_controls.m_btnClose != null )
            {
                m_controls.m_btnClose.enabled = enable;
            }
            if( m_controls.m_btnBack != null )
            {
                m_controls.m_btnBack.enabled = enable;
            }
            if( m_controls.m_btnTapToContinue != null )
            {
                m_controls.m_btnTapToContinue.enabled = enable;
            }
        }
        else
        {
            // Each enable call accounts for one finished reward slot.
            m_numOfRewards --;
            if( m_numOfRewards <= 0 )
            {
                if( m_controls.m_btnClose != null )
                {
                    m_controls.m_btnClose.enabled = enable;
                }
                if( m_controls.m_btnBack != null )
                {
                    m_controls.m_btnBack.enabled = enable;
                }
                if( m_controls.m_btnTapToContinue != null )
                {
                    m_controls.m_btnTapToContinue.enabled = enable;
                }
            }
        }
    }

    /// <summary>
    /// Runs every frame. While a free pull is available, the one-crate shop label and the option
    /// price both read Free and the countdown badges hide. Otherwise the normal price and the time
    /// left until the next free pull are shown.
    /// </summary>
    private void UpdateCommonGoodsFreePull()
    {
        if( CanDoFreeCommonGoodsPull() )
        {
            // Only the enabled one-crate label switches to Free; the disabled button's label keeps
            // the price.
            m_controls.m_txtShopOneCrateSC              .text   = NrTSingleton< NrTextMgr >.Instance.GetTextFromInterface( "33122" );    //Free!
            m_controls.m_txtOptionsCommonGoodsPrice     .text   = NrTSingleton< NrTextMgr >.Instance.GetTextFromInterface( "33122" );    //Free!
            m_controls.m_goOptionsCommonGoodsFreePull           .SetActive( false );
            m_controls.m_goPanelsCommonGoodsFreePull            .SetActive( false );
        }
        else
        {
            // When no free pull is available, the option card shows the pool's regular
            // single-crate price next to the countdown.
            eGACHA_TYPE gachaType = eGACHA_TYPE.eGACHA_TYPE_COMMON_GOODS;
            SetGachaTypePriceText( gachaType, m_controls.m_txtOptionsCommonGoodsPrice );
            m_controls.m_goOptionsCommonGoodsFreePull.SetActive( true );
            m_controls.m_txtOptionsCommonGoodsFreePull.text = GetTimeLeftUntilFreeCommonGoodsPull();
            m_controls.m_goPanelsCommonGoodsFreePull.SetActive( true );
            m_controls.m_txtPanelsCommonGoodsFreePull.text = GetTimeLeftUntilFreeCommonGoodsPull();
        }
    }

    /// <summary>
    /// Rewrites the refresh countdowns every frame; the VIP texts share one value and the Specific
    /// Set texts another.
    /// </summary>
    private void UpdateNewSoldiers()
    {
        m_controls.m_txtOptionsVIPNewSoldiers                               .text = GetTimeLeftUntilNewSoldiers( eGACHA_TYPE.eGACHA_TYPE_VIP );
        m_controls.m_txtOptionsVIPLockedNewSoldiers                         .text = GetTimeLeftUntilNewSoldiers( eGACHA_TYPE.eGACHA_TYPE_VIP );
        m_controls.m_txtPanelsVIPNewSoldiers                                .text = GetTimeLeftUntilNewSoldiers( eGACHA_TYPE.eGACHA_TYPE_VIP );
        m_controls.m_txtOptionsSpecificSetNewSoldiers                       .text = GetTimeLeftUntilNewSoldiers( eGACHA_TYPE.eGACHA_TYPE_SPECIFIC_SET );
        m_controls.m_txtPanelsSpecificSetNewSoldiers                        .text = GetTimeLeftUntilNewSoldiers( eGACHA_TYPE.eGACHA_TYPE_SPECIFIC_SET );
    }

    /// <summary>
    /// The same four VIP char kinds fill the portraits on the options card, the locked options card
    /// and the panel.
    /// </summary>
    private void UpdateVIPPortraits()
    {
        GACHA_POOL_EXTENDED_DATA extendedData   = NrTSingleton<BlackMarketManager>.Instance.GetGachaPoolExtendedData( eGACHA_TYPE.eGACHA_TYPE_VIP );

        SetVIPPortrait( extendedData.i32VIPCharKind1, m_controls.m_goOptionsVIPPortrait1 );
        SetVIPPortrait( extendedData.i32VIPCharKind2, m_controls.m_goOptionsVIPPortrait2 );
        SetVIPPortrait( extendedData.i32VIPCharKind3, m_controls.m_goOptionsVIPPortrait3 );
        SetVIPPortrait( extendedData.i32VIPCharKind4, m_controls.m_goOptionsVIPPortrait4 );
        SetVIPPortrait( extendedData.i32VIPCharKind1, m_controls.m_goOptionsVIPLockedPortrait1 );
        SetVIPPortrait( extendedData.i32VIPCharKind2, m_controls.m_goOptionsVIPLockedPortrait2 );
        SetVIPPortrait( extendedData.i32VIPCharKind3, m_controls.m_goOptionsVIPLockedPortrait3 );
        SetVIPPortrait( extendedData.i32VIPCharKind4, m_controls.m_goOptionsVIPLockedPortrait4 );
        SetVIPPortrait( extendedData.i32VIPCharKind1, m_controls.m_goPanelsVIPPortrait1 );
        SetVIPPortrait( extendedData.i32VIPCharKind2, m_controls.m_goPanelsVIPPortrait2 );
        SetVIPPortrait( extendedData.i32VIPCharKind3, m_controls.m_goPanelsVIPPortrait3 );
        SetVIPPortrait( extendedData.i32VIPCharKind4, m_controls.m_goPanelsVIPPortrait4 );
    }

    /// <summary>
    /// Adds an ItemTexture_UGUI when the portrait lacks one, then loads the small soldier image for
    /// the char kind.
    /// </summary>
    private void SetVIPPortrait( int charKind, GameObject goPortrait )
    {
        ItemTexture_UGUI  portraitItemTexture = goPortrait.GetComponent< ItemTexture_UGUI >();
        if (null == portraitItemTexture)
        {
            portraitItemTexture = goPortrait.AddComponent< ItemTexture_UGUI >();
        }
        portraitItemTexture.SetSolImageTexture( eCharImageType.SMALL, charKind, 1, false, null );
    }

    /// <summary>
    /// Sets the featuring lines for Contraband and Spoils of War, and replaces the Specific Set
    /// title labels with that pool's featuring text, overwriting the names SetComponent gave them.
    /// </summary>
    private void UpdateFeaturingTexts()
    {
        SetFeaturingText( eGACHA_TYPE.eGACHA_TYPE_CONTRABAND,       m_controls.m_txtOptionsContrabandFeaturing,     m_controls.m_txtPanelsContrabandFeaturing );
        SetFeaturingText( eGACHA_TYPE.eGACHA_TYPE_SPOILS_OF_WAR,    m_controls.m_txtOptionsSpoilsOfWarFeaturing,    m_controls.m_txtPanelsSppoilsOfWarFeaturing );
        GACHA_POOL_EXTENDED_DATA extendedData = NrTSingleton<BlackMarketManager>.Instance.GetGachaPoolExtendedData( eGACHA_TYPE.eGACHA_TYPE_SPECIFIC_SET );
        string          textFeaturingKey        = extendedData.i32TextKeyFeaturing.ToString();
        string          theFeaturingText        = NrTSingleton< NrTextMgr >.Instance.GetTextFromInterface( textFeaturingKey );
        m_controls.m_lblPanelsSpecificSetName.text    = theFeaturingText;
        m_controls.m_lblOptionsSpecificSetName.text   = theFeaturingText;
    }

    /// <summary>
    /// Looks up the pool's featuring text by its numeric key. An empty result hides the parent
    /// container on both cards instead of showing a blank line.
    /// </summary>
    private void SetFeaturingText( eGACHA_TYPE gachaType, Text txtOptionsFeaturing, Text txtPanelsFeaturing )
    {
        GACHA_POOL_EXTENDED_DATA extendedData = NrTSingleton<BlackMarketManager>.Instance.GetGachaPoolExtendedData( gachaType );
        string          textFeaturingKey        = extendedData.i32TextKeyFeaturing.ToString();
        string          theFeaturingText        = NrTSingleton< NrTextMgr >.Instance.GetTextFromInterface( textFeaturingKey );
        if( theFeaturingText == string.Empty )
        {
            txtOptionsFeaturing.transform.parent.gameObject.SetActive( false );
            txtPanelsFeaturing.transform.parent.gameObject.SetActive( false );
        }
        else
        {
            txtOptionsFeaturing.text    = theFeaturingText;
            txtPanelsFeaturing.text     = theFeaturingText;
            txtOptionsFeaturing.transform.parent.gameObject.SetActive( true );
            txtPanelsFeaturing.transform.parent.gameObject.SetActive( true );
        }
    }

    /// <summary>
    /// Puts the pool's texture from BlackMarketManager into the RawImage on the card's img child.
    /// </summary>
    private void SetGachaImage( eGACHA_TYPE gachaType, GameObject goPanel )
    {
        GACHA_POOL_EXTENDED_DATA extendedData   = NrTSingleton<BlackMarketManager>.Instance.GetGachaPoolExtendedData( gachaType );
        string                  imgPath         = new string( extendedData.szPanelImageBundle );
        imgPath = imgPath.TrimEnd( '\0' );

        GameObject  goImage = goPanel.transform.FindChild( "img" ).gameObject;
        goImage.GetComponent<RawImage>().texture = NrTSingleton<BlackMarketManager>.Instance.GetGachaPoolTexture( gachaType );
    }

    /// <summary>
    /// Reloads all three owned-currency balances from the inventory.
    /// </summary>
    private void RefreshCurrencies()
    {
        RefreshCurrency( INGAME_CASH_ITEM_UNIQUE );
        RefreshCurrency( REAL_CASH_ITEM_UNIQUE );
        RefreshCurrency( BATTLEPASS_POINTS_ITEM_UNIQUE );
    }

    /// <summary>
    /// Replaces the local balance with the inventory's first count for that item and redraws its
    /// label; any other ID does nothing.
    /// </summary>
    public void RefreshCurrency( int itemUnique )
    {
        if( itemUnique == INGAME_CASH_ITEM_UNIQUE )
        {
            m_softCurrencyCount = NkUserInventory.GetInstance().Get_First_ItemCnt( INGAME_CASH_ITEM_UNIQUE );
            m_controls.m_txtOwnedSoftCurrency.text = TextHelper.Display( m_softCurrencyCount );
        }
        else if( itemUnique == REAL_CASH_ITEM_UNIQUE )
        {
            m_hardCurrencyCount = NkUserInventory.GetInstance().Get_First_ItemCnt( REAL_CASH_ITEM_UNIQUE );
            m_controls.m_txtOwnedHardCurrency.text = TextHelper.Display( m_hardCurrencyCount );
        }
        else if( itemUnique == BATTLEPASS_POINTS_ITEM_UNIQUE )
        {
            m_battlePointsCount = NkUserInventory.GetInstance().Get_First_ItemCnt( BATTLEPASS_POINTS_ITEM_UNIQUE );
            m_controls.m_txtOwnedBattlePoints.text = TextHelper.Display( m_battlePointsCount );
        }
    }

    //------------------------------------
    // Load Crates
    //------------------------------------
    private void LoadCrate( string bundlePath, eGACHA_CRATE_RARITY rarity )
    {
        // Counted before the request, so the count covers every pending load. The boxed rarity
        // comes back as the callback's obj argument.
        ++m_crateRefCount;
        NrTSingleton<NkBundleCallBack>.Instance.RequestBundleCallBackRunTime( bundlePath, NkBundleCallBack.NPCBundleStackName, OnLoadCrate, ( object )rarity, true );
    }

    /// <summary>
    /// Bundle callback. It instantiates the crate, relinks its shaders, parents it at the crate
    /// slot's origin with zero rotation and unit scale, hides it, and stores it under its rarity.
    /// When the last pending load finishes, the option cards are wired.
    /// </summary>
    private void OnLoadCrate( ref TsBundle.IDownloadedItem wItem, object obj )
    {
        GameObject loadResult   = wItem.mainAsset as GameObject;
        GameObject goCrate      = ( GameObject )GameObject.Instantiate( loadResult );
        LinkShaders( goCrate );

        // Parenting under the crate slot places every crate at the same spot, shown only when
        // StartCrateOpening activates it.
        goCrate.transform.parent        = m_goGachaCrateSlot.transform;
        goCrate.transform.localPosition = new Vector3( 0.0f, 0.0f, 0.0f );
        goCrate.transform.localEulerAngles = new Vector3( 0.0f, 0.0f, 0.0f );
        goCrate.transform.localScale    = new Vector3( 1.0f, 1.0f, 1.0f );
        goCrate.SetActive( false );

        Animator animateCrate           = goCrate.GetComponent<Animator>();
        if( animateCrate != null )
        {
            // The Animator is switched on so the drop, open, idle and rise states can be played
            // later.
            animateCrate.enabled = true;
        }

        // obj is the rarity boxed by LoadCrate; unboxing through int is allowed because int is the
        // enum's underlying type.
        eGACHA_CRATE_RARITY crateRarity = ( eGACHA_CRATE_RARITY )( int )obj;
        m_goCrateTemplates[ ( int )crateRarity ] = goCrate;

        --m_crateRefCount;
        // Four loads are requested in SetComponent, so the fourth completion triggers
        // AllowInteraction.
        if( m_crateRefCount <= 0 )
        {
            AllowInteraction();
        }
    }

    /// <summary>
    /// Plays the open animation and the open sound chosen from the front crate, and hides the tap
    /// prompt and rarity label. UpdateItemsReceivedUI then waits for the idle state before showing
    /// rewards.
    /// </summary>
    public void OpenCrate()
    {
        m_bIsWaitingForCrateToOpen = true;

        PlayCrateOpenSound();

        m_goCrate.GetComponent<Animator>().Play( "open" );
        m_currentCrateState = eCRATE_STATE.CRATE_STATE_OPEN;
        m_controls.m_goTapToOpen.SetActive( false );
        // The rarity text's alpha is zeroed as well as its object being hidden, so it starts
        // transparent when it is next shown.
        m_controls.m_txtCrateRarity.color = new Color( m_controls.m_txtCrateRarity.color.r, m_controls.m_txtCrateRarity.color.g, m_controls.m_txtCrateRarity.color.b, 0.0f );
        m_controls.m_goCrateRarity.SetActive( false );
    }

    /// <summary>
    /// Casts a ray from the crate camera through the screen point and reports whether any hit
    /// collider belongs to the crate's own GameObject; a collider on a child object does not count.
    /// The ray direction is passed on scaled by 1000.
    /// </summary>
    private bool IsTouchingCrate( Vector2 _vecPosition )
    {
        Vector3     v3       = new Vector3( _vecPosition.x, _vecPosition.y, 0.0f );
        Ray         ray      = m_goGachaCrateCamera.GetComponent<Camera>().ScreenPointToRay( v3 );
        RaycastHit[] hits     = DalvovioUtility.ExclusivePhysics.RaycastAll( ray.origin, ray.direction * 1000.0f );
        foreach( RaycastHit hit in hits )
        {
            if( hit.collider.gameObject == m_goCrate )
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Rebuilds every pool card from BlackMarketManager: timers, VIP portraits, featuring text,
    /// prices and images. The Common Goods price is set by UpdateCommonGoodsFreePull, which shows
    /// Free while a free pull is available.
    /// </summary>
    public void Refresh()
    {
        UpdateCommonGoodsFreePull();
        UpdateNewSoldiers();
        UpdateVIPPortraits();
        UpdateFeaturingTexts();

        SetGachaTypePriceText( eGACHA_TYPE.eGACHA_TYPE_CONTRABAND,      m_controls.m_txtOptionsContrabandPrice );
        SetGachaTypePriceText( eGACHA_TYPE.eGACHA_TYPE_SPOILS_OF_WAR,   m_controls.m_txtOptionsSpoilsOfWarPrice );
        SetGachaTypePriceText( eGACHA_TYPE.eGACHA_TYPE_SPECIFIC_SET,    m_controls.m_txtOptionsSpecificSetPrice );
        SetGachaTypePriceText( eGACHA_TYPE.eGACHA_TYPE_VIP,             m_controls.m_txtOptionsVIPPrice );

        SetGachaImage( eGACHA_TYPE.eGACHA_TYPE_COMMON_GOODS,    m_controls.m_goOptionsCommonGoods );
        SetGachaImage( eGACHA_TYPE.eGACHA_TYPE_CONTRABAND,      m_controls.m_goOptionsContraband );
        SetGachaImage( eGACHA_TYPE.eGACHA_TYPE_SPOILS_OF_WAR,   m_controls.m_goOptionsSpoilsOfWar );
        SetGachaImage( eGACHA_TYPE.eGACHA_TYPE_SPECIFIC_SET,    m_controls.m_goOptionsSpecificSet );
        SetGachaImage( eGACHA_TYPE.eGACHA_TYPE_VIP,             m_controls.m_goOptionsVIP );
        // The locked VIP card uses the VIP pool image as well.
        SetGachaImage( eGACHA_TYPE.eGACHA_TYPE_VIP,             m_controls.m_goOptionsVIPLocked );

        SetGachaImage( eGACHA_TYPE.eGACHA_TYPE_COMMON_GOODS,    m_controls.m_goPanelsCommonGoods );
        SetGachaImage( eGACHA_TYPE.eGACHA_TYPE_CONTRABAND,      m_controls.m_goPanelsContraband );
        SetGachaImage( eGACHA_TYPE.eGACHA_TYPE_SPOILS_OF_WAR,   m_controls.m_goPanelsSpoilsOfWar );
        SetGachaImage( eGACHA_TYPE.eGACHA_TYPE_SPECIFIC_SET,    m_controls.m_goPanelsSpecificSet );
        SetGachaImage( eGACHA_TYPE.eGACHA_TYPE_VIP,             m_controls.m_goPanelsVIP );
    }

    /// <summary>
    /// Handles the purchase acknowledgement that follows the reward notifications. It logs the
    /// matching purchase request, shuffles the queued crates, moves full soldiers ahead of earlier
    /// shards of the same kind, collects the character bundles the full soldiers need and seeds the
    /// shard counts. It then starts opening directly, or after a download form has fetched missing
    /// files. With an empty queue nothing starts.
    /// </summary>
    public void OnRecv_GS_GACHA_DATA_ACK( GS_GACHA_DATA_ACK ACK )
    {
        NrTSingleton<StateTracker>.Instance.PushActivityInstanceID();

        PurchaseRequest purchaseInfo = NrTSingleton<StateTracker>.Instance.GetPurchaseRequestInfo();
        // Only a black market purchase is popped; a request of another type stays on the tracker.
        if( purchaseInfo != null && purchaseInfo.m_purchaseType == ePurchaseType.ePurchaseType_BLACK_MARKET )
        {
            NrTSingleton<StateTracker>.Instance.PopPurchaseRequest();
            NrTSingleton<Analytics>.Instance.SendBlackMarketEconSinkEvent( purchaseInfo );
            m_purchasedGachaIdentifier = purchaseInfo.m_purchaseTarget;
        }

        // Shuffle first, then SortShardsAfterFullSoldiers adjusts the random order only where a
        // full soldier would otherwise come after shards of its own kind.
        Shuffle( m_receivedCrates );
        SortShardsAfterFullSoldiers( m_receivedCrates );

        if( m_receivedCrates.Count > 0 )
        {
            List<string>    pathsOfCharactersNeeded = new List<string>();
            foreach( BlackMarketCrate crate in m_receivedCrates )
            {
                // Collects the storage paths of every full-soldier bundle across all queued
                // crates.
                GetPathToSoldier( crate, pathsOfCharactersNeeded );
            }

            bool    needsToDownload = false;
            foreach( string assetPath in pathsOfCharactersNeeded )
            {
                // One missing file is enough to route the whole opening through the download form.
                if( Dalvovio.ExternalStorageMap.FileIsDownloaded( assetPath ) == false )
                {
                    needsToDownload = true;
                    break;
                }
            }

            NrTSingleton<Analytics>.Instance.SendActivityMessage( eActivityType.eActivityType_PURCHASE_GACHA );
            // Must run before any reward is revealed, since the shard slots read and grow the
            // counts it seeds.
            PopulateCurrentShardsMap();
            if( needsToDownload )
            {
                //Setup the Download List Call.
                DLCLoading_UGUI  dlcLoading = NrTSingleton< FormsManager_UGUI >.Instance.LoadForm( G_ID_UGUI.DLC_LOADING_DLG ) as DLCLoading_UGUI;

                if( dlcLoading != null )
                {
                    // StartCrateOpening is passed as the completion callback, so crate opening
                    // waits for the downloads.
                    dlcLoading.SetFilesToDownload( pathsOfCharactersNeeded, StartCrateOpening, NrTSingleton<Analytics>.Instance.SendDLCBlockMessage );
                }
            }
            else
            {
                StartCrateOpening();
            }
        }
    }

    /// <summary>
    /// Builds one crate from a reward notification and appends it to the queue. The acknowledgement
    /// handler processes the queue, so every notification of a purchase has to arrive before it.
    /// Rewards are read from the packet stream as items, then soldiers, then patches, using the
    /// counts in the notification, and they keep that order in the list.
    /// </summary>
    public void OnRecv_GS_GACHA_REWARD_NFY( GS_GACHA_REWARD_NFY NFY, NkDeserializePacket kDeserializePacket )
    {
        BlackMarketCrate crate = new BlackMarketCrate();
        // The packet's byte rarity is cast straight to the enum; it must be 0 to 3 to index a
        // crate template later.
        crate.rarity = (eGACHA_CRATE_RARITY)NFY.i8RewardRarity;
        for( int i = 0; i < NFY.i16NumRewardItems; i++ )
        {
            GACHA_REWARD_ITEM item = kDeserializePacket.GetPacket< GACHA_REWARD_ITEM >();
            crate.rewards.Add( ( System.Object )item );
        }
        for( int i = 0; i < NFY.i16NumRewardSoldiers; i++ )
        {
            GACHA_REWARD_SOLDIER soldier = kDeserializePacket.GetPacket< GACHA_REWARD_SOLDIER >();
            crate.rewards.Add( ( System.Object )soldier );
        }
        for( int i = 0; i < NFY.i8NumRewardPatches; i++ )
        {
            GACHA_REWARD_PATCH patch = kDeserializePacket.GetPacket< GACHA_REWARD_PATCH >();
            crate.rewards.Add( ( System.Object )patch );
        }

        m_receivedCrates.Add( crate );
    }

    /// <summary>
    /// Switches from the crate stage to the character stage. It hides the crate, the reward slots
    /// and the crates-left counter, and shows the survivors scene with its character camera.
    /// OnClickTapToContinue switches back.
    /// </summary>
    public void OnScreenWipe()
    {
        m_goCrate.SetActive( false );
        m_goSurvivorSlot.SetActive( true );
        if( m_goGachaSceneRoot != null )
        {
            m_goGachaSceneRoot.SetActive( false );
        }
        m_goSceneRoot.SetActive( true );
        m_goGachaCrateCamera.SetActive( false );
        m_goGachaCharacterCamera.SetActive( true );
        m_controls.m_goItemsReceived.SetActive( false );
        m_controls.m_goCratesLeft.SetActive( false );
    }

    /// <summary>
    /// Shows the front crate's rarity label; with an empty queue it does nothing.
    /// </summary>
    public void OnCrateDrop()
    {
        if( m_receivedCrates.Count > 0 )
        {
            BlackMarketCrate crate = m_receivedCrates[ 0 ];

            m_controls.m_goCrateRarity.SetActive( true );
            m_controls.m_txtCrateRarity.text = GetCrateRarityString( crate.rarity );
        }
    }

    /// <summary>
    /// For each crate whose first soldier reward is a full soldier, finds the first earlier crate
    /// holding shards of that char kind and swaps the two, so the full soldier is revealed before
    /// those shards. For example [shards of kind 7, full kind 7] becomes [full kind 7, shards of
    /// kind 7]. Only a crate's first soldier reward is tested, and only one swap is made per
    /// full-soldier crate.
    /// </summary>
    private void SortShardsAfterFullSoldiers( List< BlackMarketCrate > receivedCrates )
    {
        for( int i = 0; i < receivedCrates.Count; i++ )
        {
            BlackMarketCrate crate      = receivedCrates[ i ];
            GACHA_REWARD_SOLDIER soldier = GetRewardSoldierFromCrate( crate );
            // Crates whose first soldier reward is shards, or that have no soldier, stay where the
            // shuffle put them.
            if( soldier != null && soldier.i8IsFullSoldier == 1 )
            {
                for( int j = 0; j < i; j++ )
                {
                    BlackMarketCrate crateShards = receivedCrates[ j ];
                    if( ContainsShardsOfCharKind( crateShards, soldier.i32CharKind ) )
                    {
                        receivedCrates[ i ] = crateShards;
                        receivedCrates[ j ] = crate;
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the first soldier reward in the crate, full or shards, or null when there is none.
    /// </summary>
    private GACHA_REWARD_SOLDIER GetRewardSoldierFromCrate( BlackMarketCrate crate )
    {
        for( int i = 0; i < crate.rewards.Count; i++ )
        {
            GACHA_REWARD_SOLDIER soldier = crate.rewards[ i ] as GACHA_REWARD_SOLDIER;
            if( soldier != null )
            {
                return soldier;
            }
        }

        return null;
    }

    /// <summary>
    /// True when the crate holds a shard reward, not a full soldier, for the given char kind.
    /// </summary>
    private bool ContainsShardsOfCharKind( BlackMarketCrate crate, int charKind )
    {
        for( int i = 0; i < crate.rewards.Count; i++ )
        {
            GACHA_REWARD_SOLDIER soldier = crate.rewards[ i ] as GACHA_REWARD_SOLDIER;
            if( soldier != null && soldier.i8IsFullSoldier == 0 && soldier.i32CharKind == charKind )
            {
                return true;
            }
        }

        return false;
    }

    //------------------------------------
    // Button Listeners
    //------------------------------------
    void OnClickClose()
    {
        base.Close();
    }

    /// <summary>
    /// The device back action goes to the back button when it is showing, otherwise closes the
    /// dialog if the close button is showing, and does nothing while both are hidden, as during
    /// crate opening.
    /// </summary>
    public override void OnBackButton()
    {
        if( m_controls.m_btnBack.gameObject.activeInHierarchy )
        {
            OnClickBack();
        }
        else if( m_controls.m_btnClose.gameObject.activeInHierarchy )
        {
            Close();
        }
    }

    /// <summary>
    /// Returns from a pool's panel to the option list. It hides back and the shop buttons, plays
    /// the panels back animation from its start, re-enables the option cards that SelectGachaPanel
    /// disabled, and closes shard notifications.
    /// </summary>
    void OnClickBack()
    {
        m_controls.m_btnBack                           .gameObject.SetActive( false );
        m_controls.m_goShop                            .SetActive( true );
        m_controls.m_goShopButtons                     .SetActive( false );
        m_controls.m_goItemsReceived                   .SetActive( false );
        m_controls.m_goOptions                         .GetComponent<Animator>().Play( "black_market_panels_back", -1, 0.0f );

        SetGachaOptionButtonsEnabled( true );

        NrTSingleton<CharacterShardNotificationManager>.Instance.CloseAllShardNotifications();
    }

    /// <summary>
    /// Presents the first crate of the queue. It hides all templates, activates the one for the
    /// crate's rarity, plays drop from the start, enters CRATE_STATE_DROPPED, hides close and shows
    /// the tap prompt. A full soldier in the crate starts loading now so the model can be ready by
    /// the reveal. The crates-left counter appears only when more than one crate is queued.
    /// </summary>
    private void StartCrateOpening()
    {
        if( m_receivedCrates.Count > 0 )
        {
            HideAllCrateTemplates();

            BlackMarketCrate    rewardCrate  = m_receivedCrates[ 0 ];
            m_goCrate = m_goCrateTemplates[ ( int )rewardCrate.rarity ];

            PlayCrateDropSound( rewardCrate.rarity );

            m_goCrate.SetActive( true );
            // Playing from normalized time 0 restarts the drop even when this template was shown
            // for an earlier crate.
            m_goCrate.GetComponent<Animator>().Play( "drop", -1, 0.0f );
            m_currentCrateState = eCRATE_STATE.CRATE_STATE_DROPPED;

            // Close stays hidden until SelectGachaPanel shows it again after the last crate.
            m_controls.m_btnClose.gameObject.SetActive( false );
            m_controls.m_goTapToOpen.SetActive( true );

            PreloadRewardSoldier( rewardCrate );

            if( m_receivedCrates.Count > 1 )
            {
                m_controls.m_goCratesLeft.SetActive( true );
                m_controls.m_txtCratesLeft.text = TextHelper.Display( m_receivedCrates.Count );
            }
        }

        // Raised outside the count check, so listeners are told even when the queue is empty.
        m_blackMarketCratesReceived.Invoke( m_receivedCrates );
    }

    /// <summary>
    /// Pauses or resumes the reward reveal. The main spoils animator gets its speed and enabled
    /// flag switched, and each reward slot animator only its speed. It is handed to XP reward slots
    /// and to ValidateLevelUp as the callback around a level-up prompt.
    /// </summary>
    public void ResumeRewardAnimation( bool resume )
    {
        if( m_spoilRewardAnimator != null )
        {
                if( resume )
                {
                    m_spoilRewardAnimator.speed = 1.0f;
                    m_spoilRewardAnimator.enabled = true;
                    foreach( Animator a in m_spoilsAnimatorList )
                    {
                        a.speed = 1.0f;
                    }
                }
                else
                {
                    m_spoilRewardAnimator.speed = 0.0f;
                    m_spoilRewardAnimator.enabled = false;
                    foreach( Animator a in m_spoilsAnimatorList )
                    {
                        a.speed = 0.0f;
                    }
                }
        }
    }

    /// <summary>
    /// Moves past the shown crate. If the player has levelled up and the XP handed out reaches the
    /// threshold, it asks the level-up manager to validate instead, passing ResumeRewardAnimation,
    /// and leaves the crate in place. Otherwise it removes the front crate, switches back to the
    /// crate stage, and either drops the next crate or raises the last one and returns to the
    /// selected pool's panel without the panels out animation.
    /// </summary>
    public void OnClickTapToContinue()
    {
        if( NrTSingleton<LevelUpStorageManager>.Instance.PlayerLeveledUp() && m_currentPlayerXP + m_xpGiven >= m_xpToNextLevel ) //Level up Warning
        {
            // The return keeps the crate queued, so the reveal continues from the same crate after
            // the level-up prompt.
            NrTSingleton<LevelUpStorageManager>.Instance.ValidateLevelUp( (SpoilItem_Controls.RewardAnimationCallback)ResumeRewardAnimation );
            return;
        }

        // The queue must not be empty here; the shown crate is the one at index 0.
        m_receivedCrates.RemoveAt( 0 );

        HideAllCrateTemplates();
        m_goSurvivorSlot.SetActive( false );
        m_goSceneRoot.SetActive( false );
        // Reverses OnScreenWipe: the crate stage and crate camera come back and the character
        // stage hides.
        m_goGachaSceneRoot.SetActive( true );
        m_goGachaCrateCamera.SetActive( true );
        m_goGachaCharacterCamera.SetActive( false );
        m_controls.m_goItemsReceived.SetActive( false );
        NrTSingleton<CharacterShardNotificationManager>.Instance.CloseAllShardNotifications();

        if( m_receivedCrates.Count > 0 )
        {
            BlackMarketCrate    rewardCrate  = m_receivedCrates[ 0 ];
            m_goCrate = m_goCrateTemplates[ ( int )rewardCrate.rarity ];
            m_goCrate.SetActive( true );
            // The next crate replays drop from its start and accepts taps again once that
            // finishes.
            m_goCrate.GetComponent<Animator>().Play( "drop", -1, 0.0f );
            m_currentCrateState = eCRATE_STATE.CRATE_STATE_DROPPED;

            m_controls.m_goTapToOpen.SetActive( true );

            PlayCrateDropSound( rewardCrate.rarity );

            PreloadRewardSoldier( rewardCrate );

            m_controls.m_goCratesLeft.SetActive( true );
            m_controls.m_txtCratesLeft.text = TextHelper.Display( m_receivedCrates.Count );
        }
        else
        {
            // Paired with PushActivityInstanceID in the acknowledgement handler, ending the
            // activity once all crates have been shown.
            NrTSingleton<StateTracker>.Instance.PopActivityInstanceID();

            // m_goCrate still refers to the last crate shown, which is made visible again so it
            // can play rise.
            m_goCrate.SetActive( true );
            m_goCrate.GetComponent<Animator>().Play( "rise", -1, 0.0f );
            m_currentCrateState = eCRATE_STATE.CRATE_STATE_RAISED;

            NrSound.ImmedatePlay( AudioItemTags.UI.GACHA_CRATE_DISAPPEAR );

            // Passing false skips the panels out animation while the pool's shop buttons and
            // prices are rebuilt.
            SelectGachaPanel( m_selectedGachaType, false );
        }
    }

    //-------------------------------------------
    //Pre-Load Models
    //-------------------------------------------
    private void PreloadRewardSoldier(BlackMarketCrate crate)
    {
        // Only the first full soldier of the crate is loaded, at its kind's minimum rank.
        for( int i = 0; i < crate.rewards.Count; i++ )
        {
            GACHA_REWARD_SOLDIER soldier = crate.rewards[ i ] as GACHA_REWARD_SOLDIER;
            if( soldier != null && soldier.i8IsFullSoldier == 1 )
            {
                NrCharKindInfo charKindInfo = NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindInfo( soldier.i32CharKind );
                int rank = charKindInfo.GetCHARKIND_RANKINFO().GetMinimumRank();
                LoadSoldier( soldier.i32CharKind, rank );
                break;
            }
        }
    }

    /// <summary>
    /// Adds the external storage path of each full-soldier character bundle in the crate to the
    /// list. The path is data/characters/ plus the kind's bundle path plus .assetbundle, with
    /// backslashes turned into slashes, so a bundle path of units\rifle gives
    /// data/characters/units/rifle.assetbundle before GetExternalStoragePath adjusts it. Char kinds
    /// of 0 or below, kinds with no info and paths with no mapping are skipped.
    /// </summary>
    private void GetPathToSoldier( BlackMarketCrate currentCrate, List< string > pathsOfCharactersNeeded )
    {
        for( int i = 0; i < currentCrate.rewards.Count; i++ )
        {
            GACHA_REWARD_SOLDIER soldier = currentCrate.rewards[ i ] as GACHA_REWARD_SOLDIER;
            if( soldier != null && soldier.i8IsFullSoldier == 1 && soldier.i32CharKind > 0 )
            {
                NrCharKindInfo charKindInfo = NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindInfo( soldier.i32CharKind );
                if( charKindInfo == null ) continue;

                string nickPath     = "characters/" + charKindInfo.GetBundlePath() + ".assetbundle";
                string assetPath    = "data/" + nickPath;
                assetPath = assetPath.Replace( @"\", "/" );
                string path         = string.Empty;
                // Only paths the storage map knows are collected; an unknown path is logged and
                // left out of the download check.
                if( Dalvovio.ExternalStorageMap.GetExternalStoragePath( ref assetPath, ref path ) )
                {
                    Debug.Log( "NEED FILE: " + assetPath );
                    pathsOfCharactersNeeded.Add( assetPath );
                }
                else
                {
                    Debug.Log( "Cannot find asset with specified path = " + assetPath );
                }
            }
        }
    }

    //--------------------
    // Crates
    //--------------------
    private void HideAllCrateTemplates()
    {
        // Every slot must hold a loaded template here, since SetActive is called on each without a
        // null check.
        for( int i = 0; i < m_goCrateTemplates.Length; i++ )
        {
            m_goCrateTemplates[ i ].SetActive( false );
        }
    }

    //------------------------------------
    // Left Panel Functions
    //------------------------------------
    private void SetGachaOptionButtonsEnabled( bool enabled )
    {
        // Both the Button and the CanvasGroup's raycast blocking are switched, so disabled cards
        // neither react nor catch clicks. SelectGachaPanel turns them off and OnClickBack turns
        // them back on.
        m_controls.m_goOptionsCommonGoods.GetComponent<Button>().enabled = enabled;
        m_controls.m_goOptionsContraband.GetComponent<Button>().enabled = enabled;
        m_controls.m_goOptionsSpoilsOfWar.GetComponent<Button>().enabled = enabled;
        m_controls.m_goOptionsSpecificSet.GetComponent<Button>().enabled = enabled;

        m_controls.m_goOptionsCommonGoods.GetComponent<CanvasGroup>().blocksRaycasts = enabled;
        m_controls.m_goOptionsContraband.GetComponent<CanvasGroup>().blocksRaycasts = enabled;
        m_controls.m_goOptionsSpoilsOfWar.GetComponent<CanvasGroup>().blocksRaycasts = enabled;
        m_controls.m_goOptionsSpecificSet.GetComponent<CanvasGroup>().blocksRaycasts = enabled;
    }

    //------------------------------------
    // Right Panel Functions
    //------------------------------------
    private void SelectGachaPanel( eGACHA_TYPE gachaType )
    {
        // Option-card path, which plays the panels out animation.
        SelectGachaPanel( gachaType, true );
    }

    /// <summary>
    /// Records the pool, shows close and back, and hides the crates-left counter and every pool
    /// panel before showing the chosen one. It then builds that pool's shop buttons and prices and
    /// disables the option cards until OnClickBack. OnClickTapToContinue passes false to skip the
    /// panels out animation.
    /// </summary>
    private void SelectGachaPanel( eGACHA_TYPE gachaType, bool bWantsPanelsOutAnimPlayed )
    {
        m_selectedGachaType = gachaType;
        m_controls.m_btnClose                           .gameObject.SetActive( true );
        m_controls.m_btnBack                            .gameObject.SetActive( true );
        m_controls.m_goCratesLeft                       .SetActive( false );
        m_controls.m_goPanelsCommonGoods                .SetActive( false );
        m_controls.m_goPanelsContraband                 .SetActive( false );
        m_controls.m_goPanelsSpoilsOfWar                .SetActive( false );
        m_controls.m_goPanelsSpecificSet                .SetActive( false );
        m_controls.m_goPanelsVIP                        .SetActive( false );

        ShowPanel( gachaType );
        ShowShopButtons( gachaType );
        SetShopPricingTexts( gachaType );
        SetGachaOptionButtonsEnabled( false );

        if( bWantsPanelsOutAnimPlayed )
        {
            // Restarting from time 0 replays the animation even if it has played before.
            m_controls.m_goOptions                             .GetComponent<Animator>().Play( "black_market_panels_out", -1, 0.0f );
        }
    }

    /// <summary>
    /// Loads the drops form and asks the server for the pool's possible drops; a second click while
    /// that form is showing is ignored.
    /// </summary>
    private void OnClickDrops( eGACHA_TYPE gachaType )
    {
        if( NrTSingleton< FormsManager_UGUI >.Instance.IsShow( G_ID_UGUI.BLACK_MARKET_DROPS_DLG ) == true )
        {
            return;
        }

        BlackMarketDropsDlg_UGUI  kMailDlg = NrTSingleton< FormsManager_UGUI >.Instance.LoadForm( G_ID_UGUI.BLACK_MARKET_DROPS_DLG ) as BlackMarketDropsDlg_UGUI;

        GACHA_POOL_EXTENDED_DATA gachaPoolData = NrTSingleton<BlackMarketManager>.Instance.GetGachaPoolExtendedData( gachaType );
        GS_GACHA_POSSIBLE_DROPS_REQ         NFY             = new GS_GACHA_POSSIBLE_DROPS_REQ();
        // The request carries only the pool ID from the pool's extended data.
        NFY.i32PoolID                                       = gachaPoolData.i32PoolID;
        SendPacket.GetInstance().SendObject( (ushort)eGAME_PACKET_ID.GS_GACHA_POSSIBLE_DROPS_REQ, NFY );
    }

    /// <summary>
    /// Shows the panels root and the chosen pool's panel; a type outside the five cases shows only
    /// the root.
    /// </summary>
    private void ShowPanel( eGACHA_TYPE gachaType )
    {
        m_controls.m_goPanels.SetActive( true );

        switch( gachaType )
        {
            case eGACHA_TYPE.eGACHA_TYPE_COMMON_GOODS:
                m_controls.m_goPanelsCommonGoods            .SetActive( true );
                break;
            case eGACHA_TYPE.eGACHA_TYPE_CONTRABAND:
                m_controls.m_goPanelsContraband             .SetActive( true );
                break;
            case eGACHA_TYPE.eGACHA_TYPE_SPOILS_OF_WAR:
                m_controls.m_goPanelsSpoilsOfWar            .SetActive( true );
                break;
            case eGACHA_TYPE.eGACHA_TYPE_SPECIFIC_SET:
                m_controls.m_goPanelsSpecificSet            .SetActive( true );
                break;
            case eGACHA_TYPE.eGACHA_TYPE_VIP:
                m_controls.m_goPanelsVIP                    .SetActive( true );
                break;
        }
    }

    /// <summary>
    /// Rebuilds the shop buttons for a pool. Every listener is removed first, because this runs
    /// each time a pool is selected and would otherwise stack handlers. Common Goods uses the SC
    /// group, Spoils of War the BP group, and the other three pools the HC group. For 1, 5 and 10
    /// crates either the normal or the disabled button is shown according to affordability, but
    /// both call OnClickPurchaseGacha, which checks again and opens the low-currency flow when
    /// needed.
    /// </summary>
    private void ShowShopButtons( eGACHA_TYPE gachaType )
    {
        m_controls.m_goShopButtons.SetActive( true );
        m_controls.m_goItemsReceived.SetActive( false );
        m_controls.m_goShopButtonsSC.SetActive( false );
        m_controls.m_goShopButtonsHC.SetActive( false );
        m_controls.m_goShopButtonsBP.SetActive( false );
        m_controls.m_btnShopOneCrateSC.onClick.RemoveAllListeners();
        m_controls.m_btnShopOneCrateHC.onClick.RemoveAllListeners();
        m_controls.m_btnShopOneCrateBP.onClick.RemoveAllListeners();
        m_controls.m_btnDisabledShopOneCrateSC.onClick.RemoveAllListeners();
        m_controls.m_btnDisabledShopOneCrateHC.onClick.RemoveAllListeners();
        m_controls.m_btnDisabledShopOneCrateBP.onClick.RemoveAllListeners();
        m_controls.m_btnShopFiveCratesSC.onClick.RemoveAllListeners();
        m_controls.m_btnShopFiveCratesHC.onClick.RemoveAllListeners();
        m_controls.m_btnShopFiveCratesBP.onClick.RemoveAllListeners();
        m_controls.m_btnDisabledShopFiveCratesSC.onClick.RemoveAllListeners();
        m_controls.m_btnDisabledShopFiveCratesHC.onClick.RemoveAllListeners();
        m_controls.m_btnDisabledShopFiveCratesBP.onClick.RemoveAllListeners();
        m_controls.m_btnShopTenCratesSC.onClick.RemoveAllListeners();
        m_controls.m_btnShopTenCratesHC.onClick.RemoveAllListeners();
        m_controls.m_btnShopTenCratesBP.onClick.RemoveAllListeners();
        m_controls.m_btnDisabledShopTenCratesSC.onClick.RemoveAllListeners();
        m_controls.m_btnDisabledShopTenCratesHC.onClick.RemoveAllListeners();
        m_controls.m_btnDisabledShopTenCratesBP.onClick.RemoveAllListeners();

        bool    bWantsFreeCrate         = false;
        bool    bCanAfford              = true;
        switch( gachaType )
        {
            case eGACHA_TYPE.eGACHA_TYPE_COMMON_GOODS:
                m_controls.m_goShopButtonsSC.SetActive( true );

                // A free pull makes the one-crate Common Goods button count as affordable even
                // with no currency.
                if( CanDoFreeCommonGoodsPull() )
                {
                    bWantsFreeCrate = true;
                }

                if( bWantsFreeCrate == false && CanAffordPurchase( gachaType, 1 ) == false )
                {
                    bCanAfford = false;
                }
                if( bCanAfford )
                {
                    m_controls.m_btnShopOneCrateSC                      .gameObject.SetActive( bCanAfford );
                    m_controls.m_btnDisabledShopOneCrateSC              .gameObject.SetActive( !bCanAfford );
                    // The lambda captures gachaType, so the button keeps buying from the pool
                    // selected when it was built.
                    m_controls.m_btnShopOneCrateSC.onClick.AddListener( () => { OnClickPurchaseGacha( gachaType, 1 ); } );
                }
                else
                {
                    m_controls.m_btnShopOneCrateSC                      .gameObject.SetActive( bCanAfford );
                    m_controls.m_btnDisabledShopOneCrateSC              .gameObject.SetActive( !bCanAfford );
                    m_controls.m_btnDisabledShopOneCrateSC.onClick.AddListener( () => { OnClickPurchaseGacha( gachaType, 1 ); } );
                }
                // The five and ten crate buttons are never free and depend only on affordability.
                bCanAfford = CanAffordPurchase( gachaType, 5 );
                if( bCanAfford )
                {
                    m_controls.m_btnShopFiveCratesSC                        .gameObject.SetActive( bCanAfford );
                    m_controls.m_btnDisabledShopFiveCratesSC                .gameObject.SetActive( !bCanAfford );
                    m_controls.m_btnShopFiveCratesSC.onClick.AddListener(       () => { OnClickPurchaseGacha( gachaType, 5 ); } );
                }
                else
                {
                    m_controls.m_btnShopFiveCratesSC                        .gameObject.SetActive( bCanAfford );
                    m_controls.m_btnDisabledShopFiveCratesSC                .gameObject.SetActive( !bCanAfford );
                    m_controls.m_btnDisabledShopFiveCratesSC.onClick.AddListener( () => { OnClickPurchaseGacha( gachaType, 5 ); } );
                }
                bCanAfford = CanAffordPurchase( gachaType, 10 );
                if( bCanAfford )
                {
                    m_controls.m_btnShopTenCratesSC                             .gameObject.SetActive( bCanAfford );
                    m_controls.m_btnDisabledShopTenCratesSC                     .gameObject.SetActive( !bCanAfford );
                    m_controls.m_btnShopTenCratesSC.onClick.AddListener(            () => { OnClickPurchaseGacha( gachaType, 10 ); } );
                }
                else
                {
                    m_controls.m_btnShopTenCratesSC                             .gameObject.SetActive( bCanAfford );
                    m_controls.m_btnDisabledShopTenCratesSC                     .gameObject.SetActive( !bCanAfford );
                    m_controls.m_btnDisabledShopTenCratesSC.onClick.AddListener(    () => { OnClickPurchaseGacha( gachaType, 10 ); } );
                }
                break;
            case eGACHA_TYPE.eGACHA_TYPE_CONTRABAND:
                m_controls.m_goShopButtonsHC.SetActive( true );
                bCanAfford = CanAffordPurchase( gachaType, 1 );
                if( bCanAfford )
                {
                    m_controls.m_btnShopOneCrateHC                          .gameObject.SetActive( bCanAfford );
                    m_controls.m_btnDisabledShopOneCrateHC                  .gameObject.SetActive( !bCanAfford );
                    m_controls.m_btnShopOneCrateHC.onClick.AddListener(         () => { OnClickPurchaseGacha( gachaType, 1 ); } );
                }
                else
                {
                    m_controls.m_btnShopOneCrateHC                          .gameObject.SetActive( bCanAfford );
                    m_controls.m_btnDisabledShopOneCrateHC                  .gameObject.SetActive( !bCanAfford );
                    m_controls.m_btnDisabledShopOneCrateHC.onClick.AddListener( () => { OnClickPurchaseGacha( gachaType, 1 ); } );
                }
                bCanAfford = CanAffordPurchase( gachaType, 5 );
                if( bCanAfford )
                {
                    m_controls.m_btnShopFiveCratesHC                            .gameObject.SetActive( bCanAfford );
                    m_controls.m_btnDisabledShopFiveCratesHC                    .gameObject.SetActive( !bCanAfford );
                    m_controls.m_btnShopFiveCratesHC.onClick.AddListener(           () => { OnClickPurchaseGacha( gachaType, 5 ); } );
                }
                else
                {
                    m_controls.m_btnShopFiveCratesHC                            .gameObject.SetActive( bCanAfford );
                    m_controls.m_btnDisabledShopFiveCratesHC                    .gameObject.SetActive( !bCanAfford );
                    m_controls.m_btnDisabledShopFiveCratesHC.onClick.AddListener(   () => { OnClickPurchaseGacha( gachaType, 5 ); } );
                }
                bCanAfford = CanAffordPurchase( gachaType, 10 );
                if( bCanAfford )
                {
                    m_controls.m_btnShopTenCratesHC                                 .gameObject.SetActive( bCanAfford );
                    m_controls.m_btnDisabledShopTenCratesHC                         .gameObject.SetActive( !bCanAfford );
                    m_controls.m_btnShopTenCratesHC.onClick.AddListener(                () => { OnClickPurchaseGacha( gachaType, 10 ); } );
                }
                else
                {
                    m_controls.m_btnShopTenCratesHC                                 .gameObject.SetActive( bCanAfford );
                    m_controls.m_btnDisabledShopTenCratesHC                         .gameObject.SetActive( !bCanAfford );
                    m_controls.m_btnDisabledShopTenCratesHC.onClick.AddListener(        () => { OnClickPurchaseGacha( gachaType, 10 ); } );
                }
                break;
            case eGACHA_TYPE.eGACHA_TYPE_SPOILS_OF_WAR:
                m_controls.m_goShopButtonsBP.SetActive( true );
                bCanAfford = CanAffordPurchase( gachaType, 1 );
                if( bCanAfford )
                {
                    m_controls.m_btnShopOneCrateBP                          .gameObject.SetActive( bCanAfford );
                    m_controls.m_btnDisabledShopOneCrateBP                  .gameObject.SetActive( !bCanAfford );
                    m_controls.m_btnShopOneCrateBP.onClick.AddListener(         () => { OnClickPurchaseGacha( gachaType, 1 ); } );
                }
                else
                {
                    m_controls.m_btnShopOneCrateBP                          .gameObject.SetActive( bCanAfford );
                    m_controls.m_btnDisabledShopOneCrateBP                  .gameObject.SetActive( !bCanAfford );
                    m_controls.m_btnDisabledShopOneCrateBP.onClick.AddListener( () => { OnClickPurchaseGacha( gachaType, 1 ); } );
                }
                bCanAfford = CanAffordPurchase( gachaType, 5 );
                if( bCanAfford )
                {
                    m_controls.m_btnShopFiveCratesBP                            .gameObject.SetActive( bCanAfford );
                    m_controls.m_btnDisabledShopFiveCratesBP                    .gameObject.SetActive( !bCanAfford );
                    m_controls.m_btnShopFiveCratesBP.onClick.AddListener(           () => { OnClickPurchaseGacha( gachaType, 5 ); } );
                }
                else
                {
                    m_controls.m_btnShopFiveCratesBP                            .gameObject.SetActive( bCanAfford );
                    m_controls.m_btnDisabledShopFiveCratesBP                    .gameObject.SetActive( !bCanAfford );
                    m_controls.m_btnDisabledShopFiveCratesBP.onClick.AddListener(   () => { OnClickPurchaseGacha( gachaType, 5 ); } );
                }
                bCanAfford = CanAffordPurchase( gachaType, 10 );
                if( bCanAfford )
                {
                    m_controls.m_btnShopTenCratesBP                                 .gameObject.SetActive( bCanAfford );
                    m_controls.m_btnDisabledShopTenCratesBP                         .gameObject.SetActive( !bCanAfford );
                    m_controls.m_btnShopTenCratesBP.onClick.AddListener(                () => { OnClickPurchaseGacha( gachaType, 10 ); } );
                }
                else
                {
                    m_controls.m_btnShopTenCratesBP                                 .gameObject.SetActive( bCanAfford );
                    m_controls.m_btnDisabledShopTenCratesBP                         .gameObject.SetActive( !bCanAfford );
                    m_controls.m_btnDisabledShopTenCratesBP.onClick.AddListener(        () => { OnClickPurchaseGacha( gachaType, 10 ); } );
                }
                break;
            case eGACHA_TYPE.eGACHA_TYPE_SPECIFIC_SET:
                m_controls.m_goShopButtonsHC.SetActive( true );
                bCanAfford = CanAffordPurchase( gachaType, 1 );
                if( bCanAfford )
                {
                    m_controls.m_btnShopOneCrateHC                          .gameObject.SetActive( bCanAfford );
                    m_controls.m_btnDisabledShopOneCrateHC                  .gameObject.SetActive( !bCanAfford );
                    m_controls.m_btnShopOneCrateHC.onClick.AddListener(         () => { OnClickPurchaseGacha( gachaType, 1 ); } );
                }
                else
                {
                    m_controls.m_btnShopOneCrateHC                          .gameObject.SetActive( bCanAfford );
                    m_controls.m_btnDisabledShopOneCrateHC                  .gameObject.SetActive( !bCanAfford );
                    m_controls.m_btnDisabledShopOneCrateHC.onClick.AddListener( () => { OnClickPurchaseGacha( gachaType, 1 ); } );
                }
                bCanAfford = CanAffordPurchase( gachaType, 5 );
                if( bCanAfford )
                {
                    m_controls.m_btnShopFiveCratesHC                            .gameObject.SetActive( bCanAfford );
                    m_controls.m_btnDisabledShopFiveCratesHC                    .gameObject.SetActive( !bCanAfford );
                    m_controls.m_btnShopFiveCratesHC.onClick.AddListener(           () => { OnClickPurchaseGacha( gachaType, 5 ); } );
                }
                else
                {
                    m_controls.m_btnShopFiveCratesHC                            .gameObject.SetActive( bCanAfford );
                    m_controls.m_btnDisabledShopFiveCratesHC                    .gameObject.SetActive( !bCanAfford );
                    m_controls.m_btnDisabledShopFiveCratesHC.onClick.AddListener(   () => { OnClickPurchaseGacha( gachaType, 5 ); } );
                }
                bCanAfford = CanAffordPurchase( gachaType, 10 );
                if( bCanAfford )
                {
                    m_controls.m_btnShopTenCratesHC                                 .gameObject.SetActive( bCanAfford );
                    m_controls.m_btnDisabledShopTenCratesHC                         .gameObject.SetActive( !bCanAfford );
                    m_controls.m_btnShopTenCratesHC.onClick.AddListener(                () => { OnClickPurchaseGacha( gachaType, 10 ); } );
                }
                else
                {
                    m_controls.m_btnShopTenCratesHC                                 .gameObject.SetActive( bCanAfford );
                    m_controls.m_btnDisabledShopTenCratesHC                         .gameObject.SetActive( !bCanAfford );
                    m_controls.m_btnDisabledShopTenCratesHC.onClick.AddListener(        () => { OnClickPurchaseGacha( gachaType, 10 ); } );
                }
                break;
            case eGACHA_TYPE.eGACHA_TYPE_VIP:
                m_controls.m_goShopButtonsHC.SetActive( true );
                bCanAfford = CanAffordPurchase( gachaType, 1 );
                if( bCanAfford )
                {
                    m_controls.m_btnShopOneCrateHC                          .gameObject.SetActive( bCanAfford );
                    m_controls.m_btnDisabledShopOneCrateHC                  .gameObject.SetActive( !bCanAfford );
                    m_controls.m_btnShopOneCrateHC.onClick.AddListener(         () => { OnClickPurchaseGacha( gachaType, 1 ); } );
                }
                else
                {
                    m_controls.m_btnShopOneCrateHC                          .gameObject.SetActive( bCanAfford );
                    m_controls.m_btnDisabledShopOneCrateHC                  .gameObject.SetActive( !bCanAfford );
                    m_controls.m_btnDisabledShopOneCrateHC.onClick.AddListener( () => { OnClickPurchaseGacha( gachaType, 1 ); } );
                }
                bCanAfford = CanAffordPurchase( gachaType, 5 );
                if( bCanAfford )
                {
                    m_controls.m_btnShopFiveCratesHC                            .gameObject.SetActive( bCanAfford );
                    m_controls.m_btnDisabledShopFiveCratesHC                    .gameObject.SetActive( !bCanAfford );
                    m_controls.m_btnShopFiveCratesHC.onClick.AddListener(           () => { OnClickPurchaseGacha( gachaType, 5 ); } );
                }
                else
                {
                    m_controls.m_btnShopFiveCratesHC                            .gameObject.SetActive( bCanAfford );
                    m_controls.m_btnDisabledShopFiveCratesHC                    .gameObject.SetActive( !bCanAfford );
                    m_controls.m_btnDisabledShopFiveCratesHC.onClick.AddListener(   () => { OnClickPurchaseGacha( gachaType, 5 ); } );
                }
                bCanAfford = CanAffordPurchase( gachaType, 10 );
                if( bCanAfford )
                {
                    m_controls.m_btnShopTenCratesHC                                 .gameObject.SetActive( bCanAfford );
                    m_controls.m_btnDisabledShopTenCratesHC                         .gameObject.SetActive( !bCanAfford );
                    m_controls.m_btnShopTenCratesHC.onClick.AddListener(                () => { OnClickPurchaseGacha( gachaType, 10 ); } );
                }
                else
                {
                    m_controls.m_btnShopTenCratesHC                                 .gameObject.SetActive( bCanAfford );
                    m_controls.m_btnDisabledShopTenCratesHC                         .gameObject.SetActive( !bCanAfford );
                    m_controls.m_btnDisabledShopTenCratesHC.onClick.AddListener(        () => { OnClickPurchaseGacha( gachaType, 10 ); } );
                }
                break;
        }
    }

    /// <summary>
    /// Snapshots player XP and the next-level threshold and clears m_xpGiven before anything is
    /// revealed. Only a single Common Goods crate can be free. A purchase that is not free and
    /// cannot be afforded goes to the low-currency flow; otherwise the request is sent and the
    /// panels, shop buttons and back button hide until the crates arrive.
    /// </summary>
    private void OnClickPurchaseGacha( eGACHA_TYPE gachaType, byte numCrates )
    {
        NrMyCharInfo    charInfo                = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
        m_currentPlayerXP   = charInfo.PlayerXP;
        m_xpToNextLevel     = NrTSingleton<NkLevelManager>.Instance.GetNextExpSoldier( "PLAYER", charInfo.PlayerLevel );
        m_xpGiven           = 0;

        GACHA_POOL_EXTENDED_DATA extendedData   = NrTSingleton<BlackMarketManager>.Instance.GetGachaPoolExtendedData( gachaType );

        bool    bIsFree             = false;
        // Five or ten Common Goods crates are charged in full even while a free pull is available.
        if( numCrates == 1 && gachaType == eGACHA_TYPE.eGACHA_TYPE_COMMON_GOODS && CanDoFreeCommonGoodsPull() )
        {
            bIsFree = true;
        }

        if( !bIsFree && !CanAffordPurchase( gachaType, numCrates ) )
        {
            LowCurrencyFlow( gachaType, numCrates );
        }
        else
        {
            SendGachaDataRequest( extendedData.i32PoolID, numCrates, gachaType, bIsFree );
            m_bIsWaitingForGachaDataACK     = true;
            m_controls.m_goPanels           .SetActive( false );
            m_controls.m_goShopButtons      .SetActive( false );
            m_controls.m_btnBack            .gameObject.SetActive( false );
        }
    }

    /// <summary>
    /// For pools priced in the real or in-game cash item, opens the mini shop with the current
    /// balance and the total price. Pools priced in any other item only get a notify message.
    /// </summary>
    private void LowCurrencyFlow( eGACHA_TYPE gachaType, byte numCrates )
    {
        PROTOCOL.GACHA_POOL_INFO info        = NrTSingleton<BlackMarketManager>.Instance.GetGachaPoolInfo( gachaType );
        // Total for the requested count; for example 300 per crate times 5 gives 1500, passed to
        // the mini shop as the price to cover.
        long                     totalPrice  = info.i32Price * numCrates;
        long                     curCash     = NkUserInventory.instance.Get_First_ItemCnt( info.i32CurrencyItemUnique );

        if( info.i32CurrencyItemUnique == REAL_CASH_ITEM_UNIQUE || info.i32CurrencyItemUnique == INGAME_CASH_ITEM_UNIQUE )
        {
            Shop_LowCurrency_UGUI  shopLowCurrency;
            shopLowCurrency     = NrTSingleton< FormsManager_UGUI >.Instance.LoadForm( G_ID_UGUI.SHOP_LOWCURRENCY_DLG ) as Shop_LowCurrency_UGUI;

            switch( info.i32CurrencyItemUnique )
            {
                case REAL_CASH_ITEM_UNIQUE:
                    shopLowCurrency.SetMiniShopType( Shop_LowCurrency_UGUI.MINISHOP_TYPE.MINISHOP_HC, REAL_CASH_ITEM_UNIQUE, NkUserInventory.GetInstance().Get_First_ItemCnt( REAL_CASH_ITEM_UNIQUE ), totalPrice );
                    break;
                case INGAME_CASH_ITEM_UNIQUE:
                    shopLowCurrency.SetMiniShopType( Shop_LowCurrency_UGUI.MINISHOP_TYPE.MINISHOP_SC, INGAME_CASH_ITEM_UNIQUE, NkUserInventory.GetInstance().Get_First_ItemCnt( INGAME_CASH_ITEM_UNIQUE ), totalPrice );
                    break;
                default:
                    shopLowCurrency.Close();
                    break;
            }
        }
        else
        {
            string noticeMessage = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify( "5701" );
            Main_UI_SystemMessage_UGUI.ADDMessage( noticeMessage );
        }
    }

    /// <summary>
    /// Compares the inventory balance of the pool's currency item with price times crate count. A
    /// price of 300 and 10 crates need 3000, so a balance of 2500 fails and exactly 3000 passes.
    /// </summary>
    private bool CanAffordPurchase( eGACHA_TYPE gachaType, byte numCrates )
    {
        PROTOCOL.GACHA_POOL_INFO info        = NrTSingleton<BlackMarketManager>.Instance.GetGachaPoolInfo( gachaType );
        long                     totalPrice  = info.i32Price * numCrates;
        long                     curCash     = NkUserInventory.instance.Get_First_ItemCnt( info.i32CurrencyItemUnique );
        return ( curCash >= totalPrice );
    }

    /// <summary>
    /// Shows the single-crate price of the pool.
    /// </summary>
    private void SetGachaTypePriceText( eGACHA_TYPE gachaType, Text txtPrice )
    {
        PROTOCOL.GACHA_POOL_INFO info        = NrTSingleton<BlackMarketManager>.Instance.GetGachaPoolInfo( gachaType );
        txtPrice.text = TextHelper.Display( info.i32Price );
    }

    /// <summary>
    /// Fills the price labels for 1, 5 and 10 crates, normal and disabled, and the 5x and 10x
    /// guarantee descriptions with their NumCrates parameter taken from the pool info. With a free
    /// Common Goods pull only the enabled one-crate label reads Free, and the disabled one-crate
    /// label is left unchanged.
    /// </summary>
    private void SetShopPricingTexts( eGACHA_TYPE gachaType )
    {
        PROTOCOL.GACHA_POOL_INFO info        = NrTSingleton<BlackMarketManager>.Instance.GetGachaPoolInfo( gachaType );

        //Figure Out Guaranteed Commons+
        string  garuaranteed5X                  = string.Empty;
        string  formatText5X                    = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface( "33118" ); //Deploy 5 Crates! Guarantee at least 1 [Rare] or better
        // The NumCrates placeholder in the localized text is replaced with the pool's guarantee
        // count for a five-crate purchase.
        NrTSingleton<CTextParser>.Instance.ReplaceParam( ref garuaranteed5X, formatText5X, "NumCrates", TextHelper.Display( info.i32GuaranteeAt5XNumCrates ) );

        string  garuaranteed10X                 = string.Empty;
        string  formatText10X                   = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface( "33119" ); //Deploy 10 Crates! Guarantee at least 1 [Epic] or better
        NrTSingleton<CTextParser>.Instance.ReplaceParam( ref garuaranteed10X, formatText10X, "NumCrates", TextHelper.Display( info.i32GuaranteeAt10XNumCrates ) );

        switch( gachaType )
        {
            case eGACHA_TYPE.eGACHA_TYPE_COMMON_GOODS:
                if( CanDoFreeCommonGoodsPull() )
                {
                    m_controls.m_txtShopOneCrateSC                      .text = NrTSingleton< NrTextMgr >.Instance.GetTextFromInterface( "33122" ); //Free!
                }
                else
                {
                    m_controls.m_txtShopOneCrateSC                      .text = TextHelper.Display( info.i32Price );
                    m_controls.m_txtDisabledShopOneCrateSC              .text = TextHelper.Display( info.i32Price );
                }
                m_controls.m_txtShopFiveCratesSC                    .text = TextHelper.Display( info.i32Price * 5 );
                m_controls.m_txtDisabledShopFiveCratesSC            .text = TextHelper.Display( info.i32Price * 5 );
                m_controls.m_txtShopTenCratesSC                     .text = TextHelper.Display( info.i32Price * 10 );
                m_controls.m_txtDisabledShopTenCratesSC             .text = TextHelper.Display( info.i32Price * 10 );

                //SETTING DESCRIPTION
                m_controls.m_lblDeploys5CratesDescSC          .text = garuaranteed5X;
                m_controls.m_lblDeploys10CratesDescSC         .text = garuaranteed10X;
                break;
            case eGACHA_TYPE.eGACHA_TYPE_CONTRABAND:
                m_controls.m_txtShopOneCrateHC                      .text = TextHelper.Display( info.i32Price );
                m_controls.m_txtDisabledShopOneCrateHC              .text = TextHelper.Display( info.i32Price );
                m_controls.m_txtShopFiveCratesHC                    .text = TextHelper.Display( info.i32Price * 5 );
                m_controls.m_txtDisabledShopFiveCratesHC            .text = TextHelper.Display( info.i32Price * 5 );
                m_controls.m_txtShopTenCratesHC                     .text = TextHelper.Display( info.i32Price * 10 );
                m_controls.m_txtDisabledShopTenCratesHC             .text = TextHelper.Display( info.i32Price * 10 );

                //SETTING DESCRIPTION
                m_controls.m_lblDeploys5CratesDescHC          .text = garuaranteed5X;
                m_controls.m_lblDeploys10CratesDescHC         .text = garuaranteed10X;
                break;
            case eGACHA_TYPE.eGACHA_TYPE_SPOILS_OF_WAR:
                m_controls.m_txtShopOneCrateBP                      .text = TextHelper.Display( info.i32Price );
                m_controls.m_txtDisabledShopOneCrateBP              .text = TextHelper.Display( info.i32Price );
                m_controls.m_txtShopFiveCratesBP                    .text = TextHelper.Display( info.i32Price * 5 );
                m_controls.m_txtDisabledShopFiveCratesBP            .text = TextHelper.Display( info.i32Price * 5 );
                m_controls.m_txtShopTenCratesBP                     .text = TextHelper.Display( info.i32Price * 10 );
                m_controls.m_txtDisabledShopTenCratesBP             .text = TextHelper.Display( info.i32Price * 10 );

                //SETTING DESCRIPTION
                m_controls.m_lblDeploys5CratesDescBP          .text = garuaranteed5X;
                m_controls.m_lblDeploys10CratesDescBP         .text = garuaranteed10X;
                break;
            case eGACHA_TYPE.eGACHA_TYPE_SPECIFIC_SET:
                m_controls.m_txtShopOneCrateHC                      .text = TextHelper.Display( info.i32Price );
                m_controls.m_txtDisabledShopOneCrateHC              .text = TextHelper.Display( info.i32Price );
                m_controls.m_txtShopFiveCratesHC                    .text = TextHelper.Display( info.i32Price * 5 );
                m_controls.m_txtDisabledShopFiveCratesHC            .text = TextHelper.Display( info.i32Price * 5 );
                m_controls.m_txtShopTenCratesHC                     .text = TextHelper.Display( info.i32Price * 10 );
                m_controls.m_txtDisabledShopTenCratesHC             .text = TextHelper.Display( info.i32Price * 10 );

                //SETTING DESCRIPTION
                m_controls.m_lblDeploys5CratesDescHC          .text = garuaranteed5X;
                m_controls.m_lblDeploys10CratesDescHC         .text = garuaranteed10X;
                break;
            case eGACHA_TYPE.eGACHA_TYPE_VIP:
                m_controls.m_txtShopOneCrateHC                      .text = TextHelper.Display( info.i32Price );
                m_controls.m_txtDisabledShopOneCrateHC              .text = TextHelper.Display( info.i32Price );
                m_controls.m_txtShopFiveCratesHC                    .text = TextHelper.Display( info.i32Price * 5 );
                m_controls.m_txtDisabledShopFiveCratesHC            .text = TextHelper.Display( info.i32Price * 5 );
                m_controls.m_txtShopTenCratesHC                     .text = TextHelper.Display( info.i32Price * 10 );
                m_controls.m_txtDisabledShopTenCratesHC             .text = TextHelper.Display( info.i32Price * 10 );

                //SETTING DESCRIPTION
                m_controls.m_lblDeploys5CratesDescHC          .text = garuaranteed5X;
                m_controls.m_lblDeploys10CratesDescHC         .text = garuaranteed10X;
                break;
        }
    }

    /// <summary>
    /// Records a black market purchase request on the state tracker with the current balance, total
    /// price, currency item and an identifier, caches resources and shards, then sends the request
    /// packet. The acknowledgement handler pops this request and stores its target as
    /// m_purchasedGachaIdentifier.
    /// </summary>
    private void SendGachaDataRequest( int poolID, byte numCrates, eGACHA_TYPE gachaType, bool isFree )
    {
        PROTOCOL.GACHA_POOL_INFO info            = NrTSingleton<BlackMarketManager>.Instance.GetGachaPoolInfo( gachaType );
        long                     totalPrice      = info.i32Price * numCrates;
        long                     curCash         = NkUserInventory.instance.Get_First_ItemCnt( info.i32CurrencyItemUnique );
        // The identifier joins the enum name, an underscore and the crate count, for example
        // eGACHA_TYPE_CONTRABAND_5.
        NrTSingleton<StateTracker>.Instance.PushPurchaseRequest( ePurchaseType.ePurchaseType_BLACK_MARKET, curCash, totalPrice, info.i32CurrencyItemUnique, gachaType + "_" + numCrates, false, isFree, false );
        NrTSingleton<StateTracker>.Instance.CacheResources();
        NrTSingleton<StateTracker>.Instance.CacheShards();

        GS_GACHA_DATA_REQ request   = new GS_GACHA_DATA_REQ();
        request.i32PoolID           = poolID;
        request.i8NumCrates         = numCrates;
        request.i8GachaType         = ( byte )gachaType;
        SendPacket.GetInstance().SendObject( eGAME_PACKET_ID.GS_GACHA_DATA_REQ, request );
    }

    /// <summary>
    /// A free Common Goods pull is available when the player holds the free-pull item, or when more
    /// seconds than the pool's cooldown hours times 3600 have passed since the stored
    /// last-free-pull timestamp.
    /// </summary>
    private bool CanDoFreeCommonGoodsPull()
    {
        // 무료 뽑기 보유중일때
        int hasFreePull = NkUserInventory.instance.Get_First_ItemCnt(FREE_COMMON_GOOD_PULL_ITEM_UNIQUE);
		if (hasFreePull > 0)
		{
			return true;
		}

        GACHA_POOL_INFO info              = NrTSingleton<BlackMarketManager>.Instance.GetGachaPoolInfo( eGACHA_TYPE.eGACHA_TYPE_COMMON_GOODS );
        NrMyCharInfo    charInfo          = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
        
        long            lastUpdate      = charInfo.GetCharSubData( GAME.eCHAR_SUBDATA.eCHAR_SUBDATA_LAST_FREE_JEWEL_GACHA_PULL_TIMESTAMP );
        long            now             = PublicMethod.GetCurTime();
        long            nowDiff         = 0;

        //Checks to see if time is backwards.
        if( now > lastUpdate )
        {
            // A clock at or behind the stored timestamp leaves the difference at 0, so turning the
            // clock back cannot make a pull free.
            nowDiff = now - lastUpdate;
        }

        //Seconds
        if( nowDiff > info.i32FreePullCooldownHours * 3600 )    //Hour -> Min -> Sec
        {
            // The comparison is strict: with a 24 hour cooldown the limit is 86400, so 86400
            // elapsed seconds is not enough and 86401 is.
            return true;
        }

        return false;
    }

    /// <summary>
    /// Seconds left on the cooldown, computed as cooldown hours times 3600 minus elapsed seconds,
    /// cast to int and formatted. With 4 hours and 3600 seconds elapsed it formats 10800. Once the
    /// cooldown has passed the value goes negative, but UpdateCommonGoodsFreePull only shows it
    /// while no free pull is available.
    /// </summary>
    private string GetTimeLeftUntilFreeCommonGoodsPull()
    {
        GACHA_POOL_INFO info        = NrTSingleton<BlackMarketManager>.Instance.GetGachaPoolInfo( eGACHA_TYPE.eGACHA_TYPE_COMMON_GOODS );
        NrMyCharInfo    charInfo    = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;

        long    lastUpdate      = charInfo.GetCharSubData( GAME.eCHAR_SUBDATA.eCHAR_SUBDATA_LAST_FREE_JEWEL_GACHA_PULL_TIMESTAMP );
        long    now             = PublicMethod.GetCurTime();
        long    nowDiff         = 0;

        //Checks to see if time is backwards.
        if( now > lastUpdate )
        {
            nowDiff = now - lastUpdate;
        }

        long    secondsUntilFreePull    = info.i32FreePullCooldownHours * 3600 - nowDiff;
        
        //Make it in readable form
        string  timeText                = TextHelper.SecondsToHoursMinutesLeft( (int )secondsUntilFreePull );

        //return.
        return timeText;
    }

    /// <summary>
    /// Seconds until the pool's next soldier swap: interval hours times 3600 minus the time since
    /// the last swap timestamp, with elapsed time held at 0 when the clock is behind. With a 12
    /// hour interval and 5 hours since the swap it formats 25200.
    /// </summary>
    private string GetTimeLeftUntilNewSoldiers( eGACHA_TYPE gachaType )
    {
        GACHA_POOL_EXTENDED_DATA    extendedData                = NrTSingleton<BlackMarketManager>.Instance.GetGachaPoolExtendedData( gachaType );
        GACHA_POOL_INFO             info                        = NrTSingleton<BlackMarketManager>.Instance.GetGachaPoolInfo( gachaType );
        long                        now                         = PublicMethod.GetCurTime();

        long        nowDiff                 = 0;
        //Checks to see if time is backwards.
        if( now > extendedData.i64LastSwapTimestamp )
        {
            nowDiff = now - extendedData.i64LastSwapTimestamp;
        }

        // The value passes through as it is, so it is negative when the interval has passed
        // without a newer swap timestamp.
        long        timeUntilNextRefresh    = info.i32TimingIntervalHours * 3600 - nowDiff;

        //Make it in readable form
        string      timeText                = TextHelper.SecondsToHoursMinutesLeft( (int)timeUntilNextRefresh );

        //return.
        return timeText;
    }

    /// <summary>
    /// Replaces the character on the survivor slot. It destroys the previous root, unloads the last
    /// survivor and creates a fresh root. Then, unless GetCharFromSolID returns an object for this
    /// char kind, it registers an empty holder under the kind and asks SurvivorHelper to load the
    /// bundle, with OnLoadedSurvivor finishing setup.
    /// </summary>
    public void MakeCharFromUI( int nCharKind, int nRank )
    {
        if( m_goSoldierBatchCharRoot != null )
        {
            GameObject.Destroy( m_goSoldierBatchCharRoot );

            SurvivorHelper.UnloadLastSurvivor();
        }

        m_goSoldierBatchCharRoot = new GameObject( "SoldierBatchCharRoot" );
        m_goSoldierBatchCharRoot.transform.parent = m_goSurvivorSlot.transform;

        // A holder already stored for this kind stops the load and shows a notify message instead.
        GameObject  tempCharGameObject  = GetCharFromSolID( nCharKind );
        if( tempCharGameObject != null )
        {
            string msg = NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("511");
            Main_UI_SystemMessage_UGUI.ADDMessage(msg);
            return;
        }

        NrCharKindInfo charKindInfo = NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindInfo( nCharKind );
        if( charKindInfo != null )
        {
            string path = string.Empty;
            if (charKindInfo.IsATB(DIRECTORY_PLAYER_ATB))
            {
                // Kinds with the directory attribute load from Char/Player/ and others from
                // characters/; the path is lowercased before the request.
                path = "Char/Player/" + charKindInfo.GetBundlePath();
            }
            else
            {
                path = "characters/" + charKindInfo.GetBundlePath();
            }

            float objRatio = 1.0f;
            objRatio *= 1.0f;

            GameObject c        = new GameObject( nCharKind.ToString() );
            c.transform.parent  = m_goSoldierBatchCharRoot.transform;
            c.transform.localScale = new Vector3( objRatio, objRatio, objRatio );

            // Registered before the asynchronous load, so a second request for the kind finds the
            // holder even before the model arrives.
            AddCharFromSolID( nCharKind, c );

            // SolID 0 sends OnLoadedSurvivor down the branch that builds a soldier info from
            // m_FriendCharKind rather than looking up an owned soldier.
            SurvivorPositioningSetCharInfo charPosInfo = new SurvivorPositioningSetCharInfo();
            charPosInfo.m_goCharRoot            = c;
            charPosInfo.m_SolID                 = 0;
            charPosInfo.m_CharKind              = nCharKind;
            charPosInfo.m_SolGrade              = nRank;
            charPosInfo.m_FriendPersonID        = 0;
            charPosInfo.m_FriendCharKind        = 0;

            path = path.ToLower();
            SurvivorHelper.RequestLoadSurvivorByCharKind( path, charPosInfo, OnLoadedSurvivor );
        }
    }

    /// <summary>
    /// Load callback. It copies IDs into MakeUpCharInfo, plays the bstay1 clip or the first clip
    /// whose name contains it, moves the model and its children to the SURVIVOR_VIEWER layer, and
    /// calls Initialize3dModel. A null object ends it at once, and a positive SolID with no
    /// matching soldier ends it before the model setup.
    /// </summary>
    private void OnLoadedSurvivor( GameObject loadedSurvivorObj, SurvivorPositioningSetCharInfo batchSetCharInfo )
    {
        if ( loadedSurvivorObj == null )
            return;

        MakeUpCharInfo.m_SolID                  = batchSetCharInfo.m_SolID;
        MakeUpCharInfo.m_FriendPersonID         = batchSetCharInfo.m_FriendPersonID;
        MakeUpCharInfo.m_FriendCharKind         = batchSetCharInfo.m_FriendCharKind;
        MakeUpCharInfo.m_nObjectid              = batchSetCharInfo.m_nObjectid;

        Animation   anim            = loadedSurvivorObj.GetComponentInChildren<Animation>();
        if ( anim != null )
        {
            // Clip names are compared in lower case; when no clip has the exact name, the first
            // whose name contains bstay1 is played.
            if ( anim.GetClip( "BStay1".ToLower() ) != null )
                anim.Play( "BStay1".ToLower() );
            else
            {
                foreach ( AnimationState state in anim )
                {
                    if ( state.clip.name.Contains( "bstay1" ) )
                    {
                        anim.Play( state.clip.name );
                        break;
                    }
                }
            }
        }

        // MakeUpCharInfo is reset only while the left mouse button is not held.
        if ( Input.GetMouseButton( 0 ) == false )
            MakeUpCharInfo.Init();

        // The layer is set on the root and on every child, so the whole model shares the viewer
        // layer.
        loadedSurvivorObj.layer     = LayerMask.NameToLayer( "SURVIVOR_VIEWER" );
        NkUtil.SetAllChildLayer( loadedSurvivorObj, LayerMask.NameToLayer( "SURVIVOR_VIEWER" ) );

        NkSoldierInfo pSoldierInfo  = null;
        if ( batchSetCharInfo.m_SolID > 0 )
        {
            NrPersonInfoUser pInfo  = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo( 1 );
            pSoldierInfo            = pInfo.GetSoldierInfoFromSolID( batchSetCharInfo.m_SolID );
            if ( pSoldierInfo == null )
                return;
        }
        else
        {
            pSoldierInfo = new NkSoldierInfo();
            pSoldierInfo.SetCharKind( batchSetCharInfo.m_FriendCharKind );
        }

        int CharKind        = 0;
        CharKind            = pSoldierInfo.GetCharKind();
        NrCharKindInfo pCsInfo  = null;
        pCsInfo             = pSoldierInfo.GetCharKindInfo();

        //character setting
        Initialize3dModel( loadedSurvivorObj, batchSetCharInfo.m_CharKind );
    }

    /// <summary>
    /// Adds only the first object for a key; later calls with the same key keep the original.
    /// </summary>
    public void AddCharFromSolID( long SolID, GameObject goObject )
    {
        if ( m_dicSolChar.ContainsKey( SolID ) == false )
        {
            m_dicSolChar.Add( SolID, goObject );
        }
    }

    public GameObject GetCharFromSolID( long SolID )
    {
        if ( m_dicSolChar.ContainsKey( SolID ) == true )
        {
            return m_dicSolChar[SolID];
        }

        return null;
    }

    /// <summary>
    /// Finishes the loaded model. It turns off a terrain follower found among its parent's
    /// children, relinks shaders, places it at the world origin with unit scale, rotates it to the
    /// viewer angle of mCharKind and resets the batch root. It then finds the child named after the
    /// model's bundle so m_selectedTransform points at it. The expected name is the last path
    /// segment, lowercased and cut at its last underscore when it contains _mobile, plus (Clone):
    /// units/rifle_heavy_mobile gives rifle_heavy(Clone).
    /// </summary>
    public void Initialize3dModel( GameObject goRoot, int charKind )
    {
        TsPositionFollowerTerrain   re   = goRoot.transform.parent.gameObject.GetComponentInChildren<TsPositionFollowerTerrain>();
        if ( re != null )
            re.enabled = false;

        //Link Shaders on the Character.
        LinkShaders( goRoot );

        goRoot.transform.position               = new Vector3( 0f, 0f, 0f );                                           
        goRoot.transform.localEulerAngles       = new Vector3( 0f, NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindInfo( mCharKind ).GetCHARKIND_INFO().fViewerRotation, 0f );
        goRoot.transform.localScale             = new Vector3( 1f, 1f, 1f );

        m_goSoldierBatchCharRoot.transform.localEulerAngles = new Vector3( 0f, 0f, 0f );
        m_goSoldierBatchCharRoot.transform.localPosition = new Vector3( 0f, 0f, 0f );

        NrCharKindInfo charKindInfo = NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindInfo( charKind );
        string name     = string.Empty;
        name            = charKindInfo.GetBundlePath().ToLower();
        // LastIndexOf returns -1 when there is no slash, so adding 1 keeps the whole name.
        name            = name.Substring( name.LastIndexOf( "/" ) + 1 );
        if ( name.Contains( "_mobile" ) )
        {
            // Cutting at the last underscore removes only the final suffix, so rifle_heavy_mobile
            // keeps rifle_heavy.
            name        = name.Substring( 0, name.LastIndexOf( "_" ) );
        }
        name            += "(Clone)";

        Transform[]  children    = m_goSoldierBatchCharRoot.GetComponentsInChildren<Transform>( true );
        foreach ( Transform child in children )
        {
            if ( child.name == name )
            {
                m_selectedTransform = child;
                break;
            }
        }
    }

    /// <summary>
    /// Stores the kind for Initialize3dModel and builds its model only when GetCharFromSolID
    /// returns null for the kind.
    /// </summary>
    private void LoadSoldier( int charKind, int rank )
    {
        NrCharKindInfo charKindInfo = NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindInfo( charKind );
        CHARKIND_PAIRINGINFO pairInfo = charKindInfo.GetCHARKIND_PAIRINGINFO();

        mCharKind = charKind;
        GameObject  tempCharGameObject  = GetCharFromSolID( charKindInfo.GetCharKind() );
        if( tempCharGameObject == null )
	    {
		    MakeCharFromUI( charKindInfo.GetCharKind(), rank );	
	    }
    }

    /// <summary>
    /// Picks one of four drop sounds by rarity; any other value plays nothing.
    /// </summary>
    private void PlayCrateDropSound( eGACHA_CRATE_RARITY rarity )
    {
        switch( rarity )
        {
            case eGACHA_CRATE_RARITY.COMMON:
                NrSound.ImmedatePlay( AudioItemTags.UI.GACHA_CRATE_DROP1 );
                break;
            case eGACHA_CRATE_RARITY.RARE:
                NrSound.ImmedatePlay( AudioItemTags.UI.GACHA_CRATE_DROP2 );
                break;
            case eGACHA_CRATE_RARITY.EPIC:
                NrSound.ImmedatePlay( AudioItemTags.UI.GACHA_CRATE_DROP3 );
                break;
            case eGACHA_CRATE_RARITY.LEGENDARY:
                NrSound.ImmedatePlay( AudioItemTags.UI.GACHA_CRATE_DROP4 );
                break;
        }
    }

    /// <summary>
    /// Any soldier reward in the front crate, full or shards, selects the soldier open sound.
    /// </summary>
    private void PlayCrateOpenSound()
    {
        bool                hasSoldier      = false;
        BlackMarketCrate    crate           = m_receivedCrates[  0 ];
        for( int i = 0; i < crate.rewards.Count; i++ )
        {
            GACHA_REWARD_SOLDIER soldier = crate.rewards[ i ] as GACHA_REWARD_SOLDIER;
            if( soldier != null )
            {
                hasSoldier = true;
                break;
            }
        }

        if( hasSoldier )
        {
            NrSound.ImmedatePlay( AudioItemTags.UI.GACHA_CRATE_OPEN_SOLDIER );
        }
        else
        {
            NrSound.ImmedatePlay( AudioItemTags.UI.GACHA_CRATE_OPEN );
        }
    }

    /// <summary>
    /// Passes the child paths that the spoil icon helper fills with the item's icon and amount.
    /// </summary>
    private void SetDropItemIcon( int itemUnique, int itemAmount, GameObject goItem )
    {
        SpriteSheetCommon.SetSpoilItemIcon( goItem, itemUnique, itemAmount, "img", "img/gear", "raw_img", "soldier_shard", "patch", "text/amount_txt", true );
    }

    /// <summary>
    /// Patch slots use the patch helper with their own set of child paths.
    /// </summary>
    private void SetDropPatchIcon( int itemUnique, GameObject goItem )
    {
        SpriteSheetCommon.SetSpoilPatch( goItem, itemUnique, "text/amount_txt", "img", "raw_img", "soldier_shard", "patch" );
    }

    /// <summary>
    /// For each active renderer under the object, replaces every shared material's shader with the
    /// one Shader.Find returns for the same name, leaving the material alone when the lookup fails.
    /// Shared materials are changed, so every renderer using them sees the result.
    /// </summary>
    private void LinkShaders( GameObject baseObject )
    {
        Renderer[]  gChildren   = baseObject.GetComponentsInChildren<Renderer>();
        foreach ( Renderer gc in gChildren )
        {
            if ( null != gc )
            {
                foreach ( Material m in gc.sharedMaterials )
                {
                    if ( m != null )
                    {
                        Shader  theShader   = Shader.Find( m.shader.name );
                        if ( null != theShader )
                        {
                            m.shader        = theShader;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Seeds both shard maps from the player's current shards for each char kind that appears as
    /// shards anywhere in the queue, using 0 when the player has no soldier of that kind. A kind is
    /// added once, however many crates contain it.
    /// </summary>
    private void PopulateCurrentShardsMap()
    {
        m_dicSolShardCount.Clear();
        m_dicSolShards.Clear();
        for( int i = 0; i < m_receivedCrates.Count; i++ )
        {
            BlackMarketCrate crate  = m_receivedCrates[ i ];
            for( int j = 0; j < crate.rewards.Count; j++ )
            {
                GACHA_REWARD_SOLDIER    soldier     = crate.rewards[ j ] as GACHA_REWARD_SOLDIER;
                if( soldier != null && soldier.i8IsFullSoldier == 0 ) //Soldier Shards Only.
                {
                    NrPersonInfoUser    pInfo           = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo( 1 );
                    NkSoldierInfo       kSoldierInfo    = pInfo.GetSoldierInfoFromCharKind( soldier.i32CharKind );

                    int                 shards          = 0;
                    if( kSoldierInfo != null )
                    {
                        shards = kSoldierInfo.GetShards();
                    }

                    // The first crate seen for a kind sets its starting count; later crates for
                    // the same kind add nothing here and only raise the running total during the
                    // reveal.
                    if( m_dicSolShards.ContainsKey( soldier.i32CharKind ) == false )
                    {
                        m_dicSolShards.Add( soldier.i32CharKind, shards );
                        m_dicSolShardCount.Add( soldier.i32CharKind, shards );
                    }
                }
            }
        }
    }

    /// <summary>
    /// Localized rarity label; any other value gives an empty string.
    /// </summary>
    private string GetCrateRarityString( eGACHA_CRATE_RARITY rarity )
    {
        switch( rarity )
        {
            case eGACHA_CRATE_RARITY.COMMON:
                return NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface( "33124" );  //Common
            case eGACHA_CRATE_RARITY.RARE:
                return NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface( "33125" );  //Rare
            case eGACHA_CRATE_RARITY.EPIC:
                return NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface( "33126" );  //Epic
            case eGACHA_CRATE_RARITY.LEGENDARY:
                return NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface( "33127" );  //Legendary
        }

        return string.Empty;
    }

    /// <summary>
    /// Opens the hard currency mini shop with the current balance and a price of 0.
    /// </summary>
    private void OnClickHardCurrency()
    {
        Shop_LowCurrency_UGUI       shopLowCurrency = NrTSingleton< FormsManager_UGUI >.Instance.LoadForm( G_ID_UGUI.SHOP_LOWCURRENCY_DLG ) as Shop_LowCurrency_UGUI;

        shopLowCurrency.SetMiniShopType( Shop_LowCurrency_UGUI.MINISHOP_TYPE.MINISHOP_HC, REAL_CASH_ITEM_UNIQUE, NkUserInventory.GetInstance().Get_First_ItemCnt( REAL_CASH_ITEM_UNIQUE ), 0 );
    }

    /// <summary>
    /// Opens the soft currency mini shop with the current balance and a price of 0.
    /// </summary>
    private void OnClickSoftCurrency()
    {
        Shop_LowCurrency_UGUI       shopLowCurrency = NrTSingleton< FormsManager_UGUI >.Instance.LoadForm( G_ID_UGUI.SHOP_LOWCURRENCY_DLG ) as Shop_LowCurrency_UGUI;

        shopLowCurrency.SetMiniShopType( Shop_LowCurrency_UGUI.MINISHOP_TYPE.MINISHOP_SC, INGAME_CASH_ITEM_UNIQUE, NkUserInventory.GetInstance().Get_First_ItemCnt( INGAME_CASH_ITEM_UNIQUE ), 0 );
    }

    private void OnClickBP()
    {
    }
}
