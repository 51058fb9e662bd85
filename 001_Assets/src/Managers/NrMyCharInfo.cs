using System;
using System.Collections.Generic;
using GAME;
using UnityEngine;

// How the player's battles play: by hand or automatically.
public enum E_BF_AUTO_TYPE
{
	MANUAL = 0,
	AUTO = 1,
}

// Whether a finished battle goes on to the next one (sent by the server as a mode byte).
public enum E_BATTLE_CONTINUE_TYPE
{
	NONE = 0,
}

// The player's account-wide state: person id, money, level and xp, energies, sub data, friends,
// the survivors outside the character slots (ready list) and the base entities.
public class NrMyCharInfo
{
	/// <summary>
	/// PVE energy, PVP energy and shards are held as inventory items. These uniques pick them out,
	/// and each count is read from the first matching stack.
	/// </summary>
	public const int PVE_ENERGY_ITEMUNIQUE = 1337973;
	public const int PVP_ENERGY_ITEMUNIQUE = 1337979;
	public const int SHARD_ITEMUNIQUE = 6535897;

	/// <summary>
	/// Person id, money, level, xp and the connected flag are reset by Init. The other public
	/// fields keep their values across an Init.
	/// </summary>
	public long m_PersonID;
	public long m_SN;
	public long m_Money;
	public short PlayerLevel;
	public long PlayerXP;
	public string IntroMsg = string.Empty;
	public int ChatChannel;
	public bool UserPortrait;
	public long DepolyCombatPower;
	public bool m_bGameConnected;
	public bool m_bRequestFollowCharPos;
	public byte m_byUserPlayState;
	public string m_szChannel = string.Empty;
	public string m_szServerName = string.Empty;
	public string m_szWorldType = string.Empty;
	public long m_nTerritoryID;
	public WORLDMAP_TERRITORY_EXTENDED_INFO m_nTerritoryExtInfo;
	public NkCharMapInfo m_kCharMapInfo = new NkCharMapInfo();
	public NkFriendInfo m_kFriendInfo = new NkFriendInfo();

	public int InfinityBattle_Rank;
	public int InfinityBattle_OldRank;
	public int InfinityBattle_ELO;
	public int InfiBattleStraightWin;
	public int InfiBattleCount;
	public int InfiBattleCharLevel;
	public int HP_Auth;

	public long m_nMaxPVEEnergy;
	public long m_nMaxPVPEnergy;
	// seconds until the next energy point
	public float m_fCurrentPVERechargeTime;
	public float m_fCurrentPVPRechargeTime;
	private float m_fRechargeStamp;

	private long m_nEquipSellMoney;
	private E_BF_AUTO_TYPE m_eAutoBattle;
	private E_BATTLE_CONTINUE_TYPE m_eBattleContinueType;
	private int m_nPortraitVersion;
	private List<NEWGUILD_MY_BOSS_ROOMINFO> m_kGuildBossMyRoomInfo = new List<NEWGUILD_MY_BOSS_ROOMINFO>();
	private bool m_bBattleSpeedUp;
	private Dictionary<int, long> m_kCharSubData = new Dictionary<int, long>();
	private Dictionary<int, long> m_kCharDetail = new Dictionary<int, long>();
	private Dictionary<int, long> m_kCharMonthData = new Dictionary<int, long>();
	private NkReadySolList m_kReadySolList = new NkReadySolList();
	private NrSoldierList m_kSoldierList_Char2 = new NrSoldierList();
	private NkSoldierInfo m_kUserSoldier = new NkSoldierInfo();
	private NkBaseEntityList m_kBaseEntityList = new NkBaseEntityList();

