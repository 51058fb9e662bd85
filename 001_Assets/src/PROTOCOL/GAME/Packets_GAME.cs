// Packet and data structs of the game protocol: fields in wire order (see PROTOCOL.NkPacketSerializer).
using System;
using System.Collections.Generic;
using PROTOCOL;

namespace PROTOCOL.GAME
{
	/// <summary>
	/// A battle skill record made of three ints. Set overwrites this instance from another one of
	/// the same type.
	/// </summary>
	[Serializable]
	public class BATTLESKILL_DATA
	{
		public int BattleSkillLevel;
		public int BattleSkillUnique;
		public int BattleSkillUse;

		/// <summary>
		/// Copies every field of kInfo into this instance through PacketCopy.Copy, so later changes
		/// to kInfo do not show here. A null kInfo throws, because Copy calls GetType on it.
		/// </summary>
		public void Set(ref BATTLESKILL_DATA kInfo)
		{
			PacketCopy.Copy(kInfo, this);
		}
	}

	/// <summary>
	/// This type has no fields, so constructing, copying or reading it moves no data of its own.
	/// </summary>
	[Serializable]
	public class CONTENTSLIMIT_DATA
	{
	}

	[Serializable]
	public class GS_ACCOUNT_CHANNEL_MOVE_ACK
	{
		public int Result;
	}

	/// <summary>
	/// Field order is the read order, so inserting, removing or retyping a field here shifts every
	/// field after it in each packet of this type.
	/// </summary>
	[Serializable]
	public class GS_ACCOUNT_WORLD_MOVE_ACK
	{
		public int Result;
		public long i64MovingWorld_KEY;
		public int m_nCHMoveTargetPersonID;
		public int m_nCHMoveType;
		/// <summary>
		/// This starts as a zero-length array rather than null, so TKString.NEWString on an
		/// unfilled packet gives an empty string. TKString.StringChar replaces the array with one
		/// exactly as long as the text when the text does not fit.
		/// </summary>
		public char[] szMoveFrontServerIP = new char[0];
	}

	/// <summary>
	/// Holds only three short counts and an id. No field here holds the reward entries themselves,
	/// and a short count stops at 32767.
	/// </summary>
	[Serializable]
	public class GS_ACHIEVEMENT_LOOT_DATA_ACK
	{
		public short i16NumRewardItems;
		public short i16NumRewardPatches;
		public short i16NumRewardSoldiers;
		public long i64AchievementID;
	}

	[Serializable]
	public class GS_ADD_FRIEND_ACK
	{
		public int Result;
		/// <summary>
		/// Built with its own USER_FRIEND_INFO, so the field is not null on a new packet and no two
		/// packets share one.
		/// </summary>
		public global::GAME.USER_FRIEND_INFO pFriend = new global::GAME.USER_FRIEND_INFO();
	}

	[Serializable]
	public class GS_AUTH_SESSION_ACK
	{
		public int Result;
	}

	/// <summary>
	/// The Challenger and Owner groups use the same five names and the same int type, so the two
	/// sides can be read field for field.
	/// </summary>
	[Serializable]
	public class GS_BARONNODE_BATTLEFIELD_FULL_STATS_ACK
	{
		public int i32ChallengerTotalAttacksLeft;
		public int i32ChallengerTotalDamageDealt;
		public int i32ChallengerTotalKills;
		public int i32ChallengerTotalPoints;
		public int i32ChallengerTotalWavesLost;
		public int i32OwnerTotalAttacksLeft;
		public int i32OwnerTotalDamageDealt;
		public int i32OwnerTotalKills;
		public int i32OwnerTotalPoints;
		public int i32OwnerTotalWavesLost;
		public long i64ChallengeCreatedTimestamp;
		/// <summary>
		/// These counts are sbyte, which holds -128 to 127.
		/// </summary>
		public sbyte i8ChallengerRecentAttacksCount;
		public sbyte i8OwnerRecentAttacksCount;
		/// <summary>
		/// The five name fields start as empty arrays, like every char[] field in this file. Read
		/// them with TKString.NEWString, which stops at the first '\0'.
		/// </summary>
		public char[] strChallengerGuildName = new char[0];
		public char[] strChallengerPlayerNameWithMostKills = new char[0];
		public char[] strOwnerGuildName = new char[0];
		public char[] strOwnerPlayerNameWithMostKills = new char[0];
		public char[] szTerritoryName = new char[0];
	}

	[Serializable]
	public class GS_BARONNODE_CHALLENGE_START_REQ
	{
		public long i64BaronNodeID;
		public long i64TerritoryID;
	}

	[Serializable]
	public class GS_BARONNODE_NEWGUILD_ROSTERINFO_REQ
	{
		public long i64BaronNodeID;
		public sbyte i8IsStartingBaronNodeChallenge;
	}

	/// <summary>
	/// This type has no fields of its own.
	/// </summary>
	[Serializable]
	public class GS_BARON_NODE_INFO_ACK
	{
	}

	[Serializable]
	public class GS_BARON_NODE_INFO_BOSS_ATTACK_ACK
	{
		public int i32BossID;
		public int i32RosterCount;
		public long i64BossHP;
		public long i64Timestamp;
		public char[] szGuildName = new char[0];
		/// <summary>
		/// These three bytes have the same names and byte type as in GS_NEWGUILD_EMBLEM_SET_REQ,
		/// each from 0 to 255.
		/// </summary>
		public byte ui8DecalColorID;
		public byte ui8DecalID;
		public byte ui8FrameID;
	}

	[Serializable]
	public class GS_BARON_NODE_INFO_BOSS_IDLE_ACK
	{
		public int i32BossID;
		public long i64BaronNodeID;
		public long i64DamageDealt;
		public long i64PrevAttackTimestamp;
		public char[] szPrevGuildName = new char[0];
	}

	[Serializable]
	public class GS_BARON_NODE_INFO_CLAN_ATTACK_ACK
	{
	}

	[Serializable]
	public class GS_BARON_NODE_INFO_CLAN_IDLE_ACK
	{
		public long i64GuildID;
		public char[] szGuildName = new char[0];
	}

	[Serializable]
	public class GS_BARON_NODE_INFO_REQ
	{
		public long i64PersonID;
		public long i64TerritoryID;
	}

	[Serializable]
	public class GS_BARON_NODE_UPDATE_NFY
	{
	}

	[Serializable]
	public class GS_BASE_ENTITY_UPGRADE_REQ
	{
		public int nEntityType;
	}

	[Serializable]
	public class GS_BATTLE_BASESWAP_REQ
	{
		public int nChoice;
	}

