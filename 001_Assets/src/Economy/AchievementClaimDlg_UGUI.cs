/*
 * Shows the reward popup for one claimed achievement. SetAchievement fills the name, description
 * and spoil slots, then locks both exit buttons until every counted reward reports its animation
 * end through EnableExit. Each slot is filled by a SetSpoilData overload, which wires callbacks on
 * the slot's SpoilItem_Controls and adds its animators to m_spoilsAnimatorList, so
 * ResumeRewardAnimation can pause or resume them all during a level-up. Update watches the panel
 * animator and calls Close once the close state has played out. Close then runs any pending
 * level-up validation and refreshes the achievements list form.
 */
using UnityEngine;
using System.Collections.Generic;
using GAME;
using PROTOCOL;
using PROTOCOL.GAME.ACHIEVEMENTS;

public class AchievementClaimDlg_UGUI : Form_UGUI 
{
	private UnityEngine.Animator m_anim;
	/// <summary>
	/// Taken from m_rootSpoilsObject in SetComponent. When it is null, the level-up path in
	/// SetSpoilData is skipped and ResumeRewardAnimation changes nothing.
	/// </summary>
	private UnityEngine.Animator m_rewardAnim;
	/// <summary>
	/// Counts reward items only, capped at the number of spoil slots. Each EnableExit(true)
	/// decrements it, and the exit buttons return once it reaches zero or below.
	/// </summary>
	private int m_numOfRewards;//evetually pause reward animation if there are multiple rewards.
	
	//logic to pause/resume rewardAnim
	private List<UnityEngine.Animator> m_spoilsAnimatorList = new List<UnityEngine.Animator>();
	
	/// <summary>
	/// Found on the panel in InitializeComponent. SetComponent, EnableExit, SetAchievement and the
	/// SetSpoilData overloads all dereference it, so InitializeComponent has to have run first.
	/// </summary>
	AchievementsClaimDlg_Controls m_Controls;
	
	
	public AchievementClaimDlg_UGUI()
	{
		
	}
	
	public override void InitializeComponent()
	{
		InstantiatePanel("Mobile/GUI/Social/Popup_Achievement", FormLayer_UGUI.MAIN);
		ShowSceneType = UnityForms.FormsManager.FORM_TYPE_MAIN;

		m_Controls = Panel.GetComponent<AchievementsClaimDlg_Controls>();
	}
	
	public override void SetComponent()
	{
		m_anim = Panel.GetComponent<UnityEngine.Animator>();
		
		if (m_Controls.m_btnExit != null)
		{
			m_Controls.m_btnExit.onClick.AddListener(() => { CloseDialog(); } );
		}
		
		if (m_Controls.m_btnClose != null)
		{
			m_Controls.m_btnClose.onClick.AddListener(() => { CloseDialog(); } );
		}
		
		m_Controls.m_objClaimed.SetActive(true);
		
		m_rewardAnim = m_Controls.m_rootSpoilsObject.GetComponent<UnityEngine.Animator>();	
	}

	public override void Update()
	{
		base.Update();
		
		// normalizedTime counts completed loops, so a value above 1.0 means the close state has
		// played through once. The IsInTransition check avoids closing while the animator is still
		// blending.
		if (m_anim.GetCurrentAnimatorStateInfo(0).IsName("Pop Up Reward Close"))
		{
			if (m_anim.GetCurrentAnimatorStateInfo(0).normalizedTime > 1.0f && !m_anim.IsInTransition(0))
			{
				Close();
			}
		}
	}

	public override void Close()
	{
		base.Close();
		
		
		// A level-up saved while the spoils animated is validated here, with ResumeRewardAnimation
		// passed as its callback.
		if (NrTSingleton<LevelUpStorageManager>.Instance.PlayerLeveledUp())
		{
			NrTSingleton<LevelUpStorageManager>.Instance.ValidateLevelUp(new SpoilItem_Controls.RewardAnimationCallback(ResumeRewardAnimation));
		}
		
	     // If the form does not load as AchievementsDlg_UGUI, the method returns early and the
	     // shard notifications are left open.
	     AchievementsDlg_UGUI loadedDlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.ACHIEVEMENT_DLG) as AchievementsDlg_UGUI;
         if(loadedDlg == null)
            return;

