/*
 * Queues achievement IDs and shows them one pop-up at a time; FinishDisplayingAchievements closes
 * the current pop-up and shows the next ID in the queue.
 */
using System.Collections.Generic;

// The "achievement completed" pop-ups (GS_ACHIEVEMENT_COMPLETED_ACK): one at a time, the next when the shown one ends.
public class AchievementNotificationManager
{
	private Queue<long> m_pending = new Queue<long>();
	private bool m_bDisplaying = false;

	private AchievementNotificationManager()
	{
	}

	public void DisplayAchievementNotification(long achievementId)
	{
		m_pending.Enqueue(achievementId);
		if (!m_bDisplaying)
		{
			ShowNext();
		}
	}

	public void FinishDisplayingAchievements()
	{
		m_bDisplaying = false;
		NrTSingleton<FormsManager_UGUI>.Instance.CloseForm(G_ID_UGUI.ACHIEVEMENT_NOTIFICATION_DLG);
		ShowNext();
	}

	void ShowNext()
	{
		if (m_pending.Count == 0)
		{
			return;
		}
		AchievementNotificationPopUpDlg_UGUI dlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.ACHIEVEMENT_NOTIFICATION_DLG) as AchievementNotificationPopUpDlg_UGUI;
		// If the form fails to load, the ID stays queued and the flag stays false, so the next
		// enqueue tries again.
		if (dlg == null)
		{
			return;
		}
		m_bDisplaying = true;
		dlg.SetAchievement(m_pending.Dequeue());
	}
}
