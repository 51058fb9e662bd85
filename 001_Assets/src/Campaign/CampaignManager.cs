/*
 * Keeps three server lists that share one index (mission i's info, its loot table and its
 * potential spoils) and answers lookups by that index, with null when the index is out of range.
 * ParseRewardData turns the spoils list around into maps from survivor kind or item unique back to
 * mission indices. GetIndexedMissionData joins a server entry to its row in MissionDataContainer's
 * table. The unlocked chapter list only grows, and GetHighestUnlockedChapter combines it with the
 * missions' states.
 */
using System.Collections.Generic;
using GAME;
using PROTOCOL;

// The campaign progress the server last sent (GS_SCAVENGE_CITY_GET_ACK), indexed by the order of its missions,
// and the chapters the server has unlocked (GS_UNLOCKED_CHAPTERS_NFY).
public class CampaignManager
{
	private List<SCAVENGE_MISSION_INFO> m_missionList = new List<SCAVENGE_MISSION_INFO>();
	private List<LOOT_TABLE_INFO> m_lootList = new List<LOOT_TABLE_INFO>();
	private List<List<LOOT_REWARD_INFO>> m_rewardList = new List<List<LOOT_REWARD_INFO>>();

	private Dictionary<int, List<int>> m_shardMissions = new Dictionary<int, List<int>>();
	private Dictionary<int, List<int>> m_materialMissions = new Dictionary<int, List<int>>();
	private List<int> m_unlockedChapters = new List<int>();

	private CampaignManager()
	{
	}

	/// <summary>
	/// Keeps the caller's lists themselves, not copies, so later changes to them show here; it does
	/// not rebuild the shard and material maps, which is ParseRewardData's job.
	/// </summary>
	public void CacheData(List<SCAVENGE_MISSION_INFO> missionList, List<LOOT_TABLE_INFO> lootList, List<List<LOOT_REWARD_INFO>> rewardList)
	{
		m_missionList = missionList;
		m_lootList = lootList;
		m_rewardList = rewardList;
	}

	// Which missions drop a survivor's shards (by char kind) or a material (by item unique).
	public void ParseRewardData(List<List<LOOT_REWARD_INFO>> rewardList)
	{
		// Cleared first, so each call replaces the maps; the outer index i is the mission index
		// that ends up in them.
		m_shardMissions.Clear();
		m_materialMissions.Clear();

		for (int i = 0; i < rewardList.Count; ++i)
		{
			foreach (LOOT_REWARD_INFO reward in rewardList[i])
			{
				if (reward.i8LootType == (int)eLootType.CHARACTER)
				{
					int charKind;
					// A pairing id with no char kind adds nothing, and loot types other than item
					// and character are ignored.
					if (NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindFromPairingId(reward.i32LootUniqueID, out charKind))
						AddMission(m_shardMissions, charKind, i);
				}
				else if (reward.i8LootType == (int)eLootType.ITEM)
				{
					AddMission(m_materialMissions, reward.i32LootUniqueID, i);
				}
			}
		}
	}

	private static void AddMission(Dictionary<int, List<int>> map, int key, int missionIndex)
	{
		List<int> list;
		if (!map.TryGetValue(key, out list))
		{
			list = new List<int>();
			map.Add(key, list);
		}
		// A mission that lists the same loot twice is recorded once: key 7 appearing twice at
		// mission 4 gives [4].
		if (!list.Contains(missionIndex))
			list.Add(missionIndex);
	}

	public List<int> GetShardMissions(int charKind)
	{
		List<int> list;
		// Returns the map's own list when found, so a caller that edits it changes the map; an
		// unknown kind gets a fresh empty list.
		return m_shardMissions.TryGetValue(charKind, out list) ? list : new List<int>();
	}

	public List<int> GetMaterialMissions(int itemUnique)
	{
		List<int> list;
		return m_materialMissions.TryGetValue(itemUnique, out list) ? list : new List<int>();
	}

	public SCAVENGE_MISSION_INFO GetScavengeData(int index)
	{
		return (index >= 0 && index < m_missionList.Count) ? m_missionList[index] : null;
	}

	public Mission GetIndexedMissionData(int index)
	{
		SCAVENGE_MISSION_INFO info = GetScavengeData(index);
		if (info == null)
			return null;
		// Null when the server entry is missing or when its ids fall outside the table or on an
		// empty slot.
		return MissionDataContainer.MissionDataInstance.m_campaign.GetMissionInfo(info.i32CategoryID, info.i32ChapterID, info.i32MissionID);
	}

	public LOOT_TABLE_INFO GetLootTableData(int index)
	{
		return (index >= 0 && index < m_lootList.Count) ? m_lootList[index] : null;
	}

	public List<LOOT_REWARD_INFO> GetPotentialSpoilsData(int index)
	{
		return (index >= 0 && index < m_rewardList.Count) ? m_rewardList[index] : null;
	}

	// True when the chapter was not unlocked before.
	public bool AddToUnlockedChapters(int chapterID)
	{
		if (m_unlockedChapters.Contains(chapterID))
			return false;
		m_unlockedChapters.Add(chapterID);
		return true;
	}

	// The highest chapter the server unlocked or in which a mission has been won; the first chapter at the start.
	public int GetHighestUnlockedChapter()
	{
		// With no unlocked chapter and no mission at state 1 or more this returns 0. Example:
		// unlocked {1, 3} plus a won mission in chapter 4 gives 4.
		int highest = 0;
		foreach (int chapter in m_unlockedChapters)
		{
			if (chapter > highest)
				highest = chapter;
		}
		foreach (SCAVENGE_MISSION_INFO info in m_missionList)
		{
			if (info.i32State >= 1 && info.i32ChapterID > highest)
				highest = info.i32ChapterID;
		}
		return highest;
	}
}
