using System.Collections.Generic;

// Notifications of the game for the player (e.g. "your leader reached a new level"): queued and shown in order
// as system messages.
public class NotificationManager
{
	private Queue<string> m_kNotifications = new Queue<string>();

	private NotificationManager()
	{
	}

	public void EnqueueNotification(string strMessage)
	{
		m_kNotifications.Enqueue(strMessage);
		while (m_kNotifications.Count > 0)
		{
			Main_UI_SystemMessage_UGUI.ADDMessage(m_kNotifications.Dequeue(), SYSTEM_MESSAGE_TYPE.DEFAULT);
		}
	}
}
