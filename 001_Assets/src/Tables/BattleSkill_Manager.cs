using System;
using System.Collections.Generic;
using TsLibs;

// One battle skill (ability) of the battle skill table.
public class ABILITY_INFO : NrTableData
{
	public enum eSKILLTYPE
	{
		ST_BASIC = 0,
		ST_ACTIVE = 1,
		ST_PASSIVE = 3,
	}

	public int m_nSkillUnique;
	public SkillTypeCode m_nSkillType;
	public string m_strNameKey = string.Empty;
	public string m_strDescKey = string.Empty;
	public string m_strIcon = string.Empty;
	public string m_strTypeKey = string.Empty;
	public int m_nAPCost;
	public int m_nCooldown;
	public int m_nGridType;
	public int m_nTargetType;
	public int m_nRangeType;
	public List<ABILITY_STAT> m_vStats = new List<ABILITY_STAT>();

	public override void SetData(TsDataReader.Row row)
	{
		m_nSkillUnique = row.getInt("SKILL_UNIQUE");
		m_nSkillType = NrTableUtil.ParseEnum<eSKILLTYPE>(row.getString("SKILL_TYPE"));
		m_strNameKey = row.getString("NAME_KEY");
		m_strDescKey = row.getString("DESC_KEY");
		m_strIcon = row.getString("ICON");
		m_strTypeKey = row.getString("TYPE_KEY");
		m_nAPCost = row.getInt("AP_COST");
		m_nCooldown = row.getInt("COOLDOWN");
		m_nGridType = row.getInt("GRID_TYPE");
		m_nTargetType = row.getInt("TARGET_TYPE");
		m_nRangeType = row.getInt("RANGE_TYPE");
		// STATS: "<detail code>:<value>[:<turns>]" entries separated by '|'; the entry's place is its sub-param id
		m_vStats.Clear();
		foreach (string entry in row.getString("STATS").Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
		{
			string[] parts = entry.Split(':');
			ABILITY_STAT stat = new ABILITY_STAT();
			stat.m_nParam = (int)NrTableUtil.ParseEnum<GAME.eBATTLESKILL_DETAIL_CODE>(parts[0]);
			stat.m_nValue = parts.Length > 1 ? int.Parse(parts[1]) : 0;
			stat.m_nTurnCount = parts.Length > 2 ? int.Parse(parts[2]) : 1;
			stat.m_nSubParamID = m_vStats.Count;
			m_vStats.Add(stat);
		}
	}

	// the attack grid (GAME.E_ATTACK_GRID_TYPE) of the skill
	public int GetGridType()
	{
		return m_nGridType;
	}

	// GAME.eBATTLE_BATTLESKILL_TARGETTYPE: who the skill can be aimed at
	public int GetTargetType()
	{
		return m_nTargetType;
	}

	// the skill's main effect, null for a skill without effects
	public ABILITY_STAT GetMasterParam()
	{
		return m_vStats.Count > 0 ? m_vStats[0] : null;
	}

	public override string GetKey()
	{
		return m_nSkillUnique.ToString();
	}
}

// One effect of a battle skill: the detail code (GAME.eBATTLESKILL_DETAIL_CODE) and its amount (negative = a debuff).
public class ABILITY_STAT
{
	public int m_nParam;
	public int m_nValue;
	public int m_nSubParamID;
	public int m_nTurnCount = 1;
	public int m_nTurnBehavior;
	public bool m_bUseCombatCalc;
	// the effect's presentation: sound, map effect and node, target effect and bone, impact effect (none when empty)
	public string m_strSFX = string.Empty;
	public string m_strMapVFX = string.Empty;
	public string m_strMapVFXNode = string.Empty;
	public string m_strTargetVFX = string.Empty;
	public string m_strTargetVFXBone = string.Empty;
	public string m_strImpactVFX = string.Empty;

	public string GetSFXName()
	{
		return m_strSFX;
	}

	public string GetMapVFXName()
	{
		return m_strMapVFX;
	}

	public string GetMapVFXNode()
	{
		return m_strMapVFXNode;
	}

	public string GetTargetVFXName()
	{
		return m_strTargetVFX;
	}

	public string GetTargetVFXBone()
	{
		return m_strTargetVFXBone;
	}

	public string GetImpactVFXName()
	{
		return m_strImpactVFX;
	}

