using System;
using System.Collections.Generic;
using GAME;

// Item helpers of the item packets: item parts and position types, equip requests, the sorted item list.
public static partial class Protocol_Item
{
	private static List<ITEM> s_kSortItems = new List<ITEM>();

	public static eITEM_PART GetStaticItemPart(int itemUnique)
	{
		return NrTSingleton<ItemManager>.Instance.GetItemPartByItemUnique(itemUnique);
	}

	public static int GetItemPosType(int itemUnique)
	{
		return (int)NrTSingleton<ItemManager>.Instance.GetPosTypeByItemType(itemUnique);
	}

	public static eITEM_SUPPLY_FUNCTION Get_Item_Supplies_Function_Index(int itemUnique)
	{
		ITEMINFO info = NrTSingleton<ItemManager>.Instance.GetItemInfo(itemUnique);
		if (info == null)
		{
			return eITEM_SUPPLY_FUNCTION.NONE;
		}
		return (eITEM_SUPPLY_FUNCTION)info.m_nFunctions;
	}

	public static void Sort_Item_Clear()
	{
		s_kSortItems.Clear();
	}

	// keeps the list in the item table's sort order
	public static void Set_Sort_Item(ITEM item)
	{
		s_kSortItems.Add(item);
		// The whole list is re-sorted on each add. List.Sort is not stable, so items with equal
		// sort order may swap places. Items with no ITEMINFO sort as int.MaxValue and end up last.
		s_kSortItems.Sort((a, b) => SortOrder(a).CompareTo(SortOrder(b)));
	}

	private static int SortOrder(ITEM item)
	{
		ITEMINFO info = NrTSingleton<ItemManager>.Instance.GetItemInfo(item.m_nItemUnique);
		return info == null ? int.MaxValue : info.m_nSortOrder;
	}
}
