using System.Collections.Generic;
using TsLibs;

// The INFIBATTLE_SQUAD_SIZE table: how many soldiers a raid wave takes, by the player's level (a row holds from its level on).
public class InfiBattleSquadSize_Manager : NrTableBase
{
	private class Row
	{
		public int m_nPlayerLevel;
		public int m_nWave;
		public int m_nSquadSize;
	}

	private List<Row> m_kRows = new List<Row>();

	private InfiBattleSquadSize_Manager()
		: base(CDefinePath.INFIBATTLE_SQUAD_SIZE_URL)
	{
	}

	// 0 for a wave or level the table does not cover
	public int GetSquadSize(int playerLevel, int waveIndex)
	{
		Row best = null;
		foreach (Row row in m_kRows)
		{
			if (row.m_nWave == waveIndex && row.m_nPlayerLevel <= playerLevel && (best == null || row.m_nPlayerLevel > best.m_nPlayerLevel))
			{
				best = row;
			}
		}
		return best == null ? 0 : best.m_nSquadSize;
	}

	public override bool ParseDataFromNDT(TsDataReader dr)
	{
		m_kRows.Clear();
		foreach (TsDataReader.Row data in dr)
		{
			Row row = new Row();
			row.m_nPlayerLevel = data.getInt("PLAYER_LEVEL");
			row.m_nWave = data.getInt("WAVE");
			row.m_nSquadSize = data.getInt("SQUAD_SIZE");
			m_kRows.Add(row);
		}
		return true;
	}
}
