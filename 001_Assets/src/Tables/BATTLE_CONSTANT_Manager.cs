/*
 * The first GetInstance call creates the only instance with the BATTLE_CONSTANT path.
 * ParseDataFromNDT fills one float per enum value, and GetValue reads it back by index.
 */
using System;
using TsLibs;

public enum eBATTLE_CONSTANT
{
	NONE = 0,
	ATT_DEF_SCALING_CONSTANT,
	BC_BASE_RAID_SUBCURRENCY_RATIO,
	BC_RPS_EFFECTIVE_MULTIPLIER,
	BC_RPS_INEFFECTIVE_MULTIPLIER,
	CON_BATTLE_EFFECTIVENESS,
	CON_BATTLE_INEFFECTIVENESS,
	eBATTLE_CONSTANT_MAX_REVIVE_SOLDIER_COUNT,
	MAX
}

// The BATTLE_CONSTANT table: battle tuning values by code (the code is the eBATTLE_CONSTANT name).
public class BATTLE_CONSTANT_Manager : NrTableBase
{
	/// <summary>
	/// Sized MAX so each enum value below MAX has a slot; a constant that no row names stays 0.
	/// </summary>
	private float[] m_fBattleConstant = new float[(int)eBATTLE_CONSTANT.MAX];

	private static BATTLE_CONSTANT_Manager s_kInstance = null;

	private BATTLE_CONSTANT_Manager(string strFilePath)
		: base(strFilePath)
	{
	}

	public static BATTLE_CONSTANT_Manager GetInstance()
	{
		if (s_kInstance == null)
		{
			s_kInstance = new BATTLE_CONSTANT_Manager(CDefinePath.BATTLE_CONSTANT_URL);
		}
		return s_kInstance;
	}

	public float GetValue(eBATTLE_CONSTANT eConst)
	{
		// Casts such as (eBATTLE_CONSTANT)99 fall outside the array and give 0 instead of
		// throwing.
		if ((int)eConst < 0 || (int)eConst >= (int)eBATTLE_CONSTANT.MAX)
		{
			return 0f;
		}
		return m_fBattleConstant[(int)eConst];
	}

	/// <summary>
	/// When two rows share a CONSTANT, the later row's VALUE wins.
	/// </summary>
	public override bool ParseDataFromNDT(TsDataReader dr)
	{
		foreach (TsDataReader.Row row in dr)
		{
			eBATTLE_CONSTANT eConst = NrTableUtil.ParseEnum<eBATTLE_CONSTANT>(row.getString("CONSTANT"));
			m_fBattleConstant[(int)eConst] = row.getFloat("VALUE");
		}
		return true;
	}
}
