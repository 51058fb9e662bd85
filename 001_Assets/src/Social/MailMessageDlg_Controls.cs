/*
 * Holds the Inspector-assigned parts of the mail message dialog: navigation and action buttons
 * with their labels, plus separate admin, friend, regular and received sections of texts and slot
 * objects. FriendRequestResponse pairs the two packets used to answer a mailed friend request.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using PROTOCOL;
using PROTOCOL.GAME;
using GAME;

public class MailMessageDlg_Controls : MonoBehaviour
{
	//top
	public Button m_btnClose;

	//Bottom
	public Button m_btnPrev;
	public Button m_btnNext;
	public Button m_btnAccept;
	public Text m_txtBtnAccept;
	public Button m_btnDecline;
	public Text m_txtBtnDecline;
	public Button m_btnReply;
	public Text m_txtBtnReplay;
	public Button m_btnDelete;
	public Text m_txtBtnDelete;
	public Button m_btnClaim;
	public Text m_txtBtnClaim;
	
	//center
	public Text m_txtMsgType;

	//admin
	public GameObject m_goAdmin;
	public Text m_txtAdminMsgHeader;
	public Text m_txtAdminAttachHeader;
	public Text m_txtAdminWarning;
	public Image m_txtAdminMsgIcon;
	public Text m_txtAdminMsgSent;
	public Text m_txtAdminMsgBody;
	/// <summary>
	/// Slot objects for the admin section, sized and filled in the Inspector since nothing here
	/// allocates the array.
	/// </summary>
	public GameObject[] m_goAdminMsgSpoils;

	//friend
	public GameObject m_goFriend;
	public Text m_txtFriendMsgLevel;
	public Text m_txtFriendMsgSent;
	public Text m_txtFriendMsgHeader;
	public Text m_txtFriendMsgDistrict;

	public Text m_txtFriendMsgClan;
	public Image m_txtFriendMsgClanIcon;
	public Text m_txtFriendMsgClanTitle;
	public Text m_txtFriendMsgNone;


	public Text m_txtFriendMsgRank;
	public Text m_txtFriendMsgPower;

	//regular
	public GameObject m_goRegular;

	public Text m_txtRegularMsgLevel;
	public Text m_txtRegularMsgHeader;
	public Text m_txtRegularMsgSent;

	public Text m_txtRegularMsgBody;


	//received
	public GameObject m_goReceived;
	/// <summary>
	/// Reward slot objects for the received section, also assigned in the Inspector.
	/// </summary>
	public GameObject[] m_goRewards;


	void Start()
	{
	}// End Function Start

	void Update()
	{
	}// End Function Update
}// End Class

/// <summary>
/// Pairs a friend-apply answer packet with a mailbox take packet. Both are created in the
/// constructor, so neither field starts null.
/// </summary>
public class FriendRequestResponse
{
	public GS_FRIEND_APPLY_YES_NO_REQ pFriendPacket;
	public GS_MAILBOX_TAKE_REQ pMailPacket;

	public FriendRequestResponse()
	{
		pFriendPacket = new GS_FRIEND_APPLY_YES_NO_REQ();
		pMailPacket = new GS_MAILBOX_TAKE_REQ();
	}
}// End Class
