/*
 * Loads the achievement definitions once from a table resource and keeps the server-reported
 * status of each achievement, cached loot per achievement, and today's daily set with its time
 * window. It also sends the history, claim and loot requests. Status entries come in through
 * AddCompletedAchievement, one per ID, with a newer entry replacing the older. IsCompleted,
 * IsCollected and IsClaimableAchievement read those entries. CollectAchievement sends a claim only
 * for an entry that is completed and not yet collected, and AchievementCollected sets the
 * collected flag locally. CheckSocialAchievements compares local stat counts with each definition
 * that has no status and requests a fresh history on the first goal reached.
 */
using System;
using System.Collections.Generic;
using GAME;
using PROTOCOL;
using PROTOCOL.GAME.ID;
using TsLibs;
using UnityEngine;

[Serializable]
public class GS_ACHIEVEMENT_HISTORY_GET_REQ
{
	public int InitReq;
}

[Serializable]
public class GS_ACHIEVEMENT_CLAIM_REWARD_REQ
{
	public long i64AchievementID;
}

[Serializable]
public class GS_ACHIEVEMENT_LOOT_DATA_REQ
{
	public long i64AchievementID;
}

// The player's achievements: the completed / collected ones (GS_ACHIEVEMENT_HISTORY_GET_ACK, _COMPLETED_ACK,
// _CLAIM_REWARD_ACK), their loot (GS_ACHIEVEMENT_LOOT_DATA_ACK) and today's daily achievements (GS_DAILY_ACHIEVEMENTS_ACK).
public class AchievementManager : NrTSingleton<AchievementManager>
{
	const string ACHIEVEMENT_INFO_PATH = "TableData/ACHIEVEMENT_INFO";

	private List<ACHIEVEMENT_DATA> m_achievements;
	private List<ACHIEVEMENT_STATUS> m_completed = new List<ACHIEVEMENT_STATUS>();
	private Dictionary<long, ACHIEVEMENT_LOOT> m_loot = new Dictionary<long, ACHIEVEMENT_LOOT>();
	private List<long> m_dailyAchievementIds = new List<long>();
	private long m_dailyStartTime;
	private long m_dailyEndTime;

	private AchievementManager()
	{
	}

	// every achievement of the game, from the achievement table
	public List<ACHIEVEMENT_DATA> GetAchievementList()
	{
		// The list is created before the load, so a missing asset or failed parse leaves it empty,
		// and later calls return that empty list without reading the table again.
		if (m_achievements == null)
		{
			m_achievements = new List<ACHIEVEMENT_DATA>();
			TextAsset table = Resources.Load(ACHIEVEMENT_INFO_PATH) as TextAsset;
			TsDataReader reader = new TsDataReader();
			if (table != null && reader.load(table.bytes))
			{
				foreach (TsDataReader.Row row in reader)
				{
					ACHIEVEMENT_DATA data = new ACHIEVEMENT_DATA();
					data.i64AchievementId = row.getLong("ID");
					data.i8AchievementType = (sbyte)row.getInt("TYPE");
					data.i16DisplayPriority = (short)row.getInt("DISPLAY_PRIORITY");
					data.i16MinLevel = (short)row.getInt("MIN_LEVEL");
					data.i16StatType = (short)row.getInt("STAT_TYPE");
					data.i64NameKey = row.getLong("NAME_KEY");
					data.i64DescKey = row.getLong("DESC_KEY");
					data.i64PrevAchievementId = row.getLong("PREV_ID");
					data.i64TriggerParam0 = row.getLong("PARAM0");
					data.i64TriggerParam1 = row.getLong("PARAM1");
					data.i8IsRepeatable = (sbyte)row.getInt("REPEATABLE");
					data.i8CapAtCompletion = (sbyte)row.getInt("CAP_AT_COMPLETION");
					m_achievements.Add(data);
				}
			}
		}
		return m_achievements;
	}

	public ACHIEVEMENT_DATA GetAchievementByID(long achievementId)
	{
		// Linear search of the table list; the first match wins, or the type's default when none
		// matches.
		return GetAchievementList().Find(x => x.i64AchievementId == achievementId);
	}