	/// <summary>
	/// The friend and base lists get new instances rather than being cleared. Anything that kept a
	/// reference to the old ones still sees the old contents. The sub data, detail, month data and
	/// ready lists are cleared in place.
	/// </summary>
	public void Init()
	{
		m_PersonID = 0;
		m_Money = 0;
		PlayerLevel = 0;
		PlayerXP = 0;
		m_bGameConnected = false;
		m_kCharSubData.Clear();
		m_kCharDetail.Clear();
		m_kCharMonthData.Clear();
		m_kReadySolList.Clear();
		m_kUserSoldier.Init();
		m_kFriendInfo = new NkFriendInfo();
		m_kBaseEntityList = new NkBaseEntityList();
	}

	public int GetLevel()
	{
		return PlayerLevel;
	}

	public long GetExp()
	{
		return PlayerXP;
	}

	// survivor shards in the inventory
	public long GetShards()
	{
		return NkUserInventory.GetInstance().Get_First_ItemCnt(SHARD_ITEMUNIQUE);
	}

	// the URL of the player's portrait; bRefresh asks for the new upload rather than the cached one
	public string GetUserPortrait(bool bRefresh)
	{
		if (bRefresh)
		{
			// Each refresh bumps the version so the URL changes and cached copies are bypassed.
			// For example, after two refreshes the result is url + "?v=2". While the version is 0
			// the plain URL is returned.
			m_nPortraitVersion++;
		}
		string url = NrTSingleton<NkCharManager>.Instance.GetUserPortraitURL(m_PersonID);
		return m_nPortraitVersion == 0 ? url : url + "?v=" + m_nPortraitVersion;
	}

	public void InitGuildBossMyRoomInfo()
	{
		m_kGuildBossMyRoomInfo.Clear();
	}

	public void AddGuildBossMyRoomInfo(NEWGUILD_MY_BOSS_ROOMINFO info)
	{
		m_kGuildBossMyRoomInfo.Add(info);
	}

