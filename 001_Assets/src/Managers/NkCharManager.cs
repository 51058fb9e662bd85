using System;
using System.Collections.Generic;
using UnityEngine;

// Account data of the login session.
public class NkCharAccountInfo
{
	public long m_UID;
	public long m_siAuthSessionKey;
	public string m_szAuthKey = string.Empty;
	public int m_nMasterLevel;
	public int m_nConfirmCheck;
	public int m_nGetConfirmItem;
	public long m_nChatBlockDate;
	public long m_i64AccountWorldInfoKey;

	// character ids of the account's character slots (slot 1..)
	private Dictionary<int, int> m_kSlotChar = new Dictionary<int, int>();

	public void InitSlotChar()
	{
		m_kSlotChar.Clear();
	}

	/// <summary>
	/// Overwrites whatever char id the slot held.
	/// </summary>
	public void SetSlotChar(int slot, int charID)
	{
		m_kSlotChar[slot] = charID;
	}

	/// <summary>
	/// An unset slot gives 0, which the char-list SetChar reads as free.
	/// </summary>
	public int GetCharID(int slot)
	{
		int charID;
		m_kSlotChar.TryGetValue(slot, out charID);
		return charID;
	}

	/// <summary>
	/// Removes every slot holding that id. It walks a copy because a Dictionary cannot be changed
	/// while it is being enumerated.
	/// </summary>
	public void DelSlotChar(int charID)
	{
		foreach (KeyValuePair<int, int> pair in new List<KeyValuePair<int, int>>(m_kSlotChar))
		{
			if (pair.Value == charID)
			{
				m_kSlotChar.Remove(pair.Key);
			}
		}
	}
}

// A character the server announced before the client's world could show it.
public class NrReservedCharMakeInfo
{
	public GAME.NEW_MAKECHAR_INFO MakeCharInfo;
	public UnityEngine.Vector3 ReservedMoveTo = UnityEngine.Vector3.zero;
	public int FaceCharKind;
	public byte FaceGrade;
	public object PartInfo;
}

// Which survivors the player has seen in the codex, by character kind.
public class NkCodexData
{
	private Dictionary<int, byte> m_kCodex = new Dictionary<int, byte>();

	public void SetCodexData(GS_CODEX_DATA data)
	{
		// A later entry for the same kind overwrites the earlier one.
		m_kCodex[data.i32CharKind] = data.i8CodexValue;
	}

	public bool GetCodexValueForChar(int charKind, out byte value)
	{
		// Gives false and 0 for a kind never seen.
		return m_kCodex.TryGetValue(charKind, out value);
	}
}

// The characters of the client (SELF is the player's) and the player's own data (m_kMyCharInfo).
public class NkCharManager
{
	public const int SELF = 1;

	public enum eCHAR_PERSONINFO_KIND
	{
		USER,
	}

	public NrMyCharInfo m_kMyCharInfo = new NrMyCharInfo();
	public NkCharAccountInfo m_kCharAccountInfo = new NkCharAccountInfo();
	public NkCodexData m_kCodexData = new NkCodexData();
	public bool CharacterListSetComplete;

	private Dictionary<int, NrCharBase> m_kChars = new Dictionary<int, NrCharBase>();
	// ids 1.. are the account's character slots, the other characters of the world come after
	private const int FIRST_WORLD_CHAR_ID = 10;
	/// <summary>
	/// Only grows during a session, and Init rewinds it.
	/// </summary>
	private int m_nNextCharID = FIRST_WORLD_CHAR_ID;
	private Dictionary<int, NrReservedCharMakeInfo> m_kReservedChars = new Dictionary<int, NrReservedCharMakeInfo>();

	private NkCharManager()
	{
	}

	// a new game session: every character and the player's data start over; the account (UID, session and auth keys,
	// which the relogin and the server moves use) only with bInitAccount
	public void Init(bool bInitAccount)
	{
		// Scene objects are destroyed before the map is cleared, so none are left behind without
		// an owner.
		foreach (NrCharBase charBase in m_kChars.Values)
		{
			charBase.Release3DModel();
		}
		m_kChars.Clear();
		m_kReservedChars.Clear();
		m_nNextCharID = FIRST_WORLD_CHAR_ID;
		CharacterListSetComplete = false;
		m_kMyCharInfo.Init();
		if (bInitAccount)
		{
			m_kCharAccountInfo = new NkCharAccountInfo();
		}
	}

	public NrMyCharInfo GetMyCharInfo()
	{
		return m_kMyCharInfo;
	}

	public void SetMyChar(PROTOCOL.GAME.GS_LOAD_CHAR_NFY packet)
	{
		m_kMyCharInfo.m_PersonID = packet.PersonID;
		m_kMyCharInfo.m_kCharMapInfo.MapUnique = packet.MapUnique;
	}

