using System;
using System.Collections.Generic;

// The soldiers a character carries in its slots (battle positions).
public class NrSoldierList
{
	public List<NkSoldierInfo> m_kSolInfo = new List<NkSoldierInfo>();

	public NkSoldierInfo GetSoldierInfoFromSolID(long solID)
	{
		foreach (NkSoldierInfo info in m_kSolInfo)
		{
			if (info != null && info.IsValid() && info.GetSolID() == solID)
			{
				return info;
			}
		}
		return null;
	}

	// puts the soldier in the slot; a slot past the end grows the list
	public void SetSoldierInfo(int index, GAME.SOLDIER_INFO solInfo)
	{
		if (index < 0)
		{
			return;
		}
		while (m_kSolInfo.Count <= index)
		{
			m_kSolInfo.Add(new NkSoldierInfo());
		}
		m_kSolInfo[index].Set(solInfo);
	}

	// heals the soldier of that slot by hp, capped at its max HP
	public void AddHP(int index, int hp)
	{
		if (index < 0 || index >= m_kSolInfo.Count || !m_kSolInfo[index].IsValid())
		{
			return;
		}
		NkSoldierInfo info = m_kSolInfo[index];
		info.SetHP(Math.Min(info.GetHP() + hp, info.GetMaxHP()));
	}

	public void GetRankUpSoldiers(ref List<NkSoldierInfo> soldiers)
	{
		foreach (NkSoldierInfo info in m_kSolInfo)
		{
			if (info.IsValid() && info.CanRankUp())
			{
				soldiers.Add(info);
			}
		}
	}

	public void GetEnhancementSoldiers(ref List<NkSoldierInfo> soldiers)
	{
		foreach (NkSoldierInfo info in m_kSolInfo)
		{
			if (info.IsValid() && info.CanEnhance())
			{
				soldiers.Add(info);
			}
		}
	}
}
