/*
 * Runs the player level-up panel through the references held by PlayerLevelUpDlg_Control.
 * SetComponent sets the fixed labels, wires both exit buttons to Close and hides every template.
 * OnLevelUpNotice then fills reward slots, lists unlocks for each level gained and shows
 * energy-cap increases. While reward animations run, exit is disabled, and EnableExit, set as each
 * reward's end callback, counts down until exit is allowed again. The caller's callback gets false
 * when the notice is shown and true when the panel closes.
 */
using System.Collections.Generic;
using PROTOCOL.GAME;
using PROTOCOL.SERVICE;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PlayerLevelUpDlg_UGUI : Form_UGUI
{
	private PlayerLevelUpDlg_Control m_control;

	private SpoilItem_Controls.RewardAnimationCallback m_callback;

	/// <summary>
	/// Reward animations still to finish before the exit buttons are re-enabled.
	/// </summary>
	private int m_numOfRewards;

	private int m_playerID = -1;

	private List<Animator> m_spoilsAnimatorList = new List<Animator>();

	public static readonly string s_lastPlayerLevelTag = "last_player_level";

	public override void InitializeComponent()
	{
		InstantiatePanel("Mobile/GUI/Social/Player_Level", FormLayer_UGUI.MAIN);
		m_control = base.Panel.GetComponent<PlayerLevelUpDlg_Control>();
	}

	public override void SetComponent()
	{
		m_control.m_lblPlayerLevelUp.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33360");
		m_control.m_lblMaxPVEEnergyUp.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33361");
		m_control.m_lblMaxPVPEnergyUp.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33362");
		m_control.m_lblEarnedRewards.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("33363");
		m_control.m_btnBgTap.onClick.AddListener(Close);
		m_control.m_btnContinue.onClick.AddListener(Close);
		GameObject[] spoilsTemplate = m_control.m_spoilsTemplate;
		foreach (GameObject spoilTemplate in spoilsTemplate)
		{
			// Hiding every template means only the parts that OnLevelUpNotice activates are shown.
			spoilTemplate.SetActive(false);
		}
		m_control.m_unlockItemTemplate.SetActive(false);
		m_control.m_unlockPVETemplate.SetActive(false);
		m_control.m_unlockPVPTemplate.SetActive(false);
		m_spoilsAnimatorList.Clear();
		// Cleared so that closing a panel that never received a notice calls no stale callback.
		m_callback = null;
		Setup();
	}

	public override void Close()
	{
		base.Close();
		NrTSingleton<CharacterShardNotificationManager>.Instance.CloseAllShardNotifications();
		// Reports true to the callback that OnLevelUpNotice stored, after shard notifications are
		// closed.
		if (m_callback != null)
		{
			m_callback(true);
		}
	}

	public void Setup()
	{
	}

	public void EnableExit(bool enable)
	{
		// Disabling takes effect at once. Enabling only counts one finished reward down, and the
		// buttons return when the count reaches zero; with 3 rewards, the third call with true
		// re-enables them.
		if (!enable)
		{
			if (null != m_control.m_btnBgTap)
			{
				m_control.m_btnBgTap.enabled = enable;
			}
			if (null != m_control.m_btnContinue)
			{
				m_control.m_btnContinue.enabled = enable;
			}
		}
		else
		{
			m_numOfRewards--;
			if (m_numOfRewards <= 0)
			{
				if (null != m_control.m_btnBgTap)
				{
					m_control.m_btnBgTap.enabled = enable;
				}
				if (null != m_control.m_btnContinue)
				{
					m_control.m_btnContinue.enabled = enable;
				}
			}
		}
	}

	public void OnLevelUpNotice(int prevLevel, int curLevel, List<GS_BATTLE_REWARD_ITEM> rewards, SpoilItem_Controls.RewardAnimationCallback callback)
	{
		if (callback != null)
		{
			// The caller hears false before anything is filled; the matching true comes from
			// Close.
			callback(false);
		}
		m_callback = callback;
		m_control.m_txtNextLevel.text = curLevel.ToString();
		int rewardCount = 0;
		m_spoilsAnimatorList.Clear();
		foreach (GS_BATTLE_REWARD_ITEM reward in rewards)
		{
			// Rewards beyond the number of slots are dropped.
			if (rewardCount >= m_control.m_spoilsTemplate.Length)
			{
				break;
			}
			GameObject spoil = m_control.m_spoilsTemplate[rewardCount];
			// Type 0 fills an item icon; the shard fields are set to -1, meaning no shard.
			if (reward.i16Type == 0)
			{
				SpriteSheetCommon.SetSpoilItemIcon(spoil, reward.i32UniqueID, reward.i32Amount, "sprite", "img/gear", "raw_img", "soldier_shard", "patch", "text/amount_txt", true);
				SpoilItem_Controls[] itemControls = spoil.GetComponentsInChildren<SpoilItem_Controls>(true);
				foreach (SpoilItem_Controls itemControl in itemControls)
				{
					itemControl.m_characterShardId = -1;
					itemControl.m_characterShardCount = -1;
					itemControl.m_prevCharacterShardCount = -1;
					itemControl.m_newCharacterShardCount = -1;
					itemControl.m_rewardAnimationCallback = null;
					itemControl.m_rewardAnimationEndCallback = EnableExit;
				}
				rewardCount++;
				NrTSingleton<Analytics>.Instance.SendLevelUpEconEvent(reward.i32UniqueID, reward.i32Amount);
				Animator[] animators = spoil.GetComponentsInChildren<Animator>(true);
				foreach (Animator animator in animators)
				{
					m_spoilsAnimatorList.Add(animator);
				}
			}
			else if (reward.i16Type == 2)
			{
				// Type 2 is a soldier shard, so its ID and amount are stored on each
				// SpoilItem_Controls.
				SpriteSheetCommon.SetSoldierShard(spoil, reward.i32UniqueID, reward.i32Amount, "text/amount_txt", "sprite", "img/gear", "mod", "patch", "soldier_shard", "soldier_shard/msk/portrait", true, 0);
				SpoilItem_Controls[] itemControls = spoil.GetComponentsInChildren<SpoilItem_Controls>(true);
				foreach (SpoilItem_Controls itemControl in itemControls)
				{
					itemControl.m_characterShardId = reward.i32UniqueID;
					itemControl.m_characterShardCount = reward.i32Amount;
					itemControl.m_prevCharacterShardCount = -1;
					itemControl.m_newCharacterShardCount = -1;
					itemControl.m_rewardAnimationCallback = null;
					itemControl.m_rewardAnimationEndCallback = EnableExit;
				}
				rewardCount++;
				NrTSingleton<Analytics>.Instance.SendLevelUpShardEconEvent(reward.i32UniqueID, reward.i32Amount);
				Animator[] animators = spoil.GetComponentsInChildren<Animator>(true);
				foreach (Animator animator in animators)
				{
					m_spoilsAnimatorList.Add(animator);
				}
			}
			else if (reward.i16Type == 3)
			{
				// Type 3 shows a patch without an amount and sends no analytics event.
				SpriteSheetCommon.SetSpoilPatch(spoil, reward.i32UniqueID, "text/amount_txt", "sprite", "mod", "soldier_shard", "patch");
				SpoilItem_Controls[] itemControls = spoil.GetComponentsInChildren<SpoilItem_Controls>(true);
				foreach (SpoilItem_Controls itemControl in itemControls)
				{
					itemControl.m_characterShardId = -1;
					itemControl.m_characterShardCount = -1;
					itemControl.m_prevCharacterShardCount = -1;
					itemControl.m_newCharacterShardCount = -1;
					itemControl.m_rewardAnimationCallback = null;
					itemControl.m_rewardAnimationEndCallback = EnableExit;
				}
				rewardCount++;
				Animator[] animators = spoil.GetComponentsInChildren<Animator>(true);
				foreach (Animator animator in animators)
				{
					m_spoilsAnimatorList.Add(animator);
				}
			}
			// A reward of any other type still activates the current slot without filling it or
			// advancing rewardCount, so the next reward reuses that slot.
			spoil.SetActive(true);
		}
		int unlockCount = 0;
		NrMyCharInfo myCharInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
		// Covers each level gained, prevLevel+1 through curLevel. For 4 to 6 this checks levels 5
		// and 6, with up to 3 unlock slots each.
		for (int j = prevLevel + 1; j < curLevel + 1; j++)
		{
			for (int k = 0; k < 3; k++)
			{
				int unlockFieldID = NrTSingleton<NkLevelManager>.Instance.GetUnlockFieldID("PLAYER", j, k);
				// A field ID of 0 means the slot has no unlock.
				if (unlockFieldID != 0)
				{
					GameObject unlockItem = Object.Instantiate(m_control.m_unlockItemTemplate);
					// Clones go under the template's parent so they sit in the same list.
					unlockItem.transform.SetParent(m_control.m_unlockItemTemplate.transform.parent);
					Text unlockText = unlockItem.GetComponent<Text>();
					if (null != unlockText)
					{
						unlockText.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromLevelUpUnlock(unlockFieldID.ToString());
					}
					unlockItem.SetActive(true);
					unlockCount++;
				}
			}
		}
		// With no unlocks across all gained levels, the whole unlock list is hidden.
		if (unlockCount == 0)
		{
			m_control.m_unlocksList.SetActive(false);
		}
		long prevMaxPVEEnergy = NrTSingleton<NkLevelManager>.Instance.GetMaxPVEEnergy("PLAYER", prevLevel);
		long curMaxPVEEnergy = NrTSingleton<NkLevelManager>.Instance.GetMaxPVEEnergy("PLAYER", curLevel);
		// The row appears only if the cap changed. From 30 to 35 it shows a plus sign before 5, as
		// formatted by TextHelper.Display.
		if (prevMaxPVEEnergy != curMaxPVEEnergy)
		{
			m_control.m_unlockPVETemplate.SetActive(true);
			// Moving the row last places it after the other children of its parent.
			m_control.m_unlockPVETemplate.transform.SetAsLastSibling();
			Text pveEnergyText = m_control.m_unlockPVETemplate.transform.Find("energy_txt").GetComponent<Text>();
			if (null != pveEnergyText)
			{
				pveEnergyText.text = $"+{TextHelper.Display(curMaxPVEEnergy - prevMaxPVEEnergy)}";
			}
		}
		long prevMaxPVPEnergy = NrTSingleton<NkLevelManager>.Instance.GetMaxPVPEnergy("PLAYER", prevLevel);
		long curMaxPVPEnergy = NrTSingleton<NkLevelManager>.Instance.GetMaxPVPEnergy("PLAYER", curLevel);
		if (prevMaxPVPEnergy != curMaxPVPEnergy)
		{
			m_control.m_unlockPVPTemplate.SetActive(true);
			m_control.m_unlockPVPTemplate.transform.SetAsLastSibling();
			Text pvpEnergyText = m_control.m_unlockPVPTemplate.transform.Find("energy_txt").GetComponent<Text>();
			if (null != pvpEnergyText)
			{
				pvpEnergyText.text = $"+{TextHelper.Display(curMaxPVPEnergy - prevMaxPVPEnergy)}";
			}
		}
		// If neither cap changed, the whole energy section is hidden.
		if (prevMaxPVEEnergy == curMaxPVEEnergy && prevMaxPVPEnergy == curMaxPVPEnergy)
		{
			m_control.m_energyUnlocks.SetActive(false);
		}
		// Exit stays enabled when no reward was filled, since no end callback would ever re-enable
		// it.
		if (rewardCount > 0)
		{
			m_numOfRewards = rewardCount;
			EnableExit(false);
		}
	}
}