	// a character of the world can move once the player's own character is in the game
	public bool IsCharMoveEnable()
	{
		// Both conditions are needed: the game connected and the SELF character made.
		return m_kMyCharInfo.m_bGameConnected && GetChar(SELF) != null;
	}

	// makes (or refreshes) the character of that char unique; the player's own person gets SELF.
	// A late character while the world cannot show it yet is kept reserved until InitChar3DModelAll.
	public NrCharBase SetChar(GAME.NEW_MAKECHAR_INFO info, bool bLateChar, bool bSummon)
	{
		// The player's own person is never reserved. A reserved character returns null, so callers
		// get no character yet.
		if (bLateChar && !IsCharMoveEnable() && info.PersonID != m_kMyCharInfo.m_PersonID)
		{
			NrReservedCharMakeInfo reserved = FindReservedChar(info.CharUnique);
			if (reserved == null)
			{
				reserved = new NrReservedCharMakeInfo();
				m_kReservedChars[info.CharUnique] = reserved;
			}
			// A repeat announcement replaces only the make info. Part info and the move target
			// already stored are kept.
			reserved.MakeCharInfo = info;
			return null;
		}
		return MakeChar(info);
	}

	// a character of the account's list (world login) takes the next free slot; its id is the slot number
	public int SetChar(WS_CHARLIST_ACK.NEW_CHARLIST_INFO info, bool bLateChar)
	{
		// Takes the first slot whose id is 0, e.g. with slots 1 and 2 taken it uses 3.
		int slot = 1;
		while (m_kCharAccountInfo.GetCharID(slot) != 0)
		{
			slot++;
		}
		NrCharUser charUser = new NrCharUser(slot, 0);
		m_kChars[slot] = charUser;
		// The slot maps to itself, so the character's id equals its slot.
		m_kCharAccountInfo.SetSlotChar(slot, slot);

		NrPersonInfoUser person = charUser.GetPersonInfo();
		person.SetPersonID(info.PersonID);
		person.SetCharName(TKString.NEWString(info.szCharName));
		person.SetLevel((short)info.Level);
		person.SetBasePart(info.kBasePart);
		person.GetBasicInfo().m_nSolID = info.SolID;
		return slot;
	}

	private NrCharBase MakeChar(GAME.NEW_MAKECHAR_INFO info)
	{
		NrCharBase charBase = GetCharByCharUnique(info.CharUnique);
		NrCharBase me = GetChar(SELF);
		// Person id 0 is excluded so object characters never match the player.
		if (charBase == null && me != null && info.PersonID != 0 && me.GetPersonID() == info.PersonID)
		{
			// the player's slot character enters the world
			charBase = me;
			charBase.GetIDInfo().m_nCharUnique = info.CharUnique;
		}
		if (charBase == null)
		{
			int id;
			// SELF is given out only while no SELF exists.
			if (info.PersonID == m_kMyCharInfo.m_PersonID && me == null)
			{
				id = SELF;
			}
			else
			{
				id = m_nNextCharID++;
			}
			// Person id 0 with a positive kind is an object, and anything else is a user.
			if (info.PersonID == 0 && info.CharKind > 0)
			{
				charBase = new NrCharObject(id, info.CharUnique, info.CharKind);
			}
			else
			{
				charBase = new NrCharUser(id, info.CharUnique);
			}
			m_kChars[id] = charBase;
		}
		// Existing characters are refreshed too: their person id and name are overwritten.
		NrPersonInfoUser person = charBase.GetPersonInfo();
		person.SetPersonID(info.PersonID);
		person.SetCharName(TKString.NEWString(info.szCharName));
		return charBase;
	}

	public NrReservedCharMakeInfo FindReservedChar(int charUnique)
	{
		NrReservedCharMakeInfo reserved;
		m_kReservedChars.TryGetValue(charUnique, out reserved);
		return reserved;
	}

	public void DelReservedCharMakeInfo(int charUnique)
	{
		m_kReservedChars.Remove(charUnique);
	}

	public void SetReservedCharPartInfo(int charUnique, int faceCharKind, byte faceGrade, object partInfo)
	{
		NrReservedCharMakeInfo reserved = FindReservedChar(charUnique);
		if (reserved != null)
		{
			reserved.FaceCharKind = faceCharKind;
			reserved.FaceGrade = faceGrade;
			reserved.PartInfo = partInfo;
		}
	}

