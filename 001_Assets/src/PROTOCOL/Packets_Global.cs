// Packet and data structs of the game protocol: fields in wire order (see PROTOCOL.NkPacketSerializer).
using System;
using System.Collections.Generic;
using PROTOCOL;

/// <summary>
/// Groups one achievement id with three reward lists. Each list starts out empty, not null, so code
/// can read Count or loop over a fresh instance without a null check.
/// </summary>
[Serializable]
public class ACHIEVEMENT_LOOT
{
	public long m_i64AchievementId;
	/// <summary>
	/// The global::PROTOCOL qualifier picks the item type from the PROTOCOL namespace. The patch
	/// and soldier lists that follow use the global-scope classes declared right below in this
	/// file.
	/// </summary>
	public List<global::PROTOCOL.ACHIEVEMENT_REWARD_ITEM> m_rewardItems = new List<global::PROTOCOL.ACHIEVEMENT_REWARD_ITEM>();
	public List<global::ACHIEVEMENT_REWARD_PATCH> m_rewardPatches = new List<global::ACHIEVEMENT_REWARD_PATCH>();
	public List<global::ACHIEVEMENT_REWARD_SOLDIER> m_rewardSoldiers = new List<global::ACHIEVEMENT_REWARD_SOLDIER>();
}

/// <summary>
/// Carries only a patch id. GACHA_REWARD_PATCH has the same shape but names its single int
/// i32ItemUnique, so code moving values between them has to map the names by hand.
/// </summary>
[Serializable]
public class ACHIEVEMENT_REWARD_PATCH
{
	public int i32PatchId;
}

/// <summary>
/// Same three fields, types and order as GACHA_REWARD_SOLDIER, but a separate type. An edit to one
/// does not carry over to the other, and converting between them is a field-by-field copy.
/// </summary>
[Serializable]
public class ACHIEVEMENT_REWARD_SOLDIER
{
	public int i32CharKind;
	public int i32NumShards;
	/// <summary>
	/// A signed byte (-128 to 127) used where a bool might be expected. Code testing it should
	/// compare against a number, because C# does not convert it to bool implicitly.
	/// </summary>
	public sbyte i8IsFullSoldier;
}

/// <summary>
/// The boss name is a string that starts as string.Empty, not a char array like most names in this
/// file. Reading it on a fresh instance yields "" rather than null.
/// </summary>
[Serializable]
public class BABEL_GUILDBOSS
{
	public int m_nBossMaxHP;
	public string m_strBossName = string.Empty;
}

/// <summary>
/// Declares no fields, so an instance differs from others of its kind only by its type.
/// </summary>
[Serializable]
public class CHANNEL_STATE_INFO
{
}

[Serializable]
public class CHARACTER_SUBDATA
{
	public int nSubDataType;
	public int nSubDataValue;
}

/// <summary>
/// Has no fields of its own. Its only member copies another instance into this one.
/// WS_CHARLIST_ACK.NEW_CHARLIST_INFO and WS_CREATE_CHAR_ACK each embed one as kBasePart.
/// </summary>
[Serializable]
public class CHARBASE_PART
{

	/// <summary>
	/// Takes the part to copy from and returns nothing. The caller keeps ownership of kPart, and
	/// this method stores no reference to it.
	/// </summary>
	public void SetData(CHARBASE_PART kPart)
	{
		// Hands the work to PacketCopy.Copy, passing kPart first and this instance second, so this
		// instance is the one the call can change.
		PacketCopy.Copy(kPart, this);
	}
}

[Serializable]
public class CHARPART_INFO
{
	/// <summary>
	/// An int here, although WS_CHARLIST_ACK.NEW_CHARLIST_INFO and WS_CREATE_CHAR_ACK hold a
	/// CHARBASE_PART object under the similar name kBasePart. Values do not move between the two
	/// without a conversion.
	/// </summary>
	public int m_kBasePart;
}

[Serializable]
public class CHAR_DETAIL_INFO
{
	public int nType;
	public int nValue;
}

/// <summary>
/// Field names, types and order match CHAR_DETAIL_INFO exactly. The two are still distinct types,
/// so a list of one cannot be assigned to a list of the other.
/// </summary>
[Serializable]
public class CHAR_MONTHDATA_INFO
{
	public int nType;
	public int nValue;
}

/// <summary>
/// Its five fields match GS_CHAR_MOVE_ACK in name, type and order. A change to either one has to be
/// repeated in the other by hand.
/// </summary>
[Serializable]
public class CHAR_MOVE_INFO
{
	public int CharUnique;
	public int MoveType;
	/// <summary>
	/// PosDest comes before PosStart in declaration, and so in wire order. Both are
	/// UnityEngine.Vector3 value types: they default to (0,0,0), and assigning one copies the
	/// vector instead of sharing it.
	/// </summary>
	public UnityEngine.Vector3 PosDest;
	public UnityEngine.Vector3 PosStart;
	public int Speed;
}

/// <summary>
/// kPartInfo is a plain int, not a CHARBASE_PART. nFaceGrade is a byte, so it holds only 0 to 255.
/// </summary>
[Serializable]
public class CHAR_SHAPE_INFO
{
	public int kPartInfo;
	public int nFaceCharKind;
	public byte nFaceGrade;
}

/// <summary>
/// CharName starts as a zero-length char array, not null. Code taking its Length on a fresh
/// instance gets 0.
/// </summary>
[Serializable]
public class CHAT_USERINFO
{
	public char[] CharName = new char[0];
	public int FaceChakKind;
	public long PersonID;
	public int PlayerState;
}

[Serializable]
public class CLOSE_SESSION_ACK
{
}

/// <summary>
/// The three leading fields are person, territory and position keys of type long, long and int.
/// Swapping the two adjacent longs in the declaration would exchange their values with no compile
/// error.
/// </summary>
[Serializable]
public class COOLDOWN_INFO
{
	public long m_lPersonID;
	public long m_lTerritoryID;
	public int m_nPositionIndex;
	public long m_lUTCTime;
	public int m_nType;
}

[Serializable]
public class DAILY_ACHIEVEMENT_INFO
{
	public long i64AchievementId;
}

/// <summary>
/// Matches NEWGUILD_HELPSOL_INFO field for field, except that the first byte is named bySolGrade
/// here and bySolRank there. Code that fills one from the other has to map that name.
/// </summary>
[Serializable]
public class FRIEND_HELPSOL_INFO
{
	public byte bySolGrade;
	public int i32SolFightPower;
	public int i32SolKind;
	public long i64HelpSolID;
	public int iSolLevel;
	/// <summary>
	/// The four slot fields are bytes (0 to 255), in the order baron-node attack, baron-node
	/// defense, infi-battle attack, infi-battle defense. Reordering them changes which wire slot
	/// each one occupies.
	/// </summary>
	public byte ui8BaronNodeAttackSolPos;
	public byte ui8BaronNodeDefenseSolPos;
	public byte ui8InfiBattleAttackSolPos;
	public byte ui8InfiBattleDefenseSolPos;
}

/// <summary>
/// The four VIP kinds are separate int fields, not an array. A fifth kind would need a new field
/// and a new wire slot rather than a longer array.
/// </summary>
[Serializable]
public class GACHA_POOL_EXTENDED_DATA
{
	public int i32PoolID;
	public int i32TextKeyFeaturing;
	public int i32VIPCharKind1;
	public int i32VIPCharKind2;
	public int i32VIPCharKind3;
	public int i32VIPCharKind4;
	public long i64LastSwapTimestamp;
	/// <summary>
	/// The bundle name is a char array that starts empty, unlike the int and long fields above it,
	/// which start at zero.
	/// </summary>
	public char[] szPanelImageBundle = new char[0];
}

/// <summary>
/// i32Amount is declared before i32ItemUnique. Both are int, so exchanging their declaration order
/// would swap amount and item id silently.
/// </summary>
[Serializable]
public class GACHA_REWARD_ITEM
{
	public int i32Amount;
	public int i32ItemUnique;
}

/// <summary>
/// Shares its shape with ACHIEVEMENT_REWARD_PATCH, but its single int is named i32ItemUnique
/// instead of i32PatchId.
/// </summary>
[Serializable]
public class GACHA_REWARD_PATCH
{
	public int i32ItemUnique;
}

[Serializable]
public class GACHA_REWARD_SOLDIER
{
	public int i32CharKind;
	public int i32NumShards;
	public sbyte i8IsFullSoldier;
}

/// <summary>
/// The int result comes before the long achievement id. A handler can check the result first and
/// read the id only when it needs it.
/// </summary>
[Serializable]
public class GS_ACHIEVEMENT_CLAIM_REWARD_ACK
{
	public int i32Result;
	public long i64AchievementID;
}

[Serializable]
public class GS_ACHIEVEMENT_COMPLETED_ACK
{
	public int i32NumCompletedAchievements;
}

/// <summary>
/// Both fields are int counts or flags with no list of records alongside them in this class.
/// </summary>
[Serializable]
public class GS_ACHIEVEMENT_HISTORY_GET_ACK
{
	public int CompletedAchievementCount;
	public int InitReq;
}

[Serializable]
public class GS_AP_CHEAT_NFY
{
}

/// <summary>
/// PersonID, SessionKey and UID are adjacent longs. Because declaration order is wire order,
/// reordering any two of them swaps their values with no type error. nMode, an int, comes last.
/// </summary>
[Serializable]
public class GS_AUTH_SESSION_REQ
{
	public long PersonID;
	public long SessionKey;
	public long UID;
	public int nMode;
}

[Serializable]
public class GS_BARONNODE_BATTLEFIELD_FULL_STATS_REQ
{
	public long i64BaronNodeID;
}

/// <summary>
/// The two per-side counts are sbyte, so each holds at most 127. The two guild names are char
/// arrays that start empty.
/// </summary>
[Serializable]
public class GS_BARONNODE_BATTLEFIELD_INFO_ACK
{
	public long i64BaronNodeID;
	public long i64ChallengeCreatedTimestamp;
	public long i64ChallengerGuildID;
	public long i64OwnerGuildID;
	/// <summary>
	/// A signed byte: values from -128 to 127 fit, and anything larger wraps when cast from an int.
	/// </summary>
	public sbyte i8ChallengerCount;
	public sbyte i8OwnerCount;
	public char[] strChallengerGuildName = new char[0];
	public char[] strOwnerGuildName = new char[0];
}

[Serializable]
public class GS_BARONNODE_BATTLEFIELD_PLAYER_STATS_ACK
{
	public sbyte i8AttacksCount;
	public sbyte i8DefensesCount;
}

[Serializable]
public class GS_BARONNODE_BATTLEFIELD_PLAYER_STATS_REQ
{
	public long i64BaronNodeID;
	public long i64TargetPersonID;
}

/// <summary>
/// Pairs the attacker and owner guild ids with their names. The outcome sits in a signed-byte field
/// between the ids and the names.
/// </summary>
[Serializable]
public class GS_BARONNODE_CHALLENGE_END_NFY
{
	public long i64AttackerGuildID;
	public long i64OwnerGuildID;
	/// <summary>
	/// A signed byte rather than bool. Zero versus nonzero has to be tested explicitly.
	/// </summary>
	public sbyte i8DidAttackerWin;
	public char[] strAttackerGuildName = new char[0];
	public char[] strOwnerGuildName = new char[0];
}

