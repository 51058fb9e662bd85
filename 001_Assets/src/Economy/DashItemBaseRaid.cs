/*
 * Shows a base-raid entry while a pending-raid flag is set. The flag lives in a static field
 * mirrored into PlayerPrefs, so every instance shares it. A new-notification ack from the server
 * sets the flag, and opening the battle-log dialog clears it; both then force this item type to
 * update. While nothing is pending, each priority update asks the server for notifications again.
 * The item's action requests the player's battle logs.
 */
using UnityEngine;
using System;
using PROTOCOL;
using PROTOCOL.GAME;

public class DashItemBaseRaid : DashboardItem
{
	private static readonly string s_hasPendingBaseRaidPrefString = "s_hasPendingBaseRaid";

	/// <summary>
	/// Loaded once when the type initializes. PlayerPrefs.GetInt returns 0 for a missing key, so
	/// nothing is pending until a notification arrives.
	/// </summary>
	private static bool s_hasPendingBaseRaid = HasPendingBaseRaidFromPref;

	private static bool HasPendingBaseRaidFromPref
	{
		get
		{
			return 1 == PlayerPrefs.GetInt(s_hasPendingBaseRaidPrefString);
		}
	}
	private static bool HasPendingBaseRaid
	{
		get
		{
			return s_hasPendingBaseRaid;
		}
		set
		{
			s_hasPendingBaseRaid = value;
			PlayerPrefs.SetInt(s_hasPendingBaseRaidPrefString, value ? 1 : 0);
		}
	}

	protected override void OnTakeToAction()
	{
		GS_BATTLE_LOGS_REQ req = new GS_BATTLE_LOGS_REQ();
		req.i64PlayerID = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID;
		SendPacket.GetInstance().SendObject(GAME.ID.eGAME_PACKET_ID.GS_BATTLE_LOGS_REQ, req);
	}

	protected override void OnStartItem()
	{
		// The handler is static, so registration succeeds only on the first start and the ack
		// event is subscribed once.
		if( NrTSingleton<DashboardSystem>.Instance.RegisterPersistentListener( typeof( DashItemBaseRaid ), new Action<GS_MAILBOX_INFO>( OnNewInfiniNotif ) ))
		{
			PROTOCOL.NrReceiveGame.s_newInfiniNotifsGetAckEvent.AddListener(OnNewInfiniNotif);
		}

		NrTSingleton<FormsManager_UGUI>.Instance.AddFormLoadedEventListener(G_ID_UGUI.BATTLE_LOG_DLG, OnBaseRaidLogOpened);
		RequestBaseRaids();
	}

	protected override void OnStopItem()
	{
		NrTSingleton<FormsManager_UGUI>.Instance.RemoveFormLoadedEventListener(G_ID_UGUI.BATTLE_LOG_DLG, OnBaseRaidLogOpened);
	}

	protected override void UpdatePriority()
	{
		if (HasPendingBaseRaid)
		{
			Enable();
		}
		else
		{
			Disable();
			this.RequestBaseRaids();
		}
	}

	private void RequestBaseRaids()
	{
		GS_INFIBATTLE_NOTIFS_GET_REQ pkReq;
		pkReq = new GS_INFIBATTLE_NOTIFS_GET_REQ();
		NrPersonInfoUser kMainPersonInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1);
		pkReq.i64PersonID = kMainPersonInfo.GetPersonID();
		// Begin and end bounds are equal, so the request covers a single mail type.
		pkReq.i32MailType_Begin = 20006;
		pkReq.i32MailType_End = 20006;

		SendPacket.GetInstance().SendObject(GAME.ID.eGAME_PACKET_ID.GS_INFIBATTLE_NOTIFS_GET_REQ, pkReq);
	}

	void OnBaseRaidLogOpened()
	{
		HasPendingBaseRaid = false;
		NrTSingleton<DashboardSystem>.Instance.ForceUpdateDashboardItem( typeof( DashItemBaseRaid ) );
	}

	private static void OnNewInfiniNotif(GS_MAILBOX_INFO info)
	{
		HasPendingBaseRaid = true;
		NrTSingleton<DashboardSystem>.Instance.ForceUpdateDashboardItem( typeof( DashItemBaseRaid ) );
	}
}
