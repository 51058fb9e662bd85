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
		foreach (GameObject gameObject in spoilsTemplate)
		{
			gameObject.SetActive(false);
		}
		m_control.m_unlockItemTemplate.SetActive(false);
		m_control.m_unlockPVETemplate.SetActive(false);
		m_control.m_unlockPVPTemplate.SetActive(false);
		m_spoilsAnimatorList.Clear();
		m_callback = null;
		Setup();
	}

	public override void Close()
	{
		base.Close();
		NrTSingleton<CharacterShardNotificationManager>.Instance.CloseAllShardNotifications();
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
			callback(false);
		}
		m_callback = callback;
		m_control.m_txtNextLevel.text = curLevel.ToString();
		int num = 0;
		m_spoilsAnimatorList.Clear();
		foreach (GS_BATTLE_REWARD_ITEM reward in rewards)
		{
			if (num >= m_control.m_spoilsTemplate.Length)
			{
				break;
			}
			GameObject gameObject = m_control.m_spoilsTemplate[num];
			if (reward.i16Type == 0)
			{
				SpriteSheetCommon.SetSpoilItemIcon(gameObject, reward.i32UniqueID, reward.i32Amount, "sprite", "img/gear", "raw_img", "soldier_shard", "patch", "text/amount_txt", true);
				SpoilItem_Controls[] componentsInChildren = gameObject.GetComponentsInChildren<SpoilItem_Controls>(true);
				foreach (SpoilItem_Controls spoilItem_Controls in componentsInChildren)
				{
					spoilItem_Controls.m_characterShardId = -1;
					spoilItem_Controls.m_characterShardCount = -1;
					spoilItem_Controls.m_prevCharacterShardCount = -1;
					spoilItem_Controls.m_newCharacterShardCount = -1;
					spoilItem_Controls.m_rewardAnimationCallback = null;
					spoilItem_Controls.m_rewardAnimationEndCallback = EnableExit;
				}
				num++;
				NrTSingleton<Analytics>.Instance.SendLevelUpEconEvent(reward.i32UniqueID, reward.i32Amount);
				Animator[] componentsInChildren2 = gameObject.GetComponentsInChildren<Animator>(true);
				foreach (Animator item in componentsInChildren2)
				{
					m_spoilsAnimatorList.Add(item);
				}
			}
			else if (reward.i16Type == 2)
			{
				SpriteSheetCommon.SetSoldierShard(gameObject, reward.i32UniqueID, reward.i32Amount, "text/amount_txt", "sprite", "img/gear", "mod", "patch", "soldier_shard", "soldier_shard/msk/portrait", true, 0);
				SpoilItem_Controls[] componentsInChildren3 = gameObject.GetComponentsInChildren<SpoilItem_Controls>(true);
				foreach (SpoilItem_Controls spoilItem_Controls2 in componentsInChildren3)
				{
					spoilItem_Controls2.m_characterShardId = reward.i32UniqueID;
					spoilItem_Controls2.m_characterShardCount = reward.i32Amount;
					spoilItem_Controls2.m_prevCharacterShardCount = -1;
					spoilItem_Controls2.m_newCharacterShardCount = -1;
					spoilItem_Controls2.m_rewardAnimationCallback = null;
					spoilItem_Controls2.m_rewardAnimationEndCallback = EnableExit;
				}
				num++;
				NrTSingleton<Analytics>.Instance.SendLevelUpShardEconEvent(reward.i32UniqueID, reward.i32Amount);
				Animator[] componentsInChildren4 = gameObject.GetComponentsInChildren<Animator>(true);
				foreach (Animator item2 in componentsInChildren4)
				{
					m_spoilsAnimatorList.Add(item2);
				}
			}
			else if (reward.i16Type == 3)
			{
				SpriteSheetCommon.SetSpoilPatch(gameObject, reward.i32UniqueID, "text/amount_txt", "sprite", "mod", "soldier_shard", "patch");
				SpoilItem_Controls[] componentsInChildren5 = gameObject.GetComponentsInChildren<SpoilItem_Controls>(true);
				foreach (SpoilItem_Controls spoilItem_Controls3 in componentsInChildren5)
				{
					spoilItem_Controls3.m_characterShardId = -1;
					spoilItem_Controls3.m_characterShardCount = -1;
					spoilItem_Controls3.m_prevCharacterShardCount = -1;
					spoilItem_Controls3.m_newCharacterShardCount = -1;
					spoilItem_Controls3.m_rewardAnimationCallback = null;
					spoilItem_Controls3.m_rewardAnimationEndCallback = EnableExit;
				}
				num++;
				Animator[] componentsInChildren6 = gameObject.GetComponentsInChildren<Animator>(true);
				foreach (Animator item3 in componentsInChildren6)
				{
					m_spoilsAnimatorList.Add(item3);
				}
			}
			gameObject.SetActive(true);
		}
		int num2 = 0;
		NrMyCharInfo myCharInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
		for (int j = prevLevel + 1; j < curLevel + 1; j++)
		{
			for (int k = 0; k < 3; k++)
			{
				int unlockFieldID = NrTSingleton<NkLevelManager>.Instance.GetUnlockFieldID("PLAYER", j, k);
				if (unlockFieldID != 0)
				{
					GameObject gameObject2 = Object.Instantiate(m_control.m_unlockItemTemplate);
					gameObject2.transform.SetParent(m_control.m_unlockItemTemplate.transform.parent);
					Text component = gameObject2.GetComponent<Text>();
					if (null != component)
					{
						component.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromLevelUpUnlock(unlockFieldID.ToString());
					}
					gameObject2.SetActive(true);
					num2++;
				}
			}
		}
		if (num2 == 0)
		{
			m_control.m_unlocksList.SetActive(false);
		}
		long maxPVEEnergy = NrTSingleton<NkLevelManager>.Instance.GetMaxPVEEnergy("PLAYER", prevLevel);
		long maxPVEEnergy2 = NrTSingleton<NkLevelManager>.Instance.GetMaxPVEEnergy("PLAYER", curLevel);
		if (maxPVEEnergy != maxPVEEnergy2)
		{
			m_control.m_unlockPVETemplate.SetActive(true);
			m_control.m_unlockPVETemplate.transform.SetAsLastSibling();
			Text component2 = m_control.m_unlockPVETemplate.transform.Find("energy_txt").GetComponent<Text>();
			if (null != component2)
			{
				component2.text = $"+{TextHelper.Display(maxPVEEnergy2 - maxPVEEnergy)}";
			}
		}
		long maxPVPEnergy = NrTSingleton<NkLevelManager>.Instance.GetMaxPVPEnergy("PLAYER", prevLevel);
		long maxPVPEnergy2 = NrTSingleton<NkLevelManager>.Instance.GetMaxPVPEnergy("PLAYER", curLevel);
		if (maxPVPEnergy != maxPVPEnergy2)
		{
			m_control.m_unlockPVPTemplate.SetActive(true);
			m_control.m_unlockPVPTemplate.transform.SetAsLastSibling();
			Text component3 = m_control.m_unlockPVPTemplate.transform.Find("energy_txt").GetComponent<Text>();
			if (null != component3)
			{
				component3.text = $"+{TextHelper.Display(maxPVPEnergy2 - maxPVPEnergy)}";
			}
		}
		if (maxPVEEnergy == maxPVEEnergy2 && maxPVPEnergy == maxPVPEnergy2)
		{
			m_control.m_energyUnlocks.SetActive(false);
		}
		if (num > 0)
		{
			m_numOfRewards = num;
			EnableExit(false);
		}
	}
}
