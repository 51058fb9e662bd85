/*
 * Builds a client-side item catalogue keyed by item unique number and answers lookups against it.
 * The Add methods turn table rows (fusion and promotion materials, compounds, misc, resources,
 * quests) into ITEMINFO records in one sorted dictionary, and a later row with the same unique
 * replaces the earlier one. Most queries read that dictionary first. For type-level data they pass
 * the record's item type, as decimal text, to NrBaseTableManager. The constructor fills code
 * tables that turn text codes in rows into part, type and option numbers. Icon loaders and
 * per-part arrays are built on first request and kept.
 */
using GAME;

using System;
using System.Collections.Generic;
using UnityEngine;

public class ItemManager : NrTSingleton< ItemManager >
{
	/// <summary>
	/// The constructor is private, so instances come only through the NrTSingleton base. It
	/// replaces the parsers created by the field initializers and then registers the code strings,
	/// so TYPECODE lookups in the Add methods can resolve.
	/// </summary>
	private ItemManager()
	{
		this.m_gCollection = new Dictionary<Int32, UIBaseInfoLoader>();
		this.m_kItemPartCodeInfo = new NkValueParse<eITEM_PART>();
		this.m_kItemTypeCodeInfo = new NkValueParse<int>();
		this.m_kItemOptionCodeInfo = new NkValueParse<int>();

		this.SetItemDataCode();
	}
	#region Data Code Parsing
	/// <summary>
	/// Icon loader cache keyed by item unique, filled only by GetItemTexture.
	/// </summary>
	private Dictionary< Int32 , UIBaseInfoLoader >		m_gCollection;
	/// <summary>
	/// Master catalogue. A SortedDictionary, so every enumeration (Get_Values, GetItemUnique,
	/// GetPromotionMaterials) visits records in ascending unique order.
	/// </summary>
	private SortedDictionary<int, ITEMINFO>				m_cdItemTotal = new SortedDictionary<int, ITEMINFO>();
	/// <summary>
	/// Per-part arrays built once by Get_Values. The Add methods never touch this, so a part
	/// already built keeps its old contents.
	/// </summary>
	private SortedDictionary<eITEM_PART, ITEMINFO[]>	m_cdItemPartSort = new SortedDictionary<eITEM_PART, ITEMINFO[]>();

	/// <summary>
	/// Text code to value tables for part, type and option codes, filled by SetItemDataCode.
	/// </summary>
	private NkValueParse<eITEM_PART>	m_kItemPartCodeInfo = new NkValueParse<eITEM_PART>();
	private NkValueParse<int>			m_kItemTypeCodeInfo = new NkValueParse<int>();
	private NkValueParse<int>			m_kItemOptionCodeInfo = new NkValueParse<int>();

	private Dictionary<string, int>		m_gWeaponAssetToUnique = new Dictionary<string, int>();

	/// <summary>
	/// Returns the live dictionary itself, so a caller that adds or removes entries changes the
	/// catalogue every other method reads.
	/// </summary>
	public SortedDictionary<int, ITEMINFO> Get_Total_Collection()
	{
		return this.m_cdItemTotal;
	}

	/// <summary>
	/// Returns the cached array for the part if there is one. Otherwise it scans every record,
	/// classifies each unique with Protocol_Item.GetStaticItemPart (not the type table used by
	/// GetItemPartByItemUnique), sorts by m_nSortOrder and caches the result. A part with no items
	/// caches an empty array.
	/// </summary>
	public ITEMINFO[] Get_Values(eITEM_PART nItemPart)
	{
		if (this.m_cdItemPartSort.ContainsKey(nItemPart))
		{
			return this.m_cdItemPartSort[nItemPart];
		}

		List<ITEMINFO> cdTarget = new List<ITEMINFO>();

		foreach (ITEMINFO cItem in this.m_cdItemTotal.Values)
		{
			if (Protocol_Item.GetStaticItemPart(cItem.m_nItemUnique) == nItemPart)
				cdTarget.Add(cItem);
		}


		// List.Sort is not stable, so records with equal m_nSortOrder may come out in either
		// relative order.
		cdTarget.Sort((ITEMINFO a_cX, ITEMINFO a_cY) =>
		{
			return	a_cX.m_nSortOrder.CompareTo(a_cY.m_nSortOrder);
		});

		// Add cannot collide here, because a key that already exists returned from the ContainsKey
		// check above.
		this.m_cdItemPartSort.Add(nItemPart, cdTarget.ToArray());

		return this.m_cdItemPartSort[nItemPart];
	}