[Serializable]
public class GS_BARONNODE_CHALLENGE_HELPSOL_LIST_ACK
{
}

[Serializable]
public class GS_BARONNODE_CHALLENGE_START_ACK
{
	public int i32Result;
	public long i64BaronNodeID;
	public sbyte i8IsOccupiedChallenge;
}

[Serializable]
public class GS_BARONNODE_LEADER_ROSTER_OPT_OUT_ACK
{
	public int i32Result;
}

/// <summary>
/// The short member count comes first and the int result second, so a reader cannot assume the
/// result is the leading field in every ack here.
/// </summary>
[Serializable]
public class GS_BARONNODE_NEWGUILD_ROSTERINFO_ACK
{
	public short i16CurMemberNum;
	public int i32Result;
	public long i64BaronNodeID;
	public sbyte i8IsStartingBaronNodeChallenge;
	public char[] szTerritoryName = new char[0];
}

[Serializable]
public class GS_BARONNODE_SET_ROSTER_ACK
{
	public int i32Result;
}

[Serializable]
public class GS_BASE_ENTITY_UPGRADE_ACK
{
	public int m_nResult;
	public int nEntityType;
}

/// <summary>
/// A separate type from GS_BATTLE_ANGRYPOINT_NFY, with its own field name i32AngerlyPoint. Each
/// carries a single int, and code handling one does not receive the other.
/// </summary>
[Serializable]
public class GS_BATTLE_ANGERLY_POINT_NFY
{
	public int i32AngerlyPoint;
}

[Serializable]
public class GS_BATTLE_ANGRYPOINT_NFY
{
	public int nAngryPoint;
}

[Serializable]
public class GS_BATTLE_AUTO_ACK
{
	public sbyte i8Mode;
}

/// <summary>
/// The list starts empty rather than null, so a handler can iterate it at once even when no entries
/// were added.
/// </summary>
[Serializable]
public class GS_BATTLE_BABELTOWER_CHARINFO_ACK
{
	public List<global::BABELTOWER_CHARINFO> kCharInfo = new List<global::BABELTOWER_CHARINFO>();
}

/// <summary>
/// szCharName sits between the numeric level and damage fields. The text comes in the middle of the
/// wire layout, not at its end.
/// </summary>
[Serializable]
public class BABELTOWER_CHARINFO
{
	public short i16CharUnique;
	public int i32Level;
	public char[] szCharName = new char[0];
	public int i32Damage;
	public int i32Kills;
}

[Serializable]
public class GS_BATTLE_BASESWAP_ACK
{
	public int nChoice;
}

[Serializable]
public class GS_BATTLE_BATTLESKILL_ATB_NFY
{
	public short i16BUID;
	public int i32BattleSkillCharATB;
}

[Serializable]
public class GS_BATTLE_BOSS_AGGRO_NFY
{
	public short i16BUID;
}

/// <summary>
/// i16BUID is a short (up to 32767). The grid position is an unsigned byte, 0 to 255.
/// </summary>
[Serializable]
public class GS_BATTLE_CHANGE_POS
{
	public short i16BUID;
	public byte i8GridPos;
}

/// <summary>
/// Holds only a count. This class has no field holding GS_BATTLE_CHANGE_POS entries.
/// </summary>
[Serializable]
public class GS_BATTLE_CHANGE_POS_LIST_NFY
{
	public int nCount;
}

[Serializable]
public class GS_BATTLE_CHANGE_SOLDIER_NFY
{
	public int nResult;
}

/// <summary>
/// i8Ally is signed while i8GridPos is unsigned, despite the shared prefix. HP and MaxHP are
/// adjacent ints, so their declaration order decides which is which on the wire.
/// </summary>
[Serializable]
public class GS_BATTLE_CHAR_POS_NFY
{
	public short i16BUID;
	public sbyte i8Ally;
	public byte i8GridPos;
	public int i32SoldierIndex;
	public long i64SolID;
	public int i32CharKind;
	public short i16Level;
	public int i32HP;
	public int i32MaxHP;
	public int i32WaveIndex;
}

/// <summary>
/// A single signed byte, the same type as i8Ally in GS_BATTLE_CHAR_POS_NFY, so the two can be
/// compared without a cast.
/// </summary>
[Serializable]
public class GS_BATTLE_CLOSE_NFY
{
	public sbyte i8WinAlly;
}

[Serializable]
public class GS_BATTLE_COLOSSEUM_INFO_NFY
{
}

[Serializable]
public class GS_BATTLE_CONTINUE_ACK
{
	public sbyte i8Mode;
}

/// <summary>
/// nPersonID is int here, while many other person ids in this file are long. Only values within int
/// range fit this field.
/// </summary>
[Serializable]
public class GS_BATTLE_FIGHT_ALLOW_ACK
{
	public int nCharUnique;
	public int nLevel;
	public int nPersonID;
	public char[] szCharName = new char[0];
}

[Serializable]
public class GS_BATTLE_FREESIM_NFY
{
	public int NumItems;
}

[Serializable]
public class GS_BATTLE_FRIEND_HELP_ACK
{
	public int nResult;
}

/// <summary>
/// Three int fields: a reward unique followed by item and soldier counts. The counted entries are
/// not fields of this class.
/// </summary>
[Serializable]
public class GS_BATTLE_HORDEHUNT_RESULT_NFY
{
	public int BattleSRewardUnique;
	public int NumItems;
	public int NumSoldiers;
}

[Serializable]
public class GS_BATTLE_INFO_NFY
{
}

/// <summary>
/// isSim is an int, not a bool. Code must test it numerically.
/// </summary>
[Serializable]
public class GS_BATTLE_OPEN_ACK
{
	public int Result;
	public int isSim;
}

[Serializable]
public class GS_BATTLE_OPEN_FIGHT_REQ
{
	public int nCharUnique;
	public int nPersonID;
}

[Serializable]
public class GS_BATTLE_OVERVIEW_ACK
{
}

/// <summary>
/// Holds three counts only. GS_BATTLE_RECONNECT_SOLDIERINFO below has the short and byte pair with
/// which a per-soldier entry is written.
/// </summary>
[Serializable]
public class GS_BATTLE_RECONNECTINFO_NFY
{
	public int m_nChangeCount;
	public int nSolCount;
	public int nTurnStateCount;
}

/// <summary>
/// A short id followed by an unsigned-byte turn state. GS_BF_TURN_STATE_NFY carries that same byte
/// alone.
/// </summary>
[Serializable]
public class GS_BATTLE_RECONNECT_SOLDIERINFO
{
	public short i16BUID;
	public byte i8TurnState;
}

[Serializable]
public class GS_BATTLE_RESTART_NFY
{
}

[Serializable]
public class GS_BATTLE_RESULT_PLUNDER_NFY
{
}

[Serializable]
public class GS_BATTLE_REVIVE_SOLDIER_NFY
{
	public int nResult;
}

/// <summary>
/// The mission name is the only field, a char array that starts empty.
/// </summary>
[Serializable]
public class GS_BATTLE_SCAVENGE_SPECIFIC_OPEN_REQ
{
	public char[] szMissionName = new char[0];
}

[Serializable]
public class GS_BATTLE_SERVER_ERROR_NFY
{
}

[Serializable]
public class GS_BATTLE_SLOW_ACK
{
}

/// <summary>
/// Both fields are int counts. The soldiers themselves are not fields of this class.
/// </summary>
[Serializable]
public class GS_BATTLE_SOLDIER_LIST_NFY
{
	public int NumSoldiers;
	public int nContinueBattleCount;
}

[Serializable]
public class GS_BATTLE_SREWARD_ACK
{
	public int m_nRewardNumItems;
	public int m_nRewardNumSoldiers;
}

[Serializable]
public class GS_BATTLE_SREWARD_UNLOCKALL_ACK
{
}

[Serializable]
public class GS_BATTLE_STOP_NFY
{
}

[Serializable]
public class GS_BEGIN_ATTACK_ANIM_NFY
{
	public short i16BUID;
}

[Serializable]
public class GS_BF_CHARINFO_LIST_NFY
{
	public int iNumCharInfo;
}

/// <summary>
/// Repeats the id, HP and MaxHP fields of GS_BATTLE_CHAR_POS_NFY in the same relative order,
/// without the position or kind fields.
/// </summary>
[Serializable]
public class GS_BF_CHARINFO_NFY
{
	public short i16BUID;
	public int i32HP;
	public int i32MaxHP;
}

[Serializable]
public class GS_BF_MOVE_POS_LIST_NFY
{
	public int iFromBFCharUnique;
	public int iMovePosCount;
}

/// <summary>
/// Echoes the from, target and skill fields of GS_BF_ORDER_REQ, adds the result, the crit byte and
/// the target's HP, and drops the compound-item fields.
/// </summary>
[Serializable]
public class GS_BF_ORDER_ACK
{
	public int i32Result;
	public short i16FromBUID;
	public short i16TargetBUID;
	public int i32SkillUnique;
	public int i32ParamFlag;
	/// <summary>
	/// An unsigned byte, so any value from 0 to 255 is accepted. Code should not assume only 0 and
	/// 1 arrive.
	/// </summary>
	public byte i8IsCrit;
	public int i32TargetHP;
}

/// <summary>
/// The int active-power count comes before the signed ally byte and the int turn count. The
/// per-unit power entries have the shape of GS_BF_TURN_ACTIVE_POWER.
/// </summary>
[Serializable]
public class GS_BF_TURNINFO_NFY
{
	public int m_nTurnActivePowerNum;
	public sbyte i8TurnAlly;
	public int i32TurnCount;
}

[Serializable]
public class GS_BF_TURNREADY_NFY
{
	public sbyte i8TurnAlly;
}

[Serializable]
public class GS_BF_TURN_ACTIVE_POWER
{
	public short i16BUID;
	public int i32ActivePower;
}

[Serializable]
public class GS_BF_TURN_STATE_NFY
{
	public byte i8TurnState;
}

/// <summary>
/// The int result comes before a long mall index, the same pairing of int then long used by several
/// acks in this file.
/// </summary>
[Serializable]
public class GS_BILLINGCHECK_ACK
{
	public int i32Result;
	public long i64ItemMallIndex;
}

[Serializable]
public class GS_BUY_ITEM_ACK
{
	public int m_nResult;
}

/// <summary>
/// The long amount comes before its int type, so the widest field leads the layout.
/// </summary>
[Serializable]
public class GS_BUY_ITEM_MONEY_NFY
{
	public long m_lBuyMoney;
	public int m_nType;
}

[Serializable]
public class GS_CAPTAIN_ASSIST_ACK
{
	public int i32CharKind;
}

[Serializable]
public class GS_CAPTAIN_DELETE_NFY
{
	public short i16BUID;
}

/// <summary>
/// The captain count is a short, capped at 32767, and is followed by int cost and result.
/// </summary>
[Serializable]
public class GS_CAPTAIN_LIST_ACK
{
	public short i16CaptainCount;
	public int i32Cost;
	public int i32Result;
}

