/*
 * Keeps the client-side state of one soldier: a base record, six battle-skill slots, three
 * patch-skill slots, equipment and a 19-entry sub-data array. The Set overloads fill it from
 * protocol records or from another instance. Each then calls SetCharKindInfo, which caches the
 * kind and class info and calls UpdateSoldierStatInfo; once equipment data has arrived, that
 * resets HP to the table maximum and clears the shield. Many queries (names, class codes, exp,
 * shard and rank checks) read the cached kind info, so they expect a known char kind to be set
 * first. Injury is tracked as a status bit plus a start time in sub-data, from which the remaining
 * time and cure cost are derived. Equipment moves and common-flag changes are sent as packets
 * without changing local fields, and costs and stats come from table managers.
 */
using System;
using System.Collections.Generic;
using GAME;
using Protocol;
using Room_Barrack;
using Symbols;
using UnityEngine;
using PROTOCOL.BASE;

/// <summary>
/// Mutable record for one soldier; it is reset with Init and filled through the Set overloads and
/// the per-field setters.
/// </summary>
public class NkSoldierInfo
{
	/// <summary>
	/// Base record that most getters and setters read and write directly; its CharKind is the key
	/// SetCharKindInfo uses for the kind lookup.
	/// </summary>
	public GAME.SOLDIER_INFO m_kBase;
	/// <summary>
	/// Six battle-skill slots; the copy loops and unique lookups cover indexes 0 to 5, while the
	/// passive and active skill searches look only at slots 0 to 3.
	/// </summary>
	public GAME.SOLDIER_BATTLESKILL_INFO m_kBattleSkill;
	/// <summary>
	/// Three patch-skill slots; the accessors below guard indexes 0 to 2.
	/// </summary>
	public GAME.SOLDIER_PATCHSKILL_INFO m_kPatchSkill;
	private NrEquipItemInfo m_kEquipItemInfo;
	/// <summary>
	/// Values indexed by GAME.eSOL_SUBDATA, including the injury start time, the combat point and
	/// the common attribute flag word; reads out of range give 0 and writes out of range are
	/// ignored.
	/// </summary>
	public long[] m_nSolSubData = new long[19];
	/// <summary>
	/// Kind info for m_kBase.CharKind; null until SetCharKindInfo finds the kind, so the methods
	/// that dereference it without a check need a resolved kind first.
	/// </summary>
	private NrCharKindInfo m_pkCharKindInfo;
	/// <summary>
	/// Class info cached through SetClassInfo; the class-code methods near the end read it without
	/// a null check.
	/// </summary>
	private CHARKIND_CLASSINFO m_pkCHARKIND_CLASSINFO;
	/// <summary>
	/// Character id that GetName uses to fetch a live character's name when the kind has attribute
	/// 1.
	/// </summary>
	private int m_nCharID;
	private long m_AddHelpExp; 
	private bool m_HelpSolUse; 
	private bool m_bLoadAllInfo;
	public long AddHelpExp
	{
		get
		{
			return m_AddHelpExp;
		}
		set
		{
			m_AddHelpExp = value;
		}
	}	
	public bool HelpSolUse
	{
		get
		{
			return m_HelpSolUse;
		}
		set
		{
			m_HelpSolUse = value;
		}
	}

	/// <summary>
	/// The nested records are created once here; Init only clears them, so the same objects are
	/// reused across resets.
	/// </summary>
	public NkSoldierInfo()
	{
		m_kBase = new GAME.SOLDIER_INFO();

		m_kBattleSkill = new GAME.SOLDIER_BATTLESKILL_INFO();
		m_kPatchSkill = new GAME.SOLDIER_PATCHSKILL_INFO();

		m_kEquipItemInfo = new NrEquipItemInfo();
		
		Init();
	}

	/// <summary>
	/// Clears the base, skill and equipment records, zeroes sub-data, char id and help exp, and
	/// drops the cached kind and class info, so lookups that need them must follow a Set or
	/// SetCharKind.
	/// </summary>
	public void Init()
	{
		m_kBase.Init();

		m_kBattleSkill.Init();
		m_kEquipItemInfo.Init();

		for(int i = 0; i < 19; ++i)
			m_nSolSubData[i] = 0;

		m_pkCharKindInfo = null;
		m_pkCHARKIND_CLASSINFO = null;

		m_nCharID = 0;
		m_AddHelpExp = 0;
	}

	public void SetBaseCharID(int charid) { m_nCharID = charid; }
	public int GetBaseCharID() { return m_nCharID; }

	/// <summary>
	/// Copies another soldier group by group; a null source resets this one instead. Kind info is
	/// looked up again from the copied CharKind rather than taken from the source.
	/// </summary>
	public void Set(NkSoldierInfo pkInfo)
	{
		if (pkInfo == null)
		{
			Init ();
			return;
		}

		m_kBase.Set(ref pkInfo.m_kBase);

		m_kBattleSkill.Set(pkInfo.m_kBattleSkill);
		m_kPatchSkill.Set(pkInfo.m_kPatchSkill);

		m_kEquipItemInfo.Set(pkInfo.m_kEquipItemInfo);

		for (int i = 0; i < 19; ++i)
			m_nSolSubData[i] = pkInfo.m_nSolSubData[i];

		// Must come after the base copy because the lookup key is m_kBase.CharKind.
		SetCharKindInfo();

		SetBaseCharID(pkInfo.GetBaseCharID());
	}

	public void Set(GAME.SOLDIER_INFO pkSolinfoInfo)
	{
		m_kBase.Set(ref pkSolinfoInfo);
		SetCharKindInfo();
	}

	/// <summary>
	/// Fills only the battle fields of the base record plus all six skill and three patch slots;
	/// SolID and the position fields keep their current values. The source arrays must hold at
	/// least six and three entries.
	/// </summary>
	public void Set(PROTOCOL.BATTLE_SOLDIER_INFO BattleSolInfo)
	{
		m_kBase.CharKind = BattleSolInfo.CharKind;
		m_kBase.Rank = BattleSolInfo.Rank;
		m_kBase.Level = BattleSolInfo.Level;
		m_kBase.EnhanceLevel = BattleSolInfo.EnhanceLevel;
		m_kBase.Exp = BattleSolInfo.Exp;
		m_kBase.HP = BattleSolInfo.HP;
        m_kBase.RPS = BattleSolInfo.nRPS;

		for ( int idx = 0 ; idx < 6 ; ++idx )
		{
			m_kBattleSkill.BattleSkillData[idx].BattleSkillUnique = BattleSolInfo.BattleSkillData[idx].BattleSkillUnique;
			m_kBattleSkill.BattleSkillData[idx].BattleSkillLevel = BattleSolInfo.BattleSkillData[idx].BattleSkillLevel;
			m_kBattleSkill.BattleSkillData[idx].BattleSkillUse = BattleSolInfo.BattleSkillData[idx].BattleSkillUse;
		}

		for ( int idx = 0 ; idx < 3 ; ++idx)
		{
			m_kPatchSkill.PatchSkillData[idx].PatchID = BattleSolInfo.PatchSkillData[idx].PatchID;
			m_kPatchSkill.PatchSkillData[idx].PatchSkillUse = BattleSolInfo.PatchSkillData[idx].PatchSkillUse;
		}

		// If equipment data was already received and the kind is found, this resets HP to the
		// maximum, replacing the HP copied above.
		SetCharKindInfo();
	}

	public void Set(long SolID, int CharKind, short Level)
	{
		m_kBase.SolID = SolID;
		m_kBase.CharKind = CharKind;
		m_kBase.Level = Level;
		SetCharKindInfo();
	}

	public void Set(long SolID, int CharKind, short Level, byte rank)
	{
		m_kBase.SolID = SolID;
		m_kBase.CharKind = CharKind;
		m_kBase.Level = Level;
		m_kBase.Rank = rank;
		SetCharKindInfo();
	}

	/// <summary>
	/// Set(SOLDIER_INFO) runs first so the kind is resolved before the skill and sub-data arrays
	/// are copied; patch skills are not copied here.
	/// </summary>
	public void Set(PROTOCOL.AUCTION_REGISTER_SOL_TOTAL SolTotal)
	{
		Set(SolTotal.SoldierInfo);

		for (int i = 0; i < 6; ++i)
		{
			m_kBattleSkill.BattleSkillData[i].BattleSkillUnique = SolTotal.BattleSkillData[i].BattleSkillUnique;
			m_kBattleSkill.BattleSkillData[i].BattleSkillLevel = SolTotal.BattleSkillData[i].BattleSkillLevel;
			m_kBattleSkill.BattleSkillData[i].BattleSkillUse = SolTotal.BattleSkillData[i].BattleSkillUse;
		}

		for (int i = 0; i < 19; i++)
			m_nSolSubData[i] = SolTotal.SolSubData[i];
	}