	// asks the server for the history; without bInit the achievements screen opens when it arrives
	public void RequestHistoryUpdate(bool bInit = false)
	{
		GS_ACHIEVEMENT_HISTORY_GET_REQ req = new GS_ACHIEVEMENT_HISTORY_GET_REQ();
		// The flag goes to the server as an int, 1 or 0.
		req.InitReq = bInit ? 1 : 0;
		SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.GS_ACHIEVEMENT_HISTORY_GET_REQ, req);
	}

	public void ClearCompletedList()
	{
		m_completed.Clear();
	}

	public void AddCompletedAchievement(ACHIEVEMENT_STATUS status)
	{
		// Removing any entry with the same ID first keeps at most one status per achievement, so
		// the latest report replaces the earlier one.
		m_completed.RemoveAll(x => x.i64AchievementID == status.i64AchievementID);
		m_completed.Add(status);
	}

	public bool CompletedListContainsAchievement(long achievementId)
	{
		return m_completed.Exists(x => x.i64AchievementID == achievementId);
	}

	public List<ACHIEVEMENT_STATUS> GetCompletedAchievementList()
	{
		return m_completed;
	}

	public bool IsCompleted(long achievementId)
	{
		// Being in the list is not enough here: the completed flag must be nonzero, unlike
		// CompletedListContainsAchievement, which checks presence only.
		return m_completed.Exists(x => x.i64AchievementID == achievementId && x.ui8IsCompleted != 0);
	}

	public bool IsCollected(long achievementId)
	{
		return m_completed.Exists(x => x.i64AchievementID == achievementId && x.ui8IsCollected != 0);
	}

	// completed and its reward not yet collected
	public bool IsClaimableAchievement(long achievementId)
	{
		return IsCompleted(achievementId) && !IsCollected(achievementId);
	}

	public long GetClaimableAchievementId()
	{
		// The first claimable entry in list order wins; e.g. A (completed, collected) then B
		// (completed, not collected) gives B's ID, and no match gives -1.
		ACHIEVEMENT_STATUS status = m_completed.Find(x => x.ui8IsCompleted != 0 && x.ui8IsCollected == 0);
		return status != null ? status.i64AchievementID : -1;
	}

	// claims the reward; GS_ACHIEVEMENT_CLAIM_REWARD_ACK then marks it collected
	public void CollectAchievement(long achievementId)
	{
		// Nothing is sent for an achievement that has no entry, is incomplete or is already
		// collected.
		if (!IsClaimableAchievement(achievementId))
		{
			return;
		}
		GS_ACHIEVEMENT_CLAIM_REWARD_REQ req = new GS_ACHIEVEMENT_CLAIM_REWARD_REQ();
		req.i64AchievementID = achievementId;
		SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.GS_ACHIEVEMENT_CLAIM_REWARD_REQ, req);
	}

	public void AchievementCollected(long achievementId)
	{
		// Only the local flag changes; an ID not in the list is ignored.
		ACHIEVEMENT_STATUS status = m_completed.Find(x => x.i64AchievementID == achievementId);
		if (status != null)
		{
			status.ui8IsCollected = 1;
		}
	}

	public void GetLootData(long achievementId)
	{
		GS_ACHIEVEMENT_LOOT_DATA_REQ req = new GS_ACHIEVEMENT_LOOT_DATA_REQ();
		req.i64AchievementID = achievementId;
		SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.GS_ACHIEVEMENT_LOOT_DATA_REQ, req);
	}

	public void AddAchievementLoot(ACHIEVEMENT_LOOT loot)
	{
		// The indexer overwrites earlier loot for the same ID instead of throwing on a duplicate
		// key.
		m_loot[loot.m_i64AchievementId] = loot;
	}

	public ACHIEVEMENT_LOOT GetAchievementLootByID(long achievementId)
	{
		ACHIEVEMENT_LOOT loot;
		return m_loot.TryGetValue(achievementId, out loot) ? loot : null;
	}

	// a stat achievement whose counter already reached its goal but is not in the completed list
	// (kills counted before the history arrived): ask the server for the history again
	public void CheckSocialAchievements()
	{
		foreach (ACHIEVEMENT_DATA data in GetAchievementList())
		{
			// Any status entry, whatever its flags, excludes the definition from the check.
			if (CompletedListContainsAchievement(data.i64AchievementId))
			{
				continue;
			}
			// the goal as the achievements screen reads it: the stat being there, its count, or the count of one param
			GAME.eAchievementType kind = (GAME.eAchievementType)data.i8AchievementType;
			StatManager stats = NrTSingleton<StatManager>.Instance;
			bool reached;
			// A param of -1 means unused. With PARAM1 set, the count for PARAM0 must reach PARAM1;
			// e.g. PARAM0 = 5 and PARAM1 = 3 needs a count of at least 3 for 5. With only PARAM0
			// set, the stat's total must reach PARAM0. With both at -1, the stat only has to
			// exist.
			if (data.i64TriggerParam1 != -1)
			{
				reached = stats.GetCount(data.i16StatType, data.i64TriggerParam0, kind) >= data.i64TriggerParam1;
			}
			else if (data.i64TriggerParam0 != -1)
			{
				reached = stats.GetCount(data.i16StatType, kind) >= data.i64TriggerParam0;
			}
			else
			{
				reached = stats.StatIsPresent(data.i16StatType);
			}
			if (reached)
			{
				// The first goal reached is enough, so one call sends at most one history request
				// and the loop stops there.
				RequestHistoryUpdate(true);
				return;
			}
		}
	}

	public void SetDailyAchievementInfo(List<long> achievementIds, long startTime, long endTime)
	{
		// The caller's list reference is stored, so later changes the caller makes to that list
		// show through here.
		m_dailyAchievementIds = achievementIds;
		m_dailyStartTime = startTime;
		m_dailyEndTime = endTime;
	}

	public List<long> GetDailyAchievementIDs()
	{
		return m_dailyAchievementIds;
	}

	public bool IsDailyAchievement(long achievementId)
	{
		return m_dailyAchievementIds.Contains(achievementId);
	}

	public long GetAchievementStartTime()
	{
		return m_dailyStartTime;
	}

	public long GetAchievementEndTime()
	{
		return m_dailyEndTime;
	}
}
