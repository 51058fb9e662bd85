using System;
using TsLibs;

// Level table row: cumulative exp to reach LEVEL for an exp type ("PLAYER" or a class exp type),
// the energy caps of the player at that level and the features it unlocks.
public class LEVEL_INFO : NrTableData
{
	public string TYPE = string.Empty;
	public int LEVEL;
	public long EXP;
	public long MAX_PVE_ENERGY;
	public long MAX_PVP_ENERGY;
	public int[] UNLOCK = new int[0];

	public override void SetData(TsDataReader.Row row)
	{
		TYPE = row.getString("TYPE");
		LEVEL = row.getInt("LEVEL");
		EXP = row.getLong("EXP");
		MAX_PVE_ENERGY = row.getLong("MAX_PVE_ENERGY");
		MAX_PVP_ENERGY = row.getLong("MAX_PVP_ENERGY");
		UNLOCK = NrTableUtil.ParseIntList(row.getString("UNLOCK"));
	}

	public override string GetKey()
	{
		return TYPE + "_" + LEVEL;
	}
}

public class NkLevelManager
{
	private NkLevelManager()
	{
	}

	private LEVEL_INFO GetLevelInfo(string type, int level)
	{
		return NrTSingleton<NrBaseTableManager>.Instance.GetData<LEVEL_INFO>(type + "_" + level);
	}

	// exp at which the level starts
	public long GetExpSoldier(string type, int level)
	{
		LEVEL_INFO info = GetLevelInfo(type, level);
		return info == null ? 0 : info.EXP;
	}

	// exp at which the next level starts (the max level keeps its own)
	public long GetNextExpSoldier(string type, int level)
	{
		LEVEL_INFO info = GetLevelInfo(type, level + 1);
		if (info == null)
		{
			return GetExpSoldier(type, level);
		}
		return info.EXP;
	}

	// exp needed from the previous level to this one
	public long GetDeltaExpSoldier(string type, int level)
	{
		if (GetLevelInfo(type, level) == null)
		{
			return 0;
		}
		return GetExpSoldier(type, level) - GetExpSoldier(type, level - 1);
	}

	public long GetNextDeltaExpSoldier(string type, int level)
	{
		return GetNextExpSoldier(type, level) - GetExpSoldier(type, level);
	}

	public long GetRemainExpSoldier(string type, int level, long exp)
	{
		long remain = GetNextExpSoldier(type, level) - exp;
		return remain < 0 ? 0 : remain;
	}

	public long GetMaxPVEEnergy(string type, int level)
	{
		LEVEL_INFO info = GetLevelInfo(type, level);
		return info == null ? 0 : info.MAX_PVE_ENERGY;
	}

	public long GetMaxPVPEnergy(string type, int level)
	{
		LEVEL_INFO info = GetLevelInfo(type, level);
		return info == null ? 0 : info.MAX_PVP_ENERGY;
	}

	// id of the index-th feature unlocked at that level, 0 when none
	public int GetUnlockFieldID(string type, int level, int index)
	{
		LEVEL_INFO info = GetLevelInfo(type, level);
		return info == null ? 0 : NrTableUtil.At(info.UNLOCK, index);
	}
}
