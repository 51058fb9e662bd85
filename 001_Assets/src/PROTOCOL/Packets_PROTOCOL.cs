// Packet and data structs of the game protocol: fields in wire order (see PROTOCOL.NkPacketSerializer).
using System;
using System.Collections.Generic;
using PROTOCOL;

namespace PROTOCOL
{
	/// <summary>
	/// Name fields below start as empty arrays rather than null, so a new instance's name Length
	/// can be read without a null check.
	/// </summary>
	[Serializable]
	public class ACHIEVEMENT_REWARD_ITEM
	{
		public int i32Amount;
		public int i32ItemUnique;
	}

	[Serializable]
	public class AUCTION_REGISTER_SOL_TOTAL
	{
		public global::PROTOCOL.GAME.BATTLESKILL_DATA[] BattleSkillData;
		/// <summary>
		/// Six slots, all zero until set. Its length matches the six entries of BattleSkillData,
		/// both fixed at construction rather than by any data.
		/// </summary>
		public long[] SolSubData = new long[6];
		/// <summary>
		/// Starts as a fresh SOLDIER_INFO, so the field is not null on a new instance.
		/// </summary>
		public global::GAME.SOLDIER_INFO SoldierInfo = new global::GAME.SOLDIER_INFO();

		public AUCTION_REGISTER_SOL_TOTAL()
		{
			// Filled with six distinct instances, not six nulls, so code that reads or writes a
			// skill by index 0..5 can reach its fields without creating it first.
			BattleSkillData = NewArray<global::PROTOCOL.GAME.BATTLESKILL_DATA>(6);
		}

		/// <summary>
		/// Allocates count elements and puts a separate new T() in each. For example, count 6 gives
		/// six independent objects, count 0 gives an empty array, and a negative count makes the
		/// allocation throw.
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
	}

	[Serializable]
	public class BARONNODE_BATTLEFIELD_ATTACK_INFO
	{
		public sbyte i8NumPointsEarned;
		public char[] szAttackerName = new char[0];
		public char[] szDefenderName = new char[0];
	}

	[Serializable]
	public class BARONNODE_BATTLEFIELD_PLAYER_INFO
	{
		public short i16CharLevel;
		public long i64PersonID;
		public sbyte i8MaxPointsLost;
		public sbyte i8NumAttacksDone;
		public sbyte i8Score;
		public char[] szCharName = new char[0];
	}

	[Serializable]
	public class BARONNODE_NEWGUILDMEMBER_INFO
	{
		public short i16CharLevel;
		public long i64ELORank;
		public long i64PersonID;
		public long i64TerritoryRosterPower;
		public byte i8HasLeaderOptedOut;
		public sbyte i8HasOptedOut;
		public char[] szCharName = new char[0];
	}

	[Serializable]
	public class BATTLE_SOLDIER_INFO
	{
		public global::PROTOCOL.GAME.BATTLESKILL_DATA[] BattleSkillData;
		public int CharKind;
		public byte EnhanceLevel;
		public int Exp;
		public int HP;
		public short Level;
		public global::PROTOCOL.GAME.PATCHSKILL_DATA[] PatchSkillData;
		public byte Rank;
		public int nRPS;

		public BATTLE_SOLDIER_INFO()
		{
			// Both skill arrays get six pre-created entries, the same size used for
			// AUCTION_REGISTER_SOL_TOTAL.BattleSkillData.
			BattleSkillData = NewArray<global::PROTOCOL.GAME.BATTLESKILL_DATA>(6);
			PatchSkillData = NewArray<global::PROTOCOL.GAME.PATCHSKILL_DATA>(6);
		}

		/// <summary>
		/// Same helper as in AUCTION_REGISTER_SOL_TOTAL, kept private to this class.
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
	}

	[Serializable]
	public class GACHA_POOL_INFO
	{
		public int i32CurrencyItemUnique;
		public int i32FreePullCooldownHours;
		public int i32GuaranteeAt10XNumCrates;
		public int i32GuaranteeAt5XNumCrates;
		public int i32Price;
		public int i32TimingIntervalHours;
	}

	[Serializable]
	public class GS_ITEM_COMPOUND_EQUIP_REQ
	{
		public int m_nDestItemID;
		public int m_nDestItemPos;
		public int m_nMoveType;
		public long m_nSolID;
		public long m_nSrcItemID;
		public int m_nSrcItemPos;
	}

	[Serializable]
	public class GS_ITEM_MOVE_REQ
	{
		public int m_nDestItemID;
		public int m_nDestItemPos;
		public long m_nDestSolID;
		public int m_nMoveType;
		public long m_nSrcItemID;
		public int m_nSrcItemPos;
		public long m_nSrcSolID;
	}

	[Serializable]
	public class GS_ITEM_SUPPLY_USE_REQ
	{
	}

	[Serializable]
	public class LOOT_REWARD_INFO
	{
		public int i32LootUniqueID;
		public int i32RefreshPrice;
		public byte i8LootState;
		public sbyte i8LootType;
	}

	[Serializable]
	public class LOOT_TABLE_INFO
	{
		public int i32LootTableUniqueID;
	}

	[Serializable]
	public class NEWGUILDMEMBER_INFO
	{
		public long i64PersonID;
		public long i64TerritoryID;
		/// <summary>
		/// Both name fields start empty instead of null, like the other char[] names in these
		/// structs.
		/// </summary>
		public char[] strTerritoryName = new char[0];
		public char[] strCharName = new char[0];
		public byte ui8Rank;
		public short i16Level;
		public int i32ELO;
		public int i32GangPower;
		public int i32Contribute;
		public byte bConnected;
	}
}
