/*
 * Row types of the item tables and ITEMINFO, an item catalogue entry. Every row keys by the
 * decimal text of its id column; ITEMTYPE_INFO parses its part into an enum and its ATB into bits
 * when read, while the ITEM_* rows keep ATB as raw text. NrBaseTableManager passes the ITEM_* rows
 * to ItemManager after loading; ITEMINFO holds per-item fields and tests attribute bits with
 * IsItemATB.
 */
using System;
using GAME;
using TsLibs;

// Item type row: part of the item (equip slot family), options, attributes, name text.
public class ITEMTYPE_INFO : NrTableData
{
	/// <summary>
	/// Key; GetItemTypeInfo finds a row only by this number's decimal text.
	/// </summary>
	public int ITEMTYPE;
	public eITEM_PART ITEMPART;
	public int OPTION1;
	public int OPTION2;
	/// <summary>
	/// Bits OR-ed from the ATB text, e.g. "0x100|1" gives 257.
	/// </summary>
	public long ATB;
	public string TEXTKEY = string.Empty;

	public override void SetData(TsDataReader.Row row)
	{
		ITEMTYPE = row.getInt("ITEMTYPE");
		ITEMPART = NrTableUtil.ParseEnum<eITEM_PART>(row.getString("ITEMPART"));
		OPTION1 = row.getInt("OPTION1");
		OPTION2 = row.getInt("OPTION2");
		ATB = NrTSingleton<NkATB_Manager>.Instance.ParseItemATB(row.getString("ATB"));
		TEXTKEY = row.getString("TEXTKEY");
	}

	public override string GetKey()
	{
		return ITEMTYPE.ToString();
	}
}

/// <summary>
/// Resource item row, handed to ItemManager.AddResource.
/// </summary>
public class ITEM_RESOURCE : NrTableData
{
	public int ITEMUNIQUE;
	public string TYPECODE = string.Empty;
	public string TEXTKEY = string.Empty;
	public string TEXTKEY_TOOLTIP = string.Empty;
	public string ENG_NAME = string.Empty;
	/// <summary>
	/// Raw ATB text, not turned into bits here, unlike ITEMTYPE_INFO.ATB.
	/// </summary>
	public string ATB = string.Empty;
	public int SORT_ORDER;
	public string m_strIconFile = string.Empty;
	/// <summary>
	/// ICON_INDEX is cast to short, so only values in -32768..32767 keep their value.
	/// </summary>
	public short m_shIconIndex;
	public string MATERIALCODE = string.Empty;
	public string TEXT_COLOR_CODE = string.Empty;

	public override void SetData(TsDataReader.Row row)
	{
		ITEMUNIQUE = row.getInt("ITEMUNIQUE");
		TYPECODE = row.getString("TYPECODE");
		TEXTKEY = row.getString("TEXTKEY");
		TEXTKEY_TOOLTIP = row.getString("TEXTKEY_TOOLTIP");
		ENG_NAME = row.getString("ENG_NAME");
		ATB = row.getString("ATB");
		SORT_ORDER = row.getInt("SORT_ORDER");
		m_strIconFile = row.getString("ICON_FILE");
		m_shIconIndex = (short)row.getInt("ICON_INDEX");
		MATERIALCODE = row.getString("MATERIALCODE");
		TEXT_COLOR_CODE = row.getString("TEXT_COLOR_CODE");
	}

	public override string GetKey()
	{
		return ITEMUNIQUE.ToString();
	}
}

/// <summary>
/// Quest item row, handed to AddQuest.
/// </summary>
public class ITEM_QUEST : NrTableData
{
	public int ITEMUNIQUE;
	public string TYPECODE = string.Empty;
	public string TEXTKEY = string.Empty;
	public string TEXTKEY_TOOLTIP = string.Empty;
	public string ENG_NAME = string.Empty;
	public string ATB = string.Empty;
	public int USEDATE;
	public int SORT_ORDER;
	public long PRICE;
	public string m_strIconFile = string.Empty;
	public short m_shIconIndex;
	public string MATERIALCODE = string.Empty;
	/// <summary>
	/// Read from the FUNCTION column.
	/// </summary>
	public int ItemFunc;

	public override void SetData(TsDataReader.Row row)
	{
		ITEMUNIQUE = row.getInt("ITEMUNIQUE");
		TYPECODE = row.getString("TYPECODE");
		TEXTKEY = row.getString("TEXTKEY");
		TEXTKEY_TOOLTIP = row.getString("TEXTKEY_TOOLTIP");
		ENG_NAME = row.getString("ENG_NAME");
		ATB = row.getString("ATB");
		USEDATE = row.getInt("USEDATE");
		SORT_ORDER = row.getInt("SORT_ORDER");
		PRICE = row.getLong("PRICE");
		m_strIconFile = row.getString("ICON_FILE");
		m_shIconIndex = (short)row.getInt("ICON_INDEX");
		MATERIALCODE = row.getString("MATERIALCODE");
		ItemFunc = row.getInt("FUNCTION");
	}

	public override string GetKey()
	{
		return ITEMUNIQUE.ToString();
	}
}

/// <summary>
/// Compound item row for AddCompound; its attribute text lives in m_strATB, not ATB.
/// </summary>
public class ITEM_COMPOUND : NrTableData
{
	public int ITEMUNIQUE;
	public string TYPECODE = string.Empty;
	public string TEXTKEY = string.Empty;
	public string ENG_NAME = string.Empty;
	public string m_strIconFile = string.Empty;
	public int SKILLUNIQUE;
	public string m_strATB = string.Empty;

