/*
 * Row types of the character kind tables: each SetData copies one row's columns into fields,
 * turning some int flags into bools where nonzero means true and ATB text into bits, and GetKey
 * gives the key NrBaseTableManager files the row under. Kind and stat rows key by CHARKIND alone,
 * rank and enhance rows by CHARKIND plus a number, so one kind owns several of those.
 * CHARKIND_RANKINFO and CHARKIND_ENHANCE gather one kind's rows and search them in a loop; nothing
 * here fills their lists.
 */
using System;
using System.Collections.Generic;
using TsLibs;

// Character kind (survivor / boss): code, texts, class, pairing id, model.
public class CHARKIND_INFO : NrTableData
{
	/// <summary>
	/// The row key; a second row with the same CHARKIND replaces the first in the manager.
	/// </summary>
	public int CHARKIND;
	public string CHARCODE = string.Empty;
	public string TEXTKEY_NAME = string.Empty;
	public string TEXTKEY_DESC = string.Empty;
	public string TEXTKEY_SUBCLASS = string.Empty;
	public string TEXTKEY_ROLE = string.Empty;
	public string TEXTKEY_BLOOD = string.Empty;
	public string TEXTKEY_DOB = string.Empty;
	public string TEXTKEY_HEIGHT = string.Empty;
	public string TEXTKEY_WEIGHT = string.Empty;
	public string TEXTKEY_WEAPON = string.Empty;
	public string TEXTKEY_QUOTE = string.Empty;
	public string TEXTKEY_TOOLTIP = string.Empty;
	public string TEXTKEY_WHERE_TO_FIND = string.Empty;
	public string GANG = string.Empty;
	/// <summary>
	/// Read from the RPS_TYPE column.
	/// </summary>
	public int nRPSType;
	public bool IS_AVAILABLE;
	/// <summary>
	/// Kept as the raw int, unlike IS_AVAILABLE.
	/// </summary>
	public int IS_BOSS;
	public long ATB;
	public float fViewerRotation;
	public float SCALE;
	public string BUNDLE_PATH = string.Empty;
	public string PORTRAIT = string.Empty;
	/// <summary>
	/// Both nested objects exist from construction and SetData fills them in place, so they are not
	/// null after a row is read.
	/// </summary>
	public CHARKIND_CLASSINFO CLASSINFO = new CHARKIND_CLASSINFO();
	public CHARKIND_PAIRINGINFO PAIRINGINFO = new CHARKIND_PAIRINGINFO();

	public override void SetData(TsDataReader.Row row)
	{
		CHARKIND = row.getInt("CHARKIND");
		CHARCODE = row.getString("CHARCODE");
		TEXTKEY_NAME = row.getString("TEXTKEY_NAME");
		TEXTKEY_DESC = row.getString("TEXTKEY_DESC");
		TEXTKEY_SUBCLASS = row.getString("TEXTKEY_SUBCLASS");
		TEXTKEY_ROLE = row.getString("TEXTKEY_ROLE");
		TEXTKEY_BLOOD = row.getString("TEXTKEY_BLOOD");
		TEXTKEY_DOB = row.getString("TEXTKEY_DOB");
		TEXTKEY_HEIGHT = row.getString("TEXTKEY_HEIGHT");
		TEXTKEY_WEIGHT = row.getString("TEXTKEY_WEIGHT");
		TEXTKEY_WEAPON = row.getString("TEXTKEY_WEAPON");
		TEXTKEY_QUOTE = row.getString("TEXTKEY_QUOTE");
		TEXTKEY_TOOLTIP = row.getString("TEXTKEY_TOOLTIP");
		TEXTKEY_WHERE_TO_FIND = row.getString("TEXTKEY_WHERE_TO_FIND");
		GANG = row.getString("GANG");
		nRPSType = row.getInt("RPS_TYPE");
		IS_AVAILABLE = row.getInt("IS_AVAILABLE") != 0;
		IS_BOSS = row.getInt("IS_BOSS");
		// Tokens split on | or , and decimal and 0x hex values are OR-ed while anything unparsable
		// adds nothing, e.g. "2|x|0x10" gives 18, and empty text gives 0.
		ATB = NrTSingleton<NkATB_Manager>.Instance.ParseItemATB(row.getString("ATB"));
		fViewerRotation = row.getFloat("VIEWER_ROTATION");
		SCALE = row.getFloat("SCALE");
		BUNDLE_PATH = row.getString("BUNDLE_PATH");
		PORTRAIT = row.getString("PORTRAIT");
		CLASSINFO.CLASSCODE = row.getString("CLASSCODE");
		CLASSINFO.CLASSTYPE = row.getLong("CLASSTYPE");
		CLASSINFO.EXP_TYPE = row.getString("EXP_TYPE");
		// PAIRING_ID and WEAPON_UNIQUE are both read as ints into the pairing object.
		PAIRINGINFO.PAIRING_ID = row.getInt("PAIRING_ID");
		PAIRINGINFO.WEAPON_UNIQUE = row.getInt("WEAPON_UNIQUE");
	}

