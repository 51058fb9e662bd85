/*
 * Holds inspector-assigned references for the achievements list panel. The fields are grouped by
 * the section comments: title and exit buttons, completion counters, list content and entry
 * objects, difficulty sprites, spoil slots, claim buttons and tab toggles, currency labels, and
 * refresh timer texts. Start and Update have empty bodies, so the component only carries
 * references.
 */
using UnityEngine;

public class AchievementsDlg_Controls : MonoBehaviour 
{
//	Tabs
	public UnityEngine.UI.Text m_txtTitle;
	public UnityEngine.UI.Button m_btnExit;
	public UnityEngine.UI.Button m_btnClose;
	
//	Header
	public UnityEngine.UI.Text m_txtNumCompCurr;
	public UnityEngine.UI.Text m_txtNumCompTotal;
	
//	Table
	public GameObject m_objContentPanel;
	
	public GameObject m_objInProgressDivider;
	public GameObject m_objCompletedDivider;

	public GameObject m_objClaimAchievement;
	public GameObject m_objInProgAchievement;
	public GameObject m_objCompletedAchievement;
	
	public Sprite		m_iconEasy;
	public Sprite		m_iconMedium;
	public Sprite		m_iconHard;

	public GameObject[]	m_spoils;
	
    //Tabs
    public DalvovioButton m_btnClaimRewards;
    public DalvovioButton m_btnLockedClaimRewards;

    public DalvovioToggle m_toggleDailyAchievements;
    public DalvovioToggle m_toggleCampaignAchievements;
    public DalvovioToggle m_toggleEventAchievements;

    //No Selection
    public UnityEngine.UI.Text m_txtNoSelection;

    //Curr
    public UnityEngine.UI.Text m_txtHardCurrency;  
    public UnityEngine.UI.Text m_txtSoftCurrency;

    //No Achievements Text
    public UnityEngine.UI.Text m_txtNoAchievements;

    //Refresh Timer
    public UnityEngine.UI.Text m_txtRefreshTimer;
    public UnityEngine.UI.Text m_txtRefreshTimerLabel;

    //Hard Currency Button
    public UnityEngine.UI.Button m_btnHardCurrency;

	// Use this for initialization
	void Start() 
	{
	
	}
	
	// Update is called once per frame
	void Update() 
	{
	
	}
}
