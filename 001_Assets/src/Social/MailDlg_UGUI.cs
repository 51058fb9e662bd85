/*
 * Shows the player's inbox. It clears the list and sends a mailbox request, then SetRecvList
 * groups the received mail entries and builds one row per group, cloned from a template. Rows are
 * cached by the first mail ID of their group, so MarkRead and DestroyMessageObject can change a
 * single row later. Clicking a row opens the message dialog with that row's index, which
 * GetInfoList maps back into m_MailList. Deleting sends mailbox take requests with a delete
 * response, either for all read groups at once or through a confirmation dialog.
 * InitializeComponent must run before SetComponent, since only it fetches the controls.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;

using PROTOCOL;
using GAME;
using PROTOCOL.GAME;

public class MailDlg_UGUI : Form_UGUI
{
	/// <summary>
	/// One inbox row holds all received mails that share a positive group ID, or else a single
	/// mail. GroupID reads the first entry, so infoList must not be empty; it returns -1 only when
	/// that entry is null.
	/// </summary>
	private class MailItem
	{
		public List<GS_MAILBOX_INFO> infoList = new List<GS_MAILBOX_INFO>();
		
		public Int64 GroupID {
			get {
				return (infoList[0] != null) ? infoList[0].i64GroupID : -1;
			}	
		}
	}
	
	/// <summary>
	/// Page size sent to the server, cap on the entries SetRecvList processes, and initial capacity
	/// of m_RecvList.
	/// </summary>
	private const short RECV_MAX = 30;
	private MailDlg_Controls m_controls;
	private List<MailItem> m_MailList = new List<MailItem>();
	private ITEM m_Item = new ITEM();

	private int m_iRecvCount = 0;
	/// <summary>
	/// Sent as the requested page; starts at 1.
	/// </summary>
	private int m_iRecvCurPage = 1;
	private List<GS_MAILBOX_INFO> m_RecvList = new List<GS_MAILBOX_INFO>(RECV_MAX);
	/// <summary>
	/// Row objects keyed by the first mail ID of each group, filled in SetRecvList.
	/// </summary>
	private Dictionary<Int64, GameObject> m_InboxItems = new Dictionary<Int64, GameObject>();

	/// <summary>
	/// mailIndex is a position in m_MailList, the same index ShowMessage hands the message dialog.
	/// It holds only until the next SetRecvList rebuilds the list.
	/// </summary>
	public List<GS_MAILBOX_INFO> GetInfoList(int mailIndex) { return m_MailList[mailIndex].infoList; }

	GameObject m_objInboxNotif;
	Text m_txtInboxNotif;
	GameObject m_objNoMessages;

	public override void InitializeComponent()
	{
		InstantiatePanel("Mobile/GUI/Social/InboxPopup", FormLayer_UGUI.MAIN);
		ShowSceneType = UnityForms.FormsManager.FORM_TYPE_MAIN;
		m_controls = Panel.GetComponent<MailDlg_Controls>();
		m_controls.m_txtDialogTitle.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("202021"); //INBOX
		m_controls.m_txtAdmin.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("202006"); //ADMIN
		m_controls.m_txtBtnSendClan.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("202007"); //SEND TO CLAN
		m_controls.m_txtBtnDeleteRead.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("202009"); //Delete all read
		m_controls.m_txtNoMail.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("202011");

	}// End Function InitializeComponent

	public override void SetComponent()
	{
		// The message object is the template cloned for each row, so it stays hidden itself.
		m_controls.m_goMessage.SetActive(false);

		// Listeners
		m_controls.m_btnClose.onClick.AddListener(() => OnCloseBtn());
		m_controls.m_btnBgClose.onClick.AddListener(() => OnCloseBtn());
		m_controls.m_btnSendClan.onClick.AddListener(OnClickSend);
		m_controls.m_btnDeleteRead.onClick.AddListener(OnMessageDeleteAllRead);

		// Clears old rows and requests mail; rows appear only once SetRecvList runs.
		SetData();

		// Paired with the PopScreenView in OnClose.
		NrTSingleton<StateTracker>.Instance.PushScreenView(eScreenViewType.eScreenViewType_INBOX);
	}// End Function SetComponent

	public override void OnClose()
	{
		base.OnClose();

		NrTSingleton<StateTracker>.Instance.PopScreenView(eScreenViewType.eScreenViewType_INBOX);

		// The main HUD is shown again on close; nothing happens if that form is not loaded.
		Main_HUD_Dlg_UGUI main_hud_Dlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIN_HUD_DLG) as Main_HUD_Dlg_UGUI;

		if (main_hud_Dlg != null)
		{
			main_hud_Dlg.Show();

			// Update the buttons after show so their onDisable actions don't hide them.
			main_hud_Dlg.ReturnFromDlg();
		}
	}// End Function OnClose

	void OnCloseBtn()
	{
		this.Close();
	}// End Function OnCloseBtn
	
	public void RefreshItems()
	{
		SetData();
	}// End Function RefreshItems
	public void DestroyMessageObject(Int64 mailId)
	{
		// Unknown IDs are ignored. The key is the first mail ID of a group, so other mails of that
		// group match nothing.
		if (m_InboxItems.ContainsKey(mailId))
		{
			UnityEngine.Object.Destroy(m_InboxItems[mailId]);
			m_InboxItems.Remove(mailId);
		}
	}// End Function DestroyMessageObject
	public void MarkRead(Int64 mailId)
	{
		if (m_InboxItems.ContainsKey(mailId))
		{
			// Hides the row's unread marker, a child named notif.
			m_InboxItems[mailId].transform.Find("notif").gameObject.SetActive(false);
		}
	}// End Function MarkRead

	void SetData()
	{
		//destroy GameObject that has child of mail_message_item
		foreach (Transform child in m_controls.m_goContentPanel.transform)
		{
			// Keeps the template so it can still be cloned.
			if (child.gameObject != m_controls.m_goMessage)
				UnityEngine.Object.Destroy(child.gameObject);
		}

		RequestRecvList(0, 10001);
	}// End Function SetData

	public void RequestRecvList(int i32MailType_Begin, int i32MailType_End)
	{
		GS_MAILBOX_MINE_REQ kPacket = new GS_MAILBOX_MINE_REQ();

		kPacket.i32MailType_Begin = i32MailType_Begin;
		kPacket.i32MailType_End = i32MailType_End;
		kPacket.i32Page = m_iRecvCurPage;
		kPacket.i32PageSize = RECV_MAX;
		kPacket.nFirstMailID = 0;
		kPacket.nLastMailID = 25;
		kPacket.bNextRequest = true;

		SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GAME_MAILBOX_MINE_REQ, kPacket);
	}// End Function RequestRecvList

	/// <summary>
	/// Rebuilds the inbox from a response. recvCnt is capped at RECV_MAX, and nMailBoxInfo must
	/// hold at least that many entries.
	/// </summary>
	public void SetRecvList(int totalCnt, int recvCnt, ref GS_MAILBOX_INFO[] nMailBoxInfo)
	{
		m_iRecvCount = recvCnt;

		if (m_iRecvCount > RECV_MAX)
			m_iRecvCount = RECV_MAX;

		// clear list of messages
		m_MailList.Clear();
		// Both lists and all cached rows are dropped before rebuilding, so indices from an earlier
		// call no longer apply.
		m_RecvList.Clear();

		// clean up old mail objects
		foreach (var item in m_InboxItems)
		{
			if (item.Value != null)
				UnityEngine.Object.Destroy(item.Value);
		}
		m_InboxItems.Clear();

		for (int i = 0; i < m_iRecvCount; i++)
		{
			MailItem mailItem = null;

			Int64 nGroupID = nMailBoxInfo[i].i64GroupID;

			// Only positive group IDs are merged. For example, group IDs 5, 0, 5, 0 give three
			// rows: [5, 5], [0] and [0].
			if (nMailBoxInfo[i].i64GroupID > 0)
				mailItem = m_MailList.Find(x => x.GroupID == nGroupID);

			if (mailItem == null)
			{
				mailItem = new MailItem();
				m_MailList.Add(mailItem);
			}

			mailItem.infoList.Add(nMailBoxInfo[i]);

			m_RecvList.Add(nMailBoxInfo[i]);
		}

		// set each mail message item
		for (int i = 0; i < m_MailList.Count; i++)
		{
			// add and populate GameObject
			var go = GameObject.Instantiate(m_controls.m_goMessage);
			// false keeps the clone's local layout instead of preserving its world position.
			go.transform.SetParent(m_controls.m_goContentPanel.transform, false);
			// The clone must be activated because the template is inactive.
			go.SetActive(true);

			// Cache for later reference
			m_InboxItems.Add(m_MailList[i].infoList[0].i64MailID, go);

			// Populate Text References
			var components = go.GetComponentsInChildren<Transform>(true);
			Text senderText = null, txtReceived = null;
			Button btn = go.GetComponent<Button>();
			Image imgMail = null;

			// Named children are searched among all descendants, including inactive ones; a
			// missing name leaves its reference null.
			for (int j = 0; j < components.Length; ++j)
			{
				var comp = components[j];
				switch (comp.name)
				{
				case "sender_txt":
					senderText = comp.GetComponent<Text>();
					break;
				case "sent_txt": 
					txtReceived = comp.GetComponent<Text>();
					break;
				case "icon":
					imgMail = comp.GetComponent<Image>();
					break;  
				}
			}
			// The row shows the sender of the group's first mail, in upper case.
			string sender = TKString.NEWString(m_MailList[i].infoList[0].szCharName_Send);
			if(senderText !=null)
			senderText.text = sender.ToUpper();
			// The notif marker shows when the first mail's ui8IsNew is above zero.
			if(go.transform.Find("notif") !=null)
			go.transform.Find("notif").gameObject.SetActive(m_MailList[i].infoList[0].ui8IsNew > 0);

			// Set text icons;
			var atlas = NrTSingleton<SpriteSheetManager>.Instance.GetEnum("Mobile/Texture/SoC_Texture_Atlas_2048");

			var iconType = go.transform.Find("icon").gameObject.GetComponent<Image>();
			var iconLbl = go.transform.Find("type_lbl").gameObject.GetComponent<Text>();
			// Picks icon and label by the first mail's type. Clan invites and applications share
			// one look, and unlisted types fall back to the mail sprite with text 202005.
			switch ((eMAIL_TYPE)(m_MailList[i].infoList[0].i32MailType))
			{
			case eMAIL_TYPE.MAIL_ACHIEVEMENT:
				iconType.sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_Menu_Achievements", atlas);
				iconLbl.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("202001"); //ACHIEVEMENT
				break;
			case eMAIL_TYPE.MAIL_CLAN_INVITE:
			case eMAIL_TYPE.MAIL_CLAN_APPLICATION:
				iconType.sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_Menu_Recruit", atlas);
				iconLbl.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("202000"); //INVITATION
				break;
			case eMAIL_TYPE.MAIL_FRIEND:
				iconType.sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_Menu_Mail", atlas);
				iconLbl.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32112"); //MAIL
				break;
			case eMAIL_TYPE.MAIL_FRIEND_INVITE:
				iconType.sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_Menu_Friends", atlas);
				iconLbl.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("335"); //FRIENDS
				break;
			case eMAIL_TYPE.MAIL_QUEST:
				iconType.sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_Menu_Clan", atlas);
				iconLbl.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("202004");//CLAN
				break;
			case eMAIL_TYPE.MAIL_GM_ANNOUNCE:
				iconType.sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_Menu_Mail", atlas);
				iconLbl.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("202002");//ADMIN
				break;
			default:
				iconType.sprite = NrTSingleton<SpriteSheetManager>.Instance.GetSprite("SoC_Menu_Mail", atlas);
				iconLbl.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("202005");
				break;
			}

			// Both times go through GetDueDate so they are compared in the same form; only the
			// calendar date matters to GenerateReceiveString.
			DateTime received = PublicMethod.GetDueDate(m_MailList[i].infoList[0].i64DateVary_Send);
			DateTime now = PublicMethod.GetDueDate(PublicMethod.GetCurTime());
			txtReceived.text = GenerateReceiveString(received, now);

			// Setup OnClick listeners
			int currIdx = i;
			// currIdx is a fresh copy on each pass, so each listener keeps its own row index
			// rather than the loop's final value of i.
			btn.onClick.AddListener(() => {
				ShowMessage(currIdx, txtReceived.text, imgMail);
			});
		}

		m_controls.m_scrollView.gameObject.SetActive(true);
		m_controls.m_goNoMail.SetActive(false);
		if(m_controls.m_scrollView != null) m_controls.m_scrollView.normalizedPosition = new Vector2(1.1f, 1.1f);

		// With no groups, the scroll view is hidden and the no-mail panel is shown instead.
		if (m_MailList.Count == 0)
		{
			m_controls.m_scrollView.gameObject.SetActive(false);
			m_controls.m_goNoMail.SetActive(true);
		}

		// The form is shown once the rows are built, empty or not.
		Show();
	}// End Function SetRecvList

	/// <summary>
	/// prevId comes from the entry at idx + 1 and nextId from idx - 1; either stays -1 past the
	/// list's end. With three groups and idx 0, prevId is index 1's first mail ID and nextId stays
	/// -1.
	/// </summary>
	public void GetNeighbors(int idx, out Int64 prevId, out Int64 nextId)
	{
		prevId = -1;
		nextId = -1;

		if( idx < m_MailList.Count - 1 ) prevId = m_MailList[idx + 1].infoList[0].i64MailID;
		if( idx > 0 ) nextId = m_MailList[idx - 1].infoList[0].i64MailID;
	}

	/// <summary>
	/// Returns Today when both fall on the same calendar day; otherwise it returns the received
	/// date in the current culture's short format.
	/// </summary>
	public string GenerateReceiveString(DateTime received, DateTime now)
	{
		string result = string.Empty;

		if (received.Date == now.Date)
		{
			result = "Today";
		}
		else
		{
			result = received.ToShortDateString();
		}

		return result;
	}// End Function GenerateReceiveString

	/// <summary>
	/// The dialog gets the row's date text and its index and returns to this form when closed; icon
	/// is not passed on.
	/// </summary>
	public void ShowMessage(int mailIndex, string received, Image icon)
	{
		MailMessageDlg_UGUI loadForm = (MailMessageDlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.MAIL_MESSAGE_DLG);
		if (loadForm != null)
		{
			loadForm.SetTimeData(received, string.Empty);
			loadForm.RequestMailInfo(mailIndex);
			loadForm.ShowOnClose(G_ID_UGUI.MAIL_DLG);
		}
	}// End Function ShowMessage

	public void OnClickSend()
	{
		RecipientListDlg_UGUI sendDlg = (RecipientListDlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.RECIPIENT_LIST_DLG);
		if (sendDlg != null)
			sendDlg.ShowOnClose(G_ID_UGUI.MAIL_DLG);
	}// End Function OnClickSend

	/// <summary>
	/// Non-positive dates send nothing. Otherwise the MOTD dialog flag is set before the request
	/// goes out.
	/// </summary>
	public void ShowMOTD(Int64 date)
	{
		if (date <= 0) return;

		MOTDMainDlg_UGUI.bDoShow = true;
		GS_MOTD_DATA_REQ packet = new GS_MOTD_DATA_REQ();
		packet.i64Date = date;
		SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GAME_MOTD_DATA_REQ, packet);
	}// End Function ShowMOTD

	/// <summary>
	/// Callback from the confirmation dialog; obj is the packet built in ShowDeleteMessageDlg.
	/// </summary>
	void OnMessageDelete(object obj)
	{
		GS_MAILBOX_TAKE_REQ packet = obj as GS_MAILBOX_TAKE_REQ;
		SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GAME_MAILBOX_TAKE_REQ, packet);
	}// End Function OnMessageDelete
	/// <summary>
	/// Sends one delete request per group whose first mail has ui8IsNew equal to 0.
	/// </summary>
	void OnMessageDeleteAllRead()
	{
		for (int i = 0; i < m_MailList.Count; i++)
		{
			if (m_MailList[i].infoList[0].ui8IsNew == 0)
			{
				GS_MAILBOX_TAKE_REQ packet = new GS_MAILBOX_TAKE_REQ();
				packet.nIdx = m_MailList[i].infoList[0].i64MailID;
				packet.nMoney = 0;
				// Every request carries the same ITEM instance held in m_Item.
				packet.nItem = m_Item;
				packet.i64SolID_Trade = 0;
				packet.i8Accept = (Int16)MAIL_RESPONSE.RESPONSE_DELETE;
				SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GAME_MAILBOX_TAKE_REQ, packet);
			}
		}
	}// End Function OnMessageDeleteAllRead
	/// <summary>
	/// The delete packet is built now but is sent only if the confirmation dialog calls
	/// OnMessageDelete with it.
	/// </summary>
	public void ShowDeleteMessageDlg(Int64 msgId)
	{
		MsgBox_MailConfirmationDlg_UGUI mailConfirmationDlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.MSGBOX_MAIL_CONFIRMATION) as MsgBox_MailConfirmationDlg_UGUI;
		GS_MAILBOX_TAKE_REQ packet = new GS_MAILBOX_TAKE_REQ();
		packet.nIdx = msgId;
		packet.nMoney = 0;
		packet.nItem = m_Item;
		packet.i64SolID_Trade = 0;
		packet.i8Accept = (Int16)MAIL_RESPONSE.RESPONSE_DELETE;
		mailConfirmationDlg.SetMsg(OnMessageDelete, packet, null, null, "Are you sure you want to delete this message?");
	}// End Function ShowDeleteMessageDlg
}// End Class