	/// <summary>
	/// Registers every code the row parsers use. For example, a row whose TYPECODE is "SUPPLY"
	/// resolves to type 4. "QUEST" and "COMPOUND" appear in both the part and the type tables, but
	/// each table is separate, so they map to different values without clashing.
	/// </summary>
	public void SetItemDataCode()
	{
		this.m_kItemPartCodeInfo.InsertCodeValue("ACCESSORY", eITEM_PART.ITEM_PART_ACCESSORY);
		this.m_kItemPartCodeInfo.InsertCodeValue("SOLDIER", eITEM_PART.ITEM_PART_SOLDIER);
		this.m_kItemPartCodeInfo.InsertCodeValue("MATERIAL", eITEM_PART.ITEM_PART_MATERIAL);
		this.m_kItemPartCodeInfo.InsertCodeValue("BOX", eITEM_PART.ITEM_PART_BOX);
		this.m_kItemPartCodeInfo.InsertCodeValue("SUPPLY", eITEM_PART.ITEM_PART_SUPPLY);
		this.m_kItemPartCodeInfo.InsertCodeValue("TOOL", eITEM_PART.ITEM_PART_TOOL);
		this.m_kItemPartCodeInfo.InsertCodeValue("ETC", eITEM_PART.ITEM_PART_ETC);
		this.m_kItemPartCodeInfo.InsertCodeValue("QUEST", eITEM_PART.ITEM_PART_QUEST);
		this.m_kItemPartCodeInfo.InsertCodeValue("CASH", eITEM_PART.ITEM_PART_CASH);
		this.m_kItemPartCodeInfo.InsertCodeValue("COMPOUND", eITEM_PART.ITEM_PART_COMPOUND);

		this.m_kItemTypeCodeInfo.InsertCodeValue("QUEST", 1);
		this.m_kItemTypeCodeInfo.InsertCodeValue("GZ_FUSION_MATERIAL", 2);
		this.m_kItemTypeCodeInfo.InsertCodeValue("GZ_PROMOTION_MATERIAL", 3);
		this.m_kItemTypeCodeInfo.InsertCodeValue("SUPPLY", 4);
		this.m_kItemTypeCodeInfo.InsertCodeValue("TICKET", 5);
		this.m_kItemTypeCodeInfo.InsertCodeValue("COMPOUND", 6);
		this.m_kItemTypeCodeInfo.InsertCodeValue("RESOURCE", 7);
		this.m_kItemTypeCodeInfo.InsertCodeValue("MAIL", 8);

		this.m_kItemOptionCodeInfo.InsertCodeValue("DAMAGE", 1);
		this.m_kItemOptionCodeInfo.InsertCodeValue("DEFENSE", 2);
		this.m_kItemOptionCodeInfo.InsertCodeValue("CRITICAL", 3);
		this.m_kItemOptionCodeInfo.InsertCodeValue("HPPLUS", 4);
		this.m_kItemOptionCodeInfo.InsertCodeValue("MPPLUS", 5);
		this.m_kItemOptionCodeInfo.InsertCodeValue("HITRATE", 6);
		this.m_kItemOptionCodeInfo.InsertCodeValue("EVASION", 7);
	}

	public eITEM_PART GetItemPart(string itempartcode)
	{
		return this.m_kItemPartCodeInfo.GetValue(itempartcode);
	}

	/// <summary>
	/// Resolves the part through the record's item type and the type table. It returns
	/// ITEM_PART_NONE when the unique has no record.
	/// </summary>
	public eITEM_PART GetItemPart(int itemunique)
	{
		ITEMINFO pkItemInfo = this.GetItemInfo(itemunique);
		if (pkItemInfo == null)
		{
			return eITEM_PART.ITEM_PART_NONE;
		}

		return this.GetItemPartByItemType(pkItemInfo.m_nItemType);
	}

	/// <summary>
	/// Non-positive types return NONE without touching the table. Otherwise the type is looked up
	/// by its decimal text, e.g. 4 becomes "4", and the row's ITEMPART is returned.
	/// </summary>
	public eITEM_PART GetItemPartByItemType(int itemType)
	{
		if (itemType <= 0)
		{
			return eITEM_PART.ITEM_PART_NONE;
		}

		return NrTSingleton<NrBaseTableManager>.Instance.GetItemTypeInfo(itemType.ToString()).ITEMPART;
	}

	public int GetItemOption(string itemOptioncode)
	{
		return this.m_kItemOptionCodeInfo.GetValue(itemOptioncode);
	}

	/// <summary>
	/// Reads type-level options rather than anything stored on the item: index 0 gives OPTION1,
	/// index 1 gives OPTION2, and any other index, an unknown unique or a missing type row gives 0.
	/// </summary>
	public int GetItemOption(int itemUnique, int itemOption)
	{
		ITEMTYPE_INFO pkItemInfo = this.GetItemTypeInfo(itemUnique);
		if (pkItemInfo == null)
		{
			return 0;
		}

		if (0 == itemOption)
		{
			return pkItemInfo.OPTION1;
		}
		else if (1 == itemOption)
		{
			return pkItemInfo.OPTION2;
		}

		return 0;
	}

	public int GetItemOptionByItemUnique(int itemunique, int itemoption)
	{
		return this.GetItemOption(itemunique, itemoption);
	}

	public int GetItemType(string itemtypecode)
	{
		return this.m_kItemTypeCodeInfo.GetValue(itemtypecode);
	}

	/// <summary>
	/// Non-positive types return the marker "NULL", and a type with no table row returns "NULLL",
	/// so callers can tell the two cases apart. Otherwise the type row's TEXTKEY is localized.
	/// </summary>
	public string GetItemTypeName(eITEM_TYPE eItemType)
	{
		int itemtypecode = (int)eItemType;
		if (itemtypecode <= 0)
		{
			return "NULL";
		}

		ITEMTYPE_INFO type = NrTSingleton<NrBaseTableManager>.Instance.GetItemTypeInfo(itemtypecode.ToString());
		if (type == null)
		{
			return "NULLL";
		}

		return NrTSingleton<NrTextMgr>.Instance.GetTextFromItem(type.TEXTKEY);
	}

	/// <summary>
	/// Returns 0 for non-positive or unknown uniques, since GetItemInfo returns null for both.
	/// </summary>
	public int GetItemType(int itemunique)
	{
		ITEMINFO pkItemInfo = this.GetItemInfo(itemunique);
		if (pkItemInfo == null)
		{
			return 0;
		}

		return pkItemInfo.m_nItemType;
	}

