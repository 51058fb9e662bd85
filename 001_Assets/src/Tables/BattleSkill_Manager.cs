using System;
using TsLibs;

// One battle skill (ability) of the battle skill table.
public class ABILITY_INFO : NrTableData
{
	public enum eSKILLTYPE
	{
		ST_PASSIVE = 0,
		ST_ACTIVE = 1,
	}

	public int m_nSkillUnique;
	public eSKILLTYPE m_nSkillType;

	public override void SetData(TsDataReader.Row row)
	{
		m_nSkillUnique = row.getInt("SKILL_UNIQUE");
		m_nSkillType = NrTableUtil.ParseEnum<eSKILLTYPE>(row.getString("SKILL_TYPE"));
	}

	public override string GetKey()
	{
		return m_nSkillUnique.ToString();
	}
}

// The battle skills by unique.
public class BattleSkill_Manager
{
	private BattleSkill_Manager()
	{
	}

	// null for a skill the table does not have
	public ABILITY_INFO GetAbilityInfo(int skillUnique)
	{
		return NrTSingleton<NrBaseTableManager>.Instance.GetData<ABILITY_INFO>(skillUnique.ToString());
	}
}
