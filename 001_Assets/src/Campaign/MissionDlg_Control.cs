/*
 * Holds the Inspector references for the mission dialog: header, ticket, mission info, battle and
 * simulate buttons, stars, spoils, energy and refresh controls. The battle and simulate buttons
 * each have a disabled twin. Star images are tinted with m_clrStarOn or m_clrStarOff.
 */
using UnityEngine;
using UnityEngine.UI;
using SpriteSheetToken;

public class MissionDlg_Control : MonoBehaviour 
{
    public Button m_btnExit;
    public Text m_lblHeader;

    public Button m_btnTicket;
    public Text m_txtTicket;

    public Image m_imgBG;
    public RawImage m_imgPatch;
    public Text m_txtMission;
    public Text m_txtLevel;
    public Text m_txtDesc;
    public Button m_btnBattle;
    public Button m_btnBattleDisabled;
    public Button m_btnSim;
    public Button m_btnSimDisabled;
    public Text m_lblBtnBattle;
    public Text m_lblBtnSim;
    public Text m_txtRecOVR;
    public Text m_lblRecOVR;
    public Text m_txtRPSType;
    public Image m_imgRPSType;
    /// <summary>
    /// The initializer gives three slots, but an array serialized in the Inspector replaces it.
    /// </summary>
    public Image[] m_vImgStars = new Image[3];

    public Text m_txtEnemyCount;
    public Text m_lblSpoils;
    /// <summary>
    /// Templates for spoils item entries.
    /// </summary>
    public GameObject[] m_ItemTemplates;
    public Text m_lblEnergy;
    public Text m_txtEnergyReq;
    public Color m_clrStarOn;
    public Color m_clrStarOff;
    public EnergyDlg_ControlData m_pveEnergy;

    public DalvovioButton m_btnRefresh;
    public GameObject m_refreshContents;
    public Text m_txtRefreshPrice;

	void Start () 
    {
	}

	void Update () 
    {
	}
}