	public override string GetKey()
	{
		// Shares its key text with CHARKIND_STATINFO, but each type has its own dictionary in the
		// manager, so they don't collide.
		return CHARKIND.ToString();
	}
}

public class CHARKIND_CLASSINFO
{
	public string CLASSCODE = string.Empty;
	public long CLASSTYPE;
	public string EXP_TYPE = string.Empty;
}

public class CHARKIND_PAIRINGINFO
{
	public int PAIRING_ID;
	public int WEAPON_UNIQUE;
}

// Rank (1..5) of a character kind: stat modifiers, shards to reach it, season.
public class BASE_RANKINFO : NrTableData
{
	public int CHARKIND;
	public int RANK;
	/// <summary>
	/// Read from SHARD_REQUIREMENT.
	/// </summary>
	public int nShardRequirement;
	/// <summary>
	/// Read from the SEASON column.
	/// </summary>
	public int nSolSeason;
	public float fHP_MOD;
	public float fATK_MOD;
	public float fDEF_MOD;
	public float fABL_PWR_MOD;
	public float fABL_DEF_MOD;
	public float fCRIT_CHANCE_MOD;
	public float fCRIT_MOD_MOD;

	public override void SetData(TsDataReader.Row row)
	{
		CHARKIND = row.getInt("CHARKIND");
		RANK = row.getInt("RANK");
		nShardRequirement = row.getInt("SHARD_REQUIREMENT");
		nSolSeason = row.getInt("SEASON");
		fHP_MOD = row.getFloat("HP_MOD");
		fATK_MOD = row.getFloat("ATK_MOD");
		fDEF_MOD = row.getFloat("DEF_MOD");
		fABL_PWR_MOD = row.getFloat("ABL_PWR_MOD");
		fABL_DEF_MOD = row.getFloat("ABL_DEF_MOD");
		fCRIT_CHANCE_MOD = row.getFloat("CRIT_CHANCE_MOD");
		fCRIT_MOD_MOD = row.getFloat("CRIT_MOD_MOD");
	}

	public override string GetKey()
	{
		// E.g. kind 1001 at rank 3 keys as "1001_3".
		return CHARKIND + "_" + RANK;
	}
}

// The ranks of one character kind.
public class CHARKIND_RANKINFO
{
	/// <summary>
	/// Filled outside this class; GetMinimumRank does not rely on its order.
	/// </summary>
	public List<BASE_RANKINFO> m_vRankInfo = new List<BASE_RANKINFO>();

	public int GetMinimumRank()
	{
		// 0 means none seen yet: ranks 3, 1, 2 give 1, an empty list gives 0, and a rank 0 entry
		// is replaced by the next entry.
		int minRank = 0;
		foreach (BASE_RANKINFO info in m_vRankInfo)
		{
			if (minRank == 0 || info.RANK < minRank)
			{
				minRank = info.RANK;
			}
		}
		return minRank;
	}
}

// Enhance step (1..) of a character kind.
public class CHARKIND_ENHANCE_BASE : NrTableData
{
	public int CHARKIND;
	/// <summary>
	/// Second key part and the value GetEnhanceInfoBase matches.
	/// </summary>
	public int nStep;
	public int nLevelGate;
	public int nRecipeID;
	public int nPatchSlots;
	public int nPositionalID;
	/// <summary>
	/// True for any nonzero POS_EARNED.
	/// </summary>
	public bool bPosEarned;
	public int nAbility1ID;
	public int nAbility1Level;
	public int nAbility2ID;
	public int nAbility2Level;
	public int nAbility3ID;
	public int nAbility3Level;
	/// <summary>
	/// Floats despite the n prefix, read with getFloat.
	/// </summary>
	public float nHpInc;
	public float nAtkInc;
	public float nDefInc;
	public float nApInc;
	public float nAdInc;

