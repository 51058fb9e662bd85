using System.Collections.Generic;
using PROTOCOL.GAME;

// The player's level-ups (GS_PLAYER_LEVEL_UP_NFY) kept until a reward screen lets the level-up pop-up show.
public class LevelUpStorageManager
{
	private bool m_bLeveledUp = false;
	private int m_prevLevel;
	private int m_curLevel;
	private List<GS_BATTLE_REWARD_ITEM> m_rewards = new List<GS_BATTLE_REWARD_ITEM>();

	private LevelUpStorageManager()
	{
	}

	// several level-ups before the pop-up shows make one, from the first level to the last
	public void PushLevelUp(int prevLevel, int curLevel, List<GS_BATTLE_REWARD_ITEM> rewards)
	{
		if (!m_bLeveledUp)
		{
			m_prevLevel = prevLevel;
			m_rewards.Clear();
		}
		m_bLeveledUp = true;
		m_curLevel = curLevel;
		m_rewards.AddRange(rewards);
	}

	public bool PlayerLeveledUp()
	{
		return m_bLeveledUp;
	}

	// shows the level-up pop-up; the callback pauses the caller's reward animation until it closes
	public void ValidateLevelUp(SpoilItem_Controls.RewardAnimationCallback callback)
	{
		if (!m_bLeveledUp)
		{
			return;
		}
		PlayerLevelUpDlg_UGUI dlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.PLAYER_LEVELUP_DLG) as PlayerLevelUpDlg_UGUI;
		if (dlg == null)
		{
			return;
		}
		m_bLeveledUp = false;
		dlg.OnLevelUpNotice(m_prevLevel, m_curLevel, new List<GS_BATTLE_REWARD_ITEM>(m_rewards), callback);
		NrTSingleton<CurrencyAddedDlgManager>.Instance.AddCurrencyList(m_rewards, CurrencyAddedDlgManager.CurrencyAddType.LEVEL_UP);
		NrTSingleton<CurrencyAddedDlgManager>.Instance.OpenGUI(CurrencyAddedDlgManager.CurrencyAddType.LEVEL_UP);
	}
}