/// <summary>
/// The two skills appear as separate level and unique ints, each level before its unique, followed
/// by three long ids and a byte rank (0 to 255).
/// </summary>
[Serializable]
public class GS_CAPTAIN_LIST_DATA
{
	public short i16Level;
	public int i32CharKind;
	public int i32Enhance;
	public int i32Skill1Level;
	public int i32Skill1Unique;
	public int i32Skill2Level;
	public int i32Skill2Unique;
	public long i64CaptainID;
	public long i64LastAssist;
	public long i64PersonID;
	public byte i8Rank;
}

[Serializable]
public class GS_CHARACTER_CAPTAIN_SET_ACK
{
	public int i32Result;
}

[Serializable]
public class GS_CHARACTER_CAPTAIN_SET_REQ
{
	public long i64SoldierID;
}

/// <summary>
/// The short unique, int kind, then two signed bytes for index and type. Both bytes can be
/// negative.
/// </summary>
[Serializable]
public class GS_CHARACTER_SUBCHARKIND_SET_ACK
{
	public short i16CharUnique;
	public int i32SubCharKind;
	public sbyte i8SubCharIndex;
	public sbyte i8Type;
}

[Serializable]
public class GS_CHARACTER_SUBDATA_ACK
{
	public int nDataCount;
}

[Serializable]
public class GS_CHAR_ACTIVITY_UPDATE_NFY
{
}

[Serializable]
public class GS_CHAR_DETAIL_INFO_NFY
{
	public int nCount;
}

/// <summary>
/// The path points are not fields here. GS_CHAR_PATH holds the single Vector3 that describes one
/// point.
/// </summary>
[Serializable]
public class GS_CHAR_FINDPATH_ACK
{
	public int CharUnique;
	public int PathCount;
}

[Serializable]
public class GS_CHAR_GROUP_MOVE_ACK
{
	public int MoveCount;
}

[Serializable]
public class GS_CHAR_MONTHDATA_NFY
{
	public int nCount;
}

/// <summary>
/// Identical in fields and order to CHAR_MOVE_INFO. A reply of this type can be copied into that
/// type field by field without reordering.
/// </summary>
[Serializable]
public class GS_CHAR_MOVE_ACK
{
	public int CharUnique;
	public int MoveType;
	public UnityEngine.Vector3 PosDest;
	public UnityEngine.Vector3 PosStart;
	public int Speed;
}

[Serializable]
public class GS_CHAR_PATH
{
	public UnityEngine.Vector3 Pos;
}

/// <summary>
/// The flag is a C# bool, not a byte like the other yes/no fields in this file.
/// </summary>
[Serializable]
public class GS_CHAR_RECHARGE_ENERGY_REQ
{
	public int EnergyType;
	public bool UseHC;
}

[Serializable]
public class GS_CHAR_USE_FUEL_NFY
{
	public int RemainingFuel;
}

/// <summary>
/// Two char arrays, Msg and SenderName, are split by the int RoomUnique. Each array starts empty,
/// not null.
/// </summary>
[Serializable]
public class GS_CHAT_ACK
{
	public int ChatType;
	public int Color;
	public char[] Msg = new char[0];
	public int RoomUnique;
	public char[] SenderName = new char[0];
	public long SenderPersonID;
}

/// <summary>
/// Both ints come before the target name, so a handler can read the result and count before the
/// text.
/// </summary>
[Serializable]
public class GS_CHAT_REPORT_USER_ACK
{
	public int i32Result;
	public int i32TargetReportCount;
	public char[] szTargetCharName = new char[0];
}

/// <summary>
/// Pairs an int kind with an unsigned byte value of 0 to 255.
/// </summary>
[Serializable]
public class GS_CODEX_DATA
{
	public int i32CharKind;
	public byte i8CodexValue;
}

[Serializable]
public class GS_CODEX_DATA_NFY
{
	public int nDataCount;
}

[Serializable]
public class GS_COMMUNITY_MESSAGE_ACK
{
	public byte byMessageType;
}

[Serializable]
public class GS_COMMUNITY_MESSAGE_ELEMENTSOL_GET
{
	public int i32CharKind;
}

[Serializable]
public class GS_COMMUNITY_MESSAGE_GENERAL_RECRUIT
{
	public int i32CharKind;
}

/// <summary>
/// titleCode is a string that starts as string.Empty. The two int fields ahead of it start at zero.
/// </summary>
[Serializable]
public class GS_CONTRACTMISSION_REWARD_NFY
{
	public int i32RewardCount;
	public int i32RewardUnique;
	public string titleCode = string.Empty;
}

[Serializable]
public class GS_COOLDOWN_ACK
{
	public int nCooldowns;
}

[Serializable]
public class GS_COUNTER_NFY
{
	public short i16BUID;
}

[Serializable]
public class GS_DELETE_ACCOUNT_REQ
{
}

[Serializable]
public class GS_DISBAND_GUILD_NFY
{
	public sbyte i8Result;
}

/// <summary>
/// A short id followed by a signed byte. The byte can carry negative values.
/// </summary>
[Serializable]
public class GS_DOT_NFY
{
	public short i16BUID;
	public sbyte i8ReceiveDot;
}

[Serializable]
public class GS_FACEBOOK_FRIENDINFO_GET_ACK
{
	public int InfoCount;
}

/// <summary>
/// Name comes first, then the short dungeon id and the short result, a long id, and a
/// lowercase-named Vector3 that defaults to (0,0,0).
/// </summary>
[Serializable]
public class GS_FOLLOWCHAR_ACK
{
	public char[] Name = new char[0];
	public short i16DunID;
	public short i16Result;
	public long i64CID;
	public UnityEngine.Vector3 pos;
}

[Serializable]
public class GS_FRIEND_APPLY_YES_NO_REQ
{
}

[Serializable]
public class GS_FRIEND_HELPSOLINFO_ACK
{
	public byte ui8HelpSol_ExpCount;
}

/// <summary>
/// FriendHelpSolInfo starts as a new FRIEND_HELPSOL_INFO, not null, so its fields can be read or
/// set on a fresh instance.
/// </summary>
[Serializable]
public class GS_FRIEND_HELPSOLINFO_UPDATE_NFY
{
	public global::FRIEND_HELPSOL_INFO FriendHelpSolInfo = new global::FRIEND_HELPSOL_INFO();
	public int i64FriendPersonID;
}

[Serializable]
public class GS_FRIEND_HELPSOL_ADDEXP_UPDATE_NFY
{
	public byte byHelpSolUse;
	public long i64AddExp;
	public long i64SolID;
}

/// <summary>
/// Has the same fields as GS_FRIEND_HELPSOL_UNSET_ACK except i64FriendPersonID. The shared fields
/// sit in the same order.
/// </summary>
[Serializable]
public class GS_FRIEND_HELPSOL_EXP_GIVE_ACK
{
	public byte byRewardType;
	public int i32Result;
	public long i64CharDetailCount_HelpSolGiveItem;
	public long i64GiveMoney;
	public long i64SolID;
	public long i64TotalMoney;
}

[Serializable]
public class GS_FRIEND_HELPSOL_SET_ACK
{
	public byte byHelpSolUse;
	public int i32Result;
	public long i64FriendPersonID;
	public long i64SolID;
}

/// <summary>
/// The same layout as GS_FRIEND_HELPSOL_EXP_GIVE_ACK, with i64FriendPersonID inserted between the
/// item count and i64GiveMoney, so the later money fields move one slot.
/// </summary>
[Serializable]
public class GS_FRIEND_HELPSOL_UNSET_ACK
{
	public byte byRewardType;
	public int i32Result;
	public long i64CharDetailCount_HelpSolGiveItem;
	public long i64FriendPersonID;
	public long i64GiveMoney;
	public long i64SolID;
	public long i64TotalMoney;
}

[Serializable]
public class GS_FRIEND_HELPSOL_USE_NFY
{
	public long i64FriendPersonID;
	public byte ui8HelpSolUse;
}

[Serializable]
public class GS_FRIEND_PUSH_ACK
{
	public sbyte i8RecvType;
}

/// <summary>
/// The module count is a short. GS_FTUE_MODULE_STATE below is the module and state name pair.
/// </summary>
[Serializable]
public class GS_FTUE_GET_MODULES_ACK
{
	public short i16ModuleCount;
}

/// <summary>
/// The module name comes before the state name. GS_FTUE_SAVE_MODULE_REQ uses the same two char
/// arrays in the same order.
/// </summary>
[Serializable]
public class GS_FTUE_MODULE_STATE
{
	public char[] szModuleName = new char[0];
	public char[] szStateName = new char[0];
}

[Serializable]
public class GS_FTUE_GET_MODULES_REQ
{
}

[Serializable]
public class GS_FTUE_SAVE_MODULE_REQ
{
	public char[] szModuleName = new char[0];
	public char[] szStateName = new char[0];
}

/// <summary>
/// Five ints followed by one long person id. The per-auction info entries are not fields of this
/// class.
/// </summary>
[Serializable]
public class GS_GACHA_AUCTION_ENTER_ACK
{
	public int i32AuctionInfoCount;
	public int i32AuctionRoomIdx;
	public int i32CurrentBid;
	public int i32Result;
	public int i32SecondsRemaining;
	public long i64PersonID;
}

/// <summary>
/// Mixes three string codes that start as string.Empty with a char-array image URL that starts
/// empty, so the two kinds of text need different handling.
/// </summary>
[Serializable]
public class GS_GACHA_AUCTION_INFO
{
	public string contentsDescCode = string.Empty;
	public string contentsDescLongCode = string.Empty;
	public string descCode = string.Empty;
	public int i32BidThreshold;
	public char[] szImageURL = new char[0];
	public string titleCode = string.Empty;
}

[Serializable]
public class GS_GACHA_AUCTION_LEAVE_NFY
{
	public int i32AuctionRoomIdx;
}

[Serializable]
public class GS_GACHA_AUCTION_PLACE_BID_ACK
{
	public int i32NewBidAmount;
	public long i64PersonID;
}

/// <summary>
/// The gacha type and crate count are unsigned bytes, so a crate count above 255 cannot be sent.
/// </summary>
[Serializable]
public class GS_GACHA_DATA_REQ
{
	public int i32PoolID;
	public byte i8GachaType;
	public byte i8NumCrates;
}

/// <summary>
/// The current tally comes before the max, both int, then a signed type byte and a char-array image
/// URL.
/// </summary>
[Serializable]
public class GS_GACHA_EVENT_INFO
{
	public int i32CurrTally;
	public int i32MaxTally;
	public sbyte i8EventType;
	public char[] szImageURL = new char[0];
}

[Serializable]
public class GS_GACHA_EVENT_INFO_ACK
{
	public int i32EventCount;
}

[Serializable]
public class GS_GACHA_POSSIBLE_DROPS_REQ
{
	public int i32PoolID;
}

/// <summary>
/// The two char arrays lead, then five ints and two unsigned bytes. nPersonID is an int here.
/// </summary>
[Serializable]
public class GS_GUIDE_INVITE_FRIEND_NFY
{
	public char[] InviteIntroMsg = new char[0];
	public char[] InviteName = new char[0];
	public int nFaceCharKind;
	public int nInvitePerson_FriendCount;
	public int nLevel;
	public int nPersonID;
	public int nResult;
	public byte ui8Invite_type;
	public byte ui8ReqType;
}