	// the player accepts the fight another player offered: the request goes back to the server
	public void OnFightOK(object request)
	{
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_BATTLE_OPEN_FIGHT_REQ, request);
	}

	// the player declines: nothing is sent, the offer runs out on the server
	public void OnFightCancel(object request)
	{
	}

	public void UpdatePlayerLevelAndXP(int level, long xp)
	{
		// The level is narrowed to short, so values above 32767 wrap. UpdateEnergy runs after the
		// new level is stored so the energy caps follow it.
		PlayerLevel = (short)level;
		PlayerXP = xp;
		UpdateEnergy();
	}

	public long GetCharSubData(eCHAR_SUBDATA eType)
	{
		return GetCharSubData((int)eType);
	}

	public long GetCharSubData(int type)
	{
		// A type that was never set gives 0 because TryGetValue leaves the default. An absent
		// entry and a stored 0 look the same.
		long value;
		m_kCharSubData.TryGetValue(type, out value);
		return value;
	}

	public void SetCharSubData(int type, long value)
	{
		// This adds or overwrites, so a type never holds more than one value.
		m_kCharSubData[type] = value;
	}

	public void SetCharSubData(eCHAR_SUBDATA eType, long value)
	{
		SetCharSubData((int)eType, value);
	}

	// sub data pushed by the server as a warning (same slots, logged)
	public void SetSubData_Warning(int type, long value)
	{
		Debug.LogWarning("CharSubData warning " + type + " = " + value);
		SetCharSubData(type, value);
	}

	public void InitCharDetail()
	{
		m_kCharDetail.Clear();
	}

	public long GetCharDetail(int type)
	{
		long value;
		m_kCharDetail.TryGetValue(type, out value);
		return value;
	}

	public long GetCharDetail(eCHAR_DETAIL_INDEX eType)
	{
		return GetCharDetail((int)eType);
	}

	public void SetCharDetail(int type, long value)
	{
		m_kCharDetail[type] = value;
	}

	public void SetCharMonthData(int type, long value)
	{
		m_kCharMonthData[type] = value;
	}

	public void SetEquipSellMoney(long money)
	{
		m_nEquipSellMoney = money;
	}

	public E_BF_AUTO_TYPE GetAutoBattle() { return m_eAutoBattle; }
	public void SetAutoBattle(E_BF_AUTO_TYPE eAuto) { m_eAutoBattle = eAuto; }
	public E_BATTLE_CONTINUE_TYPE GetBattleContinueType() { return m_eBattleContinueType; }
	public void SetBattleContinueType(E_BATTLE_CONTINUE_TYPE eType) { m_eBattleContinueType = eType; }
	public bool GetBattleSpeedUp() { return m_bBattleSpeedUp; }
	public void SetBattleSpeedUp(bool bSpeedUp) { m_bBattleSpeedUp = bSpeedUp; }

	public NkReadySolList GetReadySolList() { return m_kReadySolList; }
	public NrSoldierList GetSoldierList_Char2() { return m_kSoldierList_Char2; }
	public NkBaseEntityList GetBaseEntityList() { return m_kBaseEntityList; }

	// the player's own avatar soldier (position type 7)
	public void SetUserSoldier(SOLDIER_INFO solInfo)
	{
		m_kUserSoldier.Set(solInfo);
		// Level and xp are taken from the avatar soldier. Whichever of this and
		// UpdatePlayerLevelAndXP runs last decides them.
		PlayerLevel = solInfo.Level;
		PlayerXP = solInfo.Exp;
	}

	public NkSoldierInfo GetUserSoldier() { return m_kUserSoldier; }
	public int GetFaceCharKind() { return m_kUserSoldier.GetCharKind(); }
	public byte GetFaceSolGrade() { return m_kUserSoldier.GetRank(); }

	// a soldier of the player's slots or ready list
	public NkSoldierInfo GetSoldierInfoBySolID(long solID)
	{
		// The lists are searched in this order and the first hit wins: ready list, then the Char2
		// list, then the own person's soldier list. A sol id present in more than one resolves to
		// the earlier list. The result is null when none holds it.
		NkSoldierInfo info = m_kReadySolList.GetSolInfo(solID);
		if (info != null)
		{
			return info;
		}
		info = m_kSoldierList_Char2.GetSoldierInfoFromSolID(solID);
		if (info != null)
		{
			return info;
		}
		NrPersonInfoBase person = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(NkCharManager.SELF);
		if (person != null)
		{
			return person.GetSoldierList().GetSoldierInfoFromSolID(solID);
		}
		return null;
	}

	public long GetPVEEnergy()
	{
		return NkUserInventory.GetInstance().Get_First_ItemCnt(PVE_ENERGY_ITEMUNIQUE);
	}

	public long GetPVPEnergy()
	{
		return NkUserInventory.GetInstance().Get_First_ItemCnt(PVP_ENERGY_ITEMUNIQUE);
	}

	public bool IsEnableBattleUsePVEEnergy(long cost)
	{
		return GetPVEEnergy() >= cost;
	}

	public void SetPVERechargeTime(long serverTime, long rechargeTime)
	{
		// Elapsed time is charged against the old timers and the stamp is moved to now before the
		// new value is set. Without this, the next update would subtract time from before the
		// server value arrived. For example, recharge 1000 and server 940 give 60 seconds. A past
		// recharge time clamps to 0.
		UpdateRechargeTimes();
		m_fCurrentPVERechargeTime = Math.Max(0L, rechargeTime - serverTime);
	}

	public void SetPVPRechargeTime(long serverTime, long rechargeTime)
	{
		UpdateRechargeTimes();
		m_fCurrentPVPRechargeTime = Math.Max(0L, rechargeTime - serverTime);
	}

	// energy caps of the player's level, and the recharge timers
	public void UpdateEnergy()
	{
		m_nMaxPVEEnergy = NrTSingleton<NkLevelManager>.Instance.GetMaxPVEEnergy("PLAYER", GetLevel());
		m_nMaxPVPEnergy = NrTSingleton<NkLevelManager>.Instance.GetMaxPVPEnergy("PLAYER", GetLevel());
		UpdateRechargeTimes();
	}

	// counts the recharge timers down by the time passed since the last call
	public void UpdateRechargeTimes()
	{
		// realtimeSinceStartup keeps running when Time.timeScale is 0. On the first call the stamp
		// is 0, so elapsed is the whole time since startup.
		float now = Time.realtimeSinceStartup;
		float elapsed = now - m_fRechargeStamp;
		m_fRechargeStamp = now;
		m_fCurrentPVERechargeTime = Math.Max(0f, m_fCurrentPVERechargeTime - elapsed);
		m_fCurrentPVPRechargeTime = Math.Max(0f, m_fCurrentPVPRechargeTime - elapsed);
	}

	// how far the next energy point has recharged, 0..1
	public float GetPercentPVERecharge()
	{
		return RechargePercent(m_fCurrentPVERechargeTime, eCOMMON_CONSTANT.RECHARGE_PVE_MINUTES);
	}

	public float GetPercentPVPRecharge()
	{
		return RechargePercent(m_fCurrentPVPRechargeTime, eCOMMON_CONSTANT.RECHARGE_PVP_MINUTES);
	}

	private float RechargePercent(float remain, eCOMMON_CONSTANT eMinutes)
	{
		// The table value is in minutes. For example, 6 minutes is a period of 360 s, and 90 s
		// remaining gives 1 - 90/360 = 0.75. A period of 0 or less reports full (1) instead of
		// dividing by zero.
		float period = COMMON_CONSTANT_Manager.GetInstance().GetValue(eMinutes) * 60f;
		if (period <= 0f)
		{
			return 1f;
		}
		return Mathf.Clamp01(1f - remain / period);
	}
}