         loadedDlg.RefreshAchievements();
         NrTSingleton<CharacterShardNotificationManager>.Instance.CloseAllShardNotifications();
	}

	/// <summary>
	/// SetAchievement calls this with false to lock both buttons, and that call leaves the counter
	/// untouched. Each spoil's end callback calls it with true, which decrements m_numOfRewards and
	/// unlocks the buttons only at zero or below. Example: three reward items set the counter to 3,
	/// so the buttons come back on the third true call.
	/// </summary>
	public void EnableExit(bool enable)
	{
		if (!enable)
		{
			if (m_Controls.m_btnExit != null)
			{
				m_Controls.m_btnExit.enabled = enable;
			}
		
			if (m_Controls.m_btnClose != null)
			{
				m_Controls.m_btnClose.enabled = enable;
			}
		}
		else
		{
			--m_numOfRewards;
		
			if (m_numOfRewards <= 0)
			{
		
				if (m_Controls.m_btnExit != null)
				{
					m_Controls.m_btnExit.enabled = enable;
				}
		
				if (m_Controls.m_btnClose != null)
				{
					m_Controls.m_btnClose.enabled = enable;
				}
			}
		}
	}
	void CloseDialog()
	{
		Close();
	}

	/// <summary>
	/// Every slot is hidden first, so slots left unused stay off. Slots are then filled in order:
	/// patches, items with unique 3691215, other items, then soldiers. currentSpoilIndex runs
	/// across all four groups, and SetSpoilData ignores indexes past the slot array. With no loot
	/// entry, the slots stay hidden and the counter and animator list keep their earlier values.
	/// </summary>
	public void SetAchievement(long AchievementID)
	{
		ACHIEVEMENT_DATA pData = NrTSingleton<AchievementManager>.Instance.GetAchievementByID(AchievementID);

		m_Controls.m_txtNameClaimed.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface(pData.i64NameKey.ToString());
		m_Controls.m_txtDescClaimed.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface(pData.i64DescKey.ToString());

		for (int spoilIndex = 0; spoilIndex < m_Controls.m_spoils.Length; ++spoilIndex)
		{
			m_Controls.m_spoils[spoilIndex].gameObject.SetActive(false);
		}
		
		ACHIEVEMENT_LOOT pAchievementLoot = NrTSingleton<AchievementManager>.Instance.GetAchievementLootByID(AchievementID);
		
		if (pAchievementLoot != null)
		{
			// Only the item loop below increments this. Patches and soldiers fill slots but are
			// not counted.
			m_numOfRewards = 0;

			//Clear current loot list. This happens once(at most during the normal flow). So no need to cache the animator list
			//I'm taking this safety precaution though, in case the flow changes and the user doesn't exit out of this screen
			//before receiving another loot.
			m_spoilsAnimatorList.Clear();

			int currentSpoilIndex = 0;
			
			for (int spoilIndex = 0; spoilIndex < pAchievementLoot.m_rewardPatches.Count; ++spoilIndex)
			{
				SetSpoilData(currentSpoilIndex, pAchievementLoot.m_rewardPatches[spoilIndex]);

				++currentSpoilIndex;
			}
			
			List<PROTOCOL.ACHIEVEMENT_REWARD_ITEM> chargeItem = new List<PROTOCOL.ACHIEVEMENT_REWARD_ITEM>();
			List<PROTOCOL.ACHIEVEMENT_REWARD_ITEM> otherItems = new List<PROTOCOL.ACHIEVEMENT_REWARD_ITEM>();

			for (int spoilIndex = 0; spoilIndex < pAchievementLoot.m_rewardItems.Count; spoilIndex++)
			{
				if (pAchievementLoot.m_rewardItems[spoilIndex].i32ItemUnique == 3691215)
				{
					chargeItem.Add(pAchievementLoot.m_rewardItems[spoilIndex]);
				}
				else
				{
					otherItems.Add(pAchievementLoot.m_rewardItems[spoilIndex]);
				}

				++m_numOfRewards;
			}
			
			for (int spoilIndex = 0; spoilIndex < chargeItem.Count; ++spoilIndex)
			{
				SetSpoilData(currentSpoilIndex, chargeItem[spoilIndex]);

				++currentSpoilIndex;
			}
			
			// Only items in otherItems send an analytics econ event, daily or regular depending on
			// IsDailyAchievement. The 3691215 items send none.
			for (int spoilIndex = 0; spoilIndex < otherItems.Count; ++spoilIndex)
			{
				if(NrTSingleton<AchievementManager>.Instance.IsDailyAchievement(AchievementID))
                {
				    NrTSingleton<Analytics>.Instance.SendDailyAchievementEconEvent(otherItems[spoilIndex].i32ItemUnique, otherItems[spoilIndex].i32Amount, AchievementID.ToString());
                }
                else
                {
                    NrTSingleton<Analytics>.Instance.SendAchievementEconEvent(otherItems[spoilIndex].i32ItemUnique, otherItems[spoilIndex].i32Amount, AchievementID.ToString());
                }

                SetSpoilData(currentSpoilIndex, otherItems[spoilIndex]);

                ++currentSpoilIndex;
			}
			
			for (int spoilIndex = 0; spoilIndex < pAchievementLoot.m_rewardSoldiers.Count; ++spoilIndex)
			{
				// Shard analytics are sent only when i8IsFullSoldier is 0, but every soldier still
				// gets a slot.
				if (pAchievementLoot.m_rewardSoldiers[spoilIndex].i8IsFullSoldier == 0)
				{
					//I'm willing to say this function is actually okay to use since it just takes in a charkind and
					//character shard amount. This happens to be fit the mold of reward soldiers exactly.
					
					if(NrTSingleton<AchievementManager>.Instance.IsDailyAchievement(AchievementID))
                    {
                        NrTSingleton<Analytics>.Instance.SendDailyAchievementShardEconEvent(pAchievementLoot.m_rewardSoldiers[spoilIndex].i32CharKind, pAchievementLoot.m_rewardSoldiers[spoilIndex].i32NumShards, AchievementID.ToString());
                    }
                    else
                    {
					    NrTSingleton<Analytics>.Instance.SendAchievementShardEconEvent(pAchievementLoot.m_rewardSoldiers[spoilIndex].i32CharKind, pAchievementLoot.m_rewardSoldiers[spoilIndex].i32NumShards, AchievementID.ToString());
                    }
                }

				SetSpoilData(currentSpoilIndex, pAchievementLoot.m_rewardSoldiers[spoilIndex]);

				++currentSpoilIndex;
			}

			if (m_numOfRewards > 0)
			{
				//4 of these slots are defined in the UI. Currently there is not possible path to get more than 4 rewards but just incase it does int he future
				//the ui won't be messed up.
				if (m_numOfRewards > m_Controls.m_spoils.Length)
				{
					// Example: 6 reward items with 4 slots clamp the counter to 4, because only
					// filled slots get an EnableExit callback.
					m_numOfRewards = m_Controls.m_spoils.Length;
				}

				//Disable Exit options until you're done animating spoils.
				EnableExit(false);
			}
		}
	}

	/// <summary>
	/// Pausing disables m_rewardAnim and sets every collected spoil animator to speed 0. Resuming
	/// re-enables it and restores speed 1. If m_rewardAnim is null, even the spoil animators are
	/// left as they are.
	/// </summary>
	public void ResumeRewardAnimation(bool resume)
	{
		if (m_rewardAnim != null)
		{
			if (resume)
			{
				m_rewardAnim.enabled = true;
				m_rewardAnim.speed = 1.0f;

				foreach (UnityEngine.Animator animator in m_spoilsAnimatorList)
				{
					animator.speed = 1.0f;
				}
			}
			else
			{
				m_rewardAnim.enabled = false;
				m_rewardAnim.speed = 0.0f;

				foreach (UnityEngine.Animator animator in m_spoilsAnimatorList)
				{
					animator.speed = 0.0f;
				}
			}
		}
	}
	
	/// <summary>
	/// Sets the slot's icon and amount via SpriteSheetCommon using child paths under the slot. It
	/// then resets the shard fields on every SpoilItem_Controls in the slot and routes their end
	/// callback to EnableExit.
	/// </summary>
	void SetSpoilData(int spoilIndex, ACHIEVEMENT_REWARD_ITEM rewardItem)
	{
		if (spoilIndex < m_Controls.m_spoils.Length)
		{
			GameObject spoilObj = m_Controls.m_spoils[spoilIndex];
			
			SpriteSheetCommon.SetSpoilItemIcon(spoilObj, 
				rewardItem.i32ItemUnique, rewardItem.i32Amount,
				"img", "img/gear", "raw_img", "soldier_shard", "patch",
				"text/amount_txt", true);

			SpoilItem_Controls[] Controls = spoilObj.GetComponentsInChildren<SpoilItem_Controls>(true);
			
			foreach (SpoilItem_Controls control in Controls)
			{
				// When there is a level up and 
				if (rewardItem.i32ItemUnique == 3691215 && NrTSingleton<LevelUpStorageManager>.Instance.PlayerLeveledUp() && m_rewardAnim != null)
				{
					//saving level up H/S/G for after animation.So when the user sees the value update they are in sync
					control.m_characterShardId = -2;//This is level up code.
					control.m_rewardAnimationCallback = new SpoilItem_Controls.RewardAnimationCallback(ResumeRewardAnimation);
				}
				else
				{
					control.m_characterShardId = -1;
					control.m_rewardAnimationCallback = null;
				}
				
				control.m_characterShardCount = -1;
				control.m_prevCharacterShardCount = -1;
				control.m_newCharacterShardCount = -1;
				control.m_rewardAnimationEndCallback = new SpoilItem_Controls.RewardAnimationEndCallback(EnableExit);
			}
			
			spoilObj.SetActive(true);


			//Get all the animators that need to be paused when a level up happens.
			UnityEngine.Animator[] animatorList = spoilObj.GetComponentsInChildren<UnityEngine.Animator>(true);
			
			// Inactive children are included. Entries accumulate across slots until the next
			// SetAchievement that has loot clears the list.
			foreach (UnityEngine.Animator animator in animatorList)
			{
				m_spoilsAnimatorList.Add(animator);
			}
		}
	}
	/// <summary>
	/// Stores the character kind and shard count on each SpoilItem_Controls instead of -1. No
	/// level-up callback is wired here.
	/// </summary>
	void SetSpoilData(int spoilIndex, ACHIEVEMENT_REWARD_SOLDIER rewardSoldier)
	{
		if (spoilIndex < m_Controls.m_spoils.Length)
		{
			GameObject spoilObj = m_Controls.m_spoils[spoilIndex];
			
			SpriteSheetCommon.SetSoldierShard(spoilObj, 
				rewardSoldier.i32CharKind, rewardSoldier.i32NumShards,
				"text/amount_txt", "img", "img/gear", "raw_img", "patch", 
				"soldier_shard", "soldier_shard/msk/portrait", true, 0);

			SpoilItem_Controls[] Controls = spoilObj.GetComponentsInChildren<SpoilItem_Controls>(true);
			
			foreach (SpoilItem_Controls control in Controls)
			{
				control.m_characterShardId = rewardSoldier.i32CharKind;
				control.m_characterShardCount = rewardSoldier.i32NumShards;
				control.m_newCharacterShardCount = -1;
				control.m_prevCharacterShardCount = -1;
				control.m_rewardAnimationCallback = null;
				control.m_rewardAnimationEndCallback = new SpoilItem_Controls.RewardAnimationEndCallback(EnableExit);
			}

			spoilObj.SetActive(true);


			//Get all the animators that need to be paused when a level up happens.
			UnityEngine.Animator[] animatorList = spoilObj.GetComponentsInChildren<UnityEngine.Animator>(true);
			
			foreach (UnityEngine.Animator animator in animatorList)
			{
				m_spoilsAnimatorList.Add(animator);
			}
		}
	}
	/// <summary>
	/// Shows the patch icon by id and sets every shard field to -1. Like the other overloads, it
	/// routes the end callback to EnableExit and collects the slot's animators.
	/// </summary>
	void SetSpoilData(int spoilIndex, ACHIEVEMENT_REWARD_PATCH rewardPatch)
	{
		if (spoilIndex < m_Controls.m_spoils.Length)
		{
			GameObject spoilObj = m_Controls.m_spoils[spoilIndex];
			
			SpriteSheetCommon.SetSpoilPatch(spoilObj, 
				rewardPatch.i32PatchId,
				"text/amount_txt", "img", "raw_img", "soldier_shard", "patch");

			SpoilItem_Controls[] Controls = spoilObj.GetComponentsInChildren<SpoilItem_Controls>(true);
			
			foreach (SpoilItem_Controls control in Controls)
			{
				control.m_characterShardId = -1;
				control.m_characterShardCount = -1;
				control.m_newCharacterShardCount = -1;
				control.m_prevCharacterShardCount = -1;
				control.m_rewardAnimationCallback = null;
				control.m_rewardAnimationEndCallback = new SpoilItem_Controls.RewardAnimationEndCallback(EnableExit);
			}

			spoilObj.SetActive(true);


			//Get all the animators that need to be paused when a level up happens.
			UnityEngine.Animator[] animatorList = spoilObj.GetComponentsInChildren<UnityEngine.Animator>(true);
			
			foreach (UnityEngine.Animator animator in animatorList)
			{
				m_spoilsAnimatorList.Add(animator);
			}
		}
	}
	
}