/// <summary>
/// The array starts with 14 zeroed entries, each 0 to 255. Indexing outside 0 to 13 on that default
/// array throws IndexOutOfRangeException.
/// </summary>
[Serializable]
public class GS_INFIBATTLE_ACCOLADES_GET_ACK
{
	public byte[] i8NumTimesEarned = new byte[14];
}

[Serializable]
public class GS_INFIBATTLE_ACCOLADES_GET_REQ
{
	public long i64PersonID;
}

[Serializable]
public class GS_INFIBATTLE_ACCOLADE_NFY
{
	public sbyte i8AccoladeID;
}

/// <summary>
/// Two floats for the new camera and grid Z come first, then three ints: dead-ally count, new start
/// index and old start index.
/// </summary>
[Serializable]
public class GS_INFIBATTLE_ATTACK_WAVE_NFY
{
	public float fNewCameraZ;
	public float fNewGridPosZ;
	public int nDeadAlly;
	public int nNewStartPosIndex;
	public int nOldStartPosIndex;
}

/// <summary>
/// The old rank comes before the new one. Both are int, so reordering them would swap the two with
/// no compile error.
/// </summary>
[Serializable]
public class GS_INFIBATTLE_END_ACK
{
	public int i32OldRank;
	public int i32Rank;
	public int i32StraightWin;
}

/// <summary>
/// A single card's long amount and signed-byte type. GS_INFIBATTLE_REVEAL_ALL_MATCH_CARDS_ACK
/// carries six of each in arrays.
/// </summary>
[Serializable]
public class GS_INFIBATTLE_FLIP_MATCH_CARD_ACK
{
	public long i64Amount;
	public sbyte i8MatchInfoType;
}

[Serializable]
public class GS_INFIBATTLE_FLIP_MATCH_CARD_REQ
{
}

/// <summary>
/// Old rank, result, reward count and unique, then item position, all int. Five same-typed fields
/// in a row make the order easy to break unnoticed.
/// </summary>
[Serializable]
public class GS_INFIBATTLE_GETREWARD_ACK
{
	public int i32OldRank;
	public int i32Result;
	public int i32RewardNum;
	public int i32RewardUnique;
	public int i32itempos;
}

[Serializable]
public class GS_INFIBATTLE_MATCHMAKING_REFRESH_REQ
{
}

[Serializable]
public class GS_INFIBATTLE_NOTIFS_GET_ACK
{
	public int i32NumNotifs;
}

/// <summary>
/// The begin and end mail types come first, as in GS_MAILBOX_MINE_REQ, followed by a long person
/// id.
/// </summary>
[Serializable]
public class GS_INFIBATTLE_NOTIFS_GET_REQ
{
	public int i32MailType_Begin;
	public int i32MailType_End;
	public long i64PersonID;
}

[Serializable]
public class GS_INFIBATTLE_OPPONENT_INFO_ACK
{
}

[Serializable]
public class GS_INFIBATTLE_PRACTICE_START_ACK
{
	public int i32Result;
}

[Serializable]
public class GS_INFIBATTLE_PURCHASE_SHIELD_ACK
{
	public int Result;
}

/// <summary>
/// Twelve int fields come before five long fields. The longs are two timestamps and two soldier ids
/// for the most-damage and most-kills records, plus the first-battle timestamp.
/// </summary>
[Serializable]
public class GS_INFIBATTLE_RECORD_ACK
{
	public int i32CurrentRank;
	public int i32MostDamageDealt;
	public int i32MostDamageTaken;
	public int i32MostDamageValue;
	public int i32MostKillsValue;
	public int i32NumAttackDefeats;
	public int i32NumAttackVictories;
	public int i32NumDefenseDefeats;
	public int i32NumDefenseVictories;
	public int i32RecordCount;
	public int i32TotalDeaths;
	public int i32TotalKills;
	public long i64FirstBattleTimestamp;
	public long i64MostDamageJoinedTimestamp;
	public long i64MostDamageSolID;
	public long i64MostKillsJoinedTimestamp;
	public long i64MostKillsSolID;
}

/// <summary>
/// The long record id is followed by a signed byte, which code must test numerically instead of as
/// a bool.
/// </summary>
[Serializable]
public class GS_INFIBATTLE_RECORD_TAUNT_SET_REQ
{
	public long i64InfinityBattleRecordID;
	public sbyte i8HasSeenTaunt;
}

[Serializable]
public class GS_INFIBATTLE_RETALIATION_INFO_GET_REQ
{
	public long i64InfinityBattleRecordID;
}

/// <summary>
/// Both arrays start with six entries. Code that walks them together by index stays in range only
/// while both keep that length.
/// </summary>
[Serializable]
public class GS_INFIBATTLE_REVEAL_ALL_MATCH_CARDS_ACK
{
	public long[] i64Amount = new long[6];
	public sbyte[] i8MatchInfoType = new sbyte[6];
}

[Serializable]
public class GS_INFIBATTLE_REVEAL_ALL_MATCH_CARDS_REQ
{
}

[Serializable]
public class GS_INFIBATTLE_REVENGE_ATTACK_INFO_ACK
{
}

[Serializable]
public class GS_INFIBATTLE_SOL_UNEQUIPPED_NFY
{
	public long i64SolID;
}

[Serializable]
public class GS_INFIBATTLE_START_ACK
{
	public int i32Result;
}

/// <summary>
/// The int item count comes before the long loot table unique. ITEMMALL_DATA holds its loot table
/// unique as an int.
/// </summary>
[Serializable]
public class GS_ITEMMALL_AMOUNT_ACK
{
	public int i32NumItems;
	public long i64LootTableUnique;
}

/// <summary>
/// The same two fields in the same order as ITEMMALLBUYCOUNT_INFO, but a separate type.
/// </summary>
[Serializable]
public class GS_ITEMMALL_BUYCOUNT_NFY
{
	public int i32BuyCount;
	public long i64ItemMallID;
}

[Serializable]
public class GS_ITEMMALL_CHECK_CAN_TRADE_ACK
{
	public int m_nResult;
	public char[] strGiftUserName = new char[0];
}

[Serializable]
public class GS_ITEMMALL_DURATION_NFY
{
	public int i32NumItems;
}

/// <summary>
/// Two short counts followed by a signed byte, so each count is capped at 32767.
/// </summary>
[Serializable]
public class GS_ITEMMALL_INFO_ACK
{
	public short i16BuyCount;
	public short i16Count;
	public sbyte i8Login;
}

[Serializable]
public class GS_ITEMMALL_NEXT_PAWN_CYCLE_ACK
{
	public int i32Result;
}

[Serializable]
public class GS_ITEMMALL_NEXT_PAWN_CYCLE_REQ
{
}

[Serializable]
public class GS_ITEMMALL_PAWN_RESET_ACK
{
	public short i16CurrGroup;
	public long i64ResetTimer;
}

/// <summary>
/// Three ints come first, then two char arrays, gift name before transaction id, both starting
/// empty.
/// </summary>
[Serializable]
public class GS_ITEMMALL_TRADE_ACK
{
	public int i32BuyCount;
	public int m_MallIndex;
	public int m_nResult;
	public char[] strGiftCharName = new char[0];
	public char[] strTransactionID = new char[0];
}

/// <summary>
/// Position type is a byte before the int result, unlike GS_ITEMS_REMOVE_ACK, which keeps its
/// position fields as ints and adds a short count.
/// </summary>
[Serializable]
public class GS_ITEMS_DELETE_ACK
{
	public byte m_byPosType;
	public int m_nResult;
	public int m_shPosItem;
}

[Serializable]
public class GS_ITEMS_REMOVE_ACK
{
	public int ItemPos;
	public int PosType;
	public int Result;
	public short i16ItemNum;
}

[Serializable]
public class GS_ITEM_COMPOUND_EQUIP_ACK
{
	public int m_nResult;
}

[Serializable]
public class GS_ITEM_DURATION_NFY
{
	public long i64EndTime;
	public long i64ItemIdx;
}

[Serializable]
public class GS_ITEM_EQUIP_DURA_NFY
{
	public short i16PosItem;
	public byte i32Durability;
	public sbyte i8PosType;
}

[Serializable]
public class GS_ITEM_INVEN_SORT_ACK
{
	public int m_shCount;
}

/// <summary>
/// m_cDestItemInfo starts as a new GAME.ITEM, not null, and is placed before the int result.
/// </summary>
[Serializable]
public class GS_ITEM_MOVE_ACK
{
	public global::GAME.ITEM m_cDestItemInfo = new global::GAME.ITEM();
	public int m_nResult;
}

[Serializable]
public class GS_ITEM_PROPERTY_UPDATE_NFY
{
	public byte m_byPROPERTY_IDX;
	public long m_lVAR;
	public int m_nItemPos;
	public int m_nPosType;
}

[Serializable]
public class GS_ITEM_SET_ACK
{
	public global::GAME.ITEM kItem = new global::GAME.ITEM();
	public int m_SetType;
}

[Serializable]
public class GS_ITEM_SOL_SET_ACK
{
	public global::GAME.ITEM kItem = new global::GAME.ITEM();
	public int nSolID;
}

[Serializable]
public class GS_ITEM_SUPPLY_CANCEL_NFY
{
	public int m_nSupplyFunction;
}

/// <summary>
/// m_ni64CurrnetMoney is the only long, sitting between the int result and two int parameters. The
/// other six fields are int.
/// </summary>
[Serializable]
public class GS_ITEM_SUPPLY_USE_ACK
{
	public int m_nDestSolID;
	public int m_nItemUnique;
	public int m_nParaArray1;
	public int m_nResult;
	public long m_ni64CurrnetMoney;
	public int m_shPara1;
	public int m_shPara2;
}

/// <summary>
/// Five int fields in a row. Their declaration order alone decides which value lands in which
/// field.
/// </summary>
[Serializable]
public class GS_ITEM_UPDATE_NFY
{
	public int m_nCharDetailType;
	public int m_nCount;
	public int m_nCreateType;
	public int m_nDetailValue;
	public int m_nItemCount;
}

/// <summary>
/// The first of ten leaderboard request types in this file that declare no fields. Each is told
/// apart only by its type.
/// </summary>
[Serializable]
public class GS_LEADERBOARD_CLAN_BASE_RAIDS_REQ
{
}

[Serializable]
public class GS_LEADERBOARD_CLAN_OVERALL_REQ
{
}

[Serializable]
public class GS_LEADERBOARD_DISTRICT_BASE_RAIDS_REQ
{
}

[Serializable]
public class GS_LEADERBOARD_DISTRICT_OVERALL_REQ
{
}

[Serializable]
public class GS_LEADERBOARD_FRIEND_BASE_RAIDS_REQ
{
}

[Serializable]
public class GS_LEADERBOARD_FRIEND_OVERALL_REQ
{
}

[Serializable]
public class GS_LEADERBOARD_MOTD_REQ
{
}

[Serializable]
public class GS_LEADERBOARD_PLAYER_BASE_RAIDS_REQ
{
}

[Serializable]
public class GS_LEADERBOARD_PLAYER_OVERALL_REQ
{
}

[Serializable]
public class GS_LEADERBOARD_TIME_LEFT_REQ
{
}

