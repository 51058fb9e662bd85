/*
 * Shows the result of a gacha auction, read from one mailbox mail, as a side panel with a Won
 * section and a Lost section. RequestData keeps the mail id and asks the server for that mail's
 * info. The reply is passed to SetData, which shows one section. SetComponent must run before
 * SetData, because it finds both sections and hides them. Every button handler clears the shared
 * static flag. The two Lost buttons also send a take request that carries the mail id and the item
 * kept by SetData.
 */
using UnityEngine;

public class GachaAuction_SidePanel_UGUI : Form_UGUI {
	GameObject m_goWon;
	GameObject m_goLost;
	UnityEngine.UI.Text m_txtLostAmt;
	UnityEngine.UI.Button m_btnWinClaim;
	UnityEngine.UI.Button m_btnWinClose;
	UnityEngine.UI.Button m_btnLoseBidAgain;
	UnityEngine.UI.Button m_btnLoseClose;

	long m_mailID;
	GAME.ITEM m_item;

	/// <summary>
	/// Static, so it is shared by every instance of the panel. After any button handler clears it,
	/// RequestData closes the panel instead of requesting, until something sets it true again.
	/// </summary>
	public static bool bDoShow = true;

	public override void InitializeComponent() {
		InstantiatePanel("Mobile/DLG_UGUI/Shop/SidePanel_Auction", FormLayer_UGUI.MAIN);

	}

	public override void SetComponent() {
		// Passing true includes inactive children, so the hidden sections and buttons are still
		// found by name. Any name not matched leaves its field null.
		foreach(Transform tf in Panel.GetComponentsInChildren<Transform>(true)) {
			switch(tf.name) {
				case "Won": m_goWon = tf.gameObject; break;
				case "Lost": m_goLost = tf.gameObject; break;
				case "txt_cost": m_txtLostAmt = tf.GetComponent<UnityEngine.UI.Text>(); break;
				case "btn_won_again": m_btnWinClaim = tf.GetComponent<UnityEngine.UI.Button>(); break;
				case "btn_won_ignore": m_btnWinClose = tf.GetComponent<UnityEngine.UI.Button>(); break;
				case "btn_lost_again": m_btnLoseBidAgain = tf.GetComponent<UnityEngine.UI.Button>(); break;
				case "btn_lost_ignore": m_btnLoseClose = tf.GetComponent<UnityEngine.UI.Button>(); break;
			}
		}
		// A listener is attached only for buttons that were found.
		if(m_btnWinClaim != null) {
			m_btnWinClaim.onClick.AddListener(OnClickWinClaim);
		}
		if(m_btnWinClose != null) {
			m_btnWinClose.onClick.AddListener(OnClickCloseWin);
		}
		if(m_btnLoseBidAgain != null) {
			m_btnLoseBidAgain.onClick.AddListener(OnClickLoseBidAgain);
		}
		if(m_btnLoseClose != null) {
			m_btnLoseClose.onClick.AddListener(OnClickCloseLose);
		}
		// Both sections start hidden, and SetData reveals at most one of them.
		m_goWon.SetActive(false);
		m_goLost.SetActive(false);
	}

	public void RequestData(long nMailID) {
		// The id is stored before the flag check, so ClaimLostBid uses the latest id even when the
		// panel closes at once.
		m_mailID = nMailID;
		if(!bDoShow) {
			Close();
			return;
		}
		var packet = new PROTOCOL.GAME.GS_MAILBOX_MAILINFO_REQ();
		packet.nMailBoxIdx = nMailID;
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_MAILBOX_MAILINFO_REQ, packet);
	}

	public void SetData(PROTOCOL.GAME.GS_MAILBOX_MAILINFO_ACK ACK) {
		// Type 158 shows the Lost section with the item count and keeps the item for ClaimLostBid.
		// Type 159 shows the Won section. Any other type leaves both sections hidden and m_item
		// unchanged.
		if(ACK.i32MailType == 158) {
			m_goLost.SetActive(true);
			if(m_txtLostAmt) {
				m_txtLostAmt.text = ACK.UserItem.m_nItemNum.ToString();
			}
			m_item = ACK.UserItem;
		}
		else if(ACK.i32MailType == 159) {
			m_goWon.SetActive(true);
		}
	}

	void ClaimLostBid() {
		// Takes the stored mail with its item, sending zero for the money, trade id and accept
		// fields.
		var packet = new PROTOCOL.GAME.GS_MAILBOX_TAKE_REQ();
		packet.nIdx = m_mailID;
		packet.nMoney = 0;
		packet.nItem = m_item;
		packet.i64SolID_Trade = 0;
		packet.i8Accept = 0;
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_MAILBOX_TAKE_REQ, packet);
	}

	void OnClickWinClaim() {
		PlaySoundClick();
		bDoShow = false;
		Close();
		MailDlg_UGUI mdlg = (MailDlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.MAIL_DLG);
	}
	/// <summary>
	/// Sends the auction enter request, then the take request for the lost bid. This handler does
	/// not close the panel.
	/// </summary>
	void OnClickLoseBidAgain() {
		PlaySoundClick();
		bDoShow = false;
		var packet = new PROTOCOL.GAME.GS_GACHA_AUCTION_ENTER_REQ();
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_GACHA_AUCTION_ENTER_REQ, packet);
		ClaimLostBid();
	}
	void OnClickCloseWin() {
		PlaySoundClick();
		bDoShow = false;
		Close();
	}
	void OnClickCloseLose() {
		PlaySoundClick();
		bDoShow = false;
		Close();
		ClaimLostBid();
	}

	void PlaySoundClick() {
	}
}
