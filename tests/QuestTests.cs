using System;
using System.IO;
using QuestSystem;
using Xunit;

namespace Tests
{
    // The quest system's jobs through its real classes, on the shipped quest definitions.
    public class QuestTests
    {
        static readonly string s_questsXml = Path.Combine(AppContext.BaseDirectory, "StreamingAssets", "data", "gamedata", "xml", "all_quests.xml");

        [Fact]
        public void LoadsTheShippedQuestDefinitions()
        {
            QuestContainer quests = QuestContainer.Load(s_questsXml);

            Assert.Equal(2, quests.m_questDefinitions.Count);
            Assert.Equal(OwnershipType.Claimable, quests.m_classificationDefintions["city"].m_ownershipType);
            Assert.Equal(new[] { "city", "gang" }, quests.ClassificationStrs.ToArray());

            QuestDefinition joyride = quests.GetQuestByName("joyride");
            Assert.Equal(2, joyride.m_energyCost);
            StateDefinition begin = joyride.GetStateDefinitionById(-49);
            Assert.Equal(AttachPointType.Automobile, begin.m_attachPoint);
            long next;
            Assert.True(begin.FindTransitionDestination(TransitionEventType.Accept, out next));
            Assert.Equal(1, next);
            StateDefinition timer = joyride.GetStateDefinitionById(1);
            Assert.Equal(StateType.Timer, timer.m_type);
            Assert.Equal(UrgencyLevelType.High, timer.m_urgency);
            Assert.True(timer.m_scoringDef.m_enabled);
            Assert.Equal(5, timer.m_scoringDef.m_target);

            StateDefinition battle = quests.m_questDefinitions[101].GetStateDefinitionById(1);
            Assert.Equal(StateType.Battle, battle.m_type);
            Assert.Equal(PossessType.ptMAXIMUMCOUNT, battle.m_battleFilterDefs[1].m_possess);
            Assert.False(battle.FindTransitionDestination(TransitionEventType.Toggle1, out next));
        }

        [Fact]
        public void SavedQuestDefinitionsLoadBackTheSame()
        {
            QuestContainer quests = QuestContainer.Load(s_questsXml);
            string path = Path.Combine(Path.GetTempPath(), "quests_" + Guid.NewGuid().ToString("N") + ".xml");
            try
            {
                quests.Save(path);
                QuestContainer again = QuestContainer.Load(path);

                QuestDefinition hideout = again.m_questDefinitions[101];
                Assert.Equal("hideout", hideout.m_name);
                Assert.Equal(5, hideout.m_energyCost);
                Assert.Equal(3002, hideout.m_goodsDefinitionsList[0].m_LootTableId);
                ButtonDefinition fight = hideout.GetStateDefinitionById(-49).m_buttonDefs[0];
                Assert.Equal("Accept", fight.m_event);
                Assert.Equal(42, fight.m_goodsId);
                StateDefinition battle = hideout.GetStateDefinitionById(1);
                Assert.Equal("4", battle.m_battleFilterDefs[1].m_possessSubType);
                Assert.Equal(3, battle.m_transitionDefinitionsList.Count);

                StateDefinition reward = again.m_questDefinitions[4].GetStateDefinitionById(2);
                Assert.False(reward.m_panOnTrans);
                Assert.True(reward.m_clickOnTrans);
                Assert.Equal(41, reward.m_dialogIconDefs[0].m_goodsId);
                Assert.Equal(41, reward.m_transitionDefinitionsList[0].m_rewardGoodsId);
                Assert.Equal(OwnershipType.Personal, again.m_classificationDefintions["gang"].m_ownershipType);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