	/// <summary>
	/// A CharKind of 0 marks an empty soldier.
	/// </summary>
	public bool IsValid()
	{
		if (m_kBase.CharKind == 0)
			return false;

		return true;
	}

	/// <summary>
	/// Reads the kind's rank table for its minimum rank and compares owned shards with that rank's
	/// shard requirement; m_pkCharKindInfo must already be resolved.
	/// </summary>
	public bool HasMinShards() 
	{
		CHARKIND_RANKINFO info = m_pkCharKindInfo.GetCHARKIND_RANKINFO();
		int minRank = info.GetMinimumRank();
		BASE_RANKINFO baseRankInfo = m_pkCharKindInfo.GetCHARKIND_RANKINFO(minRank);
		return m_kBase.Shards >= baseRankInfo.nShardRequirement;
	}

	/// <summary>
	/// Checks in order that a next enhance step and recipe exist, that the soldier meets the step's
	/// level gate, that the inventory holds enough of the recipe resource, and that every material
	/// pair with nonzero unique and count is covered; the first failing check returns false.
	/// </summary>
	public bool CanEnhance() 
	{
		CHARKIND_ENHANCE_BASE baseInfo = GetNextEnhanceInfo();
		ENHANCE_RECIPE recipe = GetNextEnhanceRecipe();
		
		if (baseInfo == null || recipe == null)
			return false;

		
		if (GetLevel () < baseInfo.nLevelGate)
			return false;

		
		int itemCnt = NkUserInventory.GetInstance().GetItemCnt (recipe.m_nResourceID);
		if (itemCnt < recipe.m_nResourceCount)
			return false;

		
		// m_vMaterialUnique is indexed with the same i, so both material arrays are expected to
		// have the same length.
		for (int i = 0; i < recipe.m_vMaterialCount.Length; i++) {
			int itemUnique = recipe.m_vMaterialUnique[i];
			int itemCount = recipe.m_vMaterialCount[i];
			if(itemUnique == 0 || itemCount == 0)
				continue;
			int itemCnt1 = NkUserInventory.instance.Get_First_ItemCnt(itemUnique);			
			if (itemCount > itemCnt1)
				return false;
		}
		
		return true;
	}

	// 잠금
	public bool IsLocked()
	{
		// Rank 0 means locked; CanUnlock and CanDonate rely on this.
		return m_kBase.Rank == 0;
	}

	/// <summary>
	/// Level 50 is the cap, the same value GetSolMaxLevel returns. The requirement for level+1
	/// comes from the level table for the class EXP_TYPE. Example: level 9 with a table value of
	/// 1200 for level 10 needs Exp of at least 1200.
	/// </summary>
	public bool CanLevelUp()
	{
		if (GetLevel() >= 50)
			return false;

		long expReq = NrTSingleton<NkLevelManager>.Instance.GetExpSoldier(GetCharKindInfo().GetCHARKIND_CLASSINFO().EXP_TYPE, (short)(GetLevel() + 1));
		return m_kBase.Exp >= expReq; 
	}

	/// <summary>
	/// Rank 5 is the cap, the same value GetSolMaxRank returns; below it, owned shards must reach
	/// the requirement in the next rank's table entry.
	/// </summary>
	public bool CanRankUp()
	{
		if (GetRank() >= 5)
			return false;

		BASE_RANKINFO nextRankInfo = m_pkCharKindInfo.GetCHARKIND_RANKINFO(GetRank() + 1);
		return m_kBase.Shards >= nextRankInfo.nShardRequirement; 
	}

	/// <summary>
	/// Below rank 5, a locked soldier needs at least two shards and an unlocked one at least one.
	/// Example: with 1 shard a locked soldier cannot donate and an unlocked one can.
	/// </summary>
	public bool CanDonate()
	{
		if (GetRank() >= 5)
			return false;

		if (IsLocked()) 
		{
			return m_kBase.Shards > 1;
		} 
		else 
		{
			return m_kBase.Shards > 0;
		}
	}

	/// <summary>
	/// The &amp;&amp; skips the shard lookup unless the soldier is at rank 0.
	/// </summary>
	public bool CanUnlock()
	{
		return m_kBase.Rank == 0 && HasMinShards();
	}

	// 승급타입
	public int GetPromoType()
	{
		// The promotion type is the count of battle-skill slots whose unique is above zero; three
		// filled slots give 3.
		int promotype = 0;
		for (int i = 0; i < m_kBattleSkill.BattleSkillData.Length; i++) 
		{
			if (m_kBattleSkill.BattleSkillData[i].BattleSkillUnique > 0)
			promotype++;
		}

		return promotype;
	}

	// 고유번호
	public void SetSolID(long solid)
	{
		m_kBase.SolID = solid;
	}
	
	public long GetSolID()
	{
		return m_kBase.SolID;
	}
	
	// 포지션 타입
	public void SetSolPosType(byte postype)
	{
		m_kBase.SolPosType = postype;
	}
	
	public byte GetSolPosType()
	{
		return m_kBase.SolPosType;
	}
	
	// 포지션 인덱스( 인벤, 창고 )
	public void SetSolPosIndex(byte posindex)
	{
		m_kBase.SolPosIndex = posindex;
	}
	
	public byte GetSolPosIndex()
	{
		return m_kBase.SolPosIndex;
	}
	
	// 상태
	public void SetSolStatus(byte status)
	{
		m_kBase.SolStatus = status;
	}

	/// <summary>
	/// The bits are set only when none of them is present yet, so adding an existing flag leaves
	/// the status unchanged.
	/// </summary>
	public void AddSolStatus(byte status)
	{
		if ((m_kBase.SolStatus&status) == 0)
			m_kBase.SolStatus |= status;
	}

	/// <summary>
	/// Subtraction stands in for clearing here. The presence check keeps it from subtracting a
	/// single-bit flag that is not set. Example: status 0b0110 minus flag 0b0010 gives 0b0100.
	/// </summary>
	public void RemoveSolStatus(byte status)
	{
		if (IsSolStatus(status) == true)
			m_kBase.SolStatus -= status;			
	}

	public byte GetSolStatus()
	{
		return m_kBase.SolStatus;
	}

	public bool IsSolStatus(byte status)				// 해당 상태플래그가 있는지 체크 
	{
		// With a multi-bit mask this is true when any one of the bits is set.
		if ((m_kBase.SolStatus & status) > 0)
			return true;
		return false;
	}

	// 병종 고유값
	public void SetMilitaryUnique(byte militaryunique)
	{
		m_kBase.MilitaryUnique = militaryunique;
	}
	
	public byte GetMilitaryUnique()
	{
		return m_kBase.MilitaryUnique;
	}
	
	// 전투 위치
	public void SetBattlePos(short battlepos)
	{
		m_kBase.BattlePos = battlepos;
	}
	
	public short GetBattlePos()
	{
		return m_kBase.BattlePos;
	}
	
	// 자원노드 번호
	public void SetResourceNodePosIndex(int resourceNodePosIndex)
	{
		m_kBase.nResourceNodePositionIndex = resourceNodePosIndex;
	}
	
	public int GetResourceNodePosIndex()
	{
		return m_kBase.nResourceNodePositionIndex;
	}
	
	// 우호병 FriendPersonId
	public long GetFriendPersonID()
	{
		return m_kBase.nFriendPersonID;
	}
	
	public void SetFriendPersonID(long val)
	{
		m_kBase.nFriendPersonID = val;
	}

	// 주도권 수치 : 전투 시 캐릭터 주도권 세팅에 사용됩니다.
	public int GetInitiativeValue()
	{
		return m_kBase.nInitiativeValue;
	}

	public void SetInitiativeValue(int InitiativeValue)
	{
		m_kBase.nInitiativeValue = InitiativeValue;
	}
	
	// 이름
	public string GetName()
	{
		// Returns empty until the kind is resolved. Kinds without attribute 1 use the kind table
		// name. Kinds with it take the name of the character registered under m_nCharID, or empty
		// if no such character is found.
		if (m_pkCharKindInfo == null)
			return string.Empty;

		if (m_pkCharKindInfo.IsATB(1L) == false)
			return m_pkCharKindInfo.GetName();


		NrCharBase charBase = NrTSingleton<NkCharManager>.Instance.GetChar(m_nCharID);
		return charBase == null ? string.Empty : charBase.GetCharName();
	}

