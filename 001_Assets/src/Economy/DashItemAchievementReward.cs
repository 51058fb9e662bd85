/*
 * Shows an achievement-reward entry while the achievement manager reports a claimable achievement,
 * and re-evaluates it each time the game's achievement-completed event fires.
 */
using UnityEngine;
using System;

public class DashItemAchievementReward : DashboardItem
{
	private long claimableAchievementId = -1;

	protected override void OnStartItem()
	{
		// The static handler makes equal delegates, so registration succeeds only on the first
		// start and the event gets one listener however many items start.
		if (NrTSingleton<DashboardSystem>.Instance.RegisterPersistentListener(typeof(DashItemAchievementReward), new Action(OnCompletedAchievement)))
		{
			PROTOCOL.NrReceiveGame.s_achievementCompletedEvent.AddListener(OnCompletedAchievement);
		}
	}

	protected override void OnTakeToAction()
	{
		NrTSingleton<AchievementManager>.Instance.RequestHistoryUpdate(false);
	}

	protected override void UpdatePriority()
	{
		if (claimableAchievementId != -1 && NrTSingleton<AchievementManager>.Instance.IsClaimableAchievement(claimableAchievementId))
		{
			/* no need to change claimableAchievementId. It should be saved in case another achievement is completed */
			return;
		}

		// -1 means nothing is claimable, which disables the entry.
		claimableAchievementId = NrTSingleton<AchievementManager>.Instance.GetClaimableAchievementId();

		if (claimableAchievementId != -1)
		{
			Enable();
		}
		else
		{
			Disable();
		}
	}

	private static void OnCompletedAchievement()
	{
		NrTSingleton<DashboardSystem>.Instance.ForceUpdateDashboardItem(typeof(DashItemAchievementReward));
	}
}
