/*
 * Holds the Inspector-assigned UI references for the daily login reward dialog, including one
 * template entry for upcoming days. On Start it fills the header and three static labels with
 * interface texts looked up by key.
 */
using UnityEngine;
using UnityEngine.UI;

public class Daily_Login_Reward_Dlg_Controls : MonoBehaviour 
{
	/// <summary>
	/// Widget references for one upcoming day. It is serializable so the prototype can be set in
	/// the Inspector, and the dialog fills a fresh instance for each cloned day.
	/// </summary>
	[System.Serializable]
	public class UpcomingRewardDay
	{
		public GameObject	m_objRoot;
		public Text			m_txtDay;
		public Text			m_txtQuantity;

		public GameObject	m_objRewardSpoil;
		public GameObject	m_objRewardEnhancement;
		public GameObject	m_objRewardPatch;
		public GameObject	m_objRewardSoldierShard;
	}

	public Text			m_txtHeader;
	public Button		m_btnClose;

	public Text			m_txtTodaysReward;
	public Text			m_txtClaimReward;
	public Text			m_txtClaimedReward;
	public Button		m_btnClaimReward;

	public Text			m_txtRewardName;
	public Text			m_txtRewardQuantity;

	public GameObject	m_objTodayPanel;
	public GameObject	m_objTodayRewardRoot;
	public GameObject	m_objFlare;

	public Text			m_txtUpcomingReward;
	public UpcomingRewardDay m_upcomingDayPrototype;

	public GameObject	m_objReceived;
	public GameObject	m_objReceivedSpoils;


	// Use this for initialization
	void Start () 
	{
		m_txtHeader.text			= NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("203064");
		m_txtTodaysReward.text		= NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("203065");
		m_txtClaimReward.text		= NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("203067");
		m_txtUpcomingReward.text	= NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("203066");
	}	
}