	/// <summary>
	/// i8WinAlly is an sbyte here, as in GS_BATTLE_RESULT_NFY and GS_INFIBATTLE_RESULT_ACK.
	/// </summary>
	[Serializable]
	public class GS_BATTLE_GUILDBOSS_RESULT_NFY
	{
		public int NumContribPlayers;
		public int NumItems;
		public int NumSoldiers;
		public sbyte i8WinAlly;
		public int nCurHP;
		public int nDamage;
		public int nMaxHP;
		public int nTries;
	}

	[Serializable]
	public class GS_BATTLE_LOGS_ACK
	{
		/// <summary>
		/// i32NumLogs is only a count; no field of this type holds the log entries.
		/// </summary>
		public int i32NumLogs;
		public long i64PersonID;
		public char[] szCharName = new char[0];
		public char[] szClanName = new char[0];
	}

	[Serializable]
	public class GS_BATTLE_LOGS_REQ
	{
		public long i64PlayerID;
	}

	/// <summary>
	/// A per-entry record with no count of its own. nAttackTime is a long, and szName is read with
	/// TKString.NEWString.
	/// </summary>
	[Serializable]
	public class GS_BATTLE_RESULT_BARON_CONTRIB
	{
		public long nAttackTime;
		public int nDamage;
		public int nLevel;
		public char[] szName = new char[0];
	}

	/// <summary>
	/// A record of two ints. Nothing in this type ties it to a count in another packet.
	/// </summary>
	[Serializable]
	public class GS_BATTLE_RESULT_ITEM
	{
		public int ItemNum;
		public int m_sItem;
	}

	/// <summary>
	/// NumItems and NumSoldiers are counts only; no array field carries the entries.
	/// </summary>
	[Serializable]
	public class GS_BATTLE_RESULT_NFY
	{
		public int CurrentRank;
		public int HealthRank;
		public int NumItems;
		public int NumSoldiers;
		public int TurnRank;
		public bool bIsResourceNode;
		/// <summary>
		/// fBattleTime is a float, while the other time fields of this type are ints.
		/// </summary>
		public float fBattleTime;
		/// <summary>
		/// These two arrays are created with six elements each (indexes 0 to 5) for every new
		/// packet. PacketCopy keeps whatever length the source array has.
		/// </summary>
		public int[] i32AllyActionPointsUsed = new int[6];
		public int[] i32AllyGeneratedAP = new int[6];
		public int i32HarvestRate;
		public int i32NodeSoldierSlots;
		public int i32ResourceType;
		public int i32TimeLimit;
		public int i32TimeUsed;
		public long i64QuestId;
		public sbyte i8WinAlly;
		public int iNumTurns;
	}

	[Serializable]
	public class GS_BATTLE_RESULT_SOLDIER
	{
		public int CharKind;
		public int SolGrade;
		/// <summary>
		/// SolID is a long, the type that NrSoldierList.GetSoldierInfoFromSolID takes, so it can be
		/// passed without a cast.
		/// </summary>
		public long SolID;
		public short i16Level;
		public int i32CurHp;
		public int i32DmgDealt;
		public int i32Kills;
		public int i32MaxHp;
		public int i32WaveDied;
		public sbyte i8Ally;
	}

	[Serializable]
	public class GS_BATTLE_REVIVE_SOLDIER_REQ
	{
		/// <summary>
		/// A long soldier id, like SolID in GS_BATTLE_RESULT_SOLDIER.
		/// </summary>
		public long nReviveSolID;
	}

	[Serializable]
	public class GS_BATTLE_REWARD_ITEM
	{
		/// <summary>
		/// A short type with an int amount and an int id.
		/// </summary>
		public short i16Type;
		public int i32Amount;
		public int i32UniqueID;
	}

	[Serializable]
	public class GS_BATTLE_SCAVENGE_OPEN_REQ
	{
		public int nCategoryID;
		public int nChapterID;
		public int nMissionID;
	}

	[Serializable]
	public class GS_BATTLE_SREWARD_REQ
	{
		public int m_nRewardUnique;
	}

	[Serializable]
	public class GS_CHARACTER_INTRO_MSG_NFY
	{
		/// <summary>
		/// The notify and GS_CHARACTER_INTRO_MSG_SET_ACK have the same single char[] field.
		/// </summary>
		public char[] szIntromsg = new char[0];
	}

	[Serializable]
	public class GS_CHARACTER_INTRO_MSG_SET_ACK
	{
		public char[] szIntromsg = new char[0];
	}

	[Serializable]
	public class GS_CHARACTER_SUBDATA_REQ
	{
		/// <summary>
		/// Created with the request, so the nested CHARACTER_SUBDATA is not null unless it is
		/// replaced.
		/// </summary>
		public global::CHARACTER_SUBDATA kCharSubData = new global::CHARACTER_SUBDATA();
	}

	[Serializable]
	public class GS_CHARPART_INFO_NFY
	{
		public int CharUnique;
		public int i32CharKind;
		/// <summary>
		/// Each new packet gets its own CHAR_SHAPE_INFO, as GS_USERCHAR_INFO_ACK does.
		/// </summary>
		public global::CHAR_SHAPE_INFO kShapeInfo = new global::CHAR_SHAPE_INFO();
	}

	[Serializable]
	public class GS_CHAR_PROFILE_ACK
	{
		public short i16CaptainLevel;
		public short i16CharLevel;
		public short i16ClanRank;
		public int i32CaptainCharKind;
		public int i32DefensePower;
		public int i32DefenseRPS;
		public int i32ELO;
		public int i32GangPower;
		public int i32NumberFriends;
		public int i32StealableResource1;
		public int i32StealableResource2;
		public int i32StealableResource3;
		public int i32StealableResource4;
		public int i32StealableResource5;
		public int i32StealableSoftCurrency;
		public int i32TerritoryLevel;
		public long i64CaptainSolID;
		public long i64GuildID;
		public long i64PlayerID;
		public long i64TerritoryID;
		/// <summary>
		/// i8CaptainRank is a byte (0 to 255), while the two i8Is fields below it are sbyte.
		/// </summary>
		public byte i8CaptainRank;
		public sbyte i8IsDefenseSquadValid;
		public sbyte i8IsShieldActive;
		public char[] szCharName = new char[0];
		public char[] szClanName = new char[0];
		public char[] szTerritoryName = new char[0];
		public byte ui8GuildBackgroundID;
		public byte ui8GuildBackgroundPrimaryColorID;
		public byte ui8GuildBackgroundSecondaryColorID;
		public byte ui8GuildDecalColorID;
		public byte ui8GuildDecalID;
		public byte ui8GuildFrameColorID;
		public byte ui8GuildFrameID;
		/// <summary>
		/// ui8PvPEnergyCost has the same name and byte type as in GS_INFIBATTLE_MATCH_ACK and
		/// GS_INFIBATTLE_MATCH_REQ.
		/// </summary>
		public byte ui8PvPEnergyCost;
	}