	/// <summary>
	/// Shifts the enum value by job: CLASS_TYPE0_MELEE subtracts 2, CLASS_TYPE0_RANGE subtracts 1,
	/// and any other job keeps basetype. For example, a basetype valued 10 becomes 8 for the first
	/// and 9 for the second.
	/// </summary>
	public eITEM_TYPE GetItemTypeByCharJopType(eITEM_TYPE basetype, byte jobtype)
	{
		eCharJopType characterjobType = (eCharJopType)jobtype;

		eITEM_TYPE typeValue = basetype;
		switch (characterjobType)
		{
		case eCharJopType.CLASS_TYPE0_MELEE:
			typeValue = basetype - 2;
			break;
		case eCharJopType.CLASS_TYPE0_RANGE:
			typeValue = basetype - 1;
			break;
		case eCharJopType.CLASS_TYPE1_MELEE:
		default:
			break;
		}

		return typeValue;
	}

	public eITEM_TYPE GetItemTypeByItemUnique(int itemunique)
	{
		return ( eITEM_TYPE )GetItemType( itemunique );
	}

	/// <summary>
	/// Casts the item-type number straight to the position enum, so the result is whichever
	/// position value has that number. GetPosTypeByItemType instead maps types to positions
	/// explicitly.
	/// </summary>
	public eITEM_POSTYPE GetItemPosTypeByItemUnique(int itemunique)
	{
		return ( eITEM_POSTYPE )GetItemType( itemunique );
	}

	/// <summary>
	/// Chain used by most type-level queries: unique to ITEMINFO.m_nItemType, then to the type
	/// table row keyed by the type's text. It returns null for a non-positive unique, an unknown
	/// unique, or a type of 0 or below.
	/// </summary>
	public ITEMTYPE_INFO GetItemTypeInfo(int itemunique)
	{
		if (itemunique <= 0)
		{
			return null;
		}

		int itemtype = this.GetItemType(itemunique);
		if (itemtype <= 0)
		{
			return null;
		}

		return NrTSingleton<NrBaseTableManager>.Instance.GetItemTypeInfo(itemtype.ToString());
	}

	/// <summary>
	/// Takes an item unique despite the name. Tickets, VP, compound and quest types get their own
	/// positions, every other known item goes to the bag, and an unknown unique gives
	/// ITEM_POSTYPE_NONE.
	/// </summary>
	public eITEM_POSTYPE GetPosTypeByItemType(int itemunique)
	{
		ITEMINFO pkItemInfo = this.GetItemInfo(itemunique);
		if (pkItemInfo == null)
		{
			return eITEM_POSTYPE.ITEM_POSTYPE_NONE;
		}

		switch (( eITEM_TYPE )pkItemInfo.m_nItemType)
		{
		case GAME.eITEM_TYPE.ITEM_RES_TICKET:
			return GAME.eITEM_POSTYPE.ITEM_POSTYPE_TICKET;
		case eITEM_TYPE.ITEM_VP:
			return eITEM_POSTYPE.ITEM_POSTYPE_CASH;
		case eITEM_TYPE.ITEM_COMPOUND:
			return eITEM_POSTYPE.ITEM_POSTYPE_COMPOUND;
		case eITEM_TYPE.ITEM_QUEST:
			return eITEM_POSTYPE.ITEM_POSTYPE_QUEST;
		default:
			break;
		}

		return eITEM_POSTYPE.ITEM_POSTYPE_BAG;
	}

	/// <summary>
	/// Part from the type table row, which can differ from the Protocol_Item classification
	/// Get_Values uses.
	/// </summary>
	public eITEM_PART GetItemPartByItemUnique(int itemunique)
	{
		ITEMTYPE_INFO pkItemInfo = this.GetItemTypeInfo(itemunique);
		if (pkItemInfo != null)
			return pkItemInfo.ITEMPART;
		return eITEM_PART.ITEM_PART_NONE;
	}

	public eEQUIP_ITEM GetEquipItemPos(int itemunique)
	{
		ITEMINFO kItemInfo = this.GetItemInfo(itemunique);
		if (kItemInfo == null)
		{
			return eEQUIP_ITEM.MAX_EQUIP_ITEM;
		}

		return eEQUIP_ITEM.MAX_EQUIP_ITEM;
	}

