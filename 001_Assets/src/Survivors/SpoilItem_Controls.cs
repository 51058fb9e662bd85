/*
 * Passes reward results on when TriggerShardNotification runs. A shard id of zero or more shows a
 * shard notification. An id below -1 passes a pending level-up to the reward callback, if one is
 * set and level-ups are shown. The end callback then runs in every case.
 */
using UnityEngine;


public class SpoilItem_Controls : MonoBehaviour {

	public delegate void RewardAnimationCallback(bool resumeAnimation);
	public delegate void RewardAnimationEndCallback(bool enable);
	
	public int m_prevCharacterShardCount;
	public int m_newCharacterShardCount;
	public RewardAnimationCallback m_rewardAnimationCallback;
	public RewardAnimationEndCallback m_rewardAnimationEndCallback;
	/// <summary>
	/// -1 skips both the shard notification and the level-up check.
	/// </summary>
	public int m_characterShardId = -1;
	public int m_characterShardCount = -1;
	public bool m_showLevelUp = true;
	
	void Start()
	{
		
	}
	
	void Update ()
	{
		
	}
	
	void TriggerShardNotification()
	{
		if(m_characterShardId > -1)
		{
			NrTSingleton<CharacterShardNotificationManager>.Instance.DisplayCharacterShardNotification(m_characterShardId, m_prevCharacterShardCount, m_newCharacterShardCount, m_characterShardCount);
		}
		else if(m_characterShardId < -1 && NrTSingleton<LevelUpStorageManager>.Instance.PlayerLeveledUp() && m_rewardAnimationCallback != null && m_showLevelUp)
		{
			NrTSingleton<LevelUpStorageManager>.Instance.ValidateLevelUp(m_rewardAnimationCallback);
		}
		
		if(m_rewardAnimationEndCallback != null)
			m_rewardAnimationEndCallback(true);
	}
}