	// GAME.eBATTLESKILL_POLARITY: a buff (positive amount) or a debuff
	public int m_nPolarity
	{
		get
		{
			return (int)(IsPositiveParam() ? GAME.eBATTLESKILL_POLARITY.POSITIVE : GAME.eBATTLESKILL_POLARITY.NEGATIVE);
		}
	}

	// the effect's amount at a skill level (+10% per level above 1; the promotion type does not change it)
	public int CalcValue(int skillLevel, int promoType)
	{
		return m_nValue + m_nValue * (skillLevel - 1) / 10;
	}

	public bool IsPositiveParam()
	{
		return m_nValue >= 0;
	}
}

// An ABILITY_INFO's skill type: compared with ABILITY_INFO.eSKILLTYPE and with the plain numbers of eSkillType.
public struct SkillTypeCode
{
	private int m_nValue;

	public static implicit operator int(SkillTypeCode code)
	{
		return code.m_nValue;
	}

	public static implicit operator ABILITY_INFO.eSKILLTYPE(SkillTypeCode code)
	{
		return (ABILITY_INFO.eSKILLTYPE)code.m_nValue;
	}

	public static implicit operator SkillTypeCode(ABILITY_INFO.eSKILLTYPE type)
	{
		SkillTypeCode code;
		code.m_nValue = (int)type;
		return code;
	}
}

// The effects shown when a character under an effect dies.
public class ABILITY_NOTIF_EFFECTS
{
	public string m_szDeathVfx = string.Empty;
}

// How an effect of a skill is shown (icon and texts), one row per detail code.
public class ABILITY_NOTIF : NrTableData
{
	public GAME.eBATTLESKILL_DETAIL_CODE m_eDetailCode;
	public string m_szIcon = string.Empty;
	public string m_szTextHeader = string.Empty;
	public string m_szTextKey = string.Empty;
	public string m_szTextDescription = string.Empty;
	public string m_szMenuTextKey = string.Empty;
	public string m_szMenuTextDescription = string.Empty;
	public string m_szHitBg = string.Empty;
	// the HP bar shows one icon per group, the lowest priority number first (a negative priority shows none)
	public int m_nGroupId;
	public int m_nPriority;

	public override void SetData(TsDataReader.Row row)
	{
		m_eDetailCode = NrTableUtil.ParseEnum<GAME.eBATTLESKILL_DETAIL_CODE>(row.getString("DETAIL_CODE"));
		m_szIcon = row.getString("ICON");
		m_szTextHeader = row.getString("TEXT_HEADER");
		m_szTextKey = row.getString("TEXT_KEY");
		m_szTextDescription = row.getString("TEXT_DESC");
		m_szMenuTextKey = row.getString("MENU_TEXT_KEY");
		m_szMenuTextDescription = row.getString("MENU_TEXT_DESC");
		m_szHitBg = row.getString("HIT_BG");
		m_nGroupId = row.getInt("GROUP_ID");
		m_nPriority = row.getInt("PRIORITY");
	}

	public override string GetKey()
	{
		return ((int)m_eDetailCode).ToString();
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

	public string GetBattleSkillName(int skillUnique)
	{
		ABILITY_INFO info = GetAbilityInfo(skillUnique);
		return info == null ? string.Empty : NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface(info.m_strNameKey);
	}

	// the description (the level and display arguments do not change the text)
	public string GetBattleSkillDESC(int skillUnique, int skillLevel, int displayType)
	{
		ABILITY_INFO info = GetAbilityInfo(skillUnique);
		return info == null ? string.Empty : NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface(info.m_strDescKey);
	}

	// "active", "passive", ... as the skill screens label it
	public string GetBattleSkillType(int skillUnique)
	{
		ABILITY_INFO info = GetAbilityInfo(skillUnique);
		return info == null ? string.Empty : NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface(info.m_strTypeKey);
	}

	// null for an effect that has no display row
	public ABILITY_NOTIF GetAbilityNotif(GAME.eBATTLESKILL_DETAIL_CODE detailCode)
	{
		return NrTSingleton<NrBaseTableManager>.Instance.GetData<ABILITY_NOTIF>(((int)detailCode).ToString());
	}

	// no effect of the table has death effects
	public ABILITY_NOTIF_EFFECTS GetAbilityNotifEffects(GAME.eBATTLESKILL_DETAIL_CODE detailCode)
	{
		return null;
	}

	public string GetBattleSkillTexture(int skillUnique)
	{
		ABILITY_INFO info = GetAbilityInfo(skillUnique);
		return info == null ? string.Empty : info.m_strIcon;
	}
}