	/// <summary>
	/// An unknown unique returns the empty string. Otherwise the localized name is passed through
	/// CTextParser.ReplaceParam into strTemp, and whatever that writes is returned.
	/// </summary>
	public string GetItemNameByItemUnique(int itemunique)
	{
		string strTemp = string.Empty;
		ITEMINFO pkItemInfo = null;
		if (this.m_cdItemTotal.TryGetValue(itemunique, out pkItemInfo))
		{
			string strItem = NrTSingleton<NrTextMgr>.Instance.GetTextFromItem(pkItemInfo.m_strTextKey);
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strTemp, strItem);
		}
		return strTemp;
	}

	/// <summary>
	/// Returns null for a non-positive unique and "Miss Item Unique : 123" for an unknown unique
	/// 123. A known item with rank 0 or below gets the plain name. Otherwise interface text "1040"
	/// is filled with the "grade" and "targetname" parameters.
	/// </summary>
	public string GetItemNameByItemUnique(int itemunique, int rank)
	{
		if (itemunique <= 0)
		{
			return null;
		}

		string temp = "Miss Item Unique : " + itemunique;
		ITEMINFO pkItemInfo = null;
		if (this.m_cdItemTotal.TryGetValue(itemunique, out pkItemInfo))
		{
			if (rank <= 0)
			{
				temp = this.GetItemNameByItemUnique(itemunique);
			}
			else
			{
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref temp, NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("1040"),
																 "grade", rank.ToString(),
																 "targetname", this.GetItemNameByItemUnique(itemunique));
			}
		}
		return temp;
	}

	/// <summary>
	/// Takes the rank from m_nOption[2]. Rank 0 gives the plain name, and any other value is
	/// prefixed with RankTextColor's colour. A null item returns "Item == null".
	/// </summary>
	public string GetItemNameByItemUnique(ITEM a_cItem)
	{
		if (null != a_cItem)
		{
			int rankvalue =  a_cItem.m_nOption[2];

			string	name = "NoName";

			string itemName		= NrTSingleton<ItemManager>.Instance.GetItemNameByItemUnique(a_cItem.m_nItemUnique);

			if (0 == rankvalue)
			{
				name = itemName;
			}
			else
			{
				name = RankTextColor(rankvalue) + itemName;
			}

			return name;
		}

		return "Item == null";
	}

	/// <summary>
	/// Returns the cached loader when there is one. Otherwise it builds one only for a catalogued
	/// unique and caches it, so an unknown unique returns null and is retried on the next call. A
	/// cached loader is not rebuilt when its record is later replaced.
	/// </summary>
	public UIBaseInfoLoader GetItemTexture(int itemunique)
	{
		if (this.m_gCollection.ContainsKey(itemunique))
		{
			return this.m_gCollection[itemunique];
		}

		ITEMINFO pkItemInfo = null;
		if (this.m_cdItemTotal.TryGetValue(itemunique, out pkItemInfo))
		{
			UIBaseInfoLoader temp = new UIBaseInfoLoader();
			temp.Tile = SpriteTile.SPRITE_TILE_MODE.NONE;

			temp.Material = NrTSingleton<UnityForms.UIDataManager>.Instance.GetString(	NrTSingleton<UnityForms.UIDataManager>.Instance.FilePath,
																						"Material/Item_Icon/", pkItemInfo.m_strIconFile +
																						NrTSingleton<UnityForms.UIDataManager>.Instance.AddFilePath);

			// The sheet is read as 20 cells per row, each 51 pixels apart, with a 50×50 rectangle
			// per icon. Integer arithmetic runs before the float conversion. For index 43: x = (43
			// % 20) * 51 = 153 and y = (43 / 20) * 51 = 102, giving Rect(153, 102, 50, 50).
			float x = pkItemInfo.m_nIconIndex % 20 * 51;
			float y = pkItemInfo.m_nIconIndex / 20 * 51;
			temp.UVs = new Rect(x, y, 50, 50);

			temp.StyleName = itemunique.ToString();

			this.m_gCollection.Add(itemunique, temp);

			return temp;
		}

		return null;
	}

	public string GetItemStrIconFile(int itemunique)
	{
		ITEMINFO pkItemInfo = null;
		if (this.m_cdItemTotal.TryGetValue(itemunique, out pkItemInfo))
		{
			return pkItemInfo.m_strIconFile;
		}

		return null;
	}

	/// <summary>
	/// Central lookup that most methods go through. Non-positive uniques return null silently,
	/// while positive uniques missing from the catalogue are logged through TsLog.LogOnlyEditor
	/// before returning null.
	/// </summary>
	public ITEMINFO GetItemInfo(int itemunique)
	{
		if (itemunique <= 0)
		{
			return null;
		}

		if (this.m_cdItemTotal.ContainsKey(itemunique))
		{
			return this.m_cdItemTotal[itemunique];
		}

		TsLog.LogOnlyEditor(	"ItemManager.GetItemInfo() Null ItemUnique "
					+ itemunique);

		return null;
	}

	/// <summary>
	/// True when the type row's ATB mask shares any bit with atb. For example, a mask of 10 (binary
	/// 1010) and atb 8 give 8, which is greater than 0, so the result is true. An unknown unique or
	/// a missing type row gives false.
	/// </summary>
	public bool IsItemTypeATB(int itemunique, Int64 atb)
	{
		ITEMTYPE_INFO pkItemInfo = this.GetItemTypeInfo( itemunique );
		if (pkItemInfo != null && ( pkItemInfo.ATB & atb ) > 0)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Checks item-level attributes stored on the record, unlike IsItemTypeATB, which checks the
	/// type row.
	/// </summary>
	public bool IsItemATB(int itemunique, Int64 atb)
	{
		ITEMINFO pkItemInfo = this.GetItemInfo(itemunique);
		if (pkItemInfo != null)
		{
			return pkItemInfo.IsItemATB(atb);
		}

		return false;
	}

	/// <summary>
	/// Accessories, judged by the type table's part, are always usable. Any other item needs bit
	/// value 8 in its item-level attributes.
	/// </summary>
	public bool IsUsableItem( int itemunique )
	{
		GAME.eITEM_PART nType = NrTSingleton<ItemManager>.Instance.GetItemPartByItemUnique(itemunique);
		if (nType == GAME.eITEM_PART.ITEM_PART_ACCESSORY)
		{
			return true;
		}

		if (!this.IsItemATB(itemunique, 8L))
		{
			return false;
		}

		return true;
	}

	public string GetItemMaterialCode(int itemunique)
	{
		ITEMINFO pkItemInfo = this.GetItemInfo(itemunique);
		if (pkItemInfo == null)
		{
			return null;
		}

		return pkItemInfo.m_strMaterialCode;
	}

	/// <summary>
	/// Among the Add methods shown, only AddQuest sets m_nPrice.
	/// </summary>
	public Int64 GetItemPrice(int itemunique)
	{
		ITEMINFO pkItemInfo = this.GetItemInfo(itemunique);
		if (pkItemInfo == null)
		{
			return 0;
		}

		return pkItemInfo.m_nPrice;
	}

	/// <summary>
	/// Keeps the source row in fusionMat and resolves m_nItemType from the row's TYPECODE through
	/// the type code table.
	/// </summary>
	public void AddFusionMaterial(ITEM_FUSION_MATERIAL pkItem)
	{
		ITEMINFO kInfo = new ITEMINFO();
		kInfo.m_nItemUnique = pkItem.ITEMUNIQUE;
		kInfo.fusionMat = pkItem;
		kInfo.m_nItemType = NrTSingleton<ItemManager>.Instance.GetItemType(pkItem.TYPECODE);
		kInfo.m_strTextKey = pkItem.TEXTKEY;
		kInfo.m_strEnglishName = pkItem.TYPECODE;
		kInfo.m_strIconFile = pkItem.ICON;
		kInfo.m_nATB = NrTSingleton<NkATB_Manager>.Instance.ParseItemATB(pkItem.ATB);
		kInfo.m_nExp = pkItem.EXP;
		kInfo.m_szClass = pkItem.CLASS;
		kInfo.m_nTier = pkItem.TIER;

		// Insert or replace: a later row with the same unique wins. Icon loaders and per-part
		// arrays already built from the earlier record stay cached.
		if (this.m_cdItemTotal.ContainsKey(kInfo.m_nItemUnique))
		{
			this.m_cdItemTotal[kInfo.m_nItemUnique] = kInfo;
		}
		else
		{
			this.m_cdItemTotal.Add(kInfo.m_nItemUnique, kInfo);
		}
	}

	/// <summary>
	/// Keeps the source row in promoMat. GetPromotionMaterials later collects these records by
	/// their resolved type 3.
	/// </summary>
	public void AddPromotionMaterial(ITEM_PROMOTION_MATERIAL pkItem)
	{
		ITEMINFO kInfo = new ITEMINFO();

		kInfo.m_nItemUnique = pkItem.ITEMUNIQUE;
		kInfo.promoMat = pkItem;
		kInfo.m_nItemType = NrTSingleton<ItemManager>.Instance.GetItemType(pkItem.TYPECODE);
		kInfo.m_strTextKey = pkItem.TEXTKEY;
		kInfo.m_strEnglishName = pkItem.ENGNAME;
		kInfo.m_strIconFile = pkItem.ICON;
		kInfo.m_nATB = NrTSingleton<NkATB_Manager>.Instance.ParseItemATB(pkItem.ATB);
		kInfo.m_szOption = pkItem.OPTION;
		kInfo.m_szClass = pkItem.CLASS;
		kInfo.m_nTier = pkItem.TIER;

		if (this.m_cdItemTotal.ContainsKey(kInfo.m_nItemUnique))
		{
			this.m_cdItemTotal[kInfo.m_nItemUnique] = kInfo;
		}
		else
		{
			this.m_cdItemTotal.Add(kInfo.m_nItemUnique, kInfo);
		}
	}

	/// <summary>
	/// Only this Add method sets m_nSkillUnique.
	/// </summary>
	public void AddCompound(ITEM_COMPOUND pkItem)
	{
		ITEMINFO kInfo = new ITEMINFO();
		kInfo.m_nItemUnique = pkItem.ITEMUNIQUE;
		kInfo.m_nItemType = NrTSingleton<ItemManager>.Instance.GetItemType(pkItem.TYPECODE);
		kInfo.m_strTextKey = pkItem.TEXTKEY;
		kInfo.m_strEnglishName = pkItem.ENG_NAME;
		kInfo.m_strIconFile = pkItem.m_strIconFile;
		kInfo.m_nSkillUnique = pkItem.SKILLUNIQUE;
		kInfo.m_nATB = NrTSingleton<NkATB_Manager>.Instance.ParseItemATB(pkItem.m_strATB);

		if (this.m_cdItemTotal.ContainsKey(kInfo.m_nItemUnique))
		{
			this.m_cdItemTotal[kInfo.m_nItemUnique] = kInfo;
		}
		else
		{
			this.m_cdItemTotal.Add(kInfo.m_nItemUnique, kInfo);
		}
	}

	public void AddMisc(ITEM_MISC pkItem)
	{
		ITEMINFO kInfo = new ITEMINFO();
		kInfo.m_nItemUnique = pkItem.ITEMUNIQUE;
		kInfo.m_nItemType = NrTSingleton<ItemManager>.Instance.GetItemType(pkItem.TYPECODE);
		kInfo.m_strEnglishName = pkItem.ENG_NAME;
		kInfo.m_nATB = NrTSingleton<NkATB_Manager>.Instance.ParseItemATB(pkItem.ATB);

		if (this.m_cdItemTotal.ContainsKey(kInfo.m_nItemUnique))
		{
			this.m_cdItemTotal[kInfo.m_nItemUnique] = kInfo;
		}
		else
		{
			this.m_cdItemTotal.Add(kInfo.m_nItemUnique, kInfo);
		}
	}

	/// <summary>
	/// Besides AddQuest, only this method sets sort order, icon index and material code, which
	/// Get_Values, GetItemTexture and the material-code getters depend on. It alone sets the text
	/// colour code.
	/// </summary>
	public void AddResource(ITEM_RESOURCE pkItem)
	{
		ITEMINFO kInfo = new ITEMINFO();
		kInfo.m_nItemUnique = pkItem.ITEMUNIQUE;
		kInfo.m_nItemType = GetItemType(pkItem.TYPECODE);
		kInfo.m_strTextKey = pkItem.TEXTKEY;
		kInfo.m_strEnglishName = pkItem.ENG_NAME;
		kInfo.m_nATB = NrTSingleton<NkATB_Manager>.Instance.ParseItemATB(pkItem.ATB);
		kInfo.m_nSortOrder = pkItem.SORT_ORDER;
		kInfo.m_strToolTipTextKey = pkItem.TEXTKEY_TOOLTIP;
		kInfo.m_strIconFile = pkItem.m_strIconFile;
		kInfo.m_nIconIndex = pkItem.m_shIconIndex;
		kInfo.m_strMaterialCode = pkItem.MATERIALCODE;
		kInfo.m_strTextColorCode = pkItem.TEXT_COLOR_CODE;

		if (this.m_cdItemTotal.ContainsKey(kInfo.m_nItemUnique))
		{
			this.m_cdItemTotal[kInfo.m_nItemUnique] = kInfo;
		}
		else
		{
			this.m_cdItemTotal.Add(kInfo.m_nItemUnique, kInfo);
		}
	}

	/// <summary>
	/// The only Add method that sets price, use date and m_nFunctions, the last cast from ItemFunc
	/// to a byte.
	/// </summary>
	public void AddQuest(ITEM_QUEST pkItem)
	{
		ITEMINFO kInfo = new ITEMINFO();
		kInfo.m_nItemUnique = pkItem.ITEMUNIQUE;
		kInfo.m_nItemType = GetItemType(pkItem.TYPECODE);
		kInfo.m_strTextKey = pkItem.TEXTKEY;
		kInfo.m_strEnglishName = pkItem.ENG_NAME;
		kInfo.m_nATB = NrTSingleton<NkATB_Manager>.Instance.ParseItemATB(pkItem.ATB);
		kInfo.m_nUseDate = pkItem.USEDATE;
		kInfo.m_nSortOrder = pkItem.SORT_ORDER;
		kInfo.m_nPrice = pkItem.PRICE;
		kInfo.m_strToolTipTextKey = pkItem.TEXTKEY_TOOLTIP;
		kInfo.m_strIconFile = pkItem.m_strIconFile;
		kInfo.m_nIconIndex = pkItem.m_shIconIndex;
		kInfo.m_strMaterialCode = pkItem.MATERIALCODE;
		kInfo.m_nFunctions = (byte)pkItem.ItemFunc;

		if (this.m_cdItemTotal.ContainsKey(kInfo.m_nItemUnique))
		{
			this.m_cdItemTotal[kInfo.m_nItemUnique] = kInfo;
		}
		else
		{
			this.m_cdItemTotal.Add(kInfo.m_nItemUnique, kInfo);
		}
	}

	#endregion

	/// <summary>
	/// Linear scan in ascending unique order that matches when the localized name contains
	/// strItemName (case-sensitive, ordinal). The lowest matching unique wins, and 0 means no
	/// match.
	/// </summary>
	public int GetItemUnique(string strItemName)
	{
		int nItemUnique = 0;
		foreach (ITEMINFO cItem in NrTSingleton<ItemManager>.Instance.Get_Total_Collection().Values)
		{
			string strTemp = NrTSingleton<NrTextMgr>.Instance.GetTextFromItem(cItem.m_strTextKey);
			if (strTemp.Contains(strItemName))
			{
				nItemUnique = cItem.m_nItemUnique;
				break;
			}
		}

		return nItemUnique;
	}

	/// <summary>
	/// Same result as GetItemMaterialCode, but without the non-positive guard or the editor log.
	/// </summary>
	public string Get_Item_MaterialCode(int a_nItemUnique)
	{
		if (this.m_cdItemTotal.ContainsKey(a_nItemUnique))
		{
			return this.m_cdItemTotal[a_nItemUnique].m_strMaterialCode;
		}
		return null;
	}

	public int GetItemMinLevel(int itemUnique)
	{
		ITEMINFO pkItemInfo = this.GetItemInfo(itemUnique);
		if (pkItemInfo == null)
		{
			return 0;
		}

		return pkItemInfo.m_nUseMinLevel;
	}

	/// <summary>
	/// Item must be non-null, because it is dereferenced. An unknown unique returns 0 here, whereas
	/// GetUseMinLevel returns 1.
	/// </summary>
	public int GetItemMinLevelFromItem(ITEM Item)
	{
		ITEMINFO kItemInfo = GetItemInfo(Item.m_nItemUnique);
		if (null == kItemInfo)
		{
			return 0;
		}

		return kItemInfo.GetUseMinLevel(Item);
	}

	public int GetItemMaxLevel(int itemUnique)
	{
		ITEMINFO pkItemInfo = this.GetItemInfo(itemUnique);
		if (pkItemInfo == null)
		{
			return 0;
		}

		return pkItemInfo.m_nUseMaxLevel;
	}	

	public void PlayItemUseSound(int itemUnique, bool bForce)
	{
		ITEMINFO pkItemInfo = NrTSingleton<ItemManager>.Instance.GetItemInfo(itemUnique);
		if (pkItemInfo == null)
		{
			return;
		}

		string materialCode = pkItemInfo.m_strMaterialCode;
		if (string.IsNullOrEmpty(materialCode))
		{
			return;
		}
	}

	/// <summary>
	/// Stackable only when the type row's part is material, box, supply or quest. Other parts,
	/// unknown uniques and missing type rows give false.
	/// </summary>
	public bool IsStack(int itemUnique)
	{
		ITEMTYPE_INFO itemTypeInfo = this.GetItemTypeInfo(itemUnique);
		if (itemTypeInfo == null)
		{
			return false;
		}

		switch (itemTypeInfo.ITEMPART)
		{
		case eITEM_PART.ITEM_PART_MATERIAL:
		case eITEM_PART.ITEM_PART_BOX:
		case eITEM_PART.ITEM_PART_SUPPLY:
		case eITEM_PART.ITEM_PART_QUEST:
			return true;
		}

		return false;
	}

	/// <summary>
	/// The explicit cast throws InvalidCastException for an object of another type. A null argument
	/// casts to null and returns without sending.
	/// </summary>
	public void ItemSupplyUseReq(object a_oObject)
	{
		PROTOCOL.GS_ITEM_SUPPLY_USE_REQ ptSupplyUseReq = (PROTOCOL.GS_ITEM_SUPPLY_USE_REQ) a_oObject;
		if (ptSupplyUseReq == null)
		{
			return;
		}

		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_ITEM_SUPPLY_USE_REQ, ptSupplyUseReq);
	}

	public static string	RankTextColor(eITEM_RANK_TYPE	type)
	{
		return RankTextColor((int)type);
	}

	/// <summary>
	/// Each of the six ranks maps to its own colour code. Any other value falls back to the same
	/// code as ITEM_RANK_W.
	/// </summary>
	public static string RankTextColor(int Rank)
	{
		string	strColorString = string.Empty;

		switch ((eITEM_RANK_TYPE)Rank)
		{
		case eITEM_RANK_TYPE.ITEM_RANK_W:
			strColorString = NrTSingleton<CTextParser>.Instance.GetTextColor("1101");
			break;
		case eITEM_RANK_TYPE.ITEM_RANK_G:
			strColorString = NrTSingleton<CTextParser>.Instance.GetTextColor("1106");
			break;
		case eITEM_RANK_TYPE.ITEM_RANK_B:
			strColorString = NrTSingleton<CTextParser>.Instance.GetTextColor("1304");
			break;
		case eITEM_RANK_TYPE.ITEM_RANK_P:
			strColorString = NrTSingleton<CTextParser>.Instance.GetTextColor("1402");
			break;
		case eITEM_RANK_TYPE.ITEM_RANK_O:
			strColorString = NrTSingleton<CTextParser>.Instance.GetTextColor("1107");
			break;
		case eITEM_RANK_TYPE.ITEM_RANK_Y:
			strColorString = NrTSingleton<CTextParser>.Instance.GetTextColor("1401");
			break;
		default:
			strColorString = NrTSingleton<CTextParser>.Instance.GetTextColor("1101");
			break;
		}
		return strColorString;
	}

	/// <summary>
	/// Ranks W through Y map in order to interface texts "875" through "880", and unknown ranks use
	/// "875".
	/// </summary>
	public static string RankText(int Rank)
	{
		string strText = string.Empty;

		switch ((eITEM_RANK_TYPE)Rank)
		{
		case eITEM_RANK_TYPE.ITEM_RANK_W:
			strText = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("875");
			break;
		case eITEM_RANK_TYPE.ITEM_RANK_G:
			strText = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("876");
			break;
		case eITEM_RANK_TYPE.ITEM_RANK_B:
			strText = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("877");
			break;
		case eITEM_RANK_TYPE.ITEM_RANK_P:
			strText = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("878");
			break;
		case eITEM_RANK_TYPE.ITEM_RANK_O:
			strText = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("879");
			break;
		case eITEM_RANK_TYPE.ITEM_RANK_Y:
			strText = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("880");
			break;
		default:
			strText = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("875");
			break;
		}
		return strText;
	}

	/// <summary>
	/// Groups ranks in pairs: W and G are "normal", B and P "good", O and Y "best". Anything else
	/// is "normal".
	/// </summary>
	public static string RankStateString(int Rank)
	{
		string strString = string.Empty;

		switch ((eITEM_RANK_TYPE)Rank)
		{
		case eITEM_RANK_TYPE.ITEM_RANK_W:
		case eITEM_RANK_TYPE.ITEM_RANK_G:
			strString = "normal";
			break;
		case eITEM_RANK_TYPE.ITEM_RANK_B:
		case eITEM_RANK_TYPE.ITEM_RANK_P:
			strString = "good";
			break;
		case eITEM_RANK_TYPE.ITEM_RANK_O:
		case eITEM_RANK_TYPE.ITEM_RANK_Y:
			strString = "best";
			break;
		default:
			strString = "normal";
			break;
		}
		return strString;
	}

	/// <summary>
	/// Labels ranks W, G, B, P, O, Y as "1" to "6", and unknown ranks as "1".
	/// </summary>
	public static string ChangeRankToString(int Rank)
	{
		string strRank = string.Empty;
		switch ((eITEM_RANK_TYPE)Rank)
		{
		case eITEM_RANK_TYPE.ITEM_RANK_W:
			strRank = "1";
			break;
		case eITEM_RANK_TYPE.ITEM_RANK_G:
			strRank = "2";
			break;
		case eITEM_RANK_TYPE.ITEM_RANK_B:
			strRank = "3";
			break;
		case eITEM_RANK_TYPE.ITEM_RANK_P:
			strRank = "4";
			break;
		case eITEM_RANK_TYPE.ITEM_RANK_O:
			strRank = "5";
			break;
		case eITEM_RANK_TYPE.ITEM_RANK_Y:
			strRank = "6";
			break;
		default:
			strRank = "1";
			break;
		}
		return strRank;
	}

	/// <summary>
	/// The same labels prefixed by the colour RankTextColor uses for that rank. For example, rank B
	/// gives GetTextColor("1304") + "3".
	/// </summary>
	public static string ChangeRankToColorString(int Rank)
	{
		string strRank = string.Empty;
		switch ((eITEM_RANK_TYPE)Rank)
		{
		case eITEM_RANK_TYPE.ITEM_RANK_W:
			strRank = NrTSingleton<CTextParser>.Instance.GetTextColor("1101") + "1";
			break;
		case eITEM_RANK_TYPE.ITEM_RANK_G:
			strRank = NrTSingleton<CTextParser>.Instance.GetTextColor("1106") + "2";
			break;
		case eITEM_RANK_TYPE.ITEM_RANK_B:
			strRank = NrTSingleton<CTextParser>.Instance.GetTextColor("1304") + "3";
			break;
		case eITEM_RANK_TYPE.ITEM_RANK_P:
			strRank = NrTSingleton<CTextParser>.Instance.GetTextColor("1402") + "4";
			break;
		case eITEM_RANK_TYPE.ITEM_RANK_O:
			strRank = NrTSingleton<CTextParser>.Instance.GetTextColor("1107") + "5";
			break;
		case eITEM_RANK_TYPE.ITEM_RANK_Y:
			strRank = NrTSingleton<CTextParser>.Instance.GetTextColor("1401") + "6";
			break;
		default:
			strRank = NrTSingleton<CTextParser>.Instance.GetTextColor("1101") + "1";
			break;
		}
		return strRank;
	}

	/// <summary>
	/// Item must be non-null. An unknown unique yields 1.
	/// </summary>
	public int GetUseMinLevel(ITEM Item)
	{
		ITEMINFO pkItemInfo = GetItemInfo(Item.m_nItemUnique);
		if (pkItemInfo != null)
		{
			return pkItemInfo.GetUseMinLevel(Item);
		}

		return 1;
	}

	/// <summary>
	/// Bag positions map to bag-to-bag and ticket positions to compound-to-bag. Every other
	/// position returns 0.
	/// </summary>
	public int GetItemMoveType_InvenToInven(int itemPosType)
	{
		int retMoveType = 0;

		switch ((eITEM_POSTYPE)itemPosType)
		{
		case eITEM_POSTYPE.ITEM_POSTYPE_BAG:
			retMoveType = (int)PROTOCOL.ITEM_MOVETYPE.ITEM_BAG_TO_BAG;
			break;

		case GAME.eITEM_POSTYPE.ITEM_POSTYPE_TICKET:
			retMoveType = (int)PROTOCOL.ITEM_MOVETYPE.ITEM_COMPOUND_TO_BAG;
			break;
		}

		return retMoveType;
	}

	/// <summary>
	/// Only the cash position maps to a move type (bag-to-soldier). Others return 0.
	/// </summary>
	public int GetItemMoveType_InvenToSol(int itemPosType)
	{
		int moveType = 0;

		switch ((eITEM_POSTYPE)itemPosType)
		{
		case eITEM_POSTYPE.ITEM_POSTYPE_CASH:
			moveType = (int)PROTOCOL.ITEM_MOVETYPE.ITEM_BAG_TO_SOLDIER;
			break;
		}

		return moveType;
	}

	public int GetItemMoveType_SolToInven(int itemPosType)
	{
		int moveType = 0;

		return moveType;
	}

	public string GetName(ITEM pkItem)
	{
		if (pkItem == null)
		{
			return string.Empty;
		}

		return this.GetItemNameByItemUnique(pkItem.m_nItemUnique);
	}

	/// <summary>
	/// A positive m_nRank takes priority and passes "+", the rank and the plain name to
	/// UIDataManager.GetString. Otherwise the colour chosen from m_nOption[2] is prefixed to the
	/// name.
	/// </summary>
	public string GetRankColorName(ITEM pkItem)
	{
		if (pkItem == null)
		{
			return string.Empty;
		}

		int pluscategory = pkItem.m_nOption[2];
		if (0 < pkItem.m_nRank)
		{
			return NrTSingleton<UnityForms.UIDataManager>.Instance.GetString(
				"+",
				pkItem.m_nRank.ToString(),
				this.GetItemNameByItemUnique(pkItem.m_nItemUnique));
		}

		return RankTextColor(pluscategory) + this.GetItemNameByItemUnique(pkItem.m_nItemUnique);
	}

	public string GetRankName(ITEM pkItem)
	{
		if (pkItem == null)
		{
			return string.Empty;
		}

		int pluscategory = pkItem.m_nOption[2];

		return GetRankName(pluscategory, pkItem);
	}

	/// <summary>
	/// Returns the rank's colour code followed by its rank text. pkItem is only checked for null.
	/// </summary>
	public string GetRankName(int Rank, ITEM pkItem)
	{
		if (pkItem == null)
		{
			return string.Empty;
		}

		string strText = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("450");
		string strColor = RankTextColor(Rank);

		string __rankname = RankText(Rank);

		strText = strColor + __rankname;


		return strText;
	}

	/// <summary>
	/// Collects records whose resolved type is 3, the value SetItemDataCode gives
	/// "GZ_PROMOTION_MATERIAL". It builds a new list on each call, in ascending unique order.
	/// </summary>
	public List<ITEMINFO> GetPromotionMaterials()
	{
		List<ITEMINFO> vec = new List<ITEMINFO>();
		foreach (KeyValuePair<int, ITEMINFO> temp in m_cdItemTotal)
		{
			if (temp.Value.m_nItemType == 3)
			{
				vec.Add(temp.Value);
			}
		}
		return vec;
	}
}
