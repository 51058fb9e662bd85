/*
 * Reads the reward table once, on the first RequestRewards or GetRewards, into per-board lists of
 * (last rank, loot table) sorted by rank. RequestRewards asks the server once for each distinct
 * loot table. AddLootTableValues collects the answers one item at a time into the cache that
 * GetLootTableInfo reads, and a table stays null there until its answer arrives.
 */
using System.Collections.Generic;
using GAME;
using PROTOCOL;
using PROTOCOL.GAME;
using TsLibs;
using UnityEngine;

// Season rewards of the leaderboards: the table TableData/LEADERBOARD_REWARD gives, per board, the last rank of each
// reward band and its loot table; the loot tables' contents come from the server (GS_LEADERBOARD_REWARD_INFO_ACK).
public class LeaderboardManager
{
	public const string REWARD_TABLE_PATH = "TableData/LEADERBOARD_REWARD";

	public enum eLEADERBOARD_TYPE
	{
		SEASON_GLOBAL,
		SEASON_DISTRICT,
		SEASON_CLAN,
	}

	private Dictionary<eLEADERBOARD_TYPE, List<KeyValuePair<int, long>>> m_kRewards;
	private Dictionary<long, List<LOOT_TABLE_AMOUNT_INFO>> m_kLootTables = new Dictionary<long, List<LOOT_TABLE_AMOUNT_INFO>>();

	private LeaderboardManager()
	{
	}

	// asks the server for the contents of every loot table the rewards name
	public void RequestRewards()
	{
		LoadRewardTable();
		// Cleared before asking again because AddLootTableValues only appends; without this a
		// second request would double every table.
		m_kLootTables.Clear();
		HashSet<long> requested = new HashSet<long>();
		foreach (List<KeyValuePair<int, long>> rewards in m_kRewards.Values)
		{
			foreach (KeyValuePair<int, long> reward in rewards)
			{
				// A loot table shared by several bands or boards is requested once.
				if (requested.Add(reward.Value))
				{
					GS_LEADERBOARD_REWARD_INFO_REQ req = new GS_LEADERBOARD_REWARD_INFO_REQ();
					req.i64LootTableUnique = reward.Value;
					SendPacket.GetInstance().SendObject((int)PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_LEADERBOARD_REWARD_INFO_REQ, req);
				}
			}
		}
	}

	public void AddLootTableValues(long i64LootTableUnique, LOOT_TABLE_AMOUNT_INFO info)
	{
		List<LOOT_TABLE_AMOUNT_INFO> items;
		if (!m_kLootTables.TryGetValue(i64LootTableUnique, out items))
		{
			items = new List<LOOT_TABLE_AMOUNT_INFO>();
			m_kLootTables.Add(i64LootTableUnique, items);
		}
		items.Add(info);
	}

	public List<LOOT_TABLE_AMOUNT_INFO> GetLootTableInfo(long i64LootTableUnique)
	{
		List<LOOT_TABLE_AMOUNT_INFO> items;
		m_kLootTables.TryGetValue(i64LootTableUnique, out items);
		return items;
	}

	// rank (last rank of the band) -> loot table, by rank
	public List<KeyValuePair<int, long>> GetRewards(eLEADERBOARD_TYPE eType)
	{
		LoadRewardTable();
		List<KeyValuePair<int, long>> rewards;
		// Null for a board the table has no rows for.
		m_kRewards.TryGetValue(eType, out rewards);
		return rewards;
	}

	private void LoadRewardTable()
	{
		if (m_kRewards != null)
		{
			return;
		}
		// Set before loading, so a missing or unreadable table leaves an empty dictionary that is
		// never read again.
		m_kRewards = new Dictionary<eLEADERBOARD_TYPE, List<KeyValuePair<int, long>>>();
		TextAsset asset = Resources.Load<TextAsset>(REWARD_TABLE_PATH);
		TsDataReader dr = new TsDataReader();
		if (asset == null || !dr.load(asset.bytes))
		{
			Debug.LogError("LeaderboardManager: reward table not found " + REWARD_TABLE_PATH);
			return;
		}
		foreach (TsDataReader.Row row in dr)
		{
			// TYPE must spell an enum name exactly, such as SEASON_CLAN; anything else makes
			// Enum.Parse throw, and the rows read before it then stay as the whole table.
			eLEADERBOARD_TYPE eType = (eLEADERBOARD_TYPE)System.Enum.Parse(typeof(eLEADERBOARD_TYPE), row.getString("TYPE"));
			List<KeyValuePair<int, long>> rewards;
			if (!m_kRewards.TryGetValue(eType, out rewards))
			{
				rewards = new List<KeyValuePair<int, long>>();
				m_kRewards.Add(eType, rewards);
			}
			rewards.Add(new KeyValuePair<int, long>(row.getInt("RANK"), row.getLong("LOOT_TABLE_ID")));
		}
		foreach (List<KeyValuePair<int, long>> rewards in m_kRewards.Values)
		{
			// Row order in the file does not matter: ranks 100, 1, 10 become 1, 10, 100.
			rewards.Sort((a, b) => a.Key.CompareTo(b.Key));
		}
	}
}
