/*
 * Shows a new-mail entry while a pending-mail flag is set, kept in a static field mirrored into
 * PlayerPrefs. Two server acks set the flag. The mailbox listing sets it to whether any mail came
 * back, and a new-mail notice sets it to true; each then forces this item type to update. The item
 * re-requests the mailbox at start, when the mail dialog loads, and when the mail or mail-message
 * dialog closes, so the flag follows the latest listing.
 */
using UnityEngine;
using System;
using PROTOCOL;
using PROTOCOL.GAME;

public class DashItemNewMail : DashboardItem
{
	private static readonly string s_hasPendingNewMailPrefString = "s_hasPendingNewMail";

	/// <summary>
	/// Read from PlayerPrefs when the type initializes. A missing key reads as 0, so nothing is
	/// pending at first.
	/// </summary>
	private static bool s_hasPendingNewMail = HasPendingNewMailFromPref;

	private static bool HasPendingNewMailFromPref
	{
		get
		{
			return 1 == PlayerPrefs.GetInt(s_hasPendingNewMailPrefString);
		}
	}
	private static bool HasPendingNewMail
	{
		get
		{
			return s_hasPendingNewMail;
		}
		set
		{
			s_hasPendingNewMail = value;
			PlayerPrefs.SetInt(s_hasPendingNewMailPrefString, value ? 1 : 0);
		}
	}

	protected override void OnTakeToAction()
	{
		Main_HUD_Dlg_UGUI mainHudForm = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIN_HUD_DLG) as Main_HUD_Dlg_UGUI;
		if (null != mainHudForm)
		{
			mainHudForm.LeaveFromSubButton();
		}

		// The HUD sub-button is left first if the HUD form exists. The mail dialog is loaded only
		// when GetForm finds none already loaded.
		MailDlg_UGUI mailDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.MAIL_DLG) as MailDlg_UGUI;
		if (null == mailDlg)
		{
			NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.MAIL_DLG);
		}
	}

	protected override void OnStartItem()
	{
		// Each of the two static handlers registers once under this type, so each ack event is
		// subscribed a single time across all instances.
		if (NrTSingleton<DashboardSystem>.Instance.RegisterPersistentListener(typeof(DashItemNewMail), new Action<GS_MAILBOX_INFO[]>(OnNewMailNotif)))
		{
			PROTOCOL.NrReceiveGame.s_mailboxMineAckEvent.AddListener(OnNewMailNotif);
		}

		if (NrTSingleton<DashboardSystem>.Instance.RegisterPersistentListener(typeof(DashItemNewMail), new Action(MarkNewMail)))
		{
			PROTOCOL.NrReceiveGame.s_newMailAckEvent.AddListener(MarkNewMail);
		}

		NrTSingleton<FormsManager_UGUI>.Instance.AddFormLoadedEventListener(G_ID_UGUI.MAIL_DLG, RequestMail);
		NrTSingleton<FormsManager_UGUI>.Instance.AddFormClosedEventListener(G_ID_UGUI.MAIL_DLG, RequestMail);
		NrTSingleton<FormsManager_UGUI>.Instance.AddFormClosedEventListener(G_ID_UGUI.MAIL_MESSAGE_DLG, RequestMail);

		RequestMail();
	}

	protected override void OnStopItem()
	{
		NrTSingleton<FormsManager_UGUI>.Instance.RemoveFormLoadedEventListener(G_ID_UGUI.MAIL_DLG, RequestMail);
		NrTSingleton<FormsManager_UGUI>.Instance.RemoveFormClosedEventListener(G_ID_UGUI.MAIL_DLG, RequestMail);
		NrTSingleton<FormsManager_UGUI>.Instance.RemoveFormClosedEventListener(G_ID_UGUI.MAIL_MESSAGE_DLG, RequestMail);
	}

	protected override void UpdatePriority()
	{
		if ( HasPendingNewMail )
		{
			Enable();
		}
		else
		{
			Disable();
		}
	}
	
	private void RequestMail()
	{
		GS_MAILBOX_MINE_REQ req = new GS_MAILBOX_MINE_REQ();
		// Asks for mail types 0 through 10001, first page, 30 per page.
		req.i32MailType_Begin = 0;
		req.i32MailType_End = 10001;
		req.i32Page = 1;
		req.i32PageSize = 30;
		req.nFirstMailID = 0;
		req.nLastMailID = 25;
		req.bNextRequest = true;
		SendPacket.GetInstance().SendObject(GAME.ID.eGAME_PACKET_ID.GS_MAILBOX_MINE_REQ, req);
	}

	private static void OnNewMailNotif(GS_MAILBOX_INFO[] mailinfo)
	{
		// An empty listing clears the flag, so whichever ack arrives last decides what the entry
		// shows.
		HasPendingNewMail = mailinfo.Length > 0;

		NrTSingleton<DashboardSystem>.Instance.ForceUpdateDashboardItem( typeof( DashItemNewMail ) );
	}

	private static void MarkNewMail()
	{
		HasPendingNewMail = true;

		NrTSingleton<DashboardSystem>.Instance.ForceUpdateDashboardItem( typeof( DashItemNewMail ) );
	}
}
