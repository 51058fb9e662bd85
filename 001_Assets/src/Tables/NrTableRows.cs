/*
 * Holds the row types of several game data tables, plus NrTableUtil, which they use to read list
 * columns. Each row fills its public fields from one TsDataReader.Row in SetData. GetKey then
 * gives the string under which NrTableBase's helper loader stores the row in NrBaseTableManager. A
 * lookup must therefore build the same key string, such as LEVEL alone or ENTITY_TYPE and LEVEL
 * joined by an underscore. List columns become int arrays through ParseIntList, and reads by index
 * go through At, so a short or missing list reads as 0 rather than throwing.
 */
using System;
using System.Collections.Generic;
using GAME;
using TsLibs;

public class PRICING_TABLE_INFO : NrTableData
{
	public int ID;
	/// <summary>
	/// Starts empty so that GetPriceByLevelIndex sees zero prices, not null, for a row that has not
	/// been read yet.
	/// </summary>
	public int[] PRICES = new int[0];

	public override void SetData(TsDataReader.Row row)
	{
		ID = row.getInt("ID");
		PRICES = NrTableUtil.ParseIntList(row.getString("PRICES"));
	}

	public override string GetKey()
	{
		return ID.ToString();
	}

	// The price of the n-th purchase; past the last level the last price holds.
	public int GetPriceByLevelIndex(int levelIndex)
	{
		// With PRICES {100,200,400}, index -1 is raised to 0 and gives 100, index 5 is lowered to
		// 2 and gives 400, and an empty list always gives 0.
		if (PRICES.Length == 0)
		{
			return 0;
		}
		if (levelIndex < 0)
		{
			levelIndex = 0;
		}
		if (levelIndex >= PRICES.Length)
		{
			levelIndex = PRICES.Length - 1;
		}
		return PRICES[levelIndex];
	}
}

public class VAULT_INFO : NrTableData
{
	public int LEVEL;
	public int CAPACITY_SC;
	/// <summary>
	/// Always exactly five slots; SetData reads the columns CAPACITY_RES1 to CAPACITY_RES5 into
	/// slots 0 to 4, which the five getters below read.
	/// </summary>
	public int[] CAPACITY_RES = new int[5];

	public override void SetData(TsDataReader.Row row)
	{
		LEVEL = row.getInt("LEVEL");
		CAPACITY_SC = row.getInt("CAPACITY_SC");
		for (int i = 0; i < 5; i++)
		{
			CAPACITY_RES[i] = row.getInt("CAPACITY_RES" + (i + 1));
		}
	}

	public override string GetKey()
	{
		return LEVEL.ToString();
	}

	public int GetCapacitySoftCurrency() { return CAPACITY_SC; }
	public int GetCapacityResource1() { return CAPACITY_RES[0]; }
	public int GetCapacityResource2() { return CAPACITY_RES[1]; }
	public int GetCapacityResource3() { return CAPACITY_RES[2]; }
	public int GetCapacityResource4() { return CAPACITY_RES[3]; }
	public int GetCapacityResource5() { return CAPACITY_RES[4]; }
}

public class WAREHOUSE_LEVEL_INFO : NrTableData
{
	public int LEVEL;
	public int PROTECTION_PERCENT;
	public int UPGRADE_COST;

	public override void SetData(TsDataReader.Row row)
	{
		LEVEL = row.getInt("LEVEL");
		PROTECTION_PERCENT = row.getInt("PROTECTION_PERCENT");
		UPGRADE_COST = row.getInt("UPGRADE_COST");
	}

	public override string GetKey()
	{
		return LEVEL.ToString();
	}

	public int GetProtectionPercent() { return PROTECTION_PERCENT; }
	public int GetUpgradeCost() { return UPGRADE_COST; }
}

// Resource trickle per player level. Lists are indexed by resource node type (DISTRICT, BONUS_INDICES_<type>)
// or by trickle index (INFLUENCE, CLAN_BONUS, HELD_BONUS).
public class TRICKLE_INFO : NrTableData
{
	public int LEVEL;
	public int[] DISTRICT = new int[0];
	public int[] INFLUENCE = new int[0];
	public int[] CLAN_BONUS = new int[0];
	public int[] HELD_BONUS = new int[0];
	/// <summary>
	/// Keyed by resource node type; only types 0 up to DISTRICT.Length - 1 get an entry.
	/// </summary>
	private Dictionary<int, int[]> m_kBonusIndices = new Dictionary<int, int[]>();