/// <summary>
/// m_shCount is declared int.
/// </summary>
[Serializable]
public class GS_LOAD_INVEN_NFY
{
	public int m_shCount;
}

[Serializable]
public class GS_LOAD_OTHERCHAR_SOLDIER_EQUIPINFO_ACK
{
	public short i16Cnt;
	public int i32Result;
	public long i64SolID;
}

[Serializable]
public class GS_MAILBOX_AUCTION_UPDATE_NFY
{
}

[Serializable]
public class GS_MAILBOX_HISTORY_LIST_ACK
{
	public int i32MailHistoryNum;
}

[Serializable]
public class GS_MAILBOX_MAILINFO_REPORT_ACK
{
	public int i32MailType;
}

[Serializable]
public class GS_MAILBOX_MINE_ACK
{
	public int i32MailBoxNum;
	public int i32TotalMailNum;
}

/// <summary>
/// A bool flag comes first, then two mail-type bounds, a page and page size, and first and last
/// mail ids, all int.
/// </summary>
[Serializable]
public class GS_MAILBOX_MINE_REQ
{
	public bool bNextRequest;
	public int i32MailType_Begin;
	public int i32MailType_End;
	public int i32Page;
	public int i32PageSize;
	public int nFirstMailID;
	public int nLastMailID;
}

[Serializable]
public class GS_MAILBOX_SEND_ACK
{
	public int nMailType;
	public int nMoney;
	public int nResult;
	public char[] szRecvName = new char[0];
}

[Serializable]
public class GS_MAILBOX_SEND_GUILD_ACK
{
	public int i32Result;
	public long i64AfterMoney;
}

/// <summary>
/// The item starts as a new GAME.ITEM, so nItem is an object reference, not the number its prefix
/// suggests.
/// </summary>
[Serializable]
public class GS_MAILBOX_TAKE_ACK
{
	public int i32MailType;
	public int nIdx;
	public global::GAME.ITEM nItem = new global::GAME.ITEM();
}

[Serializable]
public class GS_MAILBOX_VERIFY_CHARNAME_ACK
{
	public int Result;
}

[Serializable]
public class GS_MESSAGE_NFY
{
}

/// <summary>
/// The single long i64Date is the only field the request sends.
/// </summary>
[Serializable]
public class GS_MOTD_DATA_REQ
{
	public long i64Date;
}

[Serializable]
public class GS_MULTIPLE_CHAR_SEARCH_ACK
{
	public int i32TotalCharNum;
}

[Serializable]
public class GS_MULTIPLE_CHAR_SEARCH_REQ
{
	public char[] szCharName = new char[0];
}

[Serializable]
public class GS_NEWGUILD_APPLICANT_COUNT_GET_ACK
{
	public int i32ApplicantCount;
}

/// <summary>
/// The first reward item's count comes before its unique, then the result, and finally two long
/// money values: the added amount, then the amount after.
/// </summary>
[Serializable]
public class GS_NEWGUILD_BOSS_GETREWARD_ACK
{
	public int i32ItemNum1;
	public int i32ItemUnique1;
	public int i32Result;
	public long i64AddMoney;
	public long i64AfterMoney;
}

[Serializable]
public class GS_NEWGUILD_BOSS_MY_ROOMINFO_ACK
{
	public short i16Floor;
	public short i16NumMyGuildBossInfo;
}

[Serializable]
public class GS_NEWGUILD_BOSS_OPENROOM_ACK
{
	public int i32Result;
}

/// <summary>
/// The short floor comes before the long baron-node id.
/// </summary>
[Serializable]
public class GS_NEWGUILD_BOSS_OPENROOM_REQ
{
	public short i16Floor;
	public long i64BaronNodeID;
}

[Serializable]
public class GS_NEWGUILD_BOSS_ROOMCHECK_ACK
{
	public int i32Result;
}

[Serializable]
public class GS_NEWGUILD_BOSS_ROOMINFO_ACK
{
	public int i32Result;
}

[Serializable]
public class GS_NEWGUILD_BOSS_STARTBATTLE_ACK
{
	public int i32Result;
}

[Serializable]
public class GS_NEWGUILD_CHANGE_LEVEL_ACK
{
	public short i16Level;
}

[Serializable]
public class GS_NEWGUILD_CHANGE_NAME_ACK
{
	public int i32Result;
	public char[] strGuildName = new char[0];
}

[Serializable]
public class GS_NEWGUILD_CHAT_NFY
{
	public int i32NumMessages;
}

[Serializable]
public class GS_NEWGUILD_CREATE_ACK
{
	public int i32Result;
	public long i64AfterCharMoney;
	public char[] strGuildName = new char[0];
}

/// <summary>
/// The message comes before the name, and both start as empty char arrays. The three emblem fields
/// are bytes, 0 to 255.
/// </summary>
[Serializable]
public class GS_NEWGUILD_CREATE_REQ
{
	public char[] strGuildMessage = new char[0];
	public char[] strGuildName = new char[0];
	public byte ui8BackgroundColorID;
	public byte ui8DecalColorID;
	public byte ui8DecalID;
}

[Serializable]
public class GS_NEWGUILD_DELETE_ACK
{
	public int i32Result;
}

[Serializable]
public class GS_NEWGUILD_DEL_NAME_ACK
{
	public long i64PersonID;
}

[Serializable]
public class GS_NEWGUILD_DETAILINFO_REQ
{
	public long i64GuildID;
}

/// <summary>
/// Holds the same seven emblem byte fields as NEWGUILD_INFO, in a different order. Code copying
/// between the two must match by name, not by position.
/// </summary>
[Serializable]
public class GS_NEWGUILD_EMBLEM_GET_ACK
{
	public long i64GuildID;
	public byte ui8FrameID;
	public byte ui8FrameColorID;
	public byte ui8BackgroundID;
	public byte ui8BackgroundPrimaryColorID;
	public byte ui8BackgroundSecondaryColorID;
	public byte ui8DecalID;
	public byte ui8DecalColorID;
}

[Serializable]
public class GS_NEWGUILD_EMBLEM_GET_REQ
{
	public long i64GuildID;
}

[Serializable]
public class GS_NEWGUILD_EMBLEM_SET_ACK
{
	public int i32Result;
}

/// <summary>
/// Three long unlock keys come before the guild id, so the id is the last field here and the first
/// in GS_NEWGUILD_EMBLEM_GET_ACK.
/// </summary>
[Serializable]
public class GS_NEWGUILD_EMBLEM_UNLOCKS_GET_ACK
{
	public long i64BackgroundKey;
	public long i64DecalKey;
	public long i64FrameKey;
	public long i64GuildID;
}

[Serializable]
public class GS_NEWGUILD_EMBLEM_UNLOCKS_SET_ACK
{
	public int i32Index;
	public int i32Result;
}

[Serializable]
public class GS_NEWGUILD_HELPSOL_ACK
{
	public byte ui8DonateCount;
}

/// <summary>
/// GuildInfo starts as a new NEWGUILD_INFO instance, and three short fields follow it.
/// </summary>
[Serializable]
public class GS_NEWGUILD_INFO_ACK
{
	public global::NEWGUILD_INFO GuildInfo = new global::NEWGUILD_INFO();
	public short i16LoadInfoType;
	public short i16NumGuildApplicants;
	public short i16NumGuildMembers;
}

[Serializable]
public class GS_NEWGUILD_INVITE_ACK
{
	public int i32Result;
	public char[] strInviteCharName = new char[0];
}

/// <summary>
/// The short list count and required level come before a long required money.
/// </summary>
[Serializable]
public class GS_NEWGUILD_LIST_ACK
{
	public short i16GuildListNum;
	public short i16ReqLevel;
	public long i64ReqMoney;
}

/// <summary>
/// Page number and sort type come before the name filter, a char array that starts empty.
/// </summary>
[Serializable]
public class GS_NEWGUILD_LIST_REQ
{
	public short i16CurPageNum;
	public sbyte i8SortType;
	public char[] strGuildName = new char[0];
}

[Serializable]
public class GS_NEWGUILD_MARK_RESET_NFY
{
	public long i64GuildID;
}

/// <summary>
/// ApplicantInfo starts as a new NEWGUILDMEMBER_APPLICANT_INFO. GS_NEWGUILD_MEMBER_APPLY_NFY has
/// the same first two fields without the guild name.
/// </summary>
[Serializable]
public class GS_NEWGUILD_MEMBER_APPLY_ACK
{
	public NEWGUILDMEMBER_APPLICANT_INFO ApplicantInfo = new NEWGUILDMEMBER_APPLICANT_INFO();
	public int i32Result;
	public char[] strGuildName = new char[0];
}

[Serializable]
public class GS_NEWGUILD_MEMBER_APPLY_CANCEL_ACK
{
	public int i32Result;
}

[Serializable]
public class GS_NEWGUILD_MEMBER_APPLY_NFY
{
	public NEWGUILDMEMBER_APPLICANT_INFO ApplicantInfo = new NEWGUILDMEMBER_APPLICANT_INFO();
	public int i32Result;
}

/// <summary>
/// i8NewRank is a signed byte here, while GS_NEWGUILD_MEMBER_CHANGE_RANK_REQ sends it as an
/// unsigned byte. Values from 128 to 255 fit the request but not this field.
/// </summary>
[Serializable]
public class GS_NEWGUILD_MEMBER_CHANGE_RANK_ACK
{
	public int i32Result;
	public long i64PersonID_ChangeRank;
	public long i64PersonID_Swap;
	public sbyte i8NewRank;
	public char[] strCharNameChangeRank = new char[0];
	public char[] strCharNameSwap = new char[0];
	public byte ui8MemberRank_Swap;
}

/// <summary>
/// Sends only the target person and the new rank, as an unsigned byte of 0 to 255.
/// </summary>
[Serializable]
public class GS_NEWGUILD_MEMBER_CHANGE_RANK_REQ
{
	public long i64PersonID_ChangeRank;
	public byte i8NewRank;
}

[Serializable]
public class GS_NEWGUILD_MEMBER_CONNECT_NFY
{
	public bool bConnect;
	public long i64PersonID;
}

[Serializable]
public class GS_NEWGUILD_MEMBER_DISCHARGE_ACK
{
	public int i32Result;
	public long i64DischargePersonID;
	public char[] strCharName = new char[0];
	public char[] strGuildName = new char[0];
}

/// <summary>
/// NewGuildMemberInfo is a PROTOCOL.NEWGUILDMEMBER_INFO instance created up front, followed by a
/// bool, an int result and three long ids.
/// </summary>
[Serializable]
public class GS_NEWGUILD_MEMBER_JOIN_ACK
{
	public global::PROTOCOL.NEWGUILDMEMBER_INFO NewGuildMemberInfo = new global::PROTOCOL.NEWGUILDMEMBER_INFO();
	public bool bApprove;
	public int i32Result;
	public long i64CurGuildID;
	public long i64PersonID;
	public long i64PersonID_NewMember;
}

[Serializable]
public class GS_NEWGUILD_MEMBER_LEAVE_ACK
{
	public int i32Result;
	public long i64PersonID;
}

[Serializable]
public class GS_NEWGUILD_NAME_ACK
{
	public long i64GuildID;
	public long i64PersonID;
	public char[] strGuildName = new char[0];
	public byte ui8SetImage;
}

