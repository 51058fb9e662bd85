/*
 * Keeps the rows of every table per row type, twice: by key for lookup and in a list for read
 * order. LoadTables reads the texts, loads each table in the array (helper tables build a row per
 * data row and register it through SetData), then hands the loaded rows to the singleton managers
 * through GetList. The typed getters turn ids into key text that must match each row's GetKey.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// Holds the rows of every table by type and key, and loads the game's tables at start.
public class NrBaseTableManager
{
	/// <summary>
	/// Rows by runtime type, then by GetKey text; written only by SetData.
	/// </summary>
	private Dictionary<Type, Dictionary<string, NrTableData>> m_kTables = new Dictionary<Type, Dictionary<string, NrTableData>>();
	/// <summary>
	/// The same rows in read order; SetData keeps it in step with m_kTables so a replaced row never
	/// stays here.
	/// </summary>
	private Dictionary<Type, List<NrTableData>> m_kRowLists = new Dictionary<Type, List<NrTableData>>();

	private NrBaseTableManager()
	{
	}

	// Every table the client reads, loaded in order (texts first: the feeds below read them).
	public bool LoadTables()
	{
		NrTSingleton<NrTextMgr>.Instance.LoadTexts();

		NrTableBase[] tables = new NrTableBase[]
		{
			COMMON_CONSTANT_Manager.GetInstance(),
			BATTLE_CONSTANT_Manager.GetInstance(),
			BASE_BATTLE_PLATE_Manager.GetInstance(),
			BASE_BATTLE_MAP_Manager.GetInstance(),
			NrTSingleton<InfiBattleSquadSize_Manager>.Instance,
			new NkTablePricingTableInfo(),
			new NkTableVaultInfo(),
			new NkTableWarehouseInfo(),
			new NkTableTrickleInfo(),
			new NkTableResourceAbundanceInfo(),
			new NkTableResourceNodeRateInfo(),
			new NkTableTrainingInfo(),
			new NkTablePvPAccolades(),
			new NkTableTipTrickInfo(),
			new NrTable_Patch(),
			new NkTableMapUnit(),
			new NrTableRecommend_Reward(),
			new NrTableSupporter_Reward(),
			new NrTableHelper<ITEMTYPE_INFO>(CDefinePath.ITEMTYPE_INFO_URL),
			new NrTableHelper<ITEM_RESOURCE>(CDefinePath.ITEM_RESOURCE_URL),
			new NrTableHelper<ITEM_QUEST>(CDefinePath.ITEM_QUEST_URL),
			new NrTableHelper<ITEM_COMPOUND>(CDefinePath.ITEM_COMPOUND_URL),
			new NrTableHelper<ITEM_MISC>(CDefinePath.ITEM_MISC_URL),
			new NrTableHelper<ITEM_FUSION_MATERIAL>(CDefinePath.ITEM_FUSION_MATERIAL_URL),
			new NrTableHelper<ITEM_PROMOTION_MATERIAL>(CDefinePath.ITEM_PROMOTION_MATERIAL_URL),
			new NrTableHelper<CHARKIND_INFO>(CDefinePath.CHARKIND_INFO_URL),
			new NrTableHelper<BASE_RANKINFO>(CDefinePath.CHARKIND_RANKINFO_URL),
			new NrTableHelper<CHARKIND_ENHANCE_BASE>(CDefinePath.CHARKIND_ENHANCE_URL),
			new NrTableHelper<CHARKIND_STATINFO>(CDefinePath.CHARKIND_STATINFO_URL),
			new NrTableHelper<LEVEL_INFO>(CDefinePath.LEVEL_INFO_URL),
			new NrTableHelper<ENHANCE_RECIPE>(CDefinePath.ENHANCE_RECIPE_URL),
			new NrTableHelper<FUS_REQUIREMENTSINFO>(CDefinePath.FUS_REQUIREMENTS_URL),
			new NrTableHelper<ENTITY_INFO>(CDefinePath.ENTITY_INFO_URL),
			new NrTableHelper<ABILITY_INFO>(CDefinePath.BATTLESKILL_INFO_URL),
			new NrTableHelper<ABILITY_NOTIF>(CDefinePath.ABILITY_NOTIF_URL),
			new NrTableHelper<CAMERA_INFO>(CDefinePath.CAMERA_INFO_URL),
		};

		// A failing table clears this but the loop goes on, so later tables and the feeds below
		// still run.
		bool bResult = true;
		foreach (NrTableBase table in tables)
		{
			if (!table.Load())
			{
				bResult = false;
			}
		}

		// feeds of the managers that keep their own view of the rows
		ItemManager items = NrTSingleton<ItemManager>.Instance;
		// The feeds come after the loop since GetList gives an empty list for a type with no rows
		// yet.
		foreach (ITEM_RESOURCE row in GetList<ITEM_RESOURCE>())
		{
			items.AddResource(row);
		}
		foreach (ITEM_QUEST row in GetList<ITEM_QUEST>())
		{
			items.AddQuest(row);
		}
		foreach (ITEM_COMPOUND row in GetList<ITEM_COMPOUND>())
		{
			items.AddCompound(row);
		}
		foreach (ITEM_MISC row in GetList<ITEM_MISC>())
		{
			items.AddMisc(row);
		}
		foreach (ITEM_FUSION_MATERIAL row in GetList<ITEM_FUSION_MATERIAL>())
		{
			items.AddFusionMaterial(row);
		}
		foreach (ITEM_PROMOTION_MATERIAL row in GetList<ITEM_PROMOTION_MATERIAL>())
		{
			items.AddPromotionMaterial(row);
		}
		foreach (TIP_TRICK_INFO info in GetList<TIP_TRICK_INFO>())
		{
			NrTSingleton<TipTrickManager>.Instance.AddTipTrickInfo(info);
		}
		// Gets the manager itself rather than a list, after every table in the array has loaded.
		NrTSingleton<NrCharKindInfoManager>.Instance.SetCharKindInfo(this);
		foreach (CHARKIND_STATINFO info in GetList<CHARKIND_STATINFO>())
		{
			NrTSingleton<StatInfo_Manager>.Instance.SetStatInfoTable(info);
		}
		NrTSingleton<StatInfo_Manager>.Instance.SetupStatWeights();
		return bResult;
	}

	public void SetData(NrTableData data)
	{
		Type type = data.GetType();
		Dictionary<string, NrTableData> table;
		// The first row of a type creates both its dictionary and its list, so the two always hold
		// the same set of types.
		if (!m_kTables.TryGetValue(type, out table))
		{
			table = new Dictionary<string, NrTableData>();
			m_kTables.Add(type, table);
			m_kRowLists.Add(type, new List<NrTableData>());
		}
		string key = data.GetKey();
		// On a duplicate key the old row leaves the list and the new one is appended, so the last
		// read wins and moves to the end: keys 1, 2, 1 leave the order 2, 1.
		if (table.ContainsKey(key))
		{
			m_kRowLists[type].Remove(table[key]);
		}
		table[key] = data;
		m_kRowLists[type].Add(data);
	}

	// The row of that key, or null when the table has no such row.
	public T GetData<T>(string key) where T : NrTableData
	{
		Dictionary<string, NrTableData> table;
		NrTableData data;
		// A null key gives null instead of a TryGetValue exception; lookup uses typeof(T) exactly,
		// so asking by a base type finds nothing.
		if (key != null && m_kTables.TryGetValue(typeof(T), out table) && table.TryGetValue(key, out data))
		{
			return (T)data;
		}
		return null;
	}

	// The rows of a table in the order they were read.
	public List<T> GetList<T>() where T : NrTableData
	{
		// A fresh list on each call, so callers can change it freely; an unknown type gives an
		// empty list.
		List<T> list = new List<T>();
		List<NrTableData> rows;
		if (m_kRowLists.TryGetValue(typeof(T), out rows))
		{
			foreach (NrTableData data in rows)
			{
				list.Add((T)data);
			}
		}
		return list;
	}

	/// <summary>
	/// Ids become decimal text, e.g. 12 looks up "12", which finds a row only when its GetKey gives
	/// the same text.
	/// </summary>
	public PRICING_TABLE_INFO GetPricingTableInfo(long id) { return GetData<PRICING_TABLE_INFO>(id.ToString()); }
	public VAULT_INFO GetVaultInfo(long level) { return GetData<VAULT_INFO>(level.ToString()); }
	public WAREHOUSE_LEVEL_INFO GetWarehouseInfo(long level) { return GetData<WAREHOUSE_LEVEL_INFO>(level.ToString()); }
	public TRICKLE_INFO GetTrickleInfo(long level) { return GetData<TRICKLE_INFO>(level.ToString()); }
	public RESOURCE_ABUNDANCE_INFO GetResourceAbundanceInfo(long territoryID) { return GetData<RESOURCE_ABUNDANCE_INFO>(territoryID.ToString()); }
	public RESOURCE_NODE_RATE_INFO GetResourceNodeRateInfo(long level) { return GetData<RESOURCE_NODE_RATE_INFO>(level.ToString()); }
	public TRAINING_INFO GetTrainingInfo(long level) { return GetData<TRAINING_INFO>(level.ToString()); }
	public FUS_REQUIREMENTSINFO GetFusionRequirementsInfo(long level) { return GetData<FUS_REQUIREMENTSINFO>(level.ToString()); }
	public ENHANCE_RECIPE GetEnhanceRecipe(long recipeID) { return GetData<ENHANCE_RECIPE>(recipeID.ToString()); }
	public PVP_ACCOLADE_INFO GetAccoladeInfo(long id) { return GetData<PVP_ACCOLADE_INFO>(id.ToString()); }
	/// <summary>
	/// entityType 3 and level 7 look up "3_7".
	/// </summary>
	public ENTITY_INFO GetEntityInfo(long entityType, long level) { return GetData<ENTITY_INFO>(entityType + "_" + level); }
	/// <summary>
	/// The string is used unchanged as the key.
	/// </summary>
	public ITEMTYPE_INFO GetItemTypeInfo(string itemType) { return GetData<ITEMTYPE_INFO>(itemType); }
}

// A table whose rows need nothing more than ParseDataFromNDT_ForHelper.
public class NrTableHelper<T> : NrTableBase where T : NrTableData, new()
{
	/// <summary>
	/// The base constructor only stores the path; the true flag has no effect there.
	/// </summary>
	public NrTableHelper(string strFilePath)
		: base(strFilePath, true)
	{
	}

	/// <summary>
	/// Each row becomes a new T filled by SetData and registered with the manager; the result is
	/// true even for an empty file.
	/// </summary>
	public override bool ParseDataFromNDT(TsLibs.TsDataReader dr)
	{
		return ParseDataFromNDT_ForHelper<T>(dr);
	}
}