	public override void SetData(TsDataReader.Row row)
	{
		LEVEL = row.getInt("LEVEL");
		DISTRICT = NrTableUtil.ParseIntList(row.getString("DISTRICT"));
		INFLUENCE = NrTableUtil.ParseIntList(row.getString("INFLUENCE"));
		CLAN_BONUS = NrTableUtil.ParseIntList(row.getString("CLAN_BONUS"));
		HELD_BONUS = NrTableUtil.ParseIntList(row.getString("HELD_BONUS"));
		// The number of DISTRICT entries decides which BONUS_INDICES columns are read; DISTRICT
		// "10,20,30" reads BONUS_INDICES_0, BONUS_INDICES_1 and BONUS_INDICES_2.
		for (int type = 0; type < DISTRICT.Length; type++)
		{
			m_kBonusIndices[type] = NrTableUtil.ParseIntList(row.getString("BONUS_INDICES_" + type));
		}
	}

	public override string GetKey()
	{
		return LEVEL.ToString();
	}

	// nodeType: an eRESOURCE_NODE_TYPE
	public int GetDistrictTrickle(Enum nodeType) { return NrTableUtil.At(DISTRICT, Convert.ToInt32(nodeType)); }
	/// <summary>
	/// Like the other trickle getters, an index past the end of its list returns 0 through At
	/// instead of throwing.
	/// </summary>
	public int GetInfluenceTrickle(int index) { return NrTableUtil.At(INFLUENCE, index); }
	public int GetInfluenceClanBonusTrickle(int index) { return NrTableUtil.At(CLAN_BONUS, index); }
	public int GetInfluenceHeldBonusTrickle(int index) { return NrTableUtil.At(HELD_BONUS, index); }

	public int[] GetTrickleBonusIndices(Enum nodeType)
	{
		int[] indices;
		// Convert.ToInt32 turns the enum into its underlying number to match the keys built in
		// SetData; a type with no entry, or an empty list, falls through to a new array of five
		// zeros.
		if (m_kBonusIndices.TryGetValue(Convert.ToInt32(nodeType), out indices) && indices.Length > 0)
		{
			return indices;
		}
		return new int[5];
	}
}

// Resource amounts of a territory (planet); a percentage is the share of the total.
public class RESOURCE_ABUNDANCE_INFO : NrTableData
{
	public long TERRITORY_ID;
	public int[] RESOURCE = new int[5];

	public override void SetData(TsDataReader.Row row)
	{
		TERRITORY_ID = row.getLong("TERRITORY_ID");
		for (int i = 0; i < 5; i++)
		{
			RESOURCE[i] = row.getInt("RESOURCE" + (i + 1));
		}
	}

	public override string GetKey()
	{
		return TERRITORY_ID.ToString();
	}

	private float ComputePercentage(int index)
	{
		// The total is summed again on every call, and the result is a fraction of it, not a
		// number out of 100: RESOURCE {10,30,0,0,60} gives 30 / 100 = 0.3 for index 1.
		int total = 0;
		for (int i = 0; i < RESOURCE.Length; i++)
		{
			total += RESOURCE[i];
		}
		// A row whose amounts are all zero returns 0 here rather than dividing by zero.
		if (total <= 0)
		{
			return 0f;
		}
		// The cast to float comes before the division; without it integer division would give 0
		// for every share below the whole.
		return (float)RESOURCE[index] / total;
	}

	public float ComputeResource1Percentage() { return ComputePercentage(0); }
	public float ComputeResource2Percentage() { return ComputePercentage(1); }
	public float ComputeResource3Percentage() { return ComputePercentage(2); }
	public float ComputeResource4Percentage() { return ComputePercentage(3); }
	public float ComputeResource5Percentage() { return ComputePercentage(4); }

	/// <summary>
	/// A territory is listed under a resource's filter only when its amount of that resource is
	/// above zero.
	/// </summary>
	public bool DoesAppearInResource2Filter() { return RESOURCE[1] > 0; }
	public bool DoesAppearInResource3Filter() { return RESOURCE[2] > 0; }
	public bool DoesAppearInResource4Filter() { return RESOURCE[3] > 0; }
	public bool DoesAppearInResource5Filter() { return RESOURCE[4] > 0; }
}

// Upgrade cost of a base building (entity type) to a level.
public class ENTITY_INFO : NrTableData
{
	public int ENTITY_TYPE;
	public int LEVEL;
	public int COST_SC;
	public int COST_HC;
	/// <summary>
	/// Five resource costs, read from COST_RES1 to COST_RES5, beside the soft and hard currency
	/// costs.
	/// </summary>
	public int[] COST_RES = new int[5];