	public string GetClassWithRPS()
	{
		// The label is the RPS text, a space, then the subclass text; it is empty when the kind or
		// its CHARKIND_INFO is missing.
		if (m_pkCharKindInfo == null || m_pkCharKindInfo.GetCHARKIND_INFO() == null)
			return string.Empty;

		return NrTSingleton<NrTextMgr>.Instance.GetTextFromRPS((short)GetRPS()) + " " +  NrTSingleton<NrTextMgr>.Instance.GetTextFromCharInfo(m_pkCharKindInfo.GetCHARKIND_INFO().TEXTKEY_SUBCLASS);
	}

	public string GetCharCode()
	{
		// Needs a resolved kind; there is no null check.
		return m_pkCharKindInfo.GetCode();
	}


	public int GetSeason()
	{
		// The season comes from the rank table entry for the current rank, falling back to 0 when
		// that rank has no entry.
		BASE_RANKINFO pkBaseRankInfo = m_pkCharKindInfo.GetCHARKIND_RANKINFO(m_kBase.Rank);
		if (pkBaseRankInfo == null)
		{
			return 0;
		}

		return pkBaseRankInfo.nSolSeason;
	}

	public void SetRank(byte rank)
	{
		// Changing rank refreshes stats, which restores HP to the new maximum and clears the
		// shield once equipment data has arrived; SetLevel and SetShards do the same.
		m_kBase.Rank = rank;
		UpdateSoldierStatInfo();
	}
	public byte GetRank()
	{
		return m_kBase.Rank;
	}

	public string GetRankCode()
	{
		return GetRank().ToString();
	}

	public short GetSolMaxRank()
	{
		// Fixed cap of 5, the same literal used by CanRankUp and CanDonate.
		return 5;
	}

	public bool IsMaxRank()
	{
		if (m_kBase.Rank < GetSolMaxRank())
			return false;
		return true;
	}

	public void SetLevel(short level)
	{
		m_kBase.Level = level;
		UpdateSoldierStatInfo();
	}
	public short GetLevel()
	{
		return m_kBase.Level;
	}

	public GAME.eCharRPSType GetRPS()
	{
       return (GAME.eCharRPSType)m_kBase.RPS;
	}

	public void SetShards(int shards)
	{ 
		m_kBase.Shards = shards;
		UpdateSoldierStatInfo();
	}

	public int GetShards()
	{
		return m_kBase.Shards;
	}

	public short GetSolMaxLevel()
	{
		// Fixed cap of 50, the same literal used by CanLevelUp.
		return 50;
	}

	public bool IsMaxLevel()
	{
		if (m_kBase.Level < GetSolMaxLevel())
			return false;
		return true;
	}

	public bool GetMaxSkillLevel()
	{
		// True only at max level when every filled slot among the six has a skill level equal to
		// the soldier level and at least one slot is filled. A filled slot at any other level
		// returns false at once. Example: level 50 with two slots at 50 and the rest empty gives
		// true; no filled slots gives false.
		bool bMax = false;
		if (IsMaxLevel() == true)
		{
			for(int i = 0 ; i < 6 ; i ++)
			{
				if(m_kBattleSkill.BattleSkillData[i].BattleSkillUnique != 0)
				{
					if( GetLevel () == m_kBattleSkill.BattleSkillData[i].BattleSkillLevel)
						bMax = true;
					else
						return false;
				}
			}
		}

		return bMax;
	}

	public void SetBattleSkillInfo(GAME.SOLDIER_BATTLESKILL_INFO pkBattleSkill)
	{
		m_kBattleSkill.Set(pkBattleSkill);
	}
	
	public void SetBattleSkillData(int skillindex, ref PROTOCOL.GAME.BATTLESKILL_DATA pkSkillData)
	{
		// Indexes outside 0 to 5 are ignored.
		if (skillindex < 0 || skillindex >= 6)
			return;
		m_kBattleSkill.BattleSkillData[skillindex].Set ( ref pkSkillData);
	}

	public void SetBattleSkillData(int SkillIndex, int skillUnique, int skillLevel)
	{
		if ( !(0 <= SkillIndex && SkillIndex < 6)  )
			return;

		m_kBattleSkill.BattleSkillData[SkillIndex].BattleSkillUnique = skillUnique;
		m_kBattleSkill.BattleSkillData[SkillIndex].BattleSkillLevel = skillLevel;
	}

	public int GetDefaultBattleSkillUnique()
	{
		// Returns the first passive skill in slot order over slots 0 to 3. It returns -1 when no
		// slot qualifies, including when the ability lookup fails for every filled slot.
		int mindUnique = -1;
		for ( int i = 0; i < 4; i++ )
		{
			int unique = GetBattleSkillUnique ( i );
			if ( unique > 0 )
			{
				ABILITY_INFO pkAbilityInfo = NrTSingleton<BattleSkill_Manager>.Instance.GetAbilityInfo( unique );
				if ( pkAbilityInfo != null && pkAbilityInfo.m_nSkillType == ABILITY_INFO.eSKILLTYPE.ST_PASSIVE)
				{
					mindUnique = unique;
					break;
				}
			}
		}
		return mindUnique;
	}

	public int GetActiveBattleSkillUnique()
	{
		// Same search as GetDefaultBattleSkillUnique, but for the first active skill.
		int mindUnique = -1;
		for ( int i = 0; i < 4; i++ )
		{
			int unique = GetBattleSkillUnique ( i );
			if ( unique > 0 )
			{
				ABILITY_INFO pkAbilityInfo = NrTSingleton<BattleSkill_Manager>.Instance.GetAbilityInfo( unique );
				if ( pkAbilityInfo != null && pkAbilityInfo.m_nSkillType == ABILITY_INFO.eSKILLTYPE.ST_ACTIVE )
				{
					mindUnique = unique;
					break;
				}
			}
		}
		return mindUnique;
	}

	public int GetActiveBattleSkillUniqueByIndex( int index)
	{
		// Counts active skills in slot order over slots 0 to 3 and keeps the one whose zero-based
		// position among them equals index. Example: slot 0 passive, slot 1 active A, slot 2
		// empty, slot 3 active B: index 0 gives A, index 1 gives B, and index 2 gives -1.
		int curIndex = 0;
		int returnUnique = -1;

		for ( int i = 0; i < 4; i++ )
		{
			int unique = GetBattleSkillUnique ( i );
			if ( unique > 0 )
			{
				ABILITY_INFO pkAbilityInfo = NrTSingleton<BattleSkill_Manager>.Instance.GetAbilityInfo( unique );
				if ( pkAbilityInfo != null && pkAbilityInfo.m_nSkillType == ABILITY_INFO.eSKILLTYPE.ST_ACTIVE )
				{
					if (curIndex == index)
					{
						returnUnique = unique;
					}
					
					curIndex++;
				}
			}
		}
		return returnUnique;
	}
	
	public int GetBattleSkillUnique(int skillIndex)
	{
		if (skillIndex < 0 || skillIndex > 6)
			return 0;
		return m_kBattleSkill.BattleSkillData[skillIndex].BattleSkillUnique;
	}
	
	public int GetBattleSkillUse(int skillIndex)
	{
		if (skillIndex < 0 || skillIndex > 6)
			return 0;
		return m_kBattleSkill.BattleSkillData[skillIndex].BattleSkillUse;
	}
	
	public int GetBattleSkillLevel(int skillIndex)
	{
		if (skillIndex < 0 || skillIndex > 6)
			return 0;
		return m_kBattleSkill.BattleSkillData[skillIndex].BattleSkillLevel;
	}
	
	public int GetBattleSkillLevelFromUnique(int skillUnique)
	{
		// The first slot holding the unique wins, and -1 means none. A unique of 0 matches the
		// first empty slot, as it does in the two lookups below.
		for (int i = 0; i < 6; ++i)
		{
			if (m_kBattleSkill.BattleSkillData[i].BattleSkillUnique == skillUnique)
				return m_kBattleSkill.BattleSkillData[i].BattleSkillLevel;
		}
		return -1;
	}

	public int GetBattleSkillIndexByUnique(int skillUnique)
	{
		// 고유번호로 해당 스킬 슬롯 인덱스 받아오기
		for (int i = 0; i < 6; ++i)
		{
			if (m_kBattleSkill.BattleSkillData[i].BattleSkillUnique == skillUnique)
				return i;
		}
		return -1;
	}
	
