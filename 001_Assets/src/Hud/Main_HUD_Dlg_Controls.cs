/*
 * Holds inspector-assigned references to the main HUD's widgets, grouped as top bar, chat, bottom
 * navigation bar, side menu and district controls. The class has no logic of its own, so each
 * field stays null unless it is set in the editor or by another script.
 */
using UnityEngine;
using UnityEngine.UI;

public class Main_HUD_Dlg_Controls : MonoBehaviour
{
	// -- Top Bar
	public Text m_txtPlayerName;
	public Text m_txtPlayerLevel;
	public Slider m_sldPlayerXP;
	public GameObject m_questProgress;
	public Text m_txtClanName;
	public Text m_txtClanTitle;
	/// <summary>
	/// Separate energy displays for PvE and PvP, each using the same EnergyDlg_ControlData bundle
	/// type.
	/// </summary>
	public EnergyDlg_ControlData m_pveEnergy;
	public EnergyDlg_ControlData m_pvpEnergy;
	public Button m_btnValuePack;
	public Text m_txtShieldTimeLeft;
	public Slider m_sldShieldTimeLeft;
	public Text m_txtHardCurrencyOwned;
	public Text m_txtSoftCurrencyOwned;
	public Text m_txtSoftCurrencyMax;
	public Slider m_sldSoftCurrencyOwned;
	public Button m_btnPlayer;
	public Button m_btnClan;
	public Button m_btnClanList;
	public Button m_btnShield;
	public Button m_btnHardCurrency;
	public Button m_btnSoftCurrency;
	
	// -- Chat
	public Button m_btnChat;
	public GameObject m_objChatWindow;
	public Text m_txtChatPlayer;
	public Text m_txtChatMessage;
	public GameObject m_objChatNotif;
	
	// -- Bottom Nav Bar
	public Button m_btnHome;
	public Button m_btnDailyAchievement;		// -- Daily
	public Button m_btnCampaignMain;			// -- Awakening
	public Button m_btnStarterPack;				// -- Starter Pack
	public Button m_btnShop;
	public GameObject m_objShopNotif;
	public Button m_btnGacha;
	public GameObject m_objGachaNotif;
	public Button m_btnSocial;
	public GameObject m_objSocialNotif;
	public Button m_btnSideQuests;
	public GameObject m_objSideQuestNotif;
	public Button m_btnGangs;
	public GameObject m_objGangsNotif;
	public Button m_btnSoldiers;
	public GameObject m_objSoldiersNotif;
	public Button m_btnBattle;
	public GameObject m_objBattleNotif;
	/// <summary>
	/// Only the reference to the sub-button animator is stored; this class never sets its
	/// parameters.
	/// </summary>
	public Animator m_animSubButtons;
	
	// -- Side Menu
	public Button m_btnMail;
	public Button m_btnAchievements;
	public Button m_btnLeaderboards;
	public Button m_btnSetSquads;
	public Button m_btnCodex;
	public Button m_btnPatches;
	public Button m_btnCampaign;
	public Button m_btnMultiplayer;
	public Button m_btnExit;
	public Button m_btnTipsTricks;
	
	// -- District
	public Button m_btnDistricts;
	public Button m_btnPlayerList;
	public Button m_btnDistrictSearch;
	
	/// <summary>
	/// The dashboard manager is kept next to the widgets, but nothing in this class calls it.
	/// </summary>
	public DashboardManager m_dashboardManager;
	
	public GameObject m_objConnecting;

	/// <summary>
	/// Both Unity callbacks are empty, so the component does no setup or per-frame work.
	/// </summary>
	void Start()
	{
		
	}

	void Update()
	{
	
	}
}