	public override void SetData(TsDataReader.Row row)
	{
		ENTITY_TYPE = row.getInt("ENTITY_TYPE");
		LEVEL = row.getInt("LEVEL");
		COST_SC = row.getInt("COST_SC");
		COST_HC = row.getInt("COST_HC");
		for (int i = 0; i < 5; i++)
		{
			COST_RES[i] = row.getInt("COST_RES" + (i + 1));
		}
	}

	public override string GetKey()
	{
		// A composite key such as "3_2" for entity type 3 at level 2, so several rows can share a
		// level across building types.
		return ENTITY_TYPE + "_" + LEVEL;
	}

	public int GetCostSoftCurrency() { return COST_SC; }
	public int GetCostHardCurrency() { return COST_HC; }
	public int GetCostResource1() { return COST_RES[0]; }
	public int GetCostResource2() { return COST_RES[1]; }
	public int GetCostResource3() { return COST_RES[2]; }
	public int GetCostResource4() { return COST_RES[3]; }
	public int GetCostResource5() { return COST_RES[4]; }
}

public class RESOURCE_NODE_RATE_INFO : NrTableData
{
	public int LEVEL;
	public int PAWN_COINS_PER_HOUR;

	public override void SetData(TsDataReader.Row row)
	{
		LEVEL = row.getInt("LEVEL");
		PAWN_COINS_PER_HOUR = row.getInt("PAWN_COINS_PER_HOUR");
	}

	public override string GetKey()
	{
		return LEVEL.ToString();
	}
}

public class TRAINING_INFO : NrTableData
{
	public int LEVEL;
	public int m_nCurrency;
	public int m_nMainRes;
	public int m_nRes1;
	public int m_nRes2;
	public int m_nRes3;
	public int m_nElderRes;

	public override void SetData(TsDataReader.Row row)
	{
		LEVEL = row.getInt("LEVEL");
		m_nCurrency = row.getInt("CURRENCY");
		m_nMainRes = row.getInt("MAIN_RES");
		m_nRes1 = row.getInt("RES1");
		m_nRes2 = row.getInt("RES2");
		m_nRes3 = row.getInt("RES3");
		m_nElderRes = row.getInt("ELDER_RES");
	}

	public override string GetKey()
	{
		return LEVEL.ToString();
	}
}

public class FUS_REQUIREMENTSINFO : NrTableData
{
	public int LEVEL;
	/// <summary>
	/// Read as a float, unlike the integer columns of the other level tables here.
	/// </summary>
	public float m_fMainResMod;

	public override void SetData(TsDataReader.Row row)
	{
		LEVEL = row.getInt("LEVEL");
		m_fMainResMod = row.getFloat("MAIN_RES_MOD");
	}

	public override string GetKey()
	{
		return LEVEL.ToString();
	}
}

public class ENHANCE_RECIPE : NrTableData
{
	public int RECIPE_ID;
	public int m_nResourceID;
	public int m_nResourceCount;
	/// <summary>
	/// MATERIAL_UNIQUE and MATERIAL_COUNT are parsed separately; nothing here checks that the two
	/// lists have the same length.
	/// </summary>
	public int[] m_vMaterialUnique = new int[0];
	public int[] m_vMaterialCount = new int[0];

	public override void SetData(TsDataReader.Row row)
	{
		RECIPE_ID = row.getInt("RECIPE_ID");
		m_nResourceID = row.getInt("RESOURCE_ID");
		m_nResourceCount = row.getInt("RESOURCE_COUNT");
		m_vMaterialUnique = NrTableUtil.ParseIntList(row.getString("MATERIAL_UNIQUE"));
		m_vMaterialCount = NrTableUtil.ParseIntList(row.getString("MATERIAL_COUNT"));
	}

	public override string GetKey()
	{
		return RECIPE_ID.ToString();
	}
}

public class PVP_ACCOLADE_INFO : NrTableData
{
	public int ID;
	public string TITLE_CODE = string.Empty;
	public string DESC_CODE = string.Empty;

	public override void SetData(TsDataReader.Row row)
	{
		ID = row.getInt("ID");
		TITLE_CODE = row.getString("TITLE_CODE");
		DESC_CODE = row.getString("DESC_CODE");
	}

	public override string GetKey()
	{
		return ID.ToString();
	}

	public string GetTitleCode() { return TITLE_CODE; }
	public string GetDescCode() { return DESC_CODE; }
}

