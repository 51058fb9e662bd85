/*
 * Keeps the player's soldiers that sit outside the character slots in a dictionary keyed by
 * soldier id. It answers lookups by id, by character kind, and by whether a soldier can rank up or
 * be enhanced. Server soldier data either updates the entry of that id in place or creates it. An
 * existing NkSoldierInfo is instead stored as a new object filled from it.
 * NrPersonInfoUser.ChangeSolPosType deletes and re-adds soldiers here as they move in and out of
 * slots.
 */
using System;
using System.Collections.Generic;

// The player's survivors that are not in a character slot, by soldier id.
public class NkReadySolList
{
	private Dictionary<long, NkSoldierInfo> m_kSolList = new Dictionary<long, NkSoldierInfo>();

	/// <summary>
	/// Returns the live dictionary, not a copy, so a caller that changes it changes this list.
	/// </summary>
	public Dictionary<long, NkSoldierInfo> GetList()
	{
		return m_kSolList;
	}

	public void Clear()
	{
		m_kSolList.Clear();
	}

	// adds or refreshes the soldier of that id
	public NkSoldierInfo AddSolInfo(GAME.SOLDIER_INFO solInfo, GAME.SOLDIER_BATTLESKILL_INFO battleSkill = null, GAME.SOLDIER_PATCHSKILL_INFO patchSkill = null, bool bUpdate = false)
	{
		NkSoldierInfo info;
		// An existing entry is updated in place, so other holders of that object see the new data.
		// solInfo must not be null, because its SolID is read first.
		if (!m_kSolList.TryGetValue(solInfo.SolID, out info))
		{
			info = new NkSoldierInfo();
			m_kSolList.Add(solInfo.SolID, info);
		}
		info.Set(solInfo);
		if (battleSkill != null)
		{
			info.SetBattleSkillInfo(battleSkill);
		}
		if (patchSkill != null)
		{
			info.SetPatchSkillInfo(patchSkill);
		}
		return info;
	}

	public void AddSolInfo(NkSoldierInfo solInfo)
	{
		if (solInfo == null || !solInfo.IsValid())
		{
			return;
		}
		// Stores a new object filled by Set rather than solInfo itself. The indexer overwrites any
		// entry that has the same id.
		NkSoldierInfo info = new NkSoldierInfo();
		info.Set(solInfo);
		m_kSolList[info.GetSolID()] = info;
	}

	public NkSoldierInfo GetSolInfo(long solID)
	{
		NkSoldierInfo info;
		m_kSolList.TryGetValue(solID, out info);
		return info;
	}

	public void DelSol(long solID)
	{
		m_kSolList.Remove(solID);
	}

	public NkSoldierInfo GetSolInfoByCharKind(int charKind)
	{
		// Returns the first match in dictionary order. If two soldiers share a kind, either one
		// may come back.
		foreach (NkSoldierInfo info in m_kSolList.Values)
		{
			if (info.GetCharKind() == charKind)
			{
				return info;
			}
		}
		return null;
	}

	// of the soldiers of these kinds, the one of the highest rank, then level
	public NkSoldierInfo GetBestSoldierFromCharKinds(int[] charKinds)
	{
		NkSoldierInfo best = null;
		foreach (NkSoldierInfo info in m_kSolList.Values)
		{
			if (charKinds == null || Array.IndexOf(charKinds, info.GetCharKind()) < 0)
			{
				continue;
			}
			// On equal rank and level, the soldier found first is kept. For example, rank 3 level
			// 10 beats rank 2 level 50, and rank 3 level 12 beats rank 3 level 10. A null
			// charKinds returns null.
			if (best == null || info.GetRank() > best.GetRank() || (info.GetRank() == best.GetRank() && info.GetLevel() > best.GetLevel()))
			{
				best = info;
			}
		}
		return best;
	}

	public void GetRankUpSoldiers(ref List<NkSoldierInfo> soldiers)
	{
		// Appends without clearing, so the caller's list must already exist and its earlier
		// contents stay.
		foreach (NkSoldierInfo info in m_kSolList.Values)
		{
			if (info.CanRankUp())
			{
				soldiers.Add(info);
			}
		}
	}

	public void GetEnhancementSoldiers(ref List<NkSoldierInfo> soldiers)
	{
		foreach (NkSoldierInfo info in m_kSolList.Values)
		{
			if (info.CanEnhance())
			{
				soldiers.Add(info);
			}
		}
	}
}
