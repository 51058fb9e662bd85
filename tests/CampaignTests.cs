/*
 * Checks the campaign mission table and the campaign progress cache against freshly loaded table
 * data. The constructor reloads the base tables before each fact. Ack turns compact mission arrays
 * into the three lists the scavenge acknowledgement carries and hands them to CampaignManager,
 * calling ParseRewardData before CacheData. The second fact then reads the cache back by spoil id,
 * by mission index and by chapter.
 */
using System.Collections.Generic;
using GAME;
using PROTOCOL;
using Xunit;

namespace Tests
{
	// The campaign data (TableData/CAMPAIGN) and the progress cache GS_SCAVENGE_CITY_GET_ACK fills (CampaignManager).
	[Collection("Engine")]
	public class CampaignTests
	{
		public CampaignTests()
		{
			// xUnit builds a new instance for every fact, so the tables are reloaded before each
			// test.
			NrTSingleton<NrBaseTableManager>.Instance.LoadTables();
		}

		// what the GS_SCAVENGE_CITY_GET_ACK handler hands the manager: missions, their loot tables and spoils
		internal static void Ack(params object[][] missions)
		{
			// The three lists stay in step: entry n of each belongs to the nth array passed in.
			List<SCAVENGE_MISSION_INFO> list = new List<SCAVENGE_MISSION_INFO>();
			List<LOOT_TABLE_INFO> loot = new List<LOOT_TABLE_INFO>();
			List<List<LOOT_REWARD_INFO>> rewards = new List<List<LOOT_REWARD_INFO>>();
			foreach (object[] m in missions)
			{
				// Each array holds category, chapter, mission and state, then pairs of loot type
				// and loot id; for example, { 0, 1, 0, 1, ITEM, 40001, CHARACTER, 5001 } is
				// chapter 1, mission 0, state 1, with two spoils.
				list.Add(new SCAVENGE_MISSION_INFO { i32CategoryID = (int)m[0], i32ChapterID = (int)m[1], i32MissionID = (int)m[2], i32State = (int)m[3] });
				// list.Count is read after the Add, so ids run 901, 902, 903 in argument order,
				// and the second mission gets the 902 checked later.
				loot.Add(new LOOT_TABLE_INFO { i32LootTableUniqueID = 900 + list.Count });
				List<LOOT_REWARD_INFO> spoils = new List<LOOT_REWARD_INFO>();
				// Stepping by two with i + 1 < m.Length drops a trailing unpaired value, and a
				// four-element array yields an empty spoils list.
				for (int i = 4; i + 1 < m.Length; i += 2)
				{
					// The boxed int is unboxed as int before narrowing, because unboxing straight
					// to sbyte would throw.
					spoils.Add(new LOOT_REWARD_INFO { i8LootType = (sbyte)(int)m[i], i32LootUniqueID = (int)m[i + 1] });
				}
				rewards.Add(spoils);
			}
			NrTSingleton<CampaignManager>.Instance.ParseRewardData(rewards);
			NrTSingleton<CampaignManager>.Instance.CacheData(list, loot, rewards);
		}

		[Fact]
		public void CampaignTableSharesChaptersBetweenNormalAndHard()
		{
			CampaignData campaign = MissionDataContainer.MissionDataInstance.m_campaign;
			Category normal = campaign.GetCategoryInfo(0);
			Category hard = campaign.GetCategoryInfo(1);

			Assert.Equal(3, normal.m_chapters.Length);
			// Assert.Same requires the normal and hard categories to hold the very same chapter
			// object, not an equal copy.
			Assert.Same(normal.GetChapterInfo(1), hard.GetChapterInfo(1));
			Assert.True(normal.m_categoryDifficulty == MissionDifficulty.Normal);
			Assert.True(hard.m_categoryDifficulty == SCAVENGE_CATEGORY_TYPE.SCAT_CHALLENGE);
			Assert.True(hard.m_categoryDifficulty == CategoryInfo.CategoryDifficulty.HARD);
			Assert.Equal(Category_Type.NORMAL, (Category_Type)normal.m_categoryDifficulty);

			Mission mission = campaign.GetMissionInfo(0, 0, 2);
			Assert.Equal("700121", mission.m_tkName);
			Assert.Equal(4, mission.m_floor.m_floor.CalculateEnemyCount());
			Assert.Equal((eCharRPSType)3, mission.m_floor.m_floor.CalculateRPS());
			Assert.Same(mission, MissionDataContainer.MissionDataInstance.m_missionsMap["m_1_3"]);
			// Lookups past the last mission or on a missing category return null rather than
			// throwing.
			Assert.Null(campaign.GetMissionInfo(0, 0, 3));
			Assert.Null(campaign.GetChapterInfo(2, 0));
		}

		[Fact]
		public void ScavengeAckIndexesMissionsBySpoilsAndProgress()
		{
			// survivor 101 pairs with 5001; item 40001 is a material
			Ack(new object[] { 0, 0, 0, 3, (int)eLootType.CHARACTER, 5001 },
				new object[] { 0, 1, 0, 1, (int)eLootType.ITEM, 40001, (int)eLootType.CHARACTER, 5001 },
				new object[] { 1, 2, 1, 0 });
			CampaignManager manager = NrTSingleton<CampaignManager>.Instance;

			// Missions 0 and 1 both list character 5001, so survivor 101 maps to both indices in
			// Ack order; the third mission has no spoils and appears in neither index.
			Assert.Equal(new List<int> { 0, 1 }, manager.GetShardMissions(101));
			Assert.Equal(new List<int> { 1 }, manager.GetMaterialMissions(40001));
			Assert.Empty(manager.GetShardMissions(102));
			Assert.Equal("700131", manager.GetIndexedMissionData(1).m_tkName);
			Assert.Equal(902, manager.GetLootTableData(1).i32LootTableUniqueID);
			Assert.Equal(2, manager.GetPotentialSpoilsData(1).Count);
			// Only indices 0 to 2 were cached, so index 3 yields null.
			Assert.Null(manager.GetScavengeData(3));
			// chapter 2 has no won mission yet: the highest unlocked chapter is the one with a win
			Assert.Equal(1, manager.GetHighestUnlockedChapter());
			// The first add reports true and a duplicate add reports false.
			Assert.True(manager.AddToUnlockedChapters(0));
			Assert.False(manager.AddToUnlockedChapters(0));
		}
	}
}