	public override void SetData(TsDataReader.Row row)
	{
		ITEMUNIQUE = row.getInt("ITEMUNIQUE");
		TYPECODE = row.getString("TYPECODE");
		TEXTKEY = row.getString("TEXTKEY");
		ENG_NAME = row.getString("ENG_NAME");
		m_strIconFile = row.getString("ICON_FILE");
		SKILLUNIQUE = row.getInt("SKILLUNIQUE");
		// Read from the ATB column into m_strATB.
		m_strATB = row.getString("ATB");
	}

	public override string GetKey()
	{
		return ITEMUNIQUE.ToString();
	}
}

/// <summary>
/// Misc item row for AddMisc: type code, English name and raw ATB only.
/// </summary>
public class ITEM_MISC : NrTableData
{
	public int ITEMUNIQUE;
	public string TYPECODE = string.Empty;
	public string ENG_NAME = string.Empty;
	public string ATB = string.Empty;

	public override void SetData(TsDataReader.Row row)
	{
		ITEMUNIQUE = row.getInt("ITEMUNIQUE");
		TYPECODE = row.getString("TYPECODE");
		ENG_NAME = row.getString("ENG_NAME");
		ATB = row.getString("ATB");
	}

	public override string GetKey()
	{
		return ITEMUNIQUE.ToString();
	}
}

/// <summary>
/// Fusion material row for AddFusionMaterial; EXP, CLASS and TIER come straight from their columns.
/// </summary>
public class ITEM_FUSION_MATERIAL : NrTableData
{
	public int ITEMUNIQUE;
	public string TYPECODE = string.Empty;
	public string TEXTKEY = string.Empty;
	public string ICON = string.Empty;
	public string ATB = string.Empty;
	public int EXP;
	public string CLASS = string.Empty;
	public int TIER;

	public override void SetData(TsDataReader.Row row)
	{
		ITEMUNIQUE = row.getInt("ITEMUNIQUE");
		TYPECODE = row.getString("TYPECODE");
		TEXTKEY = row.getString("TEXTKEY");
		ICON = row.getString("ICON");
		ATB = row.getString("ATB");
		EXP = row.getInt("EXP");
		CLASS = row.getString("CLASS");
		TIER = row.getInt("TIER");
	}

	public override string GetKey()
	{
		return ITEMUNIQUE.ToString();
	}
}

/// <summary>
/// Promotion material row for AddPromotionMaterial; its English name column is ENGNAME, not
/// ENG_NAME.
/// </summary>
public class ITEM_PROMOTION_MATERIAL : NrTableData
{
	public int ITEMUNIQUE;
	public string TYPECODE = string.Empty;
	public string TEXTKEY = string.Empty;
	public string ENGNAME = string.Empty;
	public string ICON = string.Empty;
	public string ATB = string.Empty;
	public string OPTION = string.Empty;
	public string CLASS = string.Empty;
	public int TIER;

	public override void SetData(TsDataReader.Row row)
	{
		ITEMUNIQUE = row.getInt("ITEMUNIQUE");
		TYPECODE = row.getString("TYPECODE");
		TEXTKEY = row.getString("TEXTKEY");
		ENGNAME = row.getString("ENGNAME");
		ICON = row.getString("ICON");
		ATB = row.getString("ATB");
		// OPTION is kept as text; of the rows here only promotion materials have it.
		OPTION = row.getString("OPTION");
		CLASS = row.getString("CLASS");
		TIER = row.getInt("TIER");
	}

	public override string GetKey()
	{
		return ITEMUNIQUE.ToString();
	}
}

// One entry of the item catalogue (ItemManager), built from the ITEM_* rows.
public class ITEMINFO
{
	/// <summary>
	/// Item id; the ITEM_* rows key by the same number.
	/// </summary>
	public int m_nItemUnique;
	public int m_nItemType;
	public string m_strTextKey = string.Empty;
	public string m_strToolTipTextKey = string.Empty;
	public string m_strEnglishName = string.Empty;
	public string m_strIconFile = string.Empty;
	public int m_nIconIndex;
	public string m_strMaterialCode = string.Empty;
	public string m_strTextColorCode = string.Empty;
	public string m_strAnimationName = string.Empty;
	/// <summary>
	/// Attribute bits that IsItemATB tests.
	/// </summary>
	public long m_nATB;
	public int m_nSortOrder;
	public long m_nPrice;
	public int m_nUseDate;
	public int m_nUseMinLevel;
	public int m_nUseMaxLevel;
	/// <summary>
	/// Function code of eITEM_SUPPLY_FUNCTION; as a byte it holds 0..255.
	/// </summary>
	public byte m_nFunctions;
	/// <summary>
	/// Four parameter slots, created with each entry, all 0 at first.
	/// </summary>
	public int[] m_nParam = new int[4];
	public int m_nSkillUnique;
	public int m_nExp;
	public int m_nTier;
	public string m_szClass = string.Empty;
	public string m_szOption = string.Empty;
	/// <summary>
	/// Whole source rows for fusion and promotion materials; null until assigned.
	/// </summary>
	public ITEM_FUSION_MATERIAL fusionMat;
	public ITEM_PROMOTION_MATERIAL promoMat;

	public bool IsItemATB(long atb)
	{
		// True when any bit of atb is set here, not all: with m_nATB 9, IsItemATB(8) and
		// IsItemATB(12) are true, IsItemATB(4) is false, and atb 0 is always false.
		return (m_nATB & atb) != 0;
	}

	public int GetUseMinLevel(ITEM item)
	{
		// The item argument is not read; the result is the stored minimum level alone.
		return m_nUseMinLevel;
	}
}