	[Serializable]
	public class GS_CHAR_PROFILE_REQ
	{
		public long i64PersonID;
	}

	[Serializable]
	public class GS_CHATCHANNEL_CHANGE_ACK
	{
		/// <summary>
		/// Two ints: the channel asked for and a result.
		/// </summary>
		public int i32Change_ChatChannel;
		public int i32Result;
	}

	[Serializable]
	public class GS_CHAT_ADDUSER_NFY
	{
		public int Request;
		public int RoomUnique;
		public int Type;
		public int UserCount;
	}

	[Serializable]
	public class GS_CHAT_DELETEROOM_NFY
	{
		public int RoomUnique;
	}

	[Serializable]
	public class GS_CHAT_DELUSER_NFY
	{
		public long PersonID;
		public int RoomUnique;
	}

	[Serializable]
	public class GS_CHAT_JOINROOM_NFY
	{
		public int RoomUnique;
		public int Type;
	}

	[Serializable]
	public class GS_CHAT_LINK_ACK
	{
		public int ChatType;
		public char[] Msg = new char[0];
		public int RoomUnique;
		public char[] SenderName = new char[0];
		public long SenderPersonID;
		/// <summary>
		/// This field and SoldierItem have no initializer; the constructor fills both.
		/// </summary>
		public global::GAME.SOLDIER_INFO[] SoldierInfo;
		public global::GAME.ITEM[] SoldierItem;
		/// <summary>
		/// Six bytes, the same count as the six SoldierInfo and six SoldierItem entries the
		/// constructor makes.
		/// </summary>
		public byte[] SoldierPosition = new byte[6];
		public int SquadLinkType;
		/// <summary>
		/// i16SolNum is a short beside the fixed six-entry arrays; nothing in this type ties the
		/// two together.
		/// </summary>
		public short i16SolNum;
		public long i64GuildID;

		/// <summary>
		/// Gives each of the two arrays six fresh elements, so code that indexes 0 to 5 on a new
		/// packet finds an object in each slot.
		/// </summary>
		public GS_CHAT_LINK_ACK()
		{
			SoldierInfo = NewArray<global::GAME.SOLDIER_INFO>(6);
			SoldierItem = NewArray<global::GAME.ITEM>(6);
		}

		/// <summary>
		/// Makes an array of count elements and fills each slot with new T(). A count of 0 gives an
		/// empty array, and a negative count throws from the array creation.
		/// </summary>
		private static T[] NewArray<T>(int count) where T : new()
		{
			T[] array = new T[count];
			for (int i = 0; i < count; i++)
			{
				// Without this loop, each element of an array of a class type would be null. Each
				// slot gets its own instance, so changing one entry leaves the others alone.
				array[i] = new T();
			}
			return array;
		}
	}

	[Serializable]
	public class GS_CLEAR_ALL_SUBCHAR_NFY
	{
		public short i16CharUnique;
	}

	[Serializable]
	public class GS_CLIENT_MSG_ACK
	{
		/// <summary>
		/// A long, the same type as the sequence numbers SendPacket stamps and as the parameter of
		/// SendPacket.RemoveMessagefromCache. That method drops every cached packet whose sequence
		/// is at or below the id it gets: for example, 5 removes 1 through 5 and keeps 6.
		/// </summary>
		public long i64SequenceID;
	}

	[Serializable]
	public class GS_CLIENT_RELOGIN_ACK
	{
		public int BFID;
		public int CharState;
		public int MapUnique;
		public long Money;
		public long PersonID;
		public int WorldID;
		/// <summary>
		/// Created with the packet, as in GS_LOAD_CHAR_NFY, so kPartInfo is not null on a new
		/// instance.
		/// </summary>
		public global::CHARPART_INFO kPartInfo = new global::CHARPART_INFO();
	}

	[Serializable]
	public class GS_COLLECT_CANCEL_ACK
	{
	}

	[Serializable]
	public class GS_COLLECT_FINISH_ACK
	{
		public int i32CharUnique;
		public int i32Result;
		public int itemnum;
		public int itemunique;
	}

	[Serializable]
	public class GS_COLLECT_START_ACK
	{
		/// <summary>
		/// i8Result is a single sbyte here, where most results in this file are int.
		/// </summary>
		public sbyte i8Result;
	}

	[Serializable]
	public class GS_CONTENTSLIMIT_ACK
	{
		/// <summary>
		/// An i16Count and an i8Reload flag only; no field holds the entries.
		/// </summary>
		public short i16Count;
		public sbyte i8Reload;
	}

	[Serializable]
	public class GS_COUPON_USE_ACK
	{
		public int i32Result;
	}

	[Serializable]
	public class GS_CURRENT_MONEY_NFY
	{
		public int i32Result;
		/// <summary>
		/// The money is a long, as is i64NewMoney in GS_GMCOMMAND_CMONEY_NFY.
		/// </summary>
		public long i64CurrnetMoney;
		public sbyte i8CreateType;
	}

	[Serializable]
	public class GS_DAILY_ACHIEVEMENTS_ACK
	{
		public long i64DailyAchievementEndTime;
		public long i64DailyAchievementStartTime;
		/// <summary>
		/// A byte count from 0 to 255, beside two long times.
		/// </summary>
		public byte i8NumAchievements;
	}

	[Serializable]
	public class GS_DAILY_ACHIEVEMENTS_REQ
	{
	}

	[Serializable]
	public class GS_DELETEMANY_CHAR_NFY
	{
		/// <summary>
		/// m_shNumberChar is an int, whatever its prefix says; the same field name appears in
		/// GS_MAKEMANY_CHAR_NFY.
		/// </summary>
		public int m_shNumberChar;
	}

	[Serializable]
	public class GS_DELETE_CHAR_NFY
	{
		public int m_shCharUnique;
	}

	[Serializable]
	public class GS_DEL_FRIEND_ACK
	{
		public int Result;
		public long i64FriendPersonID;
		public long i64HelpSolID;
	}

	[Serializable]
	public class GS_DIFFICULTY_SET_ACK
	{
		public int i32Result;
		/// <summary>
		/// i8Difficulty is a byte (0 to 255) alongside an int result.
		/// </summary>
		public byte i8Difficulty;
	}

	[Serializable]
	public class GS_ECO_CHAR_SIT_ACK
	{
		/// <summary>
		/// UnityEngine.Vector3 is a struct of three floats, held by value. Assigning the field
		/// copies the vector rather than sharing it.
		/// </summary>
		public UnityEngine.Vector3 PosLookAt;
		public UnityEngine.Vector3 PosSit;
		public short i16CharUnique;
	}

	[Serializable]
	public class GS_ECO_OBJECT_MAKECHAR_ACK
	{
		public short i16ObjCharUnique;
	}

	[Serializable]
	public class GS_EQUIPSELLMONEY_ACK
	{
		public int m_nMoney;
	}