public class NkCharMapInfo
{
	public int MapUnique;
}

// The player's friends by person id.
public class NkFriendInfo
{
	private Dictionary<long, USER_FRIEND_INFO> m_kFriends = new Dictionary<long, USER_FRIEND_INFO>();

	public void AddFriend(USER_FRIEND_INFO info)
	{
		// Add and update both store by person id. Adding the same person twice keeps the later
		// entry.
		m_kFriends[info.nPersonID] = info;
	}

	public void UpdateFriend(USER_FRIEND_INFO info)
	{
		m_kFriends[info.nPersonID] = info;
	}

	public void DelFriend(long personID)
	{
		m_kFriends.Remove(personID);
	}

	// null when that person is not a friend
	public USER_FRIEND_INFO GetFriend(long personID)
	{
		USER_FRIEND_INFO info;
		m_kFriends.TryGetValue(personID, out info);
		return info;
	}

	public ICollection<USER_FRIEND_INFO> GetFriendInfoValues()
	{
		// This is a live view of the dictionary. Adding or removing friends while it is enumerated
		// throws InvalidOperationException.
		return m_kFriends.Values;
	}
}

// A building of the player's base (vault, warehouse ...) by entity code.
public class NkBaseEntityInfo
{
	public BASE_ENTITY_INFO m_kBase;

	public int GetEntityType() { return m_kBase.nEntityCode; }
}

public class NkBaseEntityList
{
	private Dictionary<long, NkBaseEntityInfo> m_kEntities = new Dictionary<long, NkBaseEntityInfo>();

	public void AddEntityInfo(BASE_ENTITY_INFO info)
	{
		NkBaseEntityInfo entity = new NkBaseEntityInfo();
		entity.m_kBase = info;
		// Buildings are keyed by entity code, so a second building with the same code replaces the
		// first.
		m_kEntities[info.nEntityCode] = entity;
	}

	// null when the base has no such building
	public NkBaseEntityInfo GetEntityInfo(long entityCode)
	{
		NkBaseEntityInfo entity;
		m_kEntities.TryGetValue(entityCode, out entity);
		return entity;
	}
}