	public PROTOCOL.GAME.BATTLESKILL_DATA GetBattleSkillDataByUnique(int skillUnique)
	{
		for (int i = 0; i < 6; ++i)
		{
			if (m_kBattleSkill.BattleSkillData[i].BattleSkillUnique == skillUnique)
				return m_kBattleSkill.BattleSkillData[i];
		}
		return null;
	}

	public void SetPatchSkillInfo(GAME.SOLDIER_PATCHSKILL_INFO pkPatchSkill)
	{
		m_kPatchSkill.Set(pkPatchSkill);
	}
	
	public void SetPatchSkillData(int skillindex, ref PROTOCOL.GAME.PATCHSKILL_DATA pkSkillData)
	{
		// Indexes outside 0 to 2 are ignored; the same range guards the other patch-skill
		// accessors, and the getter returns null outside it.
		if (skillindex < 0 || skillindex >= 3)
			return;
		m_kPatchSkill.PatchSkillData[skillindex].Set ( ref pkSkillData);
	}

	public void SetPatchSkillData(int SkillIndex, int patchID)
	{
		if ( !(0 <= SkillIndex && SkillIndex < 3)  )
			return;
		m_kPatchSkill.PatchSkillData[SkillIndex].PatchID = patchID;
	}

	public void SetPatchSkillUse(int SkillIndex, int skillUse)
	{
		if ( !(0 <= SkillIndex && SkillIndex < 3)  )
			return;
		m_kPatchSkill.PatchSkillData[SkillIndex].PatchSkillUse = skillUse;
	}

	public PROTOCOL.GAME.PATCHSKILL_DATA GetPatchSkillData(int SkillIndex)
	{
		if ( !(0 <= SkillIndex && SkillIndex < 3)  )
			return null;
       return m_kPatchSkill.PatchSkillData[SkillIndex];
	}

	public bool CanLevelUpSkill(int skillUnique)
	{
		// Only the first slot holding the unique is checked. Its level must be below the soldier
		// level, so a skill already at the soldier level cannot be raised. A missing unique gives
		// false.
		for (int i = 0; i < 6; ++i)
		{
			if (m_kBattleSkill.BattleSkillData[i].BattleSkillUnique == skillUnique)
			{
				if (m_kBattleSkill.BattleSkillData[i].BattleSkillLevel < GetLevel())
					return true;

				break;
			}
		}
		
		return false;
	}

	public ENHANCE_RECIPE GetNextEnhanceRecipe() 
	{
		// The current enhance level indexes the kind's enhance base list directly, and the entry
		// found is used as the next step. Level 0, or a level at or beyond the list count, gives
		// null. Example: with 15 entries, level 3 reads entry 3 and level 15 gives null.
		byte curLevel = GetEnhanceLevel ();
		
		NrCharKindInfo charKind = GetCharKindInfo ();
		if (charKind == null)
			return null;
		
		System.Collections.Generic.List<CHARKIND_ENHANCE_BASE> baseInfos = charKind.GetCHARKIND_ENHANCE ().m_vBaseInfo;
		if (curLevel < 1 || curLevel >= baseInfos.Count)
			return null;
		
		CHARKIND_ENHANCE_BASE baseInfo = baseInfos [curLevel];
		return NrTSingleton<NrBaseTableManager>.Instance.GetEnhanceRecipe (baseInfo.nRecipeID);
	}

	public CHARKIND_ENHANCE_BASE GetNextEnhanceInfo() 
	{
		// Same index rule as GetNextEnhanceRecipe but returns the base entry itself; CanEnhance
		// needs both to be non-null.
		byte curLevel = GetEnhanceLevel ();
		
		NrCharKindInfo charKind = GetCharKindInfo ();
		if (charKind == null)
			return null;
		
		System.Collections.Generic.List<CHARKIND_ENHANCE_BASE> baseInfos = charKind.GetCHARKIND_ENHANCE().m_vBaseInfo;
		if (curLevel < 1 || curLevel >= baseInfos.Count)
			return null;
		
		return baseInfos [curLevel];
	}
	
	public void SetExp(long exp)
	{
		m_kBase.Exp = exp;
	}
	public long GetExp()
	{
		return m_kBase.Exp;
	}
	/// <summary>
	/// This lookup and the two below use the class EXP_TYPE and need a resolved kind.
	/// </summary>
	public long GetCurBaseExp()
	{
		return NrTSingleton<NkLevelManager>.Instance.GetExpSoldier(m_pkCharKindInfo.GetCHARKIND_CLASSINFO().EXP_TYPE,
		                                                           GetLevel());
	}
	public long GetNextExp()
	{
		return NrTSingleton<NkLevelManager>.Instance.GetNextExpSoldier(m_pkCharKindInfo.GetCHARKIND_CLASSINFO().EXP_TYPE, 
		                                                               GetLevel());
	}
	public long GetRemainExp()
	{
		return NrTSingleton<NkLevelManager>.Instance.GetRemainExpSoldier(m_pkCharKindInfo.GetCHARKIND_CLASSINFO().EXP_TYPE, 
		                                                               GetLevel(), GetExp());
	}

	public float GetExpPercent()
	{
		// At max level the bar is full. Otherwise the span is next exp minus current base exp, and
		// progress is the span minus remaining exp, divided by the span, capped at 1. Example:
		// base 100, next 300, remaining 50 gives (200 - 50) / 200 = 0.75.
		if (IsMaxLevel() == true)
			return 1.0f;

		long diff = GetNextExp() - GetCurBaseExp();
		float percent = ((float)diff - (float)GetRemainExp()) / (float)diff;
		if(percent > 1)percent = 1;
		return percent;
	}

	public NrEquipItemInfo GetEquipItemInfo()
	{
		return m_kEquipItemInfo;
	}

	public void SetReceivedEquipItem(bool bReceived)
	{
		m_kEquipItemInfo.SetReceiveData(bReceived);
	}
	
	public void SetEquipItemInfo(GAME.NrCharEquipPart pkEquipPart)
	{
		// Replacing all equipment refreshes stats, as RemoveItem does; SetItem does not.
		m_kEquipItemInfo.SetItemUniqueAll(pkEquipPart);
		UpdateSoldierStatInfo();
	}
	
	public bool SetItem(GAME.ITEM pkItem)
	{
		bool bResult = m_kEquipItemInfo.SetEquipItem(pkItem);
		return bResult;
	}
	
	public void RemoveItem(int nitemPos)
	{
		m_kEquipItemInfo.RemoveItem(nitemPos);
		UpdateSoldierStatInfo();
	}
	
	public NkItem GetValidEquipItem(int itempos)
	{
		// Returns the item only when it is present, valid and above zero durability; otherwise
		// null.
		NkItem pkItem = m_kEquipItemInfo.GetEquipItem(itempos);
		if (pkItem == null)
			return null;
		if (pkItem.IsValid() == false)
			return null;
		if (pkItem.GetDurability() <= 0)
			return null;
		return pkItem;
	}
	
	public GAME.ITEM GetEquipItem(int itempos)
	{
		return m_kEquipItemInfo.GetItem(itempos);
	}
	
	public GAME.ITEM GetEquipItemByUnique(int itemunique)
	{
		// ItemManager maps the unique to its equipment slot, and that slot is read.
		int itempos = (int)NrTSingleton<ItemManager>.Instance.GetEquipItemPos(itemunique);
		return GetEquipItem(itempos);
	}
	
	public int GetItemUpdateCount()
	{
		return m_kEquipItemInfo.GetUpdateCount();
	}

	public bool IsItemReceiveData()
	{
		return m_kEquipItemInfo.IsReceiveData();
	}

	//~ Character ---------------------------------------------------------------------------------------
	private void SetCharKindInfo()
	{
		// On success the kind's class info is cached and stats are refreshed. On failure the kind
		// info becomes null but the class info keeps its previous value, because SetClassInfo is
		// not reached.
		m_pkCharKindInfo = NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindInfo(GetCharKind());

		if (m_pkCharKindInfo != null)
		{
			CHARKIND_CLASSINFO pkClassInfo = m_pkCharKindInfo.GetCHARKIND_CLASSINFO();
			SetClassInfo(ref pkClassInfo);

			UpdateSoldierStatInfo();
		}
	}
	
	public void SetCharKind(int charkind)
	{
		// Changing the kind always re-runs the lookup, so use this rather than writing CharKind
		// directly.
		m_kBase.CharKind = charkind;
		SetCharKindInfo();
	}
	public int GetCharKind()
	{
		return m_kBase.CharKind;
	}
	
