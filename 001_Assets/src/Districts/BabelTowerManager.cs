/*
 * Reads the boss table on the first lookup into a dictionary keyed by boss id. Only the name and
 * max HP of each row are kept.
 */
using System.Collections.Generic;
using TsLibs;
using UnityEngine;

/////////////////////////////////////////////////////////////////////////// class : BabelTowerManager
// The clan bosses that guard the baron nodes (table TableData/BABEL_GUILDBOSS), by boss id.
public class BabelTowerManager : NrTSingleton<BabelTowerManager>
{
	public const string GUILDBOSS_TABLE_PATH = "TableData/BABEL_GUILDBOSS";

	private Dictionary<short, BABEL_GUILDBOSS> m_kGuildBosses;

	private BabelTowerManager()
	{
	}

	public BABEL_GUILDBOSS GetBabelGuildBossinfo(short bossID)
	{
		if (m_kGuildBosses == null)
		{
			// The dictionary is assigned before the load. If the load fails, the first call
			// returns null, and later calls find the empty dictionary and return null without
			// trying the load again.
			m_kGuildBosses = new Dictionary<short, BABEL_GUILDBOSS>();
			TextAsset asset = Resources.Load<TextAsset>(GUILDBOSS_TABLE_PATH);
			TsDataReader dr = new TsDataReader();
			if (asset == null || !dr.load(asset.bytes))
			{
				Debug.LogError("BabelTowerManager: guild boss table not found " + GUILDBOSS_TABLE_PATH);
				return null;
			}
			foreach (TsDataReader.Row row in dr)
			{
				BABEL_GUILDBOSS boss = new BABEL_GUILDBOSS();
				boss.m_strBossName = row.getString("BOSS_NAME");
				boss.m_nBossMaxHP = row.getInt("BOSS_MAXHP");
				// The id is truncated to short, so 70000 is stored as 4464. When two rows share an
				// id, the later row replaces the earlier one.
				m_kGuildBosses[(short)row.getInt("BOSS_ID")] = boss;
			}
		}
		BABEL_GUILDBOSS info;
		// When the id is missing, TryGetValue leaves info null, so the method returns null.
		m_kGuildBosses.TryGetValue(bossID, out info);
		return info;
	}
}