	[Serializable]
	public class GS_EXECUTION_OVERRIDE_NFY
	{
		public byte i8ForceExecutions;
	}

	[Serializable]
	public class GS_FORCE_AI_SKILL_NFY
	{
		public sbyte i8SkillSlot;
	}

	[Serializable]
	public class GS_FRIEND_APPLY_ACK
	{
		public char[] Name = new char[0];
		public int Result;
	}

	[Serializable]
	public class GS_FRIEND_APPLY_REQ
	{
		public int i32WorldID;
		/// <summary>
		/// The name is a char[]. Fill it with TKString.StringChar(text, ref name), which grows the
		/// array to the text's length when needed and clears the rest to '\0'.
		/// </summary>
		public char[] name = new char[0];
	}

	[Serializable]
	public class GS_FRIEND_LIST_NFY
	{
		/// <summary>
		/// A byte count, so at most 255.
		/// </summary>
		public byte byFriendInfoCount;
	}

	[Serializable]
	public class GS_FRIEND_LOGIN_NFY
	{
		/// <summary>
		/// The login, logout and update notifies have the same single USER_FRIEND_INFO field, each
		/// created with its packet.
		/// </summary>
		public global::GAME.USER_FRIEND_INFO FriendInfo = new global::GAME.USER_FRIEND_INFO();
	}

	[Serializable]
	public class GS_FRIEND_LOGOUT_NFY
	{
		public global::GAME.USER_FRIEND_INFO FriendInfo = new global::GAME.USER_FRIEND_INFO();
	}

	[Serializable]
	public class GS_FRIEND_UPDATE_NFY
	{
		public global::GAME.USER_FRIEND_INFO FriendInfo = new global::GAME.USER_FRIEND_INFO();
	}

	[Serializable]
	public class GS_GACHA_AUCTION_ENTER_REQ
	{
	}

	[Serializable]
	public class GS_GACHA_AUCTION_PLACE_BID_REQ
	{
		public int i32Amount;
		public int i32AuctionRoomIdx;
	}

	[Serializable]
	public class GS_GACHA_DATA_ACK
	{
		public int i32Result;
	}

	[Serializable]
	public class GS_GACHA_EVENT_INFO_REQ
	{
	}

	[Serializable]
	public class GS_GACHA_INFO_ACK
	{
		/// <summary>
		/// Both counts are sbyte, from -128 to 127.
		/// </summary>
		public sbyte i8GachaDataCount;
		public sbyte i8GachaInfoCount;
	}

	[Serializable]
	public class GS_GACHA_INFO_NFY
	{
	}

	[Serializable]
	public class GS_GACHA_INFO_REQ
	{
	}

	[Serializable]
	public class GS_GACHA_POSSIBLE_DROPS_ACK
	{
		public short i16NumRewardItems;
		public short i16NumRewardSoldiers;
		public int i32Result;
	}

	[Serializable]
	public class GS_GACHA_REWARD_NFY
	{
		public short i16NumRewardItems;
		public short i16NumRewardSoldiers;
		/// <summary>
		/// i8NumRewardPatches and i8RewardRarity are sbyte, while the two counts above are short.
		/// </summary>
		public sbyte i8NumRewardPatches;
		public sbyte i8RewardRarity;
	}

	[Serializable]
	public class GS_GET_DAILY_REWARDS_ACK
	{
		/// <summary>
		/// i32NumRewards is only a count; i64StartingDay is a long.
		/// </summary>
		public int i32NumRewards;
		public long i64StartingDay;
	}

	[Serializable]
	public class GS_GET_DAILY_REWARDS_REQ
	{
		public int i32DayCount;
	}

	[Serializable]
	public class GS_GMCOMMAND_CITEM_NFY
	{
		/// <summary>
		/// Each packet gets its own ITEM.
		/// </summary>
		public global::GAME.ITEM item = new global::GAME.ITEM();
	}

	[Serializable]
	public class GS_GMCOMMAND_CMONEY_NFY
	{
		public long i64NewMoney;
	}

	[Serializable]
	public class GS_INFIBATTLE_MATCHMAKING_GET_ACK
	{
		/// <summary>
		/// The GET and REFRESH acks have the same three long ids in the same order.
		/// </summary>
		public long i64OpponentPersonID1;
		public long i64OpponentPersonID2;
		public long i64OpponentPersonID3;
	}

	[Serializable]
	public class GS_INFIBATTLE_MATCHMAKING_GET_REQ
	{
	}

	[Serializable]
	public class GS_INFIBATTLE_MATCHMAKING_REFRESH_ACK
	{
		public long i64OpponentPersonID1;
		public long i64OpponentPersonID2;
		public long i64OpponentPersonID3;
	}

	[Serializable]
	public class GS_INFIBATTLE_MATCH_ACK
	{
		public int i32LoseELORank;
		public int i32OpponentELO;
		public int i32OpponentSquadPower;
		public int i32OpponentSquadSize;
		public int i32Result;
		public int i32StealableResource1;
		public int i32StealableResource2;
		public int i32StealableResource3;
		public int i32StealableResource4;
		public int i32StealableResource5;
		public int i32StealableSoftCurrency;
		public int i32WinELORank;
		public long i64DesiredTargetPersonID;
		/// <summary>
		/// i8FriendlyBattle is a byte here, while the request's i8IsFriendlyBattle is an sbyte.
		/// </summary>
		public byte i8FriendlyBattle;
		public byte i8Mode;
		public sbyte i8OpponentSquadRPS;
		public byte ui8PvPEnergyCost;
	}

	[Serializable]
	public class GS_INFIBATTLE_MATCH_REQ
	{
		public long i64DesiredTargetPersonID;
		public long i64InfinityBattleRecordID;
		public long i64TargetTerritoryID;
		/// <summary>
		/// These three fields sit in that order after the three long ids.
		/// </summary>
		public sbyte i8IsFriendlyBattle;
		public byte i8Mode;
		public byte ui8PvPEnergyCost;
	}

	[Serializable]
	public class GS_INFIBATTLE_OPPONENT_INFO_REQ
	{
		public long i64OpponentPersonID;
		public long i64PersonID;
	}

	[Serializable]
	public class GS_INFIBATTLE_PRACTICE_START_REQ
	{
		public int i32Rank;
		public long i64PersonID;
		public long i64TargetPersonID;
	}

	[Serializable]
	public class GS_INFIBATTLE_RECORD_REQ
	{
		public long i64PersonID;
	}

	[Serializable]
	public class GS_INFIBATTLE_RECORD_SUBDATA_ACK
	{
		public long i64RecordID;
		/// <summary>
		/// Created with 34 longs. PacketCopy copies the array at its current length.
		/// </summary>
		public long[] i64SubDataValue = new long[34];
	}

