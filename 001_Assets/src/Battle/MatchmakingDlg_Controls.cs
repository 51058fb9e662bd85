/*
 * Holds the Inspector-assigned references for the matchmaking panel: header buttons and labels,
 * the opponent slots and their animator, and the footer price, timer, currency and energy widgets.
 * MatchmakingDlg_UGUI reads this component from its panel and sets every field. Start and Update
 * are empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class MatchmakingDlg_Controls : MonoBehaviour
{
	// Header
	public Button m_btnClose;
	public Button m_btnRefresh;
	public Button m_btnRefreshDisabled;
	public Button m_btnSoftCurrency;
	public Button m_btnPVPEnergy;
	public Text m_lblHeader;
	public Text m_lblNewOpponentsIn;
	public Text m_lblRefreshNow;
	
	// Main
	public Animator m_animOpponents;
	public GameObject[] m_goOpponents;
	public Text m_txtNoOpponents;
	
	// Footer
	public Text m_txtRefreshPrice;
	public Text m_txtRefreshTimeLeft;
	public Text m_txtOwnedSoftCurrency;
    public EnergyDlg_ControlData m_pvpEnergy;

	// Use this for initialization
	private void Start()
	{
	}
	
	// Update is called once per frame
	private void Update()
	{
	}
}
