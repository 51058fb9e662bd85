using System;
using System.Collections.Generic;
using GAME;

// Equip requests and equip checks of the player's soldiers.
public static partial class Protocol_Item
{
	private static NkSoldierInfo GetLeaderSoldier()
	{
		NrPersonInfoUser person = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(NkCharManager.SELF);
		if (person == null)
		{
			return null;
		}
		return person.GetSoldierInfoFromSolID(person.GetBasicInfo().m_nSolID);
	}

	// equips a gear (compound) item from the inventory on the leader soldier
	public static void Compound_Use(ITEM item, eEQUIP_ITEM equipPos)
	{
		NkSoldierInfo solInfo = GetLeaderSoldier();
		if (item == null || solInfo == null)
		{
			return;
		}
		solInfo.EquipCompound(item, equipPos);
	}

	public static void Send_InvenEquip_EquipSol(ITEM item, NkSoldierInfo solInfo)
	{
		if (item == null || solInfo == null)
		{
			return;
		}
		solInfo.EquipmentItem(item);
	}

	// drops the broken (no durability) items the player's soldiers still hold
	public static void Audit_Sol_Unequip()
	{
		foreach (NkSoldierInfo solInfo in GetMySoldiers())
		{
			NrEquipItemInfo equip = solInfo.GetEquipItemInfo();
			for (int pos = 0; pos < NrEquipItemInfo.MAX_EQUIP_POS; pos++)
			{
				NkItem item = equip.GetEquipItem(pos);
				if (item.IsValid() && item.GetDurability() <= 0)
				{
					solInfo.RemoveItem(pos);
				}
			}
		}
	}

	// the soldier lost its gear in a squad battle: the gear item the inventory can give it back, or null
	public static ITEM Audit_Squad_Sol_Unequip(long solID)
	{
		NkSoldierInfo solInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetSoldierInfoBySolID(solID);
		if (solInfo == null)
		{
			return null;
		}
		solInfo.RemoveItem((int)eEQUIP_ITEM.EQUIP);

		ITEM best = null;
		foreach (ITEMINFO info in NrTSingleton<ItemManager>.Instance.Get_Values(eITEM_PART.ITEM_PART_COMPOUND))
		{
			best = NkUserInventory.GetInstance().GetItem(info.m_nItemUnique);
			if (best != null)
			{
				break;
			}
		}
		return best;
	}

	private static List<NkSoldierInfo> GetMySoldiers()
	{
		List<NkSoldierInfo> soldiers = new List<NkSoldierInfo>();
		NrPersonInfoUser person = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(NkCharManager.SELF);
		if (person != null)
		{
			foreach (NkSoldierInfo info in person.GetSoldierList().m_kSolInfo)
			{
				if (info.IsValid())
				{
					soldiers.Add(info);
				}
			}
		}
		soldiers.AddRange(NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetReadySolList().GetList().Values);
		return soldiers;
	}
}