	[Serializable]
	public class GS_INFIBATTLE_RECORD_SUBDATA_REQ
	{
		public long i64InfinityBattleRecordID;
	}

	[Serializable]
	public class GS_INFIBATTLE_RESULT_ACK
	{
		/// <summary>
		/// bNoBaseSwap is a bool, while the i8 fields below are sbyte.
		/// </summary>
		public bool bNoBaseSwap;
		public float fBattleTime;
		public short i16DefenderLevel;
		/// <summary>
		/// Two six-element int arrays, as in GS_BATTLE_RESULT_NFY.
		/// </summary>
		public int[] i32AllyActionPointsUsed = new int[6];
		public int[] i32AllyGeneratedAP = new int[6];
		public int i32AttackRank;
		public int i32BattlePoints;
		public int i32BattleRank;
		public int i32DefenderOVR;
		public int i32DefenderRPS;
		public int i32DefenseRank;
		public int i32HealthRank;
		public int i32NumTurns;
		public int i32StolenResource1;
		public int i32StolenResource2;
		public int i32StolenResource3;
		public int i32StolenResource4;
		public int i32StolenResource5;
		public int i32TurnRank;
		public long i64StolenSoftCurrency;
		public sbyte i8IsBaronNodeResult;
		/// <summary>
		/// i8NumSoldiers is an sbyte count, so at most 127.
		/// </summary>
		public sbyte i8NumSoldiers;
		public sbyte i8WinAlly;
		public char[] strDefencerGuild = new char[0];
		public char[] strDefencerName = new char[0];
	}

	[Serializable]
	public class GS_INFIBATTLE_RETALIATION_INFO_GET_ACK
	{
		public int Result;
		public short i16EnemyCharLevel;
		public int i32EnemyRank;
		public int i32PlayerRank;
		public int i32RetrievableResource2;
		public int i32RetrievableResource3;
		public int i32RetrievableResource4;
		public int i32RetrievableResource5;
		public int i32StealableResource2;
		public int i32StealableResource3;
		public int i32StealableResource4;
		public int i32StealableResource5;
		public long i64InfinityBattleRecordID;
		public long i64RetrievableSoftCurrency;
		public long i64StealableSoftCurrency;
		/// <summary>
		/// Created with 9 longs, unlike the 34 of GS_INFIBATTLE_RECORD_SUBDATA_ACK.
		/// </summary>
		public long[] i64SubDataValue = new long[9];
		public char[] strEnemyGuildName = new char[0];
		public char[] strEnemyName = new char[0];
	}

	[Serializable]
	public class GS_INFIBATTLE_SET_SOLMAKEUP_REQ
	{
		public int m_nMode;
		public int m_nOVR;
		public long m_nObjBatch;
		public int m_nRPS;
		/// <summary>
		/// Two arrays of six longs each. Index i of m_nSolID and index i of m_nSolSubData sit side
		/// by side.
		/// </summary>
		public long[] m_nSolID = new long[6];
		public long[] m_nSolSubData = new long[6];
	}

	[Serializable]
	public class GS_ITEMMALL_CHECK_CAN_TRADE_REQ
	{
		public int MallIndex;
	}

	[Serializable]
	public class GS_LEADERBOARD_CLAN_BASE_RAIDS_ACK
	{
		public int i32TotalClans;
	}

	[Serializable]
	public class GS_LEADERBOARD_CLAN_BATTLE_DOMINANCE_ACK
	{
	}

	[Serializable]
	public class GS_LEADERBOARD_CLAN_EXPERIENCE_ACK
	{
	}

	[Serializable]
	public class GS_LEADERBOARD_CLAN_OVERALL_ACK
	{
		public int i32TotalClans;
	}

	[Serializable]
	public class GS_LEADERBOARD_DISTRICT_BASE_RAIDS_ACK
	{
		public int i32TotalPlayers;
	}

	[Serializable]
	public class GS_LEADERBOARD_DISTRICT_OVERALL_ACK
	{
		public int i32TotalPlayers;
	}

	[Serializable]
	public class GS_LEADERBOARD_FRIEND_BASE_RAIDS_ACK
	{
		public int i32TotalPlayers;
	}

	[Serializable]
	public class GS_LEADERBOARD_FRIEND_OVERALL_ACK
	{
		public int i32TotalPlayers;
	}

	[Serializable]
	public class GS_LEADERBOARD_MOTD_ACK
	{
		public long i64Clan1Score;
		public long i64Clan2Score;
		public long i64Clan3Score;
		public long i64Player1Score;
		public long i64Player2Score;
		public long i64Player3Score;
		public char[] szClan1Name = new char[0];
		public char[] szClan2Name = new char[0];
		public char[] szClan3Name = new char[0];
		public char[] szPlayer1Name = new char[0];
		public char[] szPlayer2Name = new char[0];
		public char[] szPlayer3Name = new char[0];
	}

	[Serializable]
	public class GS_LEADERBOARD_PLAYER_BASE_RAIDS_ACK
	{
		public int i32TotalPlayers;
	}

	[Serializable]
	public class GS_LEADERBOARD_PLAYER_BATTLE_DOMINANCE_ACK
	{
	}

	[Serializable]
	public class GS_LEADERBOARD_PLAYER_OVERALL_ACK
	{
		public int i32TotalPlayers;
	}

	[Serializable]
	public class GS_LEADERBOARD_REWARD_INFO_REQ
	{
		public long i64LootTableUnique;
	}

	[Serializable]
	public class GS_NEWGUILD_INFO_REQ
	{
		public short i16LoadInfoType;
	}

	[Serializable]
	public class GS_LEADERBOARD_REWARD_INFO_ACK
	{
		public int i32NumItems;
		/// <summary>
		/// Has the same i64LootTableUnique as GS_LEADERBOARD_REWARD_INFO_REQ, and i32NumItems only
		/// as a count.
		/// </summary>
		public long i64LootTableUnique;
	}

	[Serializable]
	public class GS_LEADERBOARD_TIME_LEFT_ACK
	{
		/// <summary>
		/// Three long second counts; PublicMethod.ConvertTime turns one into "h:mm:ss", for example
		/// 3725 into "1:02:05".
		/// </summary>
		public long i64ClanSecondsLeft;
		public long i64DistrictSecondsLeft;
		public long i64GlobalSecondsLeft;
	}

	[Serializable]
	public class GS_LOAD_CHAR_NFY
	{
		public int MapUnique;
		public long PersonID;
		public int WorldID;
		public int i32HP_Auth;
		public int i32InfiBattleCount;
		public int i32InfiBattleStraightWin;
		public int i32InfinityBattle_ELO;
		public int i32InfinityBattle_OldRank;
		public int i32InfinityBattle_Rank;
		public global::CHARPART_INFO kPartInfo = new global::CHARPART_INFO();
		/// <summary>
		/// nServerTime is an int, while PublicMethod.SERVERTIME is a long; an int assigned to it
		/// widens without loss.
		/// </summary>
		public int nServerTime;
	}

