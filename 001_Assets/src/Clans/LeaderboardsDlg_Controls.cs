/*
 * Holds inspector references for the leaderboard dialog: the header and close button, the
 * district, global, clan and friends range toggles with their labels, and the rank, player and
 * score column headers. It also holds the scroll list with its empty label, the raid and ovr type
 * toggles, and the reward reset and season panels. Start and Update do nothing.
 */
using UnityEngine;
using UnityForms;
using UnityEngine.UI;

public class LeaderboardsDlg_Controls : MonoBehaviour
{
	public Text m_txtDialogHeader;

	public DalvovioButton m_btnClose;

	public ToggleGroup m_tgRange;
	public DalvovioToggle m_tglDistrict;
	public Text m_txtToggleDistrict;
	public DalvovioToggle m_tglGlobal;
	public Text m_txtToggleGlobal;
	public DalvovioToggle m_tglClan;
	public Text m_txtToggleClan;
	public DalvovioToggle m_tglFriends;
	public Text m_txtToggleFriends;

	public Text m_txtColumnHeadRank;
	public Text m_txtColumnHeadPlayer;
	public Text m_txtColumnHeadScore;

	public GameObject m_goScrollView;
	public GameObject m_goContentPanel;

	public Text m_txtNoneLabel;
	
	public GameObject m_goPlayer;
	public GameObject m_goClan;

	public ToggleGroup m_tgType;
	public Text m_txtTgTypeHeader;
	public Text m_txtTgTypeBody;
	public DalvovioToggle m_tglRaid;
	public DalvovioToggle m_tglOvr;

	public GameObject m_goOptButton;

	public Text m_txtRewardButton;

	public GameObject m_goOptReward;
	public Text m_txtRewardResetValue;
	public Text m_txtRewardResetLabel;

	public GameObject m_goOptSeason;
	public Text m_txtRewardSeasonValue;
	public Text m_txtRewardSeasonLabel;
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{

	}
}
