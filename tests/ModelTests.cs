/*
 * Checks that the data tables, the text tables and the player model return the values the test
 * data holds. The constructor loads the tables through NrBaseTableManager, and each test then
 * reads the loaded singletons. Lookups with known keys return their rows, while unknown keys give
 * null, 0 or -1. The soldier, currency and inventory state is built up step by step in the order
 * the session packets would feed it.
 */
using System.Collections.Generic;
using GAME;
using Xunit;

namespace Tests
{
	// Game data tables, text tables and the player model (NkCharManager, NkUserInventory ...).
	[Collection("Engine")]
	public class ModelTests
	{
		/// <summary>
		/// xUnit creates a new instance for each test, so the tables are loaded again before each
		/// test, and a failed load stops the test at once.
		/// </summary>
		public ModelTests()
		{
			Assert.True(NrTSingleton<NrBaseTableManager>.Instance.LoadTables());
		}

		[Fact]
		public void TablesLoadAtStartAndLookupsReturnTheirRows()
		{
			NrBaseTableManager tables = NrTSingleton<NrBaseTableManager>.Instance;

			Assert.Equal(20, tables.GetPricingTableInfo(1).GetPriceByLevelIndex(1));
			Assert.Equal(80, tables.GetPricingTableInfo(1).GetPriceByLevelIndex(10));
			Assert.Equal(25000, tables.GetVaultInfo(2).GetCapacitySoftCurrency());
			Assert.Equal(30, tables.GetWarehouseInfo(3).GetProtectionPercent());
			Assert.Equal(7, tables.GetTrickleInfo(1).GetInfluenceTrickle(2));
			// Compared to three decimal places because the percentage is a float.
			Assert.Equal(0.4f, tables.GetResourceAbundanceInfo(1001).ComputeResource1Percentage(), 3);
			Assert.False(tables.GetResourceAbundanceInfo(1001).DoesAppearInResource5Filter());
			Assert.Equal(90, tables.GetResourceNodeRateInfo(2).PAWN_COINS_PER_HOUR);
			Assert.Equal(2, tables.GetTrainingInfo(3).m_nElderRes);
			Assert.Equal("5002", tables.GetAccoladeInfo(2).GetTitleCode());
			Assert.Equal(eITEM_PART.ITEM_PART_COMPOUND, tables.GetItemTypeInfo("6").ITEMPART);
			Assert.Equal(1500, tables.GetEnhanceRecipe(2).m_nResourceCount);

			Assert.Equal(6, COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.RECHARGE_PVE_MINUTES));
			// the names the soldier and vehicle code read reach the table's codes
			Assert.Equal(10, COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.COMMON_CONSTANT_INJURY_CURE_COST));
			Assert.Equal(503, COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.QUEST_TIME_LOOT_TABLE_ID_TRUCK));
			Assert.Equal(1.5f, BATTLE_CONSTANT_Manager.GetInstance().GetValue(eBATTLE_CONSTANT.BC_RPS_EFFECTIVE_MULTIPLIER));
			// NkLevelManager looks rows up by a kind string and a level. A level without a row
			// gives 0, as UnknownKeysGiveNoRow shows.
			Assert.Equal(34, NrTSingleton<NkLevelManager>.Instance.GetMaxPVEEnergy("PLAYER", 3));
			Assert.Equal(150, NrTSingleton<NkLevelManager>.Instance.GetNextExpSoldier("SOL", 2));
			Assert.Equal(3, NrTSingleton<NkLevelManager>.Instance.GetUnlockFieldID("PLAYER", 3, 1));

			// Kind 101 is also the kind of soldier 1001 in the model test, which is why that
			// soldier's name reads Max there too.
			NrCharKindInfo max = NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindInfo(101);
			Assert.Equal("Max", max.GetName());
			Assert.Equal("CLS_GZ_FIGHTER", max.GetCHARKIND_CLASSINFO().CLASSCODE);
			Assert.Equal(20, max.GetCHARKIND_RANKINFO(2).nShardRequirement);
			Assert.Equal(2, max.GetCHARKIND_ENHANCE().m_vBaseInfo.Count);
			// The out value holds the kind that was found. On a miss it is -1, as the next test
			// checks.
			int kind;
			Assert.True(NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindFromPairingId(5002, out kind));
			Assert.Equal(102, kind);

			// 200 + 20 per level + 20 per enhance step, times the rank 2 modifier 1.25
			Assert.Equal(325, NrTSingleton<StatInfo_Manager>.Instance.GetHP(101, 2, 3, 2));

			// Categories come back ordered, so index 0 is the Basics category and tips[1] is its
			// second tip, the one the HUD test reaches with a single next click.
			List<TIP_TRICK_CATEGORY> categories = NrTSingleton<TipTrickManager>.Instance.GetOrderedCategories();
			Assert.Equal("Basics", categories[0].m_nameTxt);
			Assert.Equal("Squads", categories[0].m_tips[1].m_nameTxt);
		}

		[Fact]
		public void UnknownKeysGiveNoRow()
		{
			NrBaseTableManager tables = NrTSingleton<NrBaseTableManager>.Instance;
			// Each lookup with a key that has no row returns the empty result of its kind: null
			// for a row object and 0 for a number.
			Assert.Null(tables.GetVaultInfo(99));
			Assert.Null(tables.GetPricingTableInfo(-1));
			Assert.Null(NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindInfo(5));
			Assert.Equal(0, NrTSingleton<NkLevelManager>.Instance.GetMaxPVEEnergy("PLAYER", 99));

			int kind;
			Assert.False(NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindFromPairingId(1, out kind));
			Assert.Equal(-1, kind);

			// a constant code the client does not know does not land on a known constant
			Assert.Equal(50, COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.MAX_SOLDIER_LEVEL));
			// TRADECOUNT gives 0 rather than the value of another constant, while
			// MAX_SOLDIER_LEVEL just above is a known constant reading 50.
			Assert.Equal(0, COMMON_CONSTANT_Manager.GetInstance().GetValue(eCOMMON_CONSTANT.TRADECOUNT));
		}

		[Fact]
		public void ItemCatalogueIsFedFromTheItemTables()
		{
			// ItemManager is filled from the item tables loaded in the constructor. An unknown
			// unique gives a null info and an empty name.
			ItemManager items = NrTSingleton<ItemManager>.Instance;
			Assert.Equal("Gold", items.GetItemNameByItemUnique(70000));
			Assert.Equal(eITEM_PART.ITEM_PART_COMPOUND, items.GetItemPartByItemUnique(8001));
			Assert.Equal(2, items.GetPromotionMaterials().Count);
			Assert.Null(items.GetItemInfo(12345));
			Assert.Equal(string.Empty, items.GetItemNameByItemUnique(12345));
		}

		/// <summary>
		/// Builds a rank 1 soldier. posType and posIndex decide where the model files it, as the
		/// ready list and slot moves below show.
		/// </summary>
		private static SOLDIER_INFO Soldier(long solID, int charKind, short level, byte posType, byte posIndex)
		{
			SOLDIER_INFO info = new SOLDIER_INFO();
			info.SolID = solID;
			info.CharKind = charKind;
			info.Level = level;
			info.Rank = 1;
			info.SolPosType = posType;
			info.SolPosIndex = posIndex;
			return info;
		}

		/// <summary>
		/// Builds an item in a slot. posType is the inventory kind and pos the slot within it, as
		/// ItemRemove(1, 2, ...) and GetEmptySlot(1) read them back.
		/// </summary>
		private static ITEM Item(int unique, int count, int posType, int pos)
		{
			ITEM item = new ITEM();
			item.m_nItemUnique = unique;
			item.m_nItemNum = count;
			item.m_nPosType = posType;
			item.m_nItemPos = pos;
			return item;
		}

		[Fact]
		public void ModelFollowsTheSessionPackets()
		{
			NkCharManager chars = NrTSingleton<NkCharManager>.Instance;
			// Init and Clear reset the character and inventory singletons, so characters and items
			// from earlier tests don't change the counts below.
			chars.Init(false);
			NkUserInventory.GetInstance().Clear();

			// GS_LOAD_CHAR_NFY: the player's person and character
			PROTOCOL.GAME.GS_LOAD_CHAR_NFY load = new PROTOCOL.GAME.GS_LOAD_CHAR_NFY();
			load.PersonID = 77;
			chars.SetMyChar(load);
			NEW_MAKECHAR_INFO make = new NEW_MAKECHAR_INFO();
			make.PersonID = 77;
			make.CharUnique = 5;
			// The trailing NULs fill out the fixed char buffer the way packet data would. The name
			// is read as Rex without them.
			make.szCharName = "Rex\0\0".ToCharArray();
			chars.SetChar(make, false, false);
			// SELF is the player's own character. The same object is found again by CharUnique 5.
			NrCharUser me = chars.GetChar(NkCharManager.SELF) as NrCharUser;
			Assert.Equal("Rex", chars.GetCharName());
			Assert.Same(me, chars.GetCharByCharUnique(5));

			// GS_SOLDIERS_NFY: slot soldiers, ready soldiers, the player's own soldier
			NrPersonInfoBase person = me.GetPersonInfo();
			person.SetSoldierInfo(0, Soldier(1001, 101, 2, 1, 0));
			chars.m_kMyCharInfo.GetReadySolList().AddSolInfo(Soldier(1002, 102, 1, 2, 0), null, null, false);
			// The user soldier of kind 900 gives the player level 3 but is not counted as an owned
			// kind, as the checks below show.
			chars.m_kMyCharInfo.SetUserSoldier(Soldier(1, 900, 3, 7, 0));
			Assert.Equal(1001, person.GetBasicInfo().m_nSolID);
			NkSoldierInfo max = person.GetSoldierInfoFromSolID(1001);
			Assert.Equal("Max", max.GetCharKindInfo().GetName());
			// Soldier 1001 is at level 2, so its next exp of 150 matches the SOL level 2 row read
			// in the table test.
			Assert.Equal(50, max.GetCurBaseExp());
			Assert.Equal(150, max.GetNextExp());
			Assert.Equal(102, person.GetSoldierInfoFromSolID(1002).GetCharKind());
			Assert.True(chars.IsCharKindOwned(101));
			Assert.False(chars.IsCharKindOwned(900));
			Assert.Equal(3, chars.m_kMyCharInfo.GetLevel());

			// GS_SOLDIER_UPDATE_INFO_NFY (level) and GS_SOLDIER_CHANGE_POSTYPE_ACK (ready -> slot 1)
			NkSoldierInfo anna = chars.GetCharByCharUnique(5).GetPersonInfo().GetSoldierInfoFromSolID(1002);
			// The soldier is reached through CharUnique 5 and moved through GetCharPersonInfo(1),
			// and both lead to the same person. So the level 5 set before the move is what slot 1
			// shows, and the ready list no longer holds the soldier.
			anna.SetLevel(5);
			chars.GetCharPersonInfo(1).ChangeSolPosType(1002, 1, 1, 0, 3, 0);
			Assert.Null(chars.m_kMyCharInfo.GetReadySolList().GetSolInfo(1002));
			Assert.Equal(5, person.GetSoldierInfo(1).GetLevel());
			Assert.Equal(3, person.GetSoldierInfo(1).GetBattlePos());

			// GS_CHAR_SUBDATA, GS_CURRENT_MONEY_NFY
			chars.m_kMyCharInfo.SetCharSubData((int)eCHAR_SUBDATA.WAREHOUSE_LEVEL, 3);
			chars.m_kMyCharInfo.m_Money = 1500;
			Assert.Equal(3, chars.m_kMyCharInfo.GetCharSubData(eCHAR_SUBDATA.WAREHOUSE_LEVEL));
			// A subdata kind that was never set reads 0.
			Assert.Equal(0, chars.m_kMyCharInfo.GetCharSubData(eCHAR_SUBDATA.DAILY_PVP));

			// GS_LOAD_INVEN_NFY, then GS_ITEM_SET_ACK changing and emptying a slot
			NkUserInventory inven = NkUserInventory.GetInstance();
			inven.SetInfo(Item(70001, 500, 1, 0), -1);
			inven.SetInfo(Item(1337973, 20, 1, 1), -1);
			inven.SetInfo(Item(40001, 7, 1, 2), -1);
			inven.SetInfo(Item(40001, 3, 1, 3), -1);
			// This second call for slot 0 passes 8 instead of -1 and replaces the stack of 500
			// rather than adding a new one, so the first count becomes 650.
			inven.SetInfo(Item(70001, 650, 1, 0), 8);
			Assert.Equal(650, inven.Get_First_ItemCnt(70001));
			Assert.Equal(20, chars.m_kMyCharInfo.GetPVEEnergy());
			Assert.True(chars.m_kMyCharInfo.IsEnableBattleUsePVEEnergy(5));
			// GetItemCnt sums both stacks of 40001 (7 + 3 = 10), while Get_First_ItemCnt reads
			// only the first stack, 7.
			Assert.Equal(10, inven.GetItemCnt(40001));
			Assert.Equal(7, inven.Get_First_ItemCnt(40001));
			// Removing all 7 from slot 2 leaves 3 in total, and slot 2 becomes the first empty
			// slot of posType 1. Slot 9 holds nothing, so removing from it fails.
			Assert.True(inven.ItemRemove(1, 2, 7));
			Assert.Equal(3, inven.GetItemCnt(40001));
			Assert.Equal(2, inven.GetEmptySlot(1));
			Assert.False(inven.ItemRemove(1, 9));
		}

		[Fact]
		public void TextWithParametersAndMissingKey()
		{
			NrTextMgr texts = NrTSingleton<NrTextMgr>.Instance;
			string message = string.Empty;
			// ReplaceParam writes the text into message with each named parameter replaced by the
			// value after it. The second call passes two name/value pairs.
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref message, texts.GetTextFromNotify("687"), "LEVEL", 7);
			Assert.Equal("You reached level 7!", message);

			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref message, texts.GetTextFromInterface("1040"), "grade", 2, "targetname", "Shotgun");
			Assert.Equal("+2 Shotgun", message);

			// An unknown key and a null key both give an empty string.
			Assert.Equal(string.Empty, texts.GetTextFromNotify("999999"));
			Assert.Equal(string.Empty, texts.GetTextFromInterface(null));
			Assert.Equal("<color=#FFD700>", NrTSingleton<CTextParser>.Instance.GetTextColor("1401"));

			// Display keeps 12345 in full with a separator but shortens 1234567 to 1.2M.
			Assert.Equal("12,345", TextHelper.Display(12345));
			Assert.Equal("1.2M", TextHelper.Display(1234567));
			Assert.Equal("12th", TextHelper.ToOrdinal(12));
			Assert.Equal("22nd", TextHelper.ToOrdinal(22));
			// 3725 seconds is 1 h 2 min 5 s. The seconds are dropped and the minutes are padded to
			// two digits.
			Assert.Equal("1h 02m", TextHelper.SecondsToTimeLeft(3725, false));
			Assert.Equal("Brutal", TextHelper.GetTextFromRPS(eCharRPSType.BRUTAL));
		}
	}
}
