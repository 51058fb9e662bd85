/*
 * Each path is a const, so every use is replaced by the literal string when compiled.
 */
using System;

// Resource paths of the game data tables (under Resources/, without the extension).
public static class CDefinePath
{
	/// <summary>
	/// Unlike the table paths, this is a bundle folder prefix; its trailing slash lets a map name
	/// be appended directly.
	/// </summary>
	public const string BattleMapBundlePath = "Bundle/Map/";

	public const string COMMON_CONSTANT_URL = "TableData/COMMON_CONSTANT";
	/// <summary>
	/// BATTLE_CONSTANT_Manager.GetInstance passes this to its base on the first call only, so a
	/// later change does not reach an instance that already exists.
	/// </summary>
	public const string BATTLE_CONSTANT_URL = "TableData/BATTLE_CONSTANT";
	public const string PRICING_TABLES_URL = "TableData/PRICING_TABLES";
	public const string VAULT_INFO_URL = "TableData/VAULT_INFO";
	public const string WAREHOUSE_INFO_URL = "TableData/WAREHOUSE_INFO";
	public const string TRICKLE_INFO_URL = "TableData/TRICKLE_INFO";
	public const string RESOURCE_ABUNDANCE_INFO_URL = "TableData/RESOURCE_ABUNDANCE_INFO";
	public const string RESOURCE_NODE_RATE_INFO_URL = "TableData/RESOURCE_NODE_RATE_INFO";
	public const string TRAINING_INFO_URL = "TableData/TRAINING_INFO";
	public const string PVP_ACCOLADE_INFO_URL = "TableData/PVP_ACCOLADE_INFO";
	public const string TIPS_AND_TRICKS_URL = "TableData/TIPS_AND_TRICKS";
	/// <summary>
	/// The table of the patches themselves, whose rows are keyed by PATCH_ID.
	/// </summary>
	public const string s_strPatch_URL = "TableData/PATCH_INFO";
	public const string MAP_UNIT_URL = "TableData/MAP_UNIT";
	/// <summary>
	/// These two end in _TABLE_PATH rather than _URL but point into the same TableData folder, so a
	/// search for _URL misses them.
	/// </summary>
	public const string RECOMMEND_REWARD_TABLE_PATH = "TableData/RECOMMEND_REWARD";
	public const string SUPPORTER_REWARD_TABLE_PATH = "TableData/SUPPORTER_REWARD";

	/// <summary>
	/// The item tables, with ITEMTYPE_INFO first and then one table per item group.
	/// </summary>
	public const string ITEMTYPE_INFO_URL = "TableData/ITEMTYPE_INFO";
	public const string ITEM_RESOURCE_URL = "TableData/ITEM_RESOURCE";
	public const string ITEM_QUEST_URL = "TableData/ITEM_QUEST";
	public const string ITEM_COMPOUND_URL = "TableData/ITEM_COMPOUND";
	public const string ITEM_MISC_URL = "TableData/ITEM_MISC";
	public const string ITEM_FUSION_MATERIAL_URL = "TableData/ITEM_FUSION_MATERIAL";
	public const string ITEM_PROMOTION_MATERIAL_URL = "TableData/ITEM_PROMOTION_MATERIAL";

	/// <summary>
	/// The character and battle tables: kinds, ranks, enhancement, stats, levels, skills and the
	/// battle maps.
	/// </summary>
	public const string CHARKIND_INFO_URL = "TableData/CHARKIND_INFO";
	public const string CHARKIND_RANKINFO_URL = "TableData/CHARKIND_RANKINFO";
	public const string CHARKIND_ENHANCE_URL = "TableData/CHARKIND_ENHANCE";
	public const string CHARKIND_STATINFO_URL = "TableData/CHARKIND_STATINFO";
	public const string LEVEL_INFO_URL = "TableData/LEVEL_INFO";
	public const string ENHANCE_RECIPE_URL = "TableData/ENHANCE_RECIPE";
	public const string FUS_REQUIREMENTS_URL = "TableData/FUS_REQUIREMENTS";
	public const string ENTITY_INFO_URL = "TableData/ENTITY_INFO";
	public const string BATTLESKILL_INFO_URL = "TableData/BATTLESKILL_INFO";
	public const string ABILITY_NOTIF_URL = "TableData/ABILITY_NOTIF";
	public const string BASE_BATTLE_PLATE_URL = "TableData/BASE_BATTLE_PLATE";
	public const string BASE_BATTLE_MAP_URL = "TableData/BASE_BATTLE_MAP";
	public const string INFIBATTLE_SQUAD_SIZE_URL = "TableData/INFIBATTLE_SQUAD_SIZE";
	/// <summary>
	/// Its rows are CAMERA_INFO records keyed by CHARKIND, and it needs a row "0" for the kinds
	/// that have none.
	/// </summary>
	public const string CAMERA_INFO_URL = "TableData/CAMERA_INFO";
}
