// Packet and data structs of the game protocol: fields in wire order (see PROTOCOL.NkPacketSerializer).
using System;
using System.Collections.Generic;
using PROTOCOL;

namespace GAME
{
	[Serializable]
	public class ACHIEVEMENT_DATA
	{
		public short i16DisplayPriority;
		public short i16MinLevel;
		public short i16StatType;
		public long i64AchievementId;
		public long i64DescKey;
		public long i64NameKey;
		public long i64PrevAchievementId;
		public long i64TriggerParam0;
		public long i64TriggerParam1;
		public sbyte i8AchievementType;
		public sbyte i8CapAtCompletion;
		public sbyte i8IsRepeatable;
	}

	[Serializable]
	public class ACHIEVEMENT_STATUS
	{
		public long i64AchievementID;
		public long i64UnlockDate;
		public byte ui8IsCollected;
		public byte ui8IsCompleted;
	}

	[Serializable]
	public class BARON_NODE_ROSTER_INFO
	{
		public int i08Contributed;
		public long i64DamageDealt;
		public long i64PersonID;
		/// <summary>
		/// A fixed text buffer: TKString.NEWString reads it up to the first '\0' (the whole array
		/// when it has none), so the empty default reads as an empty string, and
		/// TKString.StringChar writes it, growing the array when the text is longer and zeroing the
		/// rest.
		/// </summary>
		public char[] szPlayerName = new char[0];
	}

	[Serializable]
	public class BASE_ENTITY_INFO
	{
		public int nEntityCode;
		public int nLevel;
	}

	[Serializable]
	public class BATTLE_LOG
	{
		public short i16AttackerLevel;
		public short i16DefenceLevel;
		public long i64AttackerNewELO;
		public long i64AttackerOldELO;
		public long i64AttackerPersonID;
		public long i64BatleTime;
		public long i64DefenceNewELO;
		public long i64DefenceOldELO;
		public long i64DefencePersonID;
		public long i64RecordID;
		public char[] szAttackerCharName = new char[0];
		public char[] szAttackerClanName = new char[0];
		public char[] szDefenceCharName = new char[0];
		public char[] szDefenceClanName = new char[0];
		public byte ui8HasRetaliated;
		public byte ui8WinType;
	}

	[Serializable]
	public class CHAR_SEARCH_INFO
	{
		public int i32CharLevel;
		public long i64CharPersonID;
		public char[] szCharName = new char[0];
		public char[] szGuildName = new char[0];
		public byte ui8GuildBackgroundID;
		public byte ui8GuildBackgroundPrimaryColorID;
		public byte ui8GuildBackgroundSecondaryColorID;
		public byte ui8GuildDecalColorID;
		public byte ui8GuildDecalID;
		public byte ui8GuildFrameColorID;
		public byte ui8GuildFrameID;
		public byte ui8GuildRank;
	}

	[Serializable]
	public class CHAR_STATUS_INFO
	{
		public int CharUnique;
		public int Status;
	}

	[Serializable]
	public class COMPLETED_ACHIEVEMENT
	{
		public long i64AchievementId;
		public long i64AchievementUnlockTime;
	}

	[Serializable]
	public class DEL_CHAR_INFO
	{
		public int CharUnique;
	}

	[Serializable]
	public class ITEM
	{
		public int m_nDurability;
		public int m_nItemID;
		public int m_nItemNum;
		public int m_nItemPos;
		public int m_nItemUnique;
		/// <summary>
		/// Six option slots exist from construction, so indices 0 to 5 can be read before any
		/// packet has filled them.
		/// </summary>
		public int[] m_nOption = new int[6];
		public int m_nPosType;
		public int m_nRank;
		public int m_nSealInfo;
		public int m_nLevel;

		// item uniques of the currencies and supplies
		public const int AMMO = 40001;
		public const int ARMOR = 40002;
		public const int MEDS = 40003;
		public const int EXPLOSIVES = 40004;
		public const int RADS = 40005;
		public const int HA_MONEY = 70000;
		public const int SO_MONEY = 70001;
		public const int BATTLE_POINT_DATA = 70002;
		public const int SIM_TICKET = 70003;

		// the soldier position type of a soldier working a resource node
		public enum eGET_TYPE
		{
			RESOURCE_NODE = 9
		}

		public int GetLevel()
		{
			return m_nLevel;
		}

		public int GetRank()
		{
			return m_nRank;
		}
	}

	[Serializable]
	public class ITEMMALL_DURATION_INFO
	{
		public int i32LootTableUnique;
		public long i64EndTime;
	}

	[Serializable]
	public class ITEM_EDIT_INFO
	{
	}

	[Serializable]
	public class LEADERBOARD_CLAN_DATA
	{
		public int nGuildID;
		public int nScore;
		public char[] szGuildName = new char[0];
		public byte ui8GuildBackgroundPrimaryColorID;
		public byte ui8GuildDecalColorID;
		public byte ui8GuildDecalID;
	}