	[Serializable]
	public class GS_LOAD_OTHERCHAR_SOLDIER_BASEINFO_ACK
	{
		public int Result;
		public short i16SoldierCnt;
	}

	[Serializable]
	public class GS_MAILBOX_INFO
	{
		public int i32MailType;
		/// <summary>
		/// i64DateVary_Send is a long; PublicMethod.GetDueDate takes a long number of seconds.
		/// </summary>
		public long i64DateVary_Send;
		public long i64GroupID;
		public long i64ItemID;
		public long i64MailID;
		public char[] szCharName_Send = new char[0];
		public char[] szMsgPreview = new char[0];
		public byte ui8IsNew;
	}

	[Serializable]
	public class GS_MAILBOX_MAILINFO_ACK
	{
		/// <summary>
		/// UserItem is created with the packet, as nItem is in GS_MAILBOX_TAKE_REQ.
		/// </summary>
		public global::GAME.ITEM UserItem = new global::GAME.ITEM();
		public short i16Level;
		public int i32MailType;
		public char[] szMsg = new char[0];
		public char[] szSendName = new char[0];
	}

	[Serializable]
	public class GS_MAILBOX_MAILINFO_REQ
	{
		public long nMailBoxIdx;
	}

	[Serializable]
	public class GS_MAILBOX_SEND_REQ
	{
		public sbyte i8Push;
		public int nFee;
		public int nMoney;
		public int nPosType;
		public int nRecvType;
		public int sPosItem;
		public char[] szComment = new char[0];
		public char[] szRecvCharName = new char[0];
	}

	[Serializable]
	public class GS_MAILBOX_TAKE_REQ
	{
		public long i64SolID_Trade;
		/// <summary>
		/// i8Accept is declared short, and the type is what counts, not the prefix.
		/// </summary>
		public short i8Accept;
		public long nIdx;
		/// <summary>
		/// Each request gets its own ITEM, so filling one request's item leaves other requests
		/// alone.
		/// </summary>
		public global::GAME.ITEM nItem = new global::GAME.ITEM();
		public int nMoney;
	}

	[Serializable]
	public class GS_MAKEMANY_CHAR_NFY
	{
		public int m_shNumberChar;
	}

	[Serializable]
	public class GS_MAKE_CHAR_NFY
	{
		/// <summary>
		/// MakeCharInfo is created with the packet, so it is not null on a new instance.
		/// </summary>
		public global::GAME.NEW_MAKECHAR_INFO MakeCharInfo = new global::GAME.NEW_MAKECHAR_INFO();
	}

	[Serializable]
	public class GS_MODIFY_LOOT_STATUS_NFY
	{
		public short i16LootType;
		public int i32LootTableUnique;
		public int i32PriceOfRefresh;
		public long i64LootItemUnique;
		public byte i8ClaimAvailable;
	}

	[Serializable]
	public class GS_MOTD_DATA_ACK
	{
		public bool bIsAuctionAvailable;
		public bool bIsLeaderboardOver;
		public sbyte i8MessageCount;
	}

	[Serializable]
	public class GS_NEWGUILD_DETAILINFO_ACK
	{
		public short i16CurMemberNum;
		public long i64CreateDate;
		public long i64GuildID;
		public char[] strGuildMessage = new char[0];
		public char[] strGuildName = new char[0];
		public char[] strMasterName = new char[0];
		public byte ui8BackgroundPrimaryColorID;
		public byte ui8DecalColorID;
		public byte ui8DecalID;
	}

	[Serializable]
	public class GS_NEWGUILD_EMBLEM_SET_REQ
	{
		/// <summary>
		/// The seven emblem ids are bytes, 0 to 255 each.
		/// </summary>
		public long i64GuildID;
		public byte ui8BackgroundID;
		public byte ui8BackgroundPrimaryColorID;
		public byte ui8BackgroundSecondaryColorID;
		public byte ui8DecalColorID;
		public byte ui8DecalID;
		public byte ui8FrameColorID;
		public byte ui8FrameID;
	}

	[Serializable]
	public class GS_NEWGUILD_EMBLEM_UNLOCKS_GET_REQ
	{
		public long i64GuildID;
	}

	[Serializable]
	public class GS_NEWGUILD_EMBLEM_UNLOCKS_SET_REQ
	{
		public int i32Index;
		/// <summary>
		/// Three long keys and the guild id, after an int index.
		/// </summary>
		public long i64BackgroundKey;
		public long i64DecalKey;
		public long i64FrameKey;
		public long i64GuildID;
	}

	[Serializable]
	public class GS_NEWGUILD_INVITE_REQ
	{
		public char[] strCharName = new char[0];
	}

	[Serializable]
	public class GS_NEWGUILD_MEMBER_APPLY_REQ
	{
		public long i64GuildID;
	}

	[Serializable]
	public class GS_NEWGUILD_MEMBER_DISCHARGE_REQ
	{
		public long i64DischargePersonID;
	}

	[Serializable]
	public class GS_NEWGUILD_MEMBER_JOIN_REQ
	{
		/// <summary>
		/// bApprove is a bool beside the new member's level, id and name.
		/// </summary>
		public bool bApprove;
		public short i16Level;
		public long i64PersonID_NewMember;
		public char[] strName_NewMember = new char[0];
	}

	[Serializable]
	public class GS_NOTICE_NFY
	{
		public char[] Msg = new char[0];
		public char[] szForWardText = new char[0];
		public char[] szTextColor = new char[0];
	}

	[Serializable]
	public class GS_OTHERCHAR_INFO_PERMIT_ACK
	{
		public int Result;
	}

	[Serializable]
	public class GS_OTHER_FRIEND_LIST_PAGE_NFY
	{
		public byte ui8FriendCount;
	}

	[Serializable]
	public class GS_PLAYER_PATCH_GET_REQ
	{
	}

	[Serializable]
	public class GS_QUESTSYS_ADD_NFY
	{
		public short i16Location;
		public int i32CreationTime;
		public int i32Score;
		public int i32StateChangeTime;
		public long i64CurrentStateID;
		public long i64OccupyCharacter;
		public long i64PersonID;
		public long i64QuestID;
		public sbyte i8AliasCount;
		public sbyte i8AutoPopupBegin;
		public sbyte i8GoodsCount;
	}

	[Serializable]
	public class GS_QUESTSYS_GOODS_RECORD
	{
		public int i32LootParam1;
		public int i32LootUniqueID;
		public long i64GoodsID;
		public sbyte i8LootType;
	}

	[Serializable]
	public class GS_QUESTSYS_INCREMENT_SCORE_REQ
	{
		public int i32ScoreAdd;
		public long i64PersonID;
		public long i64QuestID;
	}

