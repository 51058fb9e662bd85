/*
 * Loads the battle map table into a dictionary keyed by map id and serves it through a singleton
 * created on first call. ParseDataFromNDT rebuilds the dictionary from the table rows.
 * GetBattleMapInfo hands out that same live dictionary, not a copy.
 */
using System.Collections.Generic;
using TsLibs;

// One battle map of the BASE_BATTLE_MAP table: the bundle of its scene.
public class BASE_BATTLE_MAP_INFO
{
	public int MAP_ID;
	public string BUNDLE_PATH = string.Empty;
}

// The BASE_BATTLE_MAP table: the battle maps by id.
public class BASE_BATTLE_MAP_Manager : NrTableBase
{
	private Dictionary<int, BASE_BATTLE_MAP_INFO> m_kMaps = new Dictionary<int, BASE_BATTLE_MAP_INFO>();

	private static BASE_BATTLE_MAP_Manager s_kInstance = null;

	private BASE_BATTLE_MAP_Manager(string strFilePath)
		: base(strFilePath)
	{
	}

	public static BASE_BATTLE_MAP_Manager GetInstance()
	{
		if (s_kInstance == null)
		{
			s_kInstance = new BASE_BATTLE_MAP_Manager(CDefinePath.BASE_BATTLE_MAP_URL);
		}
		return s_kInstance;
	}

	public Dictionary<int, BASE_BATTLE_MAP_INFO> GetBattleMapInfo()
	{
		return m_kMaps;
	}

	public override bool ParseDataFromNDT(TsDataReader dr)
	{
		m_kMaps.Clear();
		foreach (TsDataReader.Row row in dr)
		{
			BASE_BATTLE_MAP_INFO info = new BASE_BATTLE_MAP_INFO();
			info.MAP_ID = row.getInt("MAP_ID");
			info.BUNDLE_PATH = row.getString("BUNDLE_PATH");
			// A later row with the same MAP_ID overwrites the earlier one.
			m_kMaps[info.MAP_ID] = info;
		}
		return true;
	}
}