/// <summary>
/// Carries a guild id and name like GS_NEWGUILD_NAME_ACK, but adds a bool instead of a byte and
/// uses szGuildName instead of strGuildName.
/// </summary>
[Serializable]
public class GS_NEWGUILD_NAME_NFY
{
	public long PersonID;
	public bool bGuildPortrait;
	public long i64GuildID;
	public char[] szGuildName = new char[0];
}

[Serializable]
public class GS_NEWGUILD_NOTICE_SET_ACK
{
	public int i32Result;
	public char[] strGuildNotice = new char[0];
}

[Serializable]
public class GS_NEWGUILD_OTHERGUILDINFO_ACK
{
}

[Serializable]
public class GS_NEWGUILD_UPDATE_ACK
{
	public int i32Result;
	public char[] strGuildMessage = new char[0];
}

[Serializable]
public class GS_NEWGUILD_UPDATE_REQ
{
	public char[] strGuildMessage = new char[0];
}

[Serializable]
public class GS_NEWSTORYCOMMENT_ACK
{
	public int nNewLastStoryCommentID;
}

/// <summary>
/// nPara starts as six zeroed ints. Indexing beyond 5 on that default array throws.
/// </summary>
[Serializable]
public class GS_NOTIFY_NFY
{
	public int nNotifyCode;
	public int[] nPara = new int[6];
}

[Serializable]
public class GS_NOTIFY_TEXT_ACK
{
	public char[] strNotify = new char[0];
}

/// <summary>
/// A float comes first, then two int tick values, the game-server tick before the world-server
/// tick.
/// </summary>
[Serializable]
public class GS_PING_ACK
{
	public float fPingSendTime;
	public int m_GSTick;
	public int m_WSTick;
}

[Serializable]
public class GS_PLAYER_DATA_NFY
{
	public int i32PlayerLevel;
	public long i64PlyerXP;
}

/// <summary>
/// The current level comes before the reward count and the previous level, all int.
/// </summary>
[Serializable]
public class GS_PLAYER_LEVEL_UP_NFY
{
	public int i32CurLevel;
	public int i32NumRewards;
	public int i32PrevLevel;
}

[Serializable]
public class GS_PLAYER_PATCH_ACQUIRED_NFY
{
}

[Serializable]
public class GS_PLAYER_PATCH_GET_ACK
{
	public int i32PatchCount;
}

[Serializable]
public class GS_PUPPET_SKILL_NFY
{
	public short i16CasterBUID;
	public short i16PuppetBUID;
}

[Serializable]
public class GS_PUSH_NOTIFS_GET_ENABLED_ACK
{
}

/// <summary>
/// The long value comes before the name, so the text sits last in the entry.
/// </summary>
[Serializable]
public class GS_QUESTSYS_ALIAS_ENTRY
{
	public long i64AliasValue;
	public char[] szAliasName = new char[0];
}

/// <summary>
/// Two ints, a long quest id, then two signed bytes. The squad-size byte caps at 127.
/// </summary>
[Serializable]
public class GS_QUESTSYS_BATTLE_INFO_ACK
{
	public int i32EnemyOVR;
	public int i32NumEnemySoldiers;
	public long i64QuestID;
	public sbyte i8EnemyRPS;
	public sbyte i8MaxSquadSize;
}

/// <summary>
/// szScenarioID starts as 21 zeroed chars, unlike the zero-length char arrays elsewhere in this
/// file.
/// </summary>
[Serializable]
public class GS_QUESTSYS_BATTLE_INFO_REQ
{
	public long i64QuestID;
	public char[] szScenarioID = new char[21];
}

/// <summary>
/// The two arrays have the same types and length of six as in
/// GS_WORLDMAP_TERRITORY_RESOURCE_ENGAGE_REQ. Code that walks them together stays in range only
/// while both keep that length.
/// </summary>
[Serializable]
public class GS_QUESTSYS_BATTLE_SETSOL_REQ
{
	public long i64PersonID;
	public long i64QuestID;
	public long[] lTerritorySolID = new long[6];
	public short[] sTerrSolPos = new short[6];
}

/// <summary>
/// Identical in fields and order to GS_QUESTSYS_CLAIM_ACK. GS_QUESTSYS_TRANSITION_ACK adds a
/// leading bool to the same five.
/// </summary>
[Serializable]
public class GS_QUESTSYS_CLAIMED_BY_NFY
{
	public short i16Location;
	public int i32StateChangeTime;
	public long i64CurrentStateID;
	public long i64PersonID;
	public long i64QuestID;
}

[Serializable]
public class GS_QUESTSYS_CLAIM_ACK
{
	public short i16Location;
	public int i32StateChangeTime;
	public long i64CurrentStateID;
	public long i64PersonID;
	public long i64QuestID;
}

[Serializable]
public class GS_QUESTSYS_DELETE_NFY
{
	public long i64QuestID;
}

/// <summary>
/// The bool comes before the five fields it shares with the claim packets, so those five sit one
/// slot later than in the claim packets.
/// </summary>
[Serializable]
public class GS_QUESTSYS_TRANSITION_ACK
{
	public bool bStateChanged;
	public short i16Location;
	public int i32StateChangeTime;
	public long i64CurrentStateID;
	public long i64PersonID;
	public long i64QuestID;
}

/// <summary>
/// The int item unique is followed by two adjacent longs. Exchanging their declarations would swap
/// the recharge and server times with no type error.
/// </summary>
[Serializable]
public class GS_RESET_ENERGY_RECHARGE_TIME_NFY
{
	public int i32EnergyItemUnique;
	public long i64RechargeTime;
	public long i64ServerTime;
}

[Serializable]
public class GS_REWARD_VEHICLE_INFO_ACK
{
	public short i16VehiclesCount;
}

[Serializable]
public class GS_REWARD_VEHICLE_NFY
{
	public short i16VehiclesCount;
}

[Serializable]
public class GS_SCAVENGE_CITY_GET_ACK
{
	public int i32MissionCount;
	public sbyte i8IsManageCharacters;
}

[Serializable]
public class GS_SET_ITEM_SLOT_ACK
{
	public int nBuildingLevel;
}

/// <summary>
/// Two long soldier ids surround two int fields, the active id first and the ready id last.
/// </summary>
[Serializable]
public class GS_SOLDIER_ACTIVE_ACK
{
	public long ActiveSolID;
	public int BattlePos;
	public int Index;
	public long ReadySolID;
}

/// <summary>
/// The int positions come before the long ids. Both arrays start with six zeroed entries.
/// </summary>
[Serializable]
public class GS_SOLDIER_CHANGE_BATTLEPOS_ACK
{
	public int[] BattlePos = new int[6];
	public long[] SolID = new long[6];
}

/// <summary>
/// The short battle position and byte unique lead, then an int node index, the long id, and two
/// bytes.
/// </summary>
[Serializable]
public class GS_SOLDIER_CHANGE_POSTYPE_ACK
{
	public short BattlePos;
	public byte MilitaryUnique;
	public int ResourceNodePositionIndex;
	public long SolID;
	public byte SolPosIndex;
	public byte SolPosType;
}

/// <summary>
/// Three adjacent longs, in the order soldier, target soldier, target person. Reordering them would
/// swap ids with no type error.
/// </summary>
[Serializable]
public class GS_SOLDIER_DONATION_REQ
{
	public long i64SolID;
	public long i64ToSolID;
	public long i64ToPersonID;
}

/// <summary>
/// The same two fields and order as GS_SOLDIER_SHARDS_NFY, as a separate type.
/// </summary>
[Serializable]
public class GS_SOLDIER_DONATION_ACK
{
	public int i32NewShardAmount;
	public long i64SolID;
}

/// <summary>
/// Three patch-use ints, the result, then four skill id and level pairs with each id before its
/// level, and finally the long soldier id.
/// </summary>
[Serializable]
public class GS_SOLDIER_ENHANCE_ACK
{
	public int i32Patch1Use;
	public int i32Patch2Use;
	public int i32Patch3Use;
	public int i32Result;
	public int i32Skill1ID;
	public int i32Skill1Level;
	public int i32Skill2ID;
	public int i32Skill2Level;
	public int i32Skill3ID;
	public int i32Skill3Level;
	public int i32Skill4ID;
	public int i32Skill4Level;
	public long i64SolID;
}

[Serializable]
public class GS_SOLDIER_ENHANCE_REQ
{
	public long i64SolID;
}

[Serializable]
public class GS_SOLDIER_EQUIPITEM_DURA_NFY
{
	public int Cnt;
}

/// <summary>
/// The int result comes first, then two six-entry arrays, longs before ints.
/// </summary>
[Serializable]
public class GS_SOLDIER_EQUIPITEM_NFY
{
	public int Result;
	public long[] SolID = new long[6];
	public int[] nItemCount = new int[6];
}

[Serializable]
public class GS_SOLDIER_INJURYCURE_ACK
{
	public int nInjurySubData;
	public int nSolID;
}

[Serializable]
public class GS_SOLDIER_KICK_FROM_SQUADS_REQ
{
	public long i64SolID;
}

[Serializable]
public class GS_SOLDIER_PATCH_SET_ACK
{
	public int i32Result;
	public int i32SkillIndex;
	public int i32SkillUnique;
	public long i64SolID;
}

/// <summary>
/// Two skill indices and two soldier ids are split by the skill unique. Index 1 and index 2 sit
/// ahead of Sol1 and Sol2.
/// </summary>
[Serializable]
public class GS_SOLDIER_PATCH_UNEQUIP_SET_ACK
{
	public int i32Result;
	public int i32SkillIndex1;
	public int i32SkillIndex2;
	public int i32SkillUnique;
	public long i64Sol1ID;
	public long i64Sol2ID;
}

[Serializable]
public class GS_SOLDIER_RANKUP_REQ
{
	public long i64SolID;
}

/// <summary>
/// Four ints and a signed byte come before kItem, which starts as a new GAME.ITEM instance.
/// </summary>
[Serializable]
public class GS_SOLDIER_RECRUIT_ACK
{
	public int RecruitType;
	public int Result;
	public int SolCount;
	public int SolSubDataCount;
	public sbyte i8bPosted;
	public global::GAME.ITEM kItem = new global::GAME.ITEM();
}

[Serializable]
public class GS_SOLDIER_SHARDS_NFY
{
	public int i32NewShardAmount;
	public long i64SolID;
}

[Serializable]
public class GS_SOLDIER_SUBDATA_ACK
{
	public int nDataCount;
}

[Serializable]
public class GS_SOLDIER_TRAINUP_ACK
{
	public int i32Result;
	public int i32SkillLevel;
	public int i32SkillSlot;
	public int i32SkillUnique;
	public long i64SolID;
}

/// <summary>
/// Shard count, rank and result, all int, come before the long soldier id.
/// </summary>
[Serializable]
public class GS_SOLDIER_UNLOCK_ACK
{
	public int i32NumShards;
	public int i32Rank;
	public int i32Result;
	public long i64SolID;
}

[Serializable]
public class GS_SOLDIER_UNLOCK_REQ
{
	public long i64SolID;
}