	[Serializable]
	public class GS_QUESTSYS_TRANSITION_REQ
	{
		public long i64QuestID;
		public byte ui8TransitionEvent;
	}

	[Serializable]
	public class GS_REFRESH_SHARD_ACK
	{
	}

	[Serializable]
	public class GS_REFRESH_SHARD_REQ
	{
		public int i32CategoryID;
		public int i32ChapterID;
		public int i32MissionID;
	}

	[Serializable]
	public class GS_RELOAD_NDT_ACK
	{
		public int i32Result;
		/// <summary>
		/// strNDT is a char[] read with TKString.NEWString.
		/// </summary>
		public char[] strNDT = new char[0];
	}

	[Serializable]
	public class GS_REPAIRITEM_ACK
	{
	}

	[Serializable]
	public class GS_RESOURCE_NODE_NOTIFS_GET_ACK
	{
		public int i32NumNotifs;
	}

	[Serializable]
	public class GS_RESOURCE_SQUADINFO_ACK
	{
		public int i32SquadOVR;
		public int i32SquadRPS;
		public int i32SquadSize;
	}

	[Serializable]
	public class GS_SCAVENGE_CITY_GET_REQ
	{
		public int i32CategoryID;
		public int i32ChapterID;
		public int i32MissionID;
		public sbyte i8IsManageCharacters;
	}

	[Serializable]
	public class GS_SELLITEM_ACK
	{
		public int Result;
		public int m_SellItemUnique;
		public long m_lMoney;
	}

	[Serializable]
	public class GS_SET_CHAR_GROUP_STATUS_ACK
	{
		public int StatusCount;
	}

	[Serializable]
	public class GS_SET_CHAR_STATUS_ACK
	{
		public int CharUnique;
		public int Status;
	}

	[Serializable]
	public class GS_SET_SOLDIER_BATTLESKILL_ACK
	{
		public long lLeftMoney;
		public int nBattleSkillIndex;
		public int nBattleSkillLevel;
		public int nBattleSkillUnique;
		public int nResult;
		/// <summary>
		/// nSolID is an int here, while soldier ids elsewhere in this file are long; it widens to
		/// long when passed on.
		/// </summary>
		public int nSolID;
	}

	[Serializable]
	public class GS_SET_SOLDIER_INITIATIVE_ACK
	{
		public int nInitiativeValue;
		public int nResult;
		/// <summary>
		/// nSolID is an int here too, as in GS_SET_SOLDIER_BATTLESKILL_ACK.
		/// </summary>
		public int nSolID;
	}

	[Serializable]
	public class GS_SET_USERPLAYSTATE_CHANGE_ACK
	{
		public byte i8UserPlayState;
	}

	[Serializable]
	public class GS_SOLDIERS_LEVELUP_ACK
	{
		public short i16CurrLevel;
		/// <summary>
		/// Both levels are shorts, and the new experience is a long.
		/// </summary>
		public short i16NewLevel;
		public int i32Result;
		public long i64BaseSolID;
		public long i64NewExp;
	}

	[Serializable]
	public class GS_SOLDIERS_LEVELUP_REQ
	{
		/// <summary>
		/// bWantsMaxLevel is a bool beside the base soldier id.
		/// </summary>
		public bool bWantsMaxLevel;
		public long i64BaseSolID;
	}

	[Serializable]
	public class GS_SOLDIERS_NFY
	{
		/// <summary>
		/// Four int counts; no field of this type holds the records.
		/// </summary>
		public int BattleSkillCount;
		public int PatchSkillCount;
		public int SolCount;
		public int SolSubDataCount;
	}

	[Serializable]
	public class GS_SOLDIER_CHANGE_BATTLEPOS_REQ
	{
		/// <summary>
		/// BattlePos (six bytes) and SolID (six longs) have the same length, so index i of one goes
		/// with index i of the other.
		/// </summary>
		public byte[] BattlePos = new byte[6];
		public int MilitaryUnique;
		public long[] SolID = new long[6];
	}

	[Serializable]
	public class GS_SOLDIER_CHANGE_POSTYPE_REQ
	{
		public int MilitaryUnique;
		public long SolID;
		/// <summary>
		/// SolPosType is an int. PublicMethod.ePositionKind names two such values, 8 and 9, and
		/// needs an explicit int cast to be stored here.
		/// </summary>
		public int SolPosType;
	}

	[Serializable]
	public class GS_SOLDIER_GROUPSTATUS_UPDATE_NFY
	{
		/// <summary>
		/// These are the three fields of GS_SOLDIER_STATUS_UPDATE_NFY as six-element arrays.
		/// BattlePos is a short here, but a byte in GS_SOLDIER_CHANGE_BATTLEPOS_REQ.
		/// </summary>
		public short[] BattlePos = new short[6];
		public long[] SolID = new long[6];
		public byte[] SolStatus = new byte[6];
	}

	[Serializable]
	public class GS_SOLDIER_PATCH_SET_REQ
	{
		public int i32PatchID;
		public int i32SkillIndex;
		public long i64SolID;
	}

	[Serializable]
	public class GS_SOLDIER_PATCH_UNEQUIP_SET_REQ
	{
		public int i32SkillIndex1;
		public int i32SkillIndex2;
		public int i32SkillUnique;
		public long i64Sol1ID;
		public long i64Sol2ID;
	}

	[Serializable]
	public class GS_SOLDIER_RANKUP_ACK
	{
		public int i32Result;
		public int i32Shards;
		public long i64SolID;
		public byte i8Grade;
	}

	[Serializable]
	public class GS_SOLDIER_STATUS_UPDATE_NFY
	{
		/// <summary>
		/// A single soldier's short position, long id and byte status.
		/// </summary>
		public short BattlePos;
		public long SolID;
		public byte SolStatus;
	}

	[Serializable]
	public class GS_SOLDIER_TRAINUP_REQ
	{
		public int i32SkillLevel;
		public int i32SkillUnique;
		public long i64SolID;
	}

	[Serializable]
	public class GS_SOLDIER_UPDATE_INFO_NFY
	{
		public short i16CharUnique;
		public int i32UpdateCount;
	}

	[Serializable]
	public class GS_SOLSUBDATA_COMMONFLAG_ACK
	{
		public int i32Result;
		/// <summary>
		/// The ack repeats the request's two fields and adds i32Result.
		/// </summary>
		public long i64SolID;
		public long i64SubDataValue;
	}

	[Serializable]
	public class GS_SOLSUBDATA_COMMONFLAG_REQ
	{
		public long i64SolID;
		public long i64SubDataValue;
	}

	[Serializable]
	public class GS_STATS_NFY
	{
		public int StatsInProgress;
	}

	[Serializable]
	public class GS_STAT_UPDATE_NFY
	{
	}