public class TIP_TRICK_INFO : NrTableData
{
	public string TYPE = string.Empty;
	public string NAME = string.Empty;
	public string CATEGORY = string.Empty;
	public string NAME_TEXT_KEY = string.Empty;
	public string BODY_TEXT_KEY = string.Empty;
	public string IMAGE_BIG_PATH = string.Empty;
	public string IMAGE_SMALL_PATH = string.Empty;

	public override void SetData(TsDataReader.Row row)
	{
		TYPE = row.getString("TYPE");
		NAME = row.getString("NAME");
		CATEGORY = row.getString("CATEGORY");
		NAME_TEXT_KEY = row.getString("NAME_TEXT_KEY");
		BODY_TEXT_KEY = row.getString("BODY_TEXT_KEY");
		IMAGE_BIG_PATH = row.getString("IMAGE_BIG_PATH");
		IMAGE_SMALL_PATH = row.getString("IMAGE_SMALL_PATH");
	}

	public override string GetKey()
	{
		// Keyed by the NAME text rather than a number, so two rows with the same NAME give the
		// same key.
		return NAME;
	}
}

public class PATCH_INFO : NrTableData
{
	public int PATCH_ID;
	public byte RARITY;
	public string NAME_KEY = string.Empty;
	public string DESC_KEY = string.Empty;
	public string USE_KEY = string.Empty;
	public string ASSET_PATH = string.Empty;

	public override void SetData(TsDataReader.Row row)
	{
		PATCH_ID = row.getInt("PATCH_ID");
		// The column is read as an int and narrowed to a byte.
		RARITY = (byte)row.getInt("RARITY");
		NAME_KEY = row.getString("NAME_KEY");
		DESC_KEY = row.getString("DESC_KEY");
		USE_KEY = row.getString("USE_KEY");
		ASSET_PATH = row.getString("ASSET_PATH");
	}

	public override string GetKey()
	{
		return PATCH_ID.ToString();
	}
}

public class MAP_UNIT : NrTableData
{
	public int UNIT_ID;
	public string NAME = string.Empty;

	public override void SetData(TsDataReader.Row row)
	{
		UNIT_ID = row.getInt("UNIT_ID");
		NAME = row.getString("NAME");
	}

	public override string GetKey()
	{
		return UNIT_ID.ToString();
	}
}

public class RECOMMEND_REWARD : NrTableData
{
	public int COUNT;
	public int ITEM_UNIQUE;
	public int ITEM_NUM;

	public override void SetData(TsDataReader.Row row)
	{
		COUNT = row.getInt("COUNT");
		ITEM_UNIQUE = row.getInt("ITEM_UNIQUE");
		ITEM_NUM = row.getInt("ITEM_NUM");
	}

	public override string GetKey()
	{
		// Keyed by the COUNT column, so there is one reward row for each count.
		return COUNT.ToString();
	}
}

public class SUPPORTER_REWARD : NrTableData
{
	public int LEVEL;
	public int ITEM_UNIQUE;
	public int ITEM_NUM;

	public override void SetData(TsDataReader.Row row)
	{
		LEVEL = row.getInt("LEVEL");
		ITEM_UNIQUE = row.getInt("ITEM_UNIQUE");
		ITEM_NUM = row.getInt("ITEM_NUM");
	}

	public override string GetKey()
	{
		// Keyed by LEVEL, so there is one reward row for each level.
		return LEVEL.ToString();
	}
}

public static class NrTableUtil
{
	// "1,2,3" -> {1,2,3}
	public static int[] ParseIntList(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return new int[0];
		}
		string[] parts = text.Split(',');
		int[] values = new int[parts.Length];
		for (int i = 0; i < parts.Length; i++)
		{
			// A part that fails to parse leaves 0 in its slot, and spaces are trimmed: "1, x,3"
			// gives {1,0,3}, and "1,,3" also gives {1,0,3}.
			int.TryParse(parts[i].Trim(), out values[i]);
		}
		return values;
	}

	// enum member by name; an unknown name gives the default member
	public static T ParseEnum<T>(string name) where T : struct
	{
		T value;
		// Enum.TryParse matches member names case-sensitively and also accepts numeric strings; a
		// null or unknown name returns false and falls through to the zero value of the enum.
		if (Enum.TryParse<T>(name, out value))
		{
			return value;
		}
		return default(T);
	}

	public static int At(int[] values, int index)
	{
		// Null, negative or past-the-end access gives 0, which callers above use as "none", such
		// as a feature id with no unlock.
		if (values == null || index < 0 || index >= values.Length)
		{
			return 0;
		}
		return values[index];
	}
}
