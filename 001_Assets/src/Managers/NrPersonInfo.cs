/*
 * Models a person in the world as an id, name, level, position and a list of soldiers in slots,
 * with the soldier in slot 0 recorded as the leader in NkBasicInfo. NrPersonInfoUser extends
 * lookups for the local player's own person: a soldier not found in the slots is looked up in
 * NrMyCharInfo through NkCharManager. ChangeSolPosType moves a soldier between the slot list and
 * the ready list as the server reports new positions. It works from a copy, so the slot's own
 * object can be reset.
 */
using System;
using System.Collections.Generic;
using GAME;
using UnityEngine;

// The basic (leader) info of a person.
public class NkBasicInfo
{
	public const long MASK_SELECT = 1L;

	public long m_nSolID;
}

// Something that holds soldiers by id.
public abstract class CSoldier
{
	public abstract NkSoldierInfo GetSoldierInfoFromSolID(long solID);
}

// A person of the game world: id, name, level and the soldiers in its slots.
public class NrPersonInfoBase : CSoldier
{
	// the server's position type of the soldiers kept in the person's slots
	public const byte SOL_POSTYPE_SLOT = 1;

	protected long m_nPersonID;
	protected string m_strCharName = string.Empty;
	protected short m_nLevel;
	protected NkBasicInfo m_kBasicInfo = new NkBasicInfo();
	protected NrSoldierList m_kSoldierList = new NrSoldierList();
	protected Vector3 m_vCharPos = Vector3.zero;
	protected Vector3 m_vDirection = Vector3.forward;
	protected int m_nDimType;

	public long GetPersonID() { return m_nPersonID; }
	public void SetPersonID(long personID) { m_nPersonID = personID; }
	public string GetCharName() { return m_strCharName; }
	public void SetCharName(string name) { m_strCharName = name ?? string.Empty; }
	public NkBasicInfo GetBasicInfo() { return m_kBasicInfo; }
	public NrSoldierList GetSoldierList() { return m_kSoldierList; }
	public void SetCharPos(float x, float y, float z) { m_vCharPos = new Vector3(x, y, z); }
	public Vector3 GetCharPos() { return m_vCharPos; }
	public void SetDirection(float x, float y, float z) { m_vDirection = new Vector3(x, y, z); }
	// the local world (dimension) result the person is in
	public int GetDimType() { return m_nDimType; }

	public void SetLevel(short level)
	{
		m_nLevel = level;
	}

	public void SetSoldierInfo(int index, GAME.SOLDIER_INFO solInfo)
	{
		m_kSoldierList.SetSoldierInfo(index, solInfo);
		// Slot 0 holds the leader, so writing it also sets the leader soldier id that GetLevel and
		// GetLeaderSoldierInfo use.
		if (index == 0)
		{
			m_kBasicInfo.m_nSolID = solInfo.SolID;
		}
	}

	public NkSoldierInfo GetSoldierInfo(int index)
	{
		// An index outside the slot list returns null instead of throwing.
		if (index < 0 || index >= m_kSoldierList.m_kSolInfo.Count)
		{
			return null;
		}
		return m_kSoldierList.m_kSolInfo[index];
	}

	public override NkSoldierInfo GetSoldierInfoFromSolID(long solID)
	{
		return m_kSoldierList.GetSoldierInfoFromSolID(solID);
	}
}

// The player's own person: its soldiers reach into the ready list of NrMyCharInfo.
public class NrPersonInfoUser : NrPersonInfoBase
{
	private object m_kBasePart;
	public byte Difficulty;

	public void SetBasePart(object basePart)
	{
		m_kBasePart = basePart;
	}

	// the level of the leader soldier, or the person's own level
	public short GetLevel(long solID)
	{
		// A solID of 0 means the leader. The person's own level is returned only when no soldier
		// is found, for example before slot 0 is filled.
		NkSoldierInfo info = GetSoldierInfoFromSolID(solID == 0 ? m_kBasicInfo.m_nSolID : solID);
		if (info != null)
		{
			return info.GetLevel();
		}
		return m_nLevel;
	}