	[Serializable]
	public class GS_TALK_NUMBER_ACK
	{
		public char[] Name = new char[0];
		public short i16CharUnique;
		public short i16TextNumber;
	}

	[Serializable]
	public class GS_UNLOCKED_CHAPTERS_NFY
	{
		public int i32Count;
	}

	[Serializable]
	public class GS_USERCHAR_INFO_ACK
	{
		public int CharUnique;
		public long GuildID;
		public int WorldID;
		public bool bCharGuildPortrait;
		/// <summary>
		/// kShapeInfo is created with the packet, as in GS_CHARPART_INFO_NFY.
		/// </summary>
		public global::CHAR_SHAPE_INFO kShapeInfo = new global::CHAR_SHAPE_INFO();
		public char[] szCharGuildName = new char[0];
	}

	[Serializable]
	public class GS_USER_PORTRAIT_NFY
	{
		public bool bLogInTime;
		public int i32Result;
		public long i64PersonID;
	}

	[Serializable]
	public class GS_VEHICLE_POP_NFY
	{
		public short i16VehicleType;
		/// <summary>
		/// i8IsRewardType is a byte beside a short vehicle type.
		/// </summary>
		public byte i8IsRewardType;
	}

	[Serializable]
	public class GS_WAREHOUSE_COLLECT_ACK
	{
		public int m_itemCount;
	}

	[Serializable]
	public class GS_WAREHOUSE_COLLECT_REQ
	{
	}

	[Serializable]
	public class GS_WAREHOUSE_SUPPLY_EXCHANGE_ACK
	{
		public int i32DstReceived;
		public int i32ItemUniqueDst;
		public int m_nResult;
	}

	[Serializable]
	public class GS_WAREHOUSE_SUPPLY_REPORT_ACK
	{
		public int i32NumResourceNodes;
	}

	[Serializable]
	public class GS_WAREHOUSE_SUPPLY_REPORT_REQ
	{
		/// <summary>
		/// A single bool, the only field of this request.
		/// </summary>
		public bool bShouldDeleteLostOrDepleted;
	}

	[Serializable]
	public class GS_WAREHOUSE_UPGRADE_ACK
	{
		public int m_nResult;
	}

	[Serializable]
	public class GS_WHISPER_ACK
	{
		public int RoomUnique;
	}

	[Serializable]
	public class GS_WHISPER_INVITE_ACK
	{
		public char[] sSendInvitePersonName = new char[0];
	}

	[Serializable]
	public class GS_WHISPER_RESULTMSG_ACK
	{
		public char[] Name = new char[0];
		public short i16Result;
		public int i32RoomUnique;
	}

	[Serializable]
	public class GS_WHISPER_STATE_CHANGE_ACK
	{
		public sbyte i8UserChatState;
		/// <summary>
		/// nPersonID and nRoomUnique are ints, while person ids elsewhere in this file are long.
		/// </summary>
		public int nPersonID;
		public int nRoomUnique;
	}

	[Serializable]
	public class GS_WORLDMAP_TERRITORY_INFO_ACK
	{
		/// <summary>
		/// extendedInfo is created with the packet, so it is not null on a new instance.
		/// </summary>
		public global::WORLDMAP_TERRITORY_EXTENDED_INFO extendedInfo = new global::WORLDMAP_TERRITORY_EXTENDED_INFO();
		public int i32BaronNodeHarvestRateDarkMatter;
		public int i32BaronNodeHarvestRateGrain;
		public int i32BaronNodeHarvestRateOre;
		public int i32BaronNodeHarvestRateRoots;
		public sbyte i8DoesOwnBaronNode;
		public int nNumPlayers;
		public int nNumResources;
	}

	[Serializable]
	public class GS_WORLDMAP_TERRITORY_MOVE_BASE_REQ
	{
		public byte ui8NewPositionIndex;
	}

	[Serializable]
	public class GS_WORLDMAP_TERRITORY_NAME_REQ
	{
		public char[] Name = new char[0];
		/// <summary>
		/// The name char[] comes first, then the long guild id.
		/// </summary>
		public long nGuildID;
	}

	[Serializable]
	public class GS_WORLDMAP_TERRITORY_PAGE_REQ
	{
		public int i32Page;
		public int i32PageSize;
		public long i64FirstTerritoryID;
		public long i64LastTerritoryID;
		/// <summary>
		/// i8NextRequest is an sbyte after two longs and two ints.
		/// </summary>
		public sbyte i8NextRequest;
	}

	[Serializable]
	public class GS_WORLDMAP_TERRITORY_PLAYER_BASE_SWAP_NFY
	{
		public int i32Person1Index;
		public int i32Person2Index;
		public long i64Person1ID;
		public long i64Person2ID;
	}

	[Serializable]
	public class GS_WORLDMAP_TERRITORY_PLAYER_LIST_REQ
	{
		public long nTerritoryID;
	}

	[Serializable]
	public class GS_WORLDMAP_TERRITORY_RESOURCE_ABANDON_REQ
	{
		public long lTerritoryID;
		public int nPositionID;
		/// <summary>
		/// sNodeIndex is an int, whatever its prefix says.
		/// </summary>
		public int sNodeIndex;
	}

	[Serializable]
	public class GS_WORLDMAP_TERRITORY_RESOURCE_DELETE_NFY
	{
		/// <summary>
		/// The id is a long, spelled as it stands here and in
		/// GS_WORLDMAP_TERRITORY_RESOURCE_UPDATE_NFY.
		/// </summary>
		public long lTerrritoryID;
		public int nPositionID;
	}

	[Serializable]
	public class GS_WORLDMAP_TERRITORY_RESOURCE_UPDATE_NFY
	{
		public long i64PrevOwner1;
		public long i64PrevOwner2;
		public long i64PrevOwner3;
		public sbyte i8Abandon;
		public long lTerrritoryID;
	}

	/// <summary>
	/// A patch record of two ints. Set works as in BATTLESKILL_DATA.
	/// </summary>
	[Serializable]
	public class PATCHSKILL_DATA
	{
		public int PatchID;
		public int PatchSkillUse;

		/// <summary>
		/// Copies kInfo's fields through PacketCopy.Copy, so this instance stays separate from
		/// kInfo. A null kInfo throws.
		/// </summary>
		public void Set(ref PATCHSKILL_DATA kInfo)
		{
			PacketCopy.Copy(kInfo, this);
		}
	}

	[Serializable]
	public class USER_NEWGUILDHELPSOL_INFO
	{
		/// <summary>
		/// GuildHelpSolInfo is created with the record, beside a long person id and a byte.
		/// </summary>
		public global::NEWGUILD_HELPSOL_INFO GuildHelpSolInfo = new global::NEWGUILD_HELPSOL_INFO();
		public long nPersonID;
		public byte ui8HelpUse;
	}
}