[Serializable]
public class GS_STEAL_AP_NFY
{
	public short i16BUID;
}

[Serializable]
public class GS_STORYCHATLIKE_GET_ACK
{
	public int nTotalNum;
}

[Serializable]
public class GS_STORYCHAT_GET_ACK
{
	public int nTotalNum;
	public int nType;
}

/// <summary>
/// bNextRequest is an int here, while GS_MAILBOX_MINE_REQ declares a field of the same name as
/// bool.
/// </summary>
[Serializable]
public class GS_STORYCHAT_GET_REQ
{
	public int bNextRequest;
	public int nFirstStoryChatID;
	public int nLastStoryChatID;
	public int nPage;
	public int nPageSize;
	public long nPersonID;
	public int nType;
}

/// <summary>
/// Three int fields: the story chat id, its type, and the new last comment id.
/// </summary>
[Serializable]
public class GS_STORYCHAT_SET_ACK
{
	public int m_nStoryChatID;
	public int m_nType;
	public int nNewLastCommentID;
}

[Serializable]
public class GS_STORYCOMMENT_GET_ACK
{
	public int nTotalNum;
}

[Serializable]
public class GS_STORYCOMMENT_LASTCOMMENTID_ACK
{
	public int nNewLastStoryCommentID;
}

/// <summary>
/// The char-array name comes before the long person id.
/// </summary>
[Serializable]
public class GS_SUPPORTER_ADD_NFY
{
	public char[] RecvName = new char[0];
	public long i64PersonID;
}

[Serializable]
public class GS_USERBUFF_DATA_NFY
{
	public int nDataCount;
}

[Serializable]
public class GS_USERBUFF_PURCHASE_REQ
{
	public long nMallIndex;
}

[Serializable]
public class GS_USER_SN_GET_ACK
{
	public int SN;
}

/// <summary>
/// The destination item unique comes before the source, both int. Swapping their declarations would
/// exchange source and destination silently.
/// </summary>
[Serializable]
public class GS_WAREHOUSE_SUPPLY_EXCHANGE_REQ
{
	public int i32ExchangeAmount;
	public int i32ItemUniqueDest;
	public int i32ItemUniqueSrc;
}

[Serializable]
public class GS_WAREHOUSE_UPGRADE_REQ
{
}

[Serializable]
public class GS_WORLDMAP_TERRITORY_BATTLE_END_NFY
{
	public long i64AttackPersonID;
	public long i64DefensePersonID;
}

[Serializable]
public class GS_WORLDMAP_TERRITORY_BATTLE_START_NFY
{
	public long i64AttackPersonID;
	public long i64DefensePersonID;
}

/// <summary>
/// Seven int fields come before the long territory id and the char-array name.
/// </summary>
[Serializable]
public class GS_WORLDMAP_TERRITORY_CONDENSED_INFO_ACK
{
	public int i32AveragePlayerLevel;
	public int i32NumAllies;
	public int i32NumOccupiedResourceNodes;
	public int i32NumTotalPlayers;
	public int i32NumTotalResourceNodes;
	public int i32Result;
	public int i32TerritoryLevel;
	public long i64TerritoryID;
	public char[] szTerritoryName = new char[0];
}

/// <summary>
/// The district person id comes before the territory id. Both are long, so their declaration order
/// alone tells them apart.
/// </summary>
[Serializable]
public class GS_WORLDMAP_TERRITORY_CONDENSED_INFO_REQ
{
	public long i64DistrictPersonID;
	public long i64TerritoryID;
}

/// <summary>
/// The int match count, a long territory id, then a signed byte. GS_WORLDMAP_TERRITORY_FILTER_REQ
/// sends its settings as one short.
/// </summary>
[Serializable]
public class GS_WORLDMAP_TERRITORY_FILTER_ACK
{
	public int i32FilterMatchCount;
	public long i64TerritoryID;
	public sbyte i8FoundJoinableTerritories;
}

[Serializable]
public class GS_WORLDMAP_TERRITORY_FILTER_REQ
{
	public short i16FilterSettings;
}

[Serializable]
public class GS_WORLDMAP_TERRITORY_LEVEL_UP_MOVE_NFY
{
	public int nNewTerritoryID;
}

[Serializable]
public class GS_WORLDMAP_TERRITORY_LIST_ACK
{
	public int nTerritoryCount;
}

/// <summary>
/// nNewTerritoryID is an int here, while GS_WORLDMAP_TERRITORY_MOVE_REQ sends it as a long. Only
/// ids within int range fit this reply.
/// </summary>
[Serializable]
public class GS_WORLDMAP_TERRITORY_MOVE_ACK
{
	public int nNewTerritoryID;
	public int result;
}

[Serializable]
public class GS_WORLDMAP_TERRITORY_MOVE_BASE_ACK
{
	public int i32Result;
	public byte ui8NewPositionIndex;
}

[Serializable]
public class GS_WORLDMAP_TERRITORY_MOVE_BASE_NFY
{
	public long i64PersonID;
}

/// <summary>
/// The long territory id comes before the int purchase type.
/// </summary>
[Serializable]
public class GS_WORLDMAP_TERRITORY_MOVE_REQ
{
	public long nNewTerritoryID;
	public int nPurchaseType;
}

[Serializable]
public class GS_WORLDMAP_TERRITORY_NAME_ACK
{
	public int i32Result;
	public char[] szName = new char[0];
}

[Serializable]
public class GS_WORLDMAP_TERRITORY_PAGE_ACK
{
	public int i32NumTerritories;
	public int i32Page;
	public long i64TerritoryID;
}

[Serializable]
public class GS_WORLDMAP_TERRITORY_PLAYER_LIST_ACK
{
	public int nPlayerCount;
}

[Serializable]
public class GS_WORLDMAP_TERRITORY_REMOVE_BASE_NFY
{
	public long i64RemovePersonId;
}

[Serializable]
public class GS_WORLDMAP_TERRITORY_RESOURCE_ABANDON_ACK
{
	public int i32Result;
	public int nPositionIndex;
}

[Serializable]
public class GS_WORLDMAP_TERRITORY_RESOURCE_ADD_NFY
{
	public long lTerrritoryID;
}

[Serializable]
public class GS_WORLDMAP_TERRITORY_RESOURCE_ENGAGE_ACK
{
	public int i32Result;
}

/// <summary>
/// lTerritoryID and the int position come before the node index, and the two six-entry arrays are
/// split by those ints.
/// </summary>
[Serializable]
public class GS_WORLDMAP_TERRITORY_RESOURCE_ENGAGE_REQ
{
	public long lTerritoryID;
	public long[] lTerritorySolID = new long[6];
	public int nPositionID;
	public int sNodeIndex;
	public short[] sTerrSolPos = new short[6];
}

[Serializable]
public class GS_WORLDMAP_TERRITORY_SEARCH_ACK
{
	public int nTerritoryCount;
}

[Serializable]
public class GS_WORLDMAP_TERRITORY_SEARCH_REQ
{
	public char[] szSearchStr = new char[0];
}

[Serializable]
public class HELPSOL_EXPINFO
{
	public int i32UseCount;
	public long i64Exp;
	public long i64SolID;
}

/// <summary>
/// Groups two short levels, four ints, two longs, four byte or sbyte fields, four char-array names,
/// and a trailing byte win type. i8HasSeenTaunt alone is signed.
/// </summary>
[Serializable]
public class INFIBATTLE_RECORDINFO
{
	public short i16AttackCharLevel;
	public short i16DefenceCharLevel;
	public int i32AttackOldELORank;
	public int i32DefenseOldELORank;
	public int i32TauntCharKind;
	public int i32TauntItemUnique;
	public long i64AttackPersonID;
	public long i64BattleTime;
	public long i64InfinityBattleRecordID;
	public byte i8HasRetaliated;
	public sbyte i8HasSeenTaunt;
	public byte i8NumSurvivingWaves;
	public byte i8TauntSolGrade;
	public char[] szAttackCharName = new char[0];
	public char[] szAttackGuildName = new char[0];
	public char[] szDefenceCharName = new char[0];
	public char[] szDefenceGuildName = new char[0];
	public byte ui8WinType;
}

[Serializable]
public class INIVITEPERSON_FRIENDINFO
{
}

/// <summary>
/// String fields start as string.Empty and the friend list starts empty. eInvte_type starts at the
/// enum's zero value.
/// </summary>
[Serializable]
public class INVITE_PERSONINFO
{
	public int Invite_PersonFaceCharKind;
	public long Invite_PersonID;
	public int Invite_PersonLevel;
	public string Invite_UserName = string.Empty;
	public string Invite_User_InfoMsg = string.Empty;
	public eFRIEND_INVITETYPE eInvte_type;
	public List<global::INIVITEPERSON_FRIENDINFO> list_InvitePerson_FriendList = new List<global::INIVITEPERSON_FRIENDINFO>();
}

[Serializable]
public class ITEMMALLBUYCOUNT_INFO
{
	public int i32BuyCount;
	public long i64ItemMallID;
}

/// <summary>
/// Mirrors ITEM_MALL_ITEM, but with char arrays in place of strings and signed bytes in place of
/// bools. Its loot table unique is an int, and its index and group come first.
/// </summary>
[Serializable]
public class ITEMMALL_DATA
{
	public int i32Idx;
	public int i32Group;
	public int i32MoneyType;
	public int i32Price;
	public int i32PriceTableID;
	public int i32LootTableUnique;
	public int i32ItemAmount;
	public int i32PurchaseLimit;
	public int i32EventParameter;
	public int i32GetMoney;
	public sbyte i8IsActive;
	public sbyte i8IsFeatured;
	public char[] szTextKey = new char[0];
	public char[] szTextName = new char[0];
	public char[] szDescKey = new char[0];
	public char[] szImg = new char[0];
	public char[] szRecommendImg = new char[0];
	public char[] szStoreItem = new char[0];
}

/// <summary>
/// Holds the shop entry's text as strings that start as string.Empty and its flags as bools.
/// ITEMMALL_DATA carries the same data as char arrays and signed bytes.
/// </summary>
[Serializable]
public class ITEM_MALL_ITEM
{
	public int m_Idx;
	public bool m_isActive;
	public bool m_isFeatured;
	public int m_nEventParameter;
	public int m_nGetMoney;
	public int m_nItemAmount;
	public int m_nLootTableUnique;
	public int m_nMoneyType;
	public int m_nPrice;
	public int m_nPriceTableID;
	public int m_nPurchaseLimit;
	public string m_strDescKey = string.Empty;
	public string m_strImg = string.Empty;
	public string m_strRecommendImg = string.Empty;
	public string m_strTextKey = string.Empty;
	public string m_strTextName = string.Empty;
	public string m_strStoreItem = string.Empty;

	/// <summary>
	/// Returns the stored string as is. On a fresh instance that is string.Empty, not null.
	/// </summary>
	public string GetStoreItem()
	{
		return m_strStoreItem;
	}
}

[Serializable]
public class MAILBOXHISTORY_INFO
{
}

[Serializable]
public class MESSAGE_FRIEND_LOGIN
{
	public char[] szCharName = new char[0];
}

[Serializable]
public class MESSAGE_FRIEND_LOGOUT
{
	public char[] szCharName = new char[0];
}