	public NrCharKindInfo GetCharKindInfo()
    {
        return m_pkCharKindInfo;
    }

	
	public void SetClassInfo(ref CHARKIND_CLASSINFO classinfo)
	{
		// A null argument leaves the cached class info in place.
		if (classinfo != null)
			m_pkCHARKIND_CLASSINFO = classinfo;
	}


	public void EquipmentItem(GAME.ITEM a_cItem)
	{
		// Builds and sends a move request from inventory to this soldier; no local equipment field
		// changes here. It stops without sending when the item has no type info.
		ITEMTYPE_INFO pkItemType = NrTSingleton<ItemManager>.Instance.GetItemTypeInfo(a_cItem.m_nItemUnique);
		if (pkItemType == null)
			return;
		NrEquipItemInfo pkEquipItemInfo = GetEquipItemInfo();
		GAME.eEQUIP_ITEM eEquipItemPos = NrTSingleton<ItemManager>.Instance.GetEquipItemPos(a_cItem.m_nItemUnique);
		GAME.ITEM sEquipItemInfo	= pkEquipItemInfo.GetItem((int)eEquipItemPos);

		// 이동 패킷
		PROTOCOL.GS_ITEM_MOVE_REQ sPKT = new PROTOCOL.GS_ITEM_MOVE_REQ();
		long userSolid = 0;
		{
			// The source soldier id comes from character 1's person info when it is available,
			// otherwise it stays 0.
			NrPersonInfoUser pkPersonInfoUser = (NrPersonInfoUser)NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1);
			if (pkPersonInfoUser != null)
			{
				NrCharUser pkCharUser = NrTSingleton<NkCharManager>.Instance.GetChar(1) as NrCharUser;
				NrPersonInfoBase pkPersonInfoBase= pkCharUser.GetPersonInfo();
				if( pkPersonInfoBase != null  )
					userSolid = pkPersonInfoBase.GetBasicInfo().m_nSolID;
			}
		}
		sPKT.m_nMoveType		= NrTSingleton<ItemManager>.Instance.GetItemMoveType_InvenToSol(a_cItem.m_nPosType);
		sPKT.m_nSrcItemID		= a_cItem.m_nItemID;
		sPKT.m_nSrcItemPos		= a_cItem.m_nItemPos;
		sPKT.m_nSrcSolID		= userSolid;
		// Both branches fill the destination the same way: item id 0, the slot derived from the
		// item unique, and this soldier's id.
		if( sEquipItemInfo.m_nItemUnique > 0 )
		{
			sPKT.m_nDestItemID		= 0;
			sPKT.m_nDestItemPos		= (int)eEquipItemPos;
			sPKT.m_nDestSolID		= GetSolID();
		}
		else
		{
			sPKT.m_nDestItemID		= 0;
			sPKT.m_nDestItemPos		= (int)eEquipItemPos;
			sPKT.m_nDestSolID		= GetSolID();
		}

