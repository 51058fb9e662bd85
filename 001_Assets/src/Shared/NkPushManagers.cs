using System.Collections.Generic;
using PROTOCOL;
using PROTOCOL.GAME.ID;
using UnityEngine;

// Local notifications the client schedules for itself.
public enum eLOCAL_PUSH_TYPE
{
	eLOCAL_PUSH_ENERGY_FULL_COMPLETE = 0,
	LOCAL_PUSH_TYPE_INJURY_RECOVERY_COMPLETE,
}

// The local notifications of the client: one pending notification per type, due some seconds from now.
public class NkLocalPushManager
{
	private Dictionary<eLOCAL_PUSH_TYPE, float> m_kPushTime = new Dictionary<eLOCAL_PUSH_TYPE, float>();

	private NkLocalPushManager()
	{
	}

	// lSeconds <= 0: what the notification waits for has happened, so it is no longer due
	public void SetPush(eLOCAL_PUSH_TYPE eType, long lSeconds)
	{
		if (lSeconds <= 0)
		{
			m_kPushTime.Remove(eType);
		}
		else
		{
			m_kPushTime[eType] = Time.realtimeSinceStartup + lSeconds;
		}
	}
}

// The server's push notifications: asked for at login; when the server has them on, the device registers its token.
public class NkPushNotificationManager
{
	private bool m_bEnabled = false;

	private NkPushNotificationManager()
	{
	}

	public void RequestIsEnabled()
	{
		SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.GS_PUSH_NOTIFS_GET_ENABLED_REQ, new GS_PUSH_NOTIFS_GET_ENABLED_REQ());
	}

	public void OnPushNotifEnabledAck(GS_PUSH_NOTIFS_GET_ENABLED_ACK kPacket)
	{
		m_bEnabled = true;
		TsPlatform.Operator.RegisterPushToken();
	}
}