[Serializable]
public class MESSAGE_GUILD_MEMBER_JOINED
{
	public char[] szCharName = new char[0];
}

[Serializable]
public class MESSAGE_GUILD_MEMBER_LEFT
{
	public char[] szCharName = new char[0];
}

/// <summary>
/// The rank byte comes before the name, unlike the other guild member messages here, which carry
/// the name alone.
/// </summary>
[Serializable]
public class MESSAGE_GUILD_MEMBER_RANK_CHANGED
{
	public byte byRank;
	public char[] szCharName = new char[0];
}

/// <summary>
/// A single short type field, so at most 65536 distinct values.
/// </summary>
[Serializable]
public class MESSAGE_HEADER
{
	public short i16Type;
}

[Serializable]
public class MESSAGE_TEST
{
	public char[] msg = new char[0];
}

[Serializable]
public class MESSAGE_TESTMESSAGE_MARKET_ITEMSOLD
{
	public int i32ItemNum;
	public long i64TotalPrice;
	public int nItemUnique;
}

/// <summary>
/// Two signed bytes lead. paramLarge is a string that starts empty, and szParamLarge is a separate
/// char array that also starts empty.
/// </summary>
[Serializable]
public class MOTD_DATA
{
	public sbyte i8Priority;
	public sbyte i8Type;
	public string param01 = string.Empty;
	public string param02 = string.Empty;
	public string param03 = string.Empty;
	public string param04 = string.Empty;
	public string paramLarge = string.Empty;
	public char[] szParamLarge = new char[0];
}

/// <summary>
/// The name and territory char arrays are split by the short level.
/// </summary>
[Serializable]
public class NEWGUILDMEMBER_APPLICANT_INFO
{
	public long i64PersonID;
	public char[] strCharName = new char[0];
	public short i16Level;
	public char[] strTerritoryName = new char[0];
}

[Serializable]
public class NEWGUILD_HELPSOL_INFO
{
	public byte bySolRank;
	public int i32SolFightPower;
	public int i32SolKind;
	public long i64HelpSolID;
	public int iSolLevel;
	public byte ui8BaronNodeAttackSolPos;
	public byte ui8BaronNodeDefenseSolPos;
	public byte ui8InfiBattleAttackSolPos;
	public byte ui8InfiBattleDefenseSolPos;
}

/// <summary>
/// The seven emblem bytes come between the name and the message here, in an order that differs from
/// GS_NEWGUILD_EMBLEM_GET_ACK.
/// </summary>
[Serializable]
public class NEWGUILD_INFO
{
	public long i64GuildID;
	public char[] strGuildName = new char[0];
	public byte ui8BackgroundPrimaryColorID;
	public byte ui8BackgroundSecondaryColorID;
	public byte ui8DecalColorID;
	public byte ui8DecalID;
	public byte ui8FrameColorID;
	public byte ui8FrameID;
	public byte ui8BackgroundID;
	public char[] strGuildMessage = new char[0];
	public char[] strMasterName = new char[0];
	public long i64CreateDate;
}

/// <summary>
/// The current and max counts are shorts, followed by two ints, the long id, the name and three
/// emblem bytes.
/// </summary>
[Serializable]
public class NEWGUILD_LIST_INFO
{
	public short i16CurGuildNum;
	public short i16MaxGuildNum;
	public int i32ELO;
	public int i32GangPower;
	public long i64GuildID;
	public char[] strGuildName = new char[0];
	public byte ui8BackgroundPrimaryColorID;
	public byte ui8DecalColorID;
	public byte ui8DecalID;
}

[Serializable]
public class NEWGUILD_MY_BOSS_ROOMINFO
{
}

[Serializable]
public class PLAYER_PATCH_INFO
{
	public int i32PatchID;
	public long i64Timestamp;
}

/// <summary>
/// The short state comes first, then three ints, then a signed item count capped at 127.
/// </summary>
[Serializable]
public class PVE_MISSION_DATA
{
	public short i16State;
	public int i32CategoryID;
	public int i32ChapterID;
	public int i32MissionID;
	public sbyte i8ItemCount;
}

[Serializable]
public class REWARD_VEHICLE_INFO
{
	public short i16DeltaVehicle;
	public short i16VehicleType;
}

/// <summary>
/// Both members start as new instances of their GAME types, so neither is null on a fresh object.
/// </summary>
[Serializable]
public class SOLDIER_TOTAL_INFO
{
	public global::GAME.SOLDIER_BATTLESKILL_INFO BATTLESKILLINFO = new global::GAME.SOLDIER_BATTLESKILL_INFO();
	public global::GAME.SOLDIER_INFO SOLINFO = new global::GAME.SOLDIER_INFO();
}

/// <summary>
/// Five long fields. Their declaration order alone maps values to the daily value, trigger, end
/// time and stats id.
/// </summary>
[Serializable]
public class STATS_TRACKER
{
	public long i64DailyValue;
	public long i64ParamTrigger0;
	public long i64ParamTrigger1;
	public long i64StatTrackingEndTime;
	public long i64StatsID;
}

[Serializable]
public class USERBUFF_DATA
{
}

/// <summary>
/// The short average level and byte state lead, then four ints and two char-array names.
/// </summary>
[Serializable]
public class WORLDMAP_TERRITORY_EXTENDED_INFO
{
	public short nAverageLevel;
	public byte nBaronNodeState;
	public int nClanMemberCount;
	public int nFriendCount;
	public int nPopulation;
	public int nTerritoryID;
	public char[] szBaronNodeOwnerClanName = new char[0];
	public char[] szName = new char[0];
}

/// <summary>
/// The byte channel id comes before two shorts and the int world id.
/// </summary>
[Serializable]
public class WS_ALL_WORLDSERVER_INFO_ACK
{
	public byte byCHID;
	public short i16WSID;
	public short i16WS_INFO_Count;
	public int i32OrginWorldID;
}

[Serializable]
public class WS_CHANGE_CHAR_NAME_ACK
{
	public int nResult;
	public char[] szNewName = new char[0];
}

[Serializable]
public class WS_CHANNEL_LIST_ACK
{
	public int NumChannels;
}

/// <summary>
/// Holds two ints. The nested NEW_CHARLIST_INFO type below is one character entry.
/// </summary>
[Serializable]
public class WS_CHARLIST_ACK
{
	public int NumChars;
	public int Result;

	/// <summary>
	/// One character entry: ints and longs, then a CHARBASE_PART, then the name.
	/// </summary>
	[Serializable]
	public class NEW_CHARLIST_INFO
	{
		public int CharKind;
		public int LastLoginTime;
		public int Level;
		public long PersonID;
		public long SolID;
		/// <summary>
		/// kBasePart starts as a new CHARBASE_PART, so SetData can be called on it without creating
		/// one first.
		/// </summary>
		public global::CHARBASE_PART kBasePart = new global::CHARBASE_PART();
		public char[] szCharName = new char[0];
	}
}

[Serializable]
public class WS_CHARLIST_REQ
{
}

[Serializable]
public class WS_CLIENT_MSG_ACK
{
	public long i64SequenceID;
}

[Serializable]
public class WS_CLIENT_VERIFY_ACK
{
	public int Result;
	public int nPatchVersion;
}

[Serializable]
public class WS_CONNECT_GAMESERVER_ACK
{
	public int Result;
}

[Serializable]
public class WS_CONTENTSLIMIT_ACK
{
	public short i16Count;
	public sbyte i8Reload;
}

/// <summary>
/// End level comes before start level, both short, then the int result and two longs.
/// </summary>
[Serializable]
public class WS_COUPON_USE_ACK
{
	public short i16EndLevel;
	public short i16StartLevel;
	public int i32Result;
	public long i64CreateDate_Limit;
	public long i64EndTime;
}

/// <summary>
/// The same kind, person, solder, base part and name fields as NEW_CHARLIST_INFO, in a different
/// order and with an int result added.
/// </summary>
[Serializable]
public class WS_CREATE_CHAR_ACK
{
	public int CharKind;
	public long PersonID;
	public int Result;
	public long SolID;
	public global::CHARBASE_PART kBasePart = new global::CHARBASE_PART();
	public char[] szCharName = new char[0];
}

[Serializable]
public class WS_DELETE_CHAR_ACK
{
	public int Result;
	public int nPersonID;
}

[Serializable]
public class WS_ENCRYPTKEY_NFY
{
	public byte ui8Key1_send;
	public byte ui8Key2_send;
}

[Serializable]
public class WS_NAME_DUPLICATION_CHECK_ACK
{
	public int Result;
}

[Serializable]
public class WS_OTPAUTH_ACK
{
	public int Result;
	public int nOTPRequestType;
	public char[] szOTPAuthKey = new char[0];
}

[Serializable]
public class WS_PLATFORMID_SET_ACK
{
	public int Result;
}

[Serializable]
public class WS_PLAYLOCK_REWAED_ACK
{
	public int Result;
}

[Serializable]
public class WS_USER_HEARTBEAT_ACK
{
	public int TickCount;
}

/// <summary>
/// Result, session key and UID come first. szNewAuthKey, a char array that starts empty, sits
/// between the int fields and the unblock date.
/// </summary>
[Serializable]
public class WS_USER_LOGIN_ACK
{
	public int Result;
	public long SessionKey;
	public long UID;
	public long i64AccountWorldInfoKey;
	public int nConfirmCheck;
	public int nGetConfirmItem;
	public int nMasterLevel;
	public char[] szNewAuthKey = new char[0];
	public int tUnblockDate;
	public byte ui8BlockMode;
}

[Serializable]
public class WS_USER_LOGIN_MOVING_WORLD_ACK
{
	public long PersonID;
	public int Result;
}

[Serializable]
public class WS_USER_LOGIN_OUT_NFY
{
	public int Result;
}

[Serializable]
public class WS_USER_RELOGIN_ACK
{
	public int Result;
}

/// <summary>
/// The order byte leads, unlike GS_BF_ORDER_ACK. The last two ints are compound-item fields that
/// the ack does not carry.
/// </summary>
[Serializable]
public class GS_BF_ORDER_REQ
{
	public byte i8Order;
	public short i16FromBUID;
	public short i16TargetBUID;
	public int i32SkillUnique;
	public int i32CompoundItemUnique;
	public int i32CompoundEquipSlot;
}

[Serializable]
public class GS_BATTLE_AUTO_REQ
{
	public byte i8Auto;
}

[Serializable]
public class GS_BATTLE_CLOSE_REQ
{
}

[Serializable]
public class GS_BF_HOPE_TO_ENDTURN_REQ
{
}

[Serializable]
public class GS_BATTLE_SPEEDUP_NFY
{
	public byte i8SpeedUp;
}

/// <summary>
/// One unsigned byte, so any value from 0 to 255 can be sent.
/// </summary>
[Serializable]
public class GS_INFIBATTLE_START_REQ
{
	public byte i8IsPractice;
}

/// <summary>
/// Sends a single long person id, as GS_CAPTAIN_ASSIST_REQ below also does under another field
/// name.
/// </summary>
[Serializable]
public class GS_CAPTAIN_LIST_REQ
{
	public long i64PersonID;
}

[Serializable]
public class GS_CAPTAIN_ASSIST_REQ
{
	public long i64FriendPersonID;
}