	// makes the reserved characters and the scene objects of every character
	public void InitChar3DModelAll()
	{
		// MakeChar can add entries to m_kChars, so this walks a copy of the reserved list. Object
		// characters fail the cast and get no parts or move.
		foreach (NrReservedCharMakeInfo reserved in new List<NrReservedCharMakeInfo>(m_kReservedChars.Values))
		{
			NrCharUser charUser = MakeChar(reserved.MakeCharInfo) as NrCharUser;
			if (charUser == null)
			{
				continue;
			}
			if (reserved.PartInfo != null)
			{
				charUser.ChangeCharModel(reserved.FaceCharKind, reserved.FaceGrade);
				charUser.ChangeCharPartInfo(reserved.PartInfo, false, true);
			}
			// A reserved target at the origin cannot be told from none, so it is not applied.
			if (reserved.ReservedMoveTo != UnityEngine.Vector3.zero)
			{
				charUser.MoveTo(reserved.ReservedMoveTo);
			}
		}
		m_kReservedChars.Clear();
		// Every character is reloaded, including ones that already had a model.
		foreach (NrCharBase charBase in m_kChars.Values)
		{
			charBase.Reload3DModel();
		}
	}

	public void DeleteChar(int id)
	{
		NrCharBase charBase = GetChar(id);
		// SELF is never deleted here, and unknown ids are ignored.
		if (charBase != null && id != SELF)
		{
			ReleaseChar(charBase);
		}
	}

	public void ReleaseChar(NrCharBase charBase)
	{
		charBase.Release3DModel();
		m_kChars.Remove(charBase.GetID());
	}

	// leaving the battle scene: every character but the player's goes
	public void DeleteBattleChar()
	{
		// ReleaseChar removes from m_kChars, hence the copy.
		foreach (NrCharBase charBase in new List<NrCharBase>(m_kChars.Values))
		{
			if (charBase.GetID() != SELF)
			{
				ReleaseChar(charBase);
			}
		}
	}

	// the name tags follow the persons' names
	public void RefreshCharName()
	{
		foreach (NrCharBase charBase in m_kChars.Values)
		{
			// Characters without a scene object are skipped.
			GameObject root = charBase.GetCharObject();
			if (root != null)
			{
				root.name = charBase.GetCharName();
			}
		}
	}

	public string GetUserPortraitURL(long personID)
	{
		// The trailing slash is trimmed so the base works with or without one, e.g.
		// "<base>/portrait/user/42.png".
		return PROTOCOL.NetSettings.DownloadBase.TrimEnd('/') + "/portrait/user/" + personID + ".png";
	}

	public string GetGuildPortraitURL(long guildID)
	{
		return PROTOCOL.NetSettings.DownloadBase.TrimEnd('/') + "/portrait/guild/" + guildID + ".png";
	}

	// the survivor the player lent to that person (a clan member)
	public NkSoldierInfo GetMyHelpSol(long personID)
	{
		// Returns the first survivor lent to that person, or null.
		foreach (NkSoldierInfo info in m_kMyCharInfo.GetReadySolList().GetList().Values)
		{
			if (info.GetFriendPersonID() == personID)
			{
				return info;
			}
		}
		return null;
	}

	public NrCharBase GetChar(int id)
	{
		NrCharBase charBase;
		m_kChars.TryGetValue(id, out charBase);
		return charBase;
	}

	public NrCharBase GetCharByCharUnique(int charUnique)
	{
		foreach (NrCharBase charBase in m_kChars.Values)
		{
			if (charBase.GetCharUnique() == charUnique)
			{
				return charBase;
			}
		}
		return null;
	}

	public NrCharBase GetCharByPersonID(long personID)
	{
		foreach (NrCharBase charBase in m_kChars.Values)
		{
			if (charBase.GetPersonID() == personID)
			{
				return charBase;
			}
		}
		return null;
	}

	public bool IsMySameCharUnique(int charUnique)
	{
		NrCharBase me = GetChar(SELF);
		// False while there is no SELF.
		return me != null && me.GetCharUnique() == charUnique;
	}

	public NrPersonInfoUser GetCharPersonInfo(int id)
	{
		NrCharBase charBase = GetChar(id);
		return charBase == null ? null : charBase.GetPersonInfo();
	}

	public NrPersonInfoUser GetCharPersonInfo()
	{
		return GetCharPersonInfo(SELF);
	}

	public NrSoldierList GetCharSoldierList(int id)
	{
		NrPersonInfoUser person = GetCharPersonInfo(id);
		return person == null ? null : person.GetSoldierList();
	}

	public string GetCharName()
	{
		NrPersonInfoUser person = GetCharPersonInfo(SELF);
		return person == null ? string.Empty : person.GetCharName();
	}

	// the player's survivor of that kind (slots first, then the ready list), or null
	public NkSoldierInfo GetSolInfoByCharKind(int charKind)
	{
		NrPersonInfoUser person = GetCharPersonInfo(SELF);
		if (person != null)
		{
			NkSoldierInfo info = person.GetSoldierInfoFromCharKind(charKind);
			if (info != null)
			{
				return info;
			}
		}
		return m_kMyCharInfo.GetReadySolList().GetSolInfoByCharKind(charKind);
	}

	public bool IsCharKindOwned(int charKind)
	{
		NkSoldierInfo info = GetSolInfoByCharKind(charKind);
		// Not owned when no survivor is found or the one found is not valid.
		return info != null && info.IsValid();
	}
}