	[Serializable]
	public class LEADERBOARD_PLAYER_DATA
	{
		public int nCharLevel;
		public int nCharPersonID;
		public int nScore;
		public char[] szCharName = new char[0];
		public char[] szGuildName = new char[0];
	}

	[Serializable]
	public class LOOT_TABLE_AMOUNT_INFO
	{
		public int i32Amount;
		public long i64ItemId;
		public sbyte i8ItemType;
	}

	[Serializable]
	public class NEW_MAKECHAR_INFO
	{
		public int CharKind;
		/// <summary>
		/// Vector3 is a struct, so CharPos and Direction start at (0, 0, 0) and cannot be null.
		/// </summary>
		public UnityEngine.Vector3 CharPos;
		public int CharUnique;
		public UnityEngine.Vector3 Direction;
		public long PersonID;
		public char[] szCharName = new char[0];
	}

	[Serializable]
	public class SCAVENGE_MISSION_INFO
	{
		public int i32CategoryID;
		public int i32ChapterID;
		public int i32MissionID;
		public int i32State;
	}

	[Serializable]
	public class SOLDIER_BATTLESKILL_INFO
	{
		/// <summary>
		/// Filled with six entries by the constructor; Init and Set change its contents only
		/// through PacketCopy.Copy.
		/// </summary>
		public global::PROTOCOL.GAME.BATTLESKILL_DATA[] BattleSkillData;

		public SOLDIER_BATTLESKILL_INFO()
		{
			// Building every entry here means a fresh instance already holds six usable objects,
			// which Init relies on when it copies one over this instance.
			BattleSkillData = NewArray<global::PROTOCOL.GAME.BATTLESKILL_DATA>(6);
		}

		/// <summary>
		/// new T[count] alone would leave each slot at default(T), which is null for a class, so
		/// the loop puts a new T() in every index; with count 6, indices 0 to 5 are filled.
		/// </summary>
		private static T[] NewArray<T>(int count) where T : new()
		{
			T[] array = new T[count];
			for (int i = 0; i < count; i++)
			{
				array[i] = new T();
			}
			return array;
		}

		/// <summary>
		/// Resets this instance by copying a freshly constructed one onto it; the object keeps its
		/// identity, so code holding the reference sees the reset values.
		/// </summary>
		public void Init()
		{
			PacketCopy.Copy(new SOLDIER_BATTLESKILL_INFO(), this);
		}

		public void Set(SOLDIER_BATTLESKILL_INFO kInfo)
		{
			PacketCopy.Copy(kInfo, this);
		}
	}

	[Serializable]
	public class SOLDIER_INFO
	{
		public short BattlePos;
		public int CharKind;
		public byte EnhanceLevel;
		public long Exp;
		public int HP;
		public int HP_SHIELD;
		public short Level;
		public byte MilitaryUnique;
		public int RPS;
		public byte Rank;
		public int Shards;
		public long SolID;
		public byte SolPosIndex;
		public byte SolPosType;
		public byte SolStatus;
		public long nFriendPersonID;
		public int nInitiativeValue;
		public int nResourceNodePositionIndex;

		/// <summary>
		/// Same reset as in SOLDIER_BATTLESKILL_INFO: a new SOLDIER_INFO supplies the default of
		/// every field, and the copy lands on this object.
		/// </summary>
		public void Init()
		{
			PacketCopy.Copy(new SOLDIER_INFO(), this);
		}

		public void Set(SOLDIER_INFO kInfo)
		{
			PacketCopy.Copy(kInfo, this);
		}

		/// <summary>
		/// Does the same copy as the overload above; kInfo is never reassigned here, so the
		/// caller's variable is left as it was.
		/// </summary>
		public void Set(ref SOLDIER_INFO kInfo)
		{
			PacketCopy.Copy(kInfo, this);
		}
	}

	[Serializable]
	public class SOLDIER_PATCHSKILL_INFO
	{
		public global::PROTOCOL.GAME.PATCHSKILL_DATA[] PatchSkillData;

		public SOLDIER_PATCHSKILL_INFO()
		{
			PatchSkillData = NewArray<global::PROTOCOL.GAME.PATCHSKILL_DATA>(6);
		}

		/// <summary>
		/// A private copy of the helper in SOLDIER_BATTLESKILL_INFO: every slot gets its own new
		/// T(), so none of the six skill entries is null after construction.
		/// </summary>
		private static T[] NewArray<T>(int count) where T : new()
		{
			T[] array = new T[count];
			for (int i = 0; i < count; i++)
			{
				array[i] = new T();
			}
			return array;
		}

		/// <summary>
		/// Copies kInfo onto this instance through PacketCopy.Copy; this class has no Init, so a
		/// reset has to go through Set with a new instance.
		/// </summary>
		public void Set(SOLDIER_PATCHSKILL_INFO kInfo)
		{
			PacketCopy.Copy(kInfo, this);
		}
	}