		// 이동 요청
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.PAKCET_IM_GS_ITEM_MOVE_REQ, sPKT);
	}

	public void EquipCompound(GAME.ITEM pkItem, GAME.eEQUIP_ITEM eEquipItemPos)
	{
 		// Like EquipmentItem, but the caller gives the destination slot and the request names only
 		// this soldier.
 		NrEquipItemInfo pkEquipItemInfo = GetEquipItemInfo();
 		GAME.ITEM sEquipItemInfo	= pkEquipItemInfo.GetItem((int)eEquipItemPos);

		// 이동 패킷
		PROTOCOL.GS_ITEM_COMPOUND_EQUIP_REQ sPKT = new PROTOCOL.GS_ITEM_COMPOUND_EQUIP_REQ();
		long userSolid = 0;
		{
			userSolid = GetSolID();
		}
		sPKT.m_nMoveType		= NrTSingleton<ItemManager>.Instance.GetItemMoveType_InvenToSol(pkItem.m_nPosType);
		sPKT.m_nSrcItemID		= pkItem.m_nItemID;
		sPKT.m_nSrcItemPos		= pkItem.m_nItemPos;
		sPKT.m_nSolID 			= userSolid;
		if( sEquipItemInfo.m_nItemUnique > 0 )
		{
			sPKT.m_nDestItemID		= 0;
			sPKT.m_nDestItemPos		= (int)eEquipItemPos;
		}
		else
		{
			sPKT.m_nDestItemID		= 0;
			sPKT.m_nDestItemPos		= (int)eEquipItemPos;
		}

		// 이동 요청
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.PAKCET_IM_GS_ITEM_COMPOUND_EQUIP_REQ, sPKT);
	}
	
	public CHARKIND_CLASSINFO GetClassInfo()
	{
		if (m_pkCharKindInfo == null)
			return null;
		return m_pkCharKindInfo.GetCHARKIND_CLASSINFO();
	}

	public bool IsClassType(long classtype)
	{
		if (m_pkCharKindInfo == null)
			return false;
		// Bit test on the class type mask; true when any requested bit is present.
		if ((m_pkCharKindInfo.GetCHARKIND_CLASSINFO().CLASSTYPE & classtype) > 0)
			return true;
		return false;
	}

	public byte GetJoinCount()
	{
		COMMON_CONSTANT_Manager pkCommonCon = COMMON_CONSTANT_Manager.GetInstance();
		// The common constant is cast to byte, so values above 255 wrap.
		byte joinCnt = (byte)pkCommonCon.GetValue(eCOMMON_CONSTANT.COMMON_CONSTANT_AUCTION_DEFAULT_REGI_SOL_COUNT);
		return joinCnt;
	}

	public void InitSolSubData()
	{
		for (int i = 0; i < 19; ++i)
			m_nSolSubData[i] = 0;
	}
	
	public void SetSolSubData(int type, long value)
	{
		// Out-of-range types are ignored; the int getter returns 0 for them.
		if (type < 0 || type >= 19)
			return;
		m_nSolSubData[type] = value;
	}
	
	public long GetSolSubData(GAME.eSOL_SUBDATA eType)
	{
		return GetSolSubData((int)eType);
	}
	
	public long GetSolSubData(int type)
	{
		if (type < 0 || type >= 19)
			return 0;
		return m_nSolSubData[type];
	}
	
	public void SetInjuryStatus(bool bInjury)
	{
		// Injury is kept as the injury status bit plus the start time in INJURY_SEC. Setting it
		// stores the current time. Clearing acts only when the bit is set: it removes the bit,
		// zeroes the time and passes the soldier id to NkBabelMacroManager.SetRequestInjury.
		if(bInjury==true)	// 부상을 입은	경우
 		{
 			AddSolStatus((byte)GAME.eSOL_STATUS.SOL_STATUS_INJURY );
 			
 			long CurTime = PROTOCOL.PublicMethod.GetCurTime();
 			SetSolSubData((int)GAME.eSOL_SUBDATA.INJURY_SEC,CurTime);
 		}
 		else				// 상처가 낫은 경우
 		{
 			if (IsSolStatus((byte)GAME.eSOL_STATUS.SOL_STATUS_INJURY) == true)
			{
 				RemoveSolStatus((byte)GAME.eSOL_STATUS.SOL_STATUS_INJURY );
 				SetSolSubData((int)GAME.eSOL_SUBDATA.INJURY_SEC,0);
 				
 				NrTSingleton<NkBabelMacroManager>.Instance.SetRequestInjury(GetSolID());
			}
 		}
	}
	
	public bool IsInjuryStatus()
	{
		// All three conditions must hold: the bit is set, a start time is stored and time remains.
		// After the duration passes this reports false even though the bit stays set.
		if (IsSolStatus((byte)GAME.eSOL_STATUS.SOL_STATUS_INJURY) == false)
			return false;
		long InjuryTime = GetSolSubData((int)GAME.eSOL_SUBDATA.INJURY_SEC);
		if (InjuryTime <= 0)
			return false;
		long RemainTime = GetRemainInjuryTime();
		if (RemainTime <= 0)
			return false;
		return true;
	}
	
	public long GetInjuryCureMoney()
	{
		// Charges the per-minute constant, with negative values treated as 0, for each started
		// minute of remaining injury. Example: 125 seconds left is 2 full minutes plus 5 seconds,
		// rounded up to 3 minutes; 120 seconds is exactly 2.
		COMMON_CONSTANT_Manager pkCommonCon = COMMON_CONSTANT_Manager.GetInstance();
		int injuryCureCostOneMinute = 0;
		if (pkCommonCon != null)
			injuryCureCostOneMinute = System.Math.Max(pkCommonCon.GetValue(eCOMMON_CONSTANT.COMMON_CONSTANT_INJURY_CURE_COST), 0);
		
		long remainInjurySec = GetRemainInjuryTime();
		long extraMin = ((remainInjurySec%60 > 0) ? 1 : 0);
		long minute = (remainInjurySec/60) + extraMin;
		return (minute * injuryCureCostOneMinute);
	}
	
	public long GetInjuryTime()
	{
		// The duration in seconds grows with level: base minutes plus one step per level above 1,
		// with each constant floored at 1. Example: with 10 base minutes and 2 per step, level 5
		// lasts (10 + 4 * 2) * 60 = 1080 seconds. Returns 0 when the constant manager is missing.
		COMMON_CONSTANT_Manager pkCommonCon = COMMON_CONSTANT_Manager.GetInstance();
		if (pkCommonCon == null)
			return 0;
		int injuryMin = System.Math.Max(pkCommonCon.GetValue(eCOMMON_CONSTANT.COMMON_CONSTANT_SOLDIER_INJURY_MIN), 1);
		int injuryMinStep = System.Math.Max(pkCommonCon.GetValue(eCOMMON_CONSTANT.COMMON_CONSTANT_SOLDIER_INJURY_STEP_MIN), 1);
		return (( injuryMin + ((GetLevel() - 1)*injuryMinStep) ) * 60);
	}
	
	public long GetRemainInjuryTime()
	{
		// Remaining seconds are the level's duration minus the seconds elapsed since the stored
		// start time, never below 0. Example: a duration of 1080 with 300 seconds elapsed leaves
		// 780.
		long InjuryTime = GetSolSubData((int)GAME.eSOL_SUBDATA.INJURY_SEC);
		if (InjuryTime <= 0)
			return 0;
		long curInjuryTime = GetInjuryTime();
		long diffInjuryTime = PROTOCOL.PublicMethod.GetDiffSecond(InjuryTime);
		if (diffInjuryTime >= curInjuryTime)
			return 0;
		return (curInjuryTime - diffInjuryTime);
	}
	
	public bool IsEquipItem()
	{
		// Checks equipment positions 0 to 5 and stops at the first one with a nonzero unique.
		for (int eitempos = 0; eitempos < 6; eitempos++)
		{
			GAME.ITEM pkItemInfo = GetEquipItem(eitempos);
			if (pkItemInfo == null)
				continue;
			if (pkItemInfo.m_nItemUnique > 0)
				return true;
		}
		return false;
	}
	
	public bool IsEquipItemBySlot(GAME.eEQUIP_ITEM slot)
	{
		GAME.ITEM pkItemInfo = GetEquipItem((int)slot);
		if (pkItemInfo == null)
			return false;
		if (pkItemInfo.m_nItemUnique > 0)
			return true;
		return false;
	}

	public void SetLoadAllInfo(bool bLoadAllInfo) { m_bLoadAllInfo = bLoadAllInfo; }
	public bool GetLoadAllInfo() { return m_bLoadAllInfo; }

	public NkListSolInfo GetListSolInfo(bool showLevel = false)
	{
		// Builds a new list-row snapshot; injury is evaluated at call time and combat display is
		// always off.
		NkListSolInfo InventorySolInfoData = new NkListSolInfo();
		InventorySolInfoData.SolCharKind = GetCharKind();
		InventorySolInfoData.SolRank = GetRank();
		InventorySolInfoData.SolLevel = GetLevel();
		InventorySolInfoData.SolInjuryStatus = IsInjuryStatus();
		InventorySolInfoData.ShowCombat = false;
		InventorySolInfoData.ShowLevel = showLevel;
		return InventorySolInfoData;
	}

	// 전투력
	public int GetFightPower()
	{
		// The combat point is read from sub-data, not computed by ComputeCombatPower, and is
		// narrowed to int.
		return (int)GetSolSubData(GAME.eSOL_SUBDATA.COMBAT_POINT);
	}

	public bool IsAtbCommonFlag(long iAtbCommonFlag)
	{
		long lSubDataValue = GetSolSubData(GAME.eSOL_SUBDATA.ATB_COMMON_FLAG);

		if( (lSubDataValue & iAtbCommonFlag) != 0 )
			return true;

		return false;
	}

	public void SetAtbCommonFlag(long iAtbCommonFlag)
	{
		// Only sends the new flag word to the server; local sub-data keeps the old value. Example:
		// stored 0b0101 with flag 0b0010 sends 0b0111.
		long lSubDataValue = GetSolSubData(GAME.eSOL_SUBDATA.ATB_COMMON_FLAG);

		lSubDataValue |= iAtbCommonFlag;

		// 서버에 전송
		PROTOCOL.GAME.GS_SOLSUBDATA_COMMONFLAG_REQ reqPacket = new PROTOCOL.GAME.GS_SOLSUBDATA_COMMONFLAG_REQ();
		reqPacket.i64SolID = GetSolID();
		reqPacket.i64SubDataValue = lSubDataValue;	// ATB_COMMON_FLAG에 해당 됩니다.
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.PAKCET_IM_GS_SOLSUBDATA_COMMONFLAG_REQ, reqPacket);
	}

	public void DelAtbCommonFlag(long iAtbCommonFlag)
	{
		// Clears the bits instead of setting them, and likewise only sends the result: stored
		// 0b0101 with flag 0b0100 sends 0b0001.
		long lSubDataValue = GetSolSubData(GAME.eSOL_SUBDATA.ATB_COMMON_FLAG);
		
		lSubDataValue &= ~iAtbCommonFlag;

		// 서버에 전송
		PROTOCOL.GAME.GS_SOLSUBDATA_COMMONFLAG_REQ reqPacket = new PROTOCOL.GAME.GS_SOLSUBDATA_COMMONFLAG_REQ();
		reqPacket.i64SolID = GetSolID();
		reqPacket.i64SubDataValue = lSubDataValue;	// ATB_COMMON_FLAG에 해당 됩니다.
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.eGAME_PACKET_ID.PAKCET_IM_GS_SOLSUBDATA_COMMONFLAG_REQ, reqPacket);
	}

	#region 무기 데이터 심볼 방식 변경에 따른 처리
	public string getClassAbbreviation()
	{
		//영문표기의 첫자
		
		switch(m_pkCHARKIND_CLASSINFO.CLASSCODE)
		{
			case "CLS_GZ_TANK":
				return "tk";
			case "CLS_GZ_FIGHTER":
				return "ft";
			case "CLS_GZ_SUPPORT":
				return "su";
			case "CLS_GZ_SPECIALIST":
				return "sl";
		}
		return "cw";
	}
	#endregion

	/// <summary>
	// 병종 타입 - 신병 카드 업뎃에 쓰인다 4 타입으로 리턴시킴.
	/// </summary>
	public GAME.eCHARKIND_CLASS GetClassType()
	{
		
		// Unlisted class codes give CSF_ETC; the cached class info must be set.
		if(m_pkCHARKIND_CLASSINFO.CLASSCODE == "CLS_GZ_TANK")
			return GAME.eCHARKIND_CLASS.CSF_TANK;
		if(m_pkCHARKIND_CLASSINFO.CLASSCODE == "CLS_GZ_FIGHTER")
			return GAME.eCHARKIND_CLASS.CSF_GUNNER;
		if(m_pkCHARKIND_CLASSINFO.CLASSCODE == "CLS_GZ_SUPPORT")
			return GAME.eCHARKIND_CLASS.CSF_MEDIC;
		if(m_pkCHARKIND_CLASSINFO.CLASSCODE == "CLS_GZ_SPECIALIST")
			return GAME.eCHARKIND_CLASS.CSF_SUPPORT;
		return GAME.eCHARKIND_CLASS.CSF_ETC;
	}

	//특성 레벨업 시 제작에 필요한 자원량 환산 - 승진 재료 칸에 자원이 들어갈 경우 쓰임
	public void GetResCostFromExp(long exp, out long ammoCost, out long armorCost, out long medsCost, 
	                              out long tntCost, out long radsCost)
	{
		// Finds the class's main resource id in the common constants. It then converts the exp to
		// spend into a main resource amount level by level and writes it to the out parameter
		// chosen by that id. Unknown classes or ids leave every output at 0.
		int classType = -1;
		ammoCost = armorCost = medsCost = tntCost = radsCost = 0;
		
		if(m_pkCHARKIND_CLASSINFO.CLASSCODE == "CLS_GZ_TANK")
			classType = 0;
		else if(m_pkCHARKIND_CLASSINFO.CLASSCODE == "CLS_GZ_FIGHTER")
			classType = 1;
		else if(m_pkCHARKIND_CLASSINFO.CLASSCODE == "CLS_GZ_SUPPORT")
			classType = 2;
		else if(m_pkCHARKIND_CLASSINFO.CLASSCODE == "CLS_GZ_SPECIALIST")
			classType = 3;		
		
		int commonCostSetting = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.COMMON_CONSTANT_TRAINCOST_CHARKIND);

		int coustUniq = -1;
		switch(classType)
		{
		case 0:
			coustUniq = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.COMMON_CONSTANT_TRAINCOST_TANK_MAIN_RES);	
			break;
		case 1:
			coustUniq = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.COMMON_CONSTANT_TRAINCOST_FIGHTER_MAIN_RES);  
			break;
		case 2:
			coustUniq = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.COMMON_CONSTANT_TRAINCOST_SUPPORT_MAIN_RES);				
			break;
		case 3:
			coustUniq = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.COMMON_CONSTANT_TRAINCOST_SPECIALIST_MAIN_RES);	
			break;
		}

		long mainResCost = 0;
		
		int level = GetLevel();
		int nextExp = (int)exp;
		// Each pass uses part of the exp needed for the next level and adds that fraction of the
		// level's m_fMainResMod; on the first pass the share is limited to what is still missing.
		// Example: level 3, Exp 250, total 300 for level 4, delta 100, exp 150: the first pass
		// uses 50, or 0.5 of level 3's mod, and the second uses 100 of a 120 delta at level 4.
		while (nextExp > 0)
		{
			FUS_REQUIREMENTSINFO fusInfo = NrTSingleton<NrBaseTableManager>.Instance.GetFusionRequirementsInfo(level);
			int expToNextLevel = (int)NrTSingleton<NkLevelManager>.Instance.GetDeltaExpSoldier(GetCharKindInfo().GetCHARKIND_CLASSINFO().EXP_TYPE, (short)(level+1));
			long levelExp = NrTSingleton<NkLevelManager>.Instance.GetExpSoldier(GetCharKindInfo().GetCHARKIND_CLASSINFO().EXP_TYPE, level+1);
			int expForThisLevel = System.Math.Min(nextExp, expToNextLevel);
			if (level == GetLevel() && nextExp > levelExp - GetExp())
			{
				expForThisLevel = (int)(levelExp - GetExp());
			}
			float percent = (float)expForThisLevel/(float)expToNextLevel;
			// Each level's share is truncated to int before it is added.
			mainResCost += (int)((float)(percent * fusInfo.m_fMainResMod));
			nextExp -= expForThisLevel;
			level++;
		}

		// The resource id picks the output; an id outside these cases leaves all outputs at zero.
		switch(coustUniq)
		{
		case 40001:
			ammoCost = mainResCost;
			break;
		case 40002:
			armorCost = mainResCost;
			break;
		case 40003:
			medsCost = mainResCost;
			break;
		case 40004:
			tntCost = mainResCost;
			break;
		case 40005:
			radsCost = mainResCost;
			break;
		}
	}
	//특성 레벨업 시 제작에 필요한 자원량 환산
	public long GetMainResCostFromLevel(int level)
	{
		FUS_REQUIREMENTSINFO fusInfo = NrTSingleton<NrBaseTableManager>.Instance.GetFusionRequirementsInfo(level);
		// The level's fusion modifier is truncated to a whole amount.
		long mainCost = (long)(fusInfo.m_fMainResMod);
		return mainCost;
	}
	//특성 레벨업 시 제작에 필요한 기타재화
	public long GetSoftCurrencyCostForSkillLevel( int level )
	{
		TRAINING_INFO tInfo = NrTSingleton<NrBaseTableManager>.Instance.GetTrainingInfo(level);
		// Reads the currency for the level directly from the training table.
		long tCost = tInfo.m_nCurrency;
		return tCost;
	}
	//특성 레벨업 시 제작에 필요한 자원량 환산
	public void GetResCostForSkillLevel( int level, out long ammoCost, out long armorCost, out long medsCost, 
	                                     out long tntCost, out long radsCost)
	{
		// Reads five cost amounts for the level from the training table and routes each to the out
		// parameter named by its class-specific resource id. The switches run in the order main,
		// res1, res2, res3, then the add-rate resource. When two ids name the same output, the
		// later amount replaces the earlier one rather than adding to it.
		int classType = -1;
		ammoCost = armorCost = medsCost = tntCost = radsCost = 0;

		if(m_pkCHARKIND_CLASSINFO.CLASSCODE == "CLS_GZ_TANK")
			classType = 0;
		else if(m_pkCHARKIND_CLASSINFO.CLASSCODE == "CLS_GZ_FIGHTER")
			classType = 1;
		else if(m_pkCHARKIND_CLASSINFO.CLASSCODE == "CLS_GZ_SUPPORT")
			classType = 2;
		else if(m_pkCHARKIND_CLASSINFO.CLASSCODE == "CLS_GZ_SPECIALIST")
			classType = 3;		

		int commonCostSetting = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.COMMON_CONSTANT_TRAINCOST_CHARKIND);

		int mainCoustUniq = -1;
		int mainResAddRateCounstUniq = -1;// 주재료증가재료
		int res1CounstUniq = -1;// 재료1
		int res2CounstUniq = -1;// 재료2
		int res3CounstUniq = -1;// 재료3

		switch(classType)
		{
		case 0:
			mainCoustUniq = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.COMMON_CONSTANT_TRAINCOST_TANK_MAIN_RES);	
			mainResAddRateCounstUniq = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.COMMON_CONSTANT_TRAINCOST_TANK_ELDER_RES);	
			res1CounstUniq = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.COMMON_CONSTANT_TRAINCOST_TANK_RES1);	
			res2CounstUniq = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.COMMON_CONSTANT_TRAINCOST_TANK_RES2);	
			res3CounstUniq = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.COMMON_CONSTANT_TRAINCOST_TANK_RES3);	
			break;
		case 1:
			mainCoustUniq = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.COMMON_CONSTANT_TRAINCOST_FIGHTER_MAIN_RES);		
			mainResAddRateCounstUniq = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.COMMON_CONSTANT_TRAINCOST_FIGHTER_ELDER_RES);		
			res1CounstUniq = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.COMMON_CONSTANT_TRAINCOST_FIGHTER_RES1);    
			res2CounstUniq = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.COMMON_CONSTANT_TRAINCOST_FIGHTER_RES2);    
			res3CounstUniq = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.COMMON_CONSTANT_TRAINCOST_FIGHTER_RES3);    
			break;
		case 2:
			mainCoustUniq = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.COMMON_CONSTANT_TRAINCOST_SUPPORT_MAIN_RES);				
			mainResAddRateCounstUniq = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.COMMON_CONSTANT_TRAINCOST_SUPPORT_ELDER_RES);				
			res1CounstUniq = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.COMMON_CONSTANT_TRAINCOST_SUPPORT_RES1);		
			res2CounstUniq = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.COMMON_CONSTANT_TRAINCOST_SUPPORT_RES2);		
			res3CounstUniq = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.COMMON_CONSTANT_TRAINCOST_SUPPORT_RES3);		
			break;
		case 3:
			mainCoustUniq = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.COMMON_CONSTANT_TRAINCOST_SPECIALIST_MAIN_RES);	
			mainResAddRateCounstUniq = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.COMMON_CONSTANT_TRAINCOST_SPECIALIST_ELDER_RES);	
			res1CounstUniq = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.COMMON_CONSTANT_TRAINCOST_SPECIALIST_RES1);	
			res2CounstUniq = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.COMMON_CONSTANT_TRAINCOST_SPECIALIST_RES2);	
			res3CounstUniq = COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.COMMON_CONSTANT_TRAINCOST_SPECIALIST_RES3);	
			break;
		}

		long mainResCost = 0;
		long userRes1Cost=0;
		long userRes2Cost=0;
		long userRes3Cost=0;
		long ElderRes = 0;
		
		TRAINING_INFO trainingInfo = NrTSingleton<NrBaseTableManager>.Instance.GetTrainingInfo(level);
		mainResCost = trainingInfo.m_nMainRes;
		userRes1Cost = trainingInfo.m_nRes1;
		userRes2Cost = trainingInfo.m_nRes2;
		userRes3Cost = trainingInfo.m_nRes3;
		ElderRes = trainingInfo.m_nElderRes;

		switch(mainCoustUniq)
		{
		case 40001:
			ammoCost = mainResCost;
			break;
		case 40002:
			armorCost = mainResCost;
			break;
		case 40003:
			medsCost = mainResCost;
			break;
		case 40004:
			tntCost = mainResCost;
			break;
		case 40005:
			radsCost = mainResCost;
			break;
		}

		switch(res1CounstUniq)
		{
		case 40001:
			ammoCost = userRes1Cost;
			break;
		case 40002:
			armorCost = userRes1Cost;
			break;
		case 40003:
			medsCost = userRes1Cost;
			break;
		case 40004:
			tntCost = userRes1Cost;
			break;
		case 40005:
			radsCost = userRes1Cost;
			break;
		}

		switch(res2CounstUniq)
		{
		case 40001:
			ammoCost = userRes2Cost;
			break;
		case 40002:
			armorCost = userRes2Cost;
			break;
		case 40003:
			medsCost = userRes2Cost;
			break;
		case 40004:
			tntCost = userRes2Cost;
			break;
		case 40005:
			radsCost = userRes2Cost;
			break;
		}

		switch(res3CounstUniq)
		{
		case 40001:
			ammoCost = userRes3Cost;
			break;
		case 40002:
			armorCost = userRes3Cost;
			break;
		case 40003:
			medsCost = userRes3Cost;
			break;
		case 40004:
			tntCost = userRes3Cost;
			break;
		case 40005:
			radsCost = userRes3Cost;
			break;
		}

		// Runs last, so its amount replaces any earlier match on the same output.
		switch(mainResAddRateCounstUniq)
		{
		case 40001:
			ammoCost = ElderRes;
			break;
		case 40002:
			armorCost = ElderRes;
			break;
		case 40003:
			medsCost = ElderRes;
			break;
		case 40004:
			tntCost = ElderRes;
			break;
		case 40005:
			radsCost = ElderRes;
			break;
		}
	}
	// 최고 HP
	public int GetMaxHP()
	{
		// The maximum depends only on kind, rank, level and enhance level; equipment is not part
		// of this lookup.
		int maxHP = NrTSingleton<StatInfo_Manager>.Instance.GetHP( 
			m_kBase.CharKind, m_kBase.Rank, m_kBase.Level, m_kBase.EnhanceLevel );
		return maxHP;
	}

	public void UpdateSoldierStatInfo()
	{
		// Does nothing until the kind is resolved and equipment data has arrived. Then it sets HP
		// to the table maximum and clears the shield, so every caller fully restores the soldier.
		if (m_pkCharKindInfo == null)
		{
			return;
		}
		if (m_kEquipItemInfo.IsReceiveData() == false)
		{
			return;
		}

		SetHP(GetMaxHP());
		SetShield(0);
	}

	public void SetHP(int hp)
	{
		// The value ends up clamped to the range 0 to GetMaxHP(). Example: with a maximum of 500,
		// 650 becomes 500 and -5 becomes 0.
		if (m_kBase.HP != hp)
		{
			m_kBase.HP = hp;
		}

		if (m_kBase.HP < 0)
			m_kBase.HP = 0;

		if (m_kBase.HP > GetMaxHP())
			m_kBase.HP = GetMaxHP();
	}

	public void AddHP(int hp)
	{
		// Damage drains the shield first, and only the overflow reaches HP; healing skips the
		// shield. Example: HP 100, shield 30, hp -50 leaves shield 0 and HP 80, while hp -10
		// leaves shield 20 and HP 100. The result is then clamped as in SetHP.
		if (hp == 0)
			return;

		if (hp < 0 && m_kBase.HP_SHIELD > 0)
		{
			m_kBase.HP_SHIELD += hp;
			if (m_kBase.HP_SHIELD < 0)
			{
				hp = m_kBase.HP_SHIELD;
				m_kBase.HP_SHIELD = 0;
			}
			else
			{
				hp = 0;
			}
		}

		m_kBase.HP += hp;
		if (m_kBase.HP < 0)
			m_kBase.HP = 0;

		if (m_kBase.HP > GetMaxHP())
			m_kBase.HP = GetMaxHP();
	}


	// 강화레벨
	public byte GetEnhanceLevel()
	{
		return m_kBase.EnhanceLevel;
	}

	public void SetEnhanceLevel(byte level)
	{
		// Values outside 1 to 14 are ignored and the old level stays.
		if (level > 0 && level <= 14)
		{
			m_kBase.EnhanceLevel = level; 
		}
	}

	public int GetHP()
	{
		return m_kBase.HP;
	}

	public int GetShield()
	{
		return m_kBase.HP_SHIELD;
	}

	public void SetShield(int shield)
	{
		m_kBase.HP_SHIELD = shield;
	}
	
	// 체력
	public int ComputeHP()
	{
		// Same stat lookup as GetMaxHP.
		int hpResult = NrTSingleton<StatInfo_Manager>.Instance.GetHP( 
			m_kBase.CharKind, m_kBase.Rank, m_kBase.Level, m_kBase.EnhanceLevel );
		return hpResult;
	}
	
	// 공격
	public int ComputeATK()
	{
		int atkResult = NrTSingleton<StatInfo_Manager>.Instance.GetATK( 
			m_kBase.CharKind, m_kBase.Rank, m_kBase.Level, m_kBase.EnhanceLevel );
		return atkResult;
	}
	
	// 방어
	public int ComputeDEF()
	{
		int defResult = NrTSingleton<StatInfo_Manager>.Instance.GetDEF( 
			m_kBase.CharKind, m_kBase.Rank, m_kBase.Level, m_kBase.EnhanceLevel );
		return defResult;
	}
	
	// 공격력 - 군사력
	public int ComputeABLPWR()
	{
		int ablpwrResult = NrTSingleton<StatInfo_Manager>.Instance.GetABLPWR( 
			m_kBase.CharKind, m_kBase.Rank, m_kBase.Level, m_kBase.EnhanceLevel );
		return ablpwrResult;
	}

	// 방어력 - 국방력
	public int ComputeABLDEF()
	{
		int abldefResult = NrTSingleton<StatInfo_Manager>.Instance.GetABLDEF( 
			m_kBase.CharKind, m_kBase.Rank, m_kBase.Level, m_kBase.EnhanceLevel );
		return abldefResult;
	}

	// 병사 전투력
	public int ComputeCombatPower()
	{
		// Averages the four stats and truncates the result. Example: 100 + 80 + 60 + 41 = 281,
		// divided by 4 is 70.25, giving 70.
		return (int)((ComputeATK()+ComputeDEF()+ComputeABLPWR()+ComputeABLDEF()) / 4f);
	}

	// 병사 전투력
	/// <summary>
	/// 사용자가 조정한 정보가 전투력에 들어가야 할 수 있으므로 read only 사용 금지! <br />
	/// 사용자 입력 수치 이외에 것만 사용이 허용됨.
	/// </summary>
	/// <returns>The combat power.</returns>
	/// <param name="rank">Rank.</param>
	/// <param name="level">Level.</param>
	/// <param name="enhance">Enhance.</param>
	public int ComputeCombatPower(int rank, int level, int enhance)
	{
		// Keeps this soldier's kind but takes rank, level and enhance from the caller.
		return ComputeCombatPower(m_kBase.CharKind, rank, level, enhance);
	}

	/// <summary>
	/// 사용자가 조정한 정보가 전투력에 들어가야 할 수 있으므로 read only 사용 금지! <br />
	/// 사용자 입력 수치 이외에 것만 사용이 허용됨.
	/// </summary>
	/// <returns>The combat power.</returns>
	/// <param name="charKind">Char kind.</param>
	/// <param name="rank">Rank.</param>
	/// <param name="level">Level.</param>
	/// <param name="enhance">Enhance.</param>
	public static int ComputeCombatPower( int charKind, int rank, int level, int enhance )
	{
		// Looks up the four stats for the given values and averages them the same way as the
		// parameterless overload.
		int atkResult = NrTSingleton<StatInfo_Manager>.Instance.GetATK( charKind, rank, level, enhance );
		int defResult = NrTSingleton<StatInfo_Manager>.Instance.GetDEF( charKind, rank, level, enhance );
		int ablpwrResult = NrTSingleton<StatInfo_Manager>.Instance.GetABLPWR( charKind, rank, level, enhance );
		int abldefResult = NrTSingleton<StatInfo_Manager>.Instance.GetABLDEF( charKind, rank, level, enhance );
		
		return (int)((atkResult + defResult + ablpwrResult + abldefResult) / 4f);
	}
}
