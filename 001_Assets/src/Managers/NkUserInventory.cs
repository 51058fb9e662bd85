using System;
using System.Collections.Generic;
using GAME;

// The player's items (currencies, resources, energies, gear ...) by position type and slot.
public class NkUserInventory
{
	private static NkUserInventory s_kInstance = null;

	private Dictionary<long, ITEM> m_kItems = new Dictionary<long, ITEM>();
	private bool m_bInitComplete;

	public static NkUserInventory instance
	{
		get { return GetInstance(); }
	}

	public static NkUserInventory GetInstance()
	{
		if (s_kInstance == null)
		{
			s_kInstance = new NkUserInventory();
		}
		return s_kInstance;
	}

	private static long SlotKey(int posType, int itemPos)
	{
		return ((long)posType << 32) | (uint)itemPos;
	}

	public void Clear()
	{
		m_kItems.Clear();
		m_bInitComplete = false;
	}

	public void SetInitComplete()
	{
		m_bInitComplete = true;
	}

	// stores the item in its slot (m_nPosType, m_nItemPos); an item of no unique or no count empties the slot
	public void SetInfo(ITEM item, int setType, bool bSendInitialAllocation = false)
	{
		if (item == null)
		{
			return;
		}
		long key = SlotKey(item.m_nPosType, item.m_nItemPos);
		if (item.m_nItemUnique <= 0 || item.m_nItemNum <= 0)
		{
			m_kItems.Remove(key);
			return;
		}
		m_kItems[key] = item;
	}

	public ITEM GetItem(int posType, int itemPos)
	{
		ITEM item;
		m_kItems.TryGetValue(SlotKey(posType, itemPos), out item);
		return item;
	}

	// the first item of that unique, or null
	public ITEM GetItem(int itemUnique)
	{
		ITEM first = null;
		foreach (ITEM item in m_kItems.Values)
		{
			if (item.m_nItemUnique == itemUnique && (first == null || IsBefore(item, first)))
			{
				first = item;
			}
		}
		return first;
	}

	private static bool IsBefore(ITEM a, ITEM b)
	{
		if (a.m_nPosType != b.m_nPosType)
		{
			return a.m_nPosType < b.m_nPosType;
		}
		return a.m_nItemPos < b.m_nItemPos;
	}

	public ITEM GetItemFromItemID(long itemID)
	{
		foreach (ITEM item in m_kItems.Values)
		{
			if (item.m_nItemID == itemID)
			{
				return item;
			}
		}
		return null;
	}

	// count of the first stack of that unique (currencies and energies are one stack)
	public int Get_First_ItemCnt(int itemUnique)
	{
		ITEM item = GetItem(itemUnique);
		return item == null ? 0 : item.m_nItemNum;
	}

	// count of every stack of that unique
	public int GetItemCnt(int itemUnique)
	{
		int count = 0;
		foreach (ITEM item in m_kItems.Values)
		{
			if (item.m_nItemUnique == itemUnique)
			{
				count += item.m_nItemNum;
			}
		}
		return count;
	}

	public int GetItemCountFromType(ITEM_TYPE itemType)
	{
		int count = 0;
		foreach (ITEM item in m_kItems.Values)
		{
			if (NrTSingleton<ItemManager>.Instance.GetItemType(item.m_nItemUnique) == (int)itemType)
			{
				count += item.m_nItemNum;
			}
		}
		return count;
	}

	public void SetItemNum(int posType, int itemPos, int itemNum)
	{
		ITEM item = GetItem(posType, itemPos);
		if (item != null)
		{
			item.m_nItemNum = itemNum;
			Inventory_Refresh(posType, itemPos);
		}
	}

	// a slot whose item ran out is emptied
	public void Inventory_Refresh(int posType, int itemPos)
	{
		ITEM item = GetItem(posType, itemPos);
		if (item != null && (item.m_nItemUnique <= 0 || item.m_nItemNum <= 0))
		{
			m_kItems.Remove(SlotKey(posType, itemPos));
		}
	}

	public bool ItemRemove(int posType, int itemPos)
	{
		return m_kItems.Remove(SlotKey(posType, itemPos));
	}

	// takes itemNum from the slot; false when the slot is empty
	public bool ItemRemove(int posType, int itemPos, int itemNum)
	{
		ITEM item = GetItem(posType, itemPos);
		if (item == null)
		{
			return false;
		}
		item.m_nItemNum -= itemNum;
		Inventory_Refresh(posType, itemPos);
		return true;
	}

	public void Get_Tab_List_Clear(int posType)
	{
		List<long> keys = new List<long>();
		foreach (KeyValuePair<long, ITEM> pair in m_kItems)
		{
			if (pair.Value.m_nPosType == posType)
			{
				keys.Add(pair.Key);
			}
		}
		foreach (long key in keys)
		{
			m_kItems.Remove(key);
		}
	}

	// the lowest free slot of that position type
	public int GetEmptySlot(int posType)
	{
		int pos = 0;
		while (m_kItems.ContainsKey(SlotKey(posType, pos)))
		{
			pos++;
		}
		return pos;
	}
}