	[Serializable]
	public class SOLDIER_SIMPLE_BATTLESKILL_INFO
	{
		/// <summary>
		/// One skill entry rather than an array, created with the object so it is non-null until
		/// something replaces it.
		/// </summary>
		public global::PROTOCOL.GAME.BATTLESKILL_DATA BattleSkillData = new global::PROTOCOL.GAME.BATTLESKILL_DATA();
		public int SkillIndex;
		public long SolID;
	}

	[Serializable]
	public class SOLDIER_SIMPLE_PATCHSKILL_INFO
	{
		/// <summary>
		/// Like the battle-skill variant: a single entry, built at construction.
		/// </summary>
		public global::PROTOCOL.GAME.PATCHSKILL_DATA PatchSkillData = new global::PROTOCOL.GAME.PATCHSKILL_DATA();
		public int SkillIndex;
		public long SolID;
	}

	[Serializable]
	public class SOLDIER_SUBDATA
	{
		public int nSolID;
		public int nSubDataType;
		public int nSubDataValue;
	}

	[Serializable]
	public class SOLDIER_UPDATE_INFO
	{
		public int nSolID;
		public int nUpdateData;
		public int nUpdateType;
	}

	[Serializable]
	public class SUBCHAR_INFO
	{
		public int i32SubCharKind;
	}

	[Serializable]
	public class SUPPLY_REPORT_RESOURCE_INFO
	{
		public int i32PawnCoinsCollected;
		public int i32PositionIndex;
		public int i32ResourceCollected;
		public int i32ResourceType;
		public byte ui8NodeState;
	}

	[Serializable]
	public class UNLOCKED_CHAPTERS_INFO
	{
		public int i32ChapterID;
	}

	[Serializable]
	public class USER_FRIEND_INFO
	{
		/// <summary>
		/// Created with the object, so a fresh USER_FRIEND_INFO never holds a null here.
		/// </summary>
		public global::FRIEND_HELPSOL_INFO FriendHelpSolInfo = new global::FRIEND_HELPSOL_INFO();
		public short i16Level;
		public sbyte i8UserPlayState;
		public int nPersonID;
		/// <summary>
		/// A managed string kept beside the char[] szName; nothing in this class sets one from the
		/// other, so each must be filled on its own.
		/// </summary>
		public string name = string.Empty;
		public char[] szGuildName = new char[0];
		public char[] szName = new char[0];
		public byte ui8GuildBackgroundID;
		public byte ui8GuildBackgroundPrimaryColorID;
		public byte ui8GuildBackgroundSecondaryColorID;
		public byte ui8GuildDecalColorID;
		public byte ui8GuildDecalID;
		public byte ui8GuildFrameColorID;
		public byte ui8GuildFrameID;
		public byte ui8HelpUse;
		public byte ui8UserPortrait;
	}

	[Serializable]
	public class WORLDMAP_TERRITORY_INFO
	{
		public int nAverageLevel;
		public int nBaronNodeState;
		public int nPopulation;
		public int nTerritoryID;
		/// <summary>
		/// NEWString stops at the first '\0': a buffer { 'A', 'B', '\0', 'C' } reads as "AB", while
		/// one with no '\0' reads in full.
		/// </summary>
		public char[] szName = new char[0];
	}

	[Serializable]
	public class WORLDMAP_TERRITORY_PLAYER_INFO
	{
		/// <summary>
		/// Four separate counters rather than an array, so code reaching them by index has to map 0
		/// to 3 onto these names itself.
		/// </summary>
		public int i32StealableResource0;
		public int i32StealableResource1;
		public int i32StealableResource2;
		public int i32StealableResource3;
		public byte nGuildBackgroundID;
		public byte nGuildBackgroundPrimaryColorID;
		public byte nGuildBackgroundSecondaryColorID;
		public byte nGuildDecalColorID;
		public byte nGuildDecalID;
		public byte nGuildFrameColorID;
		public byte nGuildFrameID;
		/// <summary>
		/// A short here, where CHAR_SEARCH_INFO keeps its guild rank in a byte, so converting
		/// between the two needs a cast.
		/// </summary>
		public short nGuildRank;
		public short nLevel;
		public int nPersonID;
		public int nPosIndex;
		public char[] szGuildName = new char[0];
		public char[] szName = new char[0];
	}

	[Serializable]
	public class WORLDMAP_TERRITORY_RESOURCE_INFO
	{
		public long lBattlePlateLayout;
		/// <summary>
		/// Three person ids as separate fields, which nSlots may be read against; the class itself
		/// does not tie the two.
		/// </summary>
		public long lPerson1ID;
		public long lPerson2ID;
		public long lPerson3ID;
		public int nHarvestRate;
		public int nPositionIndex;
		public int nResourceType;
		public int nSlots;
		public int nTimeLimit;
		public int nTimeUsed;
		public int sSize;
		/// <summary>
		/// Starts empty like the other name buffers and is read through TKString.NEWString.
		/// </summary>
		public char[] szName = new char[0];
	}
}