	private bool IsMine()
	{
		// A person id of 0 never counts as the player's own.
		return m_nPersonID != 0 && m_nPersonID == NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID;
	}

	public override NkSoldierInfo GetSoldierInfoFromSolID(long solID)
	{
		NkSoldierInfo info = base.GetSoldierInfoFromSolID(solID);
		// Only the local player's person falls back to NrMyCharInfo, so lookups for other people
		// see their slots alone.
		if (info == null && IsMine())
		{
			info = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetSoldierInfoBySolID(solID);
		}
		return info;
	}

	public NkSoldierInfo GetLeaderSoldierInfo()
	{
		return GetSoldierInfoFromSolID(m_kBasicInfo.m_nSolID);
	}

	public int GetShardsFromCharkind(int charKind)
	{
		NkSoldierInfo info = GetSoldierInfoFromCharKind(charKind);
		return info == null ? 0 : info.GetShards();
	}

	public NkSoldierInfo GetSoldierInfoFromCharKind(int charKind)
	{
		foreach (NkSoldierInfo info in m_kSoldierList.m_kSolInfo)
		{
			// Slot entries are checked with IsValid because reset slots stay in the list. Ready
			// list entries are taken as they are.
			if (info.IsValid() && info.GetCharKind() == charKind)
			{
				return info;
			}
		}
		if (IsMine())
		{
			return NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetReadySolList().GetSolInfoByCharKind(charKind);
		}
		return null;
	}

	public int GetSoldierCountByClassType(eCHARKIND_CLASS classType)
	{
		int count = 0;
		foreach (NkSoldierInfo info in m_kSoldierList.m_kSolInfo)
		{
			if (info.IsValid() && info.IsClassType((long)classType))
			{
				count++;
			}
		}
		if (IsMine())
		{
			// For the player's own person, soldiers in the ready list are counted as well as those
			// in the slots.
			foreach (NkSoldierInfo info in NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetReadySolList().GetList().Values)
			{
				if (info.IsClassType((long)classType))
				{
					count++;
				}
			}
		}
		return count;
	}

	// the server moved a soldier: slot position types keep it in the slots, the others in the ready list
	public void ChangeSolPosType(long solID, byte posType, byte posIndex, byte militaryUnique, short battlePos, int resourceNodePosIndex)
	{
		NkReadySolList readySolList = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetReadySolList();
		NkSoldierInfo info = GetSoldierInfoFromSolID(solID);
		if (info == null)
		{
			return;
		}

		// The copy is made before Init is called on the slot's object, so the moved data does not
		// depend on what Init leaves behind.
		NkSoldierInfo moved = new NkSoldierInfo();
		moved.Set(info);
		moved.SetSolPosType(posType);
		moved.SetSolPosIndex(posIndex);
		moved.SetMilitaryUnique(militaryUnique);
		moved.SetBattlePos(battlePos);
		moved.SetResourceNodePosIndex(resourceNodePosIndex);

		// The slot is found by reference. A soldier that came from the ready list is not in the
		// slots and gives -1, so only its ready list entry is removed.
		int slot = m_kSoldierList.m_kSolInfo.IndexOf(info);
		if (slot >= 0)
		{
			m_kSoldierList.m_kSolInfo[slot].Init();
		}
		// The soldier is taken out of both places before it is re-added, so it ends up in exactly
		// one of them.
		readySolList.DelSol(solID);

		if (posType == SOL_POSTYPE_SLOT)
		{
			// The slot list grows with empty soldiers up to posIndex. For example, with 2 slots
			// and posIndex 4, three empty entries are added and then slot 4 is filled.
			while (m_kSoldierList.m_kSolInfo.Count <= posIndex)
			{
				m_kSoldierList.m_kSolInfo.Add(new NkSoldierInfo());
			}
			m_kSoldierList.m_kSolInfo[posIndex].Set(moved);
		}
		else
		{
			// Every other position type goes to the ready list, where AddSolInfo ignores a soldier
			// whose IsValid is false.
			readySolList.AddSolInfo(moved);
		}
	}
}