	public override void SetData(TsDataReader.Row row)
	{
		CHARKIND = row.getInt("CHARKIND");
		nStep = row.getInt("STEP");
		nLevelGate = row.getInt("LEVEL_GATE");
		nRecipeID = row.getInt("RECIPE_ID");
		nPatchSlots = row.getInt("PATCH_SLOTS");
		nPositionalID = row.getInt("POSITIONAL_ID");
		bPosEarned = row.getInt("POS_EARNED") != 0;
		nAbility1ID = row.getInt("ABILITY1_ID");
		nAbility1Level = row.getInt("ABILITY1_LEVEL");
		nAbility2ID = row.getInt("ABILITY2_ID");
		nAbility2Level = row.getInt("ABILITY2_LEVEL");
		nAbility3ID = row.getInt("ABILITY3_ID");
		nAbility3Level = row.getInt("ABILITY3_LEVEL");
		nHpInc = row.getFloat("HP_INC");
		nAtkInc = row.getFloat("ATK_INC");
		nDefInc = row.getFloat("DEF_INC");
		nApInc = row.getFloat("AP_INC");
		nAdInc = row.getFloat("AD_INC");
	}

	public override string GetKey()
	{
		// E.g. kind 1001 at step 2 keys as "1001_2".
		return CHARKIND + "_" + nStep;
	}
}

// The enhance steps of one character kind, in step order.
public class CHARKIND_ENHANCE
{
	public List<CHARKIND_ENHANCE_BASE> m_vBaseInfo = new List<CHARKIND_ENHANCE_BASE>();

	public CHARKIND_ENHANCE_BASE GetEnhanceInfoBase(int step)
	{
		// Linear search: with repeated steps the first entry wins, and a step no entry has gives
		// null.
		foreach (CHARKIND_ENHANCE_BASE info in m_vBaseInfo)
		{
			if (info.nStep == step)
			{
				return info;
			}
		}
		return null;
	}
}

// Base stats of a character kind and their growth per level.
public class CHARKIND_STATINFO : NrTableData
{
	/// <summary>
	/// Sole key, so the manager keeps one stat row per kind.
	/// </summary>
	public int CHARKIND;
	public float BASE_HP;
	public float BASE_ATK;
	public float BASE_DEF;
	public float BASE_ABL_PWR;
	public float BASE_ABL_DEF;
	public float BASE_CRIT_CHANCE;
	public float BASE_CRIT_MOD;
	/// <summary>
	/// Each INC_ field pairs with the BASE_ field of the same stat.
	/// </summary>
	public float INC_HP;
	public float INC_ATK;
	public float INC_DEF;
	public float INC_ABL_PWR;
	public float INC_ABL_DEF;
	public float INC_CRIT_CHANCE;
	public float INC_CRIT_MOD;

	public override void SetData(TsDataReader.Row row)
	{
		CHARKIND = row.getInt("CHARKIND");
		BASE_HP = row.getFloat("BASE_HP");
		BASE_ATK = row.getFloat("BASE_ATK");
		BASE_DEF = row.getFloat("BASE_DEF");
		BASE_ABL_PWR = row.getFloat("BASE_ABL_PWR");
		BASE_ABL_DEF = row.getFloat("BASE_ABL_DEF");
		BASE_CRIT_CHANCE = row.getFloat("BASE_CRIT_CHANCE");
		BASE_CRIT_MOD = row.getFloat("BASE_CRIT_MOD");
		INC_HP = row.getFloat("INC_HP");
		INC_ATK = row.getFloat("INC_ATK");
		INC_DEF = row.getFloat("INC_DEF");
		INC_ABL_PWR = row.getFloat("INC_ABL_PWR");
		INC_ABL_DEF = row.getFloat("INC_ABL_DEF");
		INC_CRIT_CHANCE = row.getFloat("INC_CRIT_CHANCE");
		INC_CRIT_MOD = row.getFloat("INC_CRIT_MOD");
	}

	public override string GetKey()
	{
		// Rows reach StatInfo_Manager one by one in read order through NrBaseTableManager.GetList.
		return CHARKIND.ToString();
	}
}
