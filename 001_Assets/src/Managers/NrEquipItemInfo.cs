using System;

// An item held by the client with its durability.
public class NkItem
{
	private GAME.ITEM m_kItem = new GAME.ITEM();

	public GAME.ITEM GetItem() { return m_kItem; }
	public void SetItem(GAME.ITEM item) { m_kItem = item ?? new GAME.ITEM(); }
	public long GetItemID() { return m_kItem.m_nItemID; }
	public bool IsValid() { return m_kItem.m_nItemUnique > 0; }
	public int GetDurability() { return m_kItem.m_nDurability; }
	public void SetDurability(int durability) { m_kItem.m_nDurability = (byte)durability; }
}

// The items a soldier has equipped, one per equip position.
public class NrEquipItemInfo
{
	public const int MAX_EQUIP_POS = 6;

	public NkItem[] m_kItem = new NkItem[MAX_EQUIP_POS];
	private bool m_bReceiveData;
	private int m_nUpdateCount;

	public NrEquipItemInfo()
	{
		for (int i = 0; i < MAX_EQUIP_POS; i++)
		{
			m_kItem[i] = new NkItem();
		}
	}

	public void Init()
	{
		for (int i = 0; i < MAX_EQUIP_POS; i++)
		{
			m_kItem[i].SetItem(null);
		}
		m_bReceiveData = false;
		m_nUpdateCount = 0;
	}

	public void Set(NrEquipItemInfo info)
	{
		for (int i = 0; i < MAX_EQUIP_POS; i++)
		{
			m_kItem[i].SetItem(info.m_kItem[i].GetItem());
		}
		m_bReceiveData = info.m_bReceiveData;
		m_nUpdateCount++;
	}

	public void SetReceiveData(bool bReceived) { m_bReceiveData = bReceived; }
	public bool IsReceiveData() { return m_bReceiveData; }
	public int GetUpdateCount() { return m_nUpdateCount; }

	private bool IsPos(int pos)
	{
		return pos >= 0 && pos < MAX_EQUIP_POS;
	}

	// the item sits at its own position (m_nItemPos)
	public bool SetEquipItem(GAME.ITEM item)
	{
		if (item == null || !IsPos(item.m_nItemPos))
		{
			return false;
		}
		m_kItem[item.m_nItemPos].SetItem(item);
		m_nUpdateCount++;
		return true;
	}

	public void RemoveItem(int pos)
	{
		if (IsPos(pos))
		{
			m_kItem[pos].SetItem(null);
			m_nUpdateCount++;
		}
	}

	public NkItem GetEquipItem(int pos)
	{
		return IsPos(pos) ? m_kItem[pos] : null;
	}

	public GAME.ITEM GetItem(int pos)
	{
		return IsPos(pos) ? m_kItem[pos].GetItem() : null;
	}

	// the equip part of a character as the server sends it: one item unique per position
	public void SetItemUniqueAll(GAME.NrCharEquipPart equipPart)
	{
		for (int i = 0; i < MAX_EQUIP_POS && i < equipPart.m_nItemUnique.Length; i++)
		{
			GAME.ITEM item = new GAME.ITEM();
			item.m_nItemUnique = equipPart.m_nItemUnique[i];
			item.m_nItemPos = i;
			m_kItem[i].SetItem(item);
		}
		m_nUpdateCount++;
	}
}

namespace GAME
{
	// The equipment of a character as one item unique per equip position.
	public class NrCharEquipPart
	{
		public int[] m_nItemUnique = new int[NrEquipItemInfo.MAX_EQUIP_POS];
	}
}
