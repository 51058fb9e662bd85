using System;
using System.Diagnostics;
using System.IO;
using GameMessage;
using Player;
using PROTOCOL;
using QuestSystem;
using ServerStandIn;
using UnityEngine;
using Xunit;

namespace Tests
{
    // The quest system's jobs through its real classes, on the shipped quest definitions.
    [Collection("Engine")]
    public class QuestTests
    {
        /// <summary>
        /// Path of the shipped definitions next to the test binaries, shared by every test here.
        /// </summary>
        static readonly string s_questsXml = Path.Combine(AppContext.BaseDirectory, "StreamingAssets", "data", "gamedata", "xml", "all_quests.xml");

        [Fact]
        public void LoadsTheShippedQuestDefinitions()
        {
            QuestContainer quests = QuestContainer.Load(s_questsXml);

            // The file holds two quests, joyride (4) and hideout (101), and lists the
            // classifications in the order city, then gang.
            Assert.Equal(2, quests.m_questDefinitions.Count);
            Assert.Equal(OwnershipType.Claimable, quests.m_classificationDefintions["city"].m_ownershipType);
            Assert.Equal(new[] { "city", "gang" }, quests.ClassificationStrs.ToArray());

            QuestDefinition joyride = quests.GetQuestByName("joyride");
            Assert.Equal(2, joyride.m_energyCost);
            StateDefinition begin = joyride.GetStateDefinitionById(-49);
            Assert.Equal(AttachPointType.Automobile, begin.m_attachPoint);
            long next;
            // Accept from joyride's begin state -49 leads to state 1.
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
            // The battle state defines no Toggle1 transition, so the lookup returns false.
            Assert.False(battle.FindTransitionDestination(TransitionEventType.Toggle1, out next));
        }

        [Fact]
        public void SavedQuestDefinitionsLoadBackTheSame()
        {
            QuestContainer quests = QuestContainer.Load(s_questsXml);
            // A GUID in "N" format (32 hex digits, no hyphens) keeps each run's file name unique
            // in the shared temp folder.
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
                // The possess subtype is kept as a string after the round trip.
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
                // Removes the temporary file whether or not the assertions passed.
                File.Delete(path);
            }
        }

        // the start scene with the forms, tables and quest definitions, no active quest, the game's packets received
        static QuestSystemManager StartSceneWithQuests()
        {
            NrTSingleton<FormsManager_UGUI>.Instance.DeleteAll();
            PlayerLoop.Reset();
            PlayerConsole.BuildStartScene();
            MsgHandler.Register("CreateForm_UGUI", new Func<G_ID_UGUI, Form_UGUI>(FormFactory.CreateForm_UGUI));
            // The tables are loaded here because the quest dialogs read them.
            NrTSingleton<NrBaseTableManager>.Instance.LoadTables();
            QuestSystemManager quests = NrTSingleton<QuestSystemManager>.Instance;
            if (!quests.IsInitialized())
            {
                Assert.True(quests.InitQuestSystemInfo(new WWW(s_questsXml)));
            }
            quests.m_activeQuests.Clear();
            NrReceiveGame.RegisterReceivePacketFunction();
            NetReceiver.SetReceiveFunction(NrReceiveGame.Receive_GamePacket);
            return quests;
        }

        // short of energy (none, the hideout costs 5), the hideout's battle that the server offers on the map shows the energy
        // line and the disabled Fight, which opens the energy mini shop (its refills from the server's catalogue)
        [Fact]
        public void QuestBattle_ShortOfEnergy_TheDisabledFightOpensTheEnergyShop()
        {
            FormsManager_UGUI forms = NrTSingleton<FormsManager_UGUI>.Instance;
            QuestSystemManager quests = StartSceneWithQuests();
            // An emptied inventory leaves no energy, short of the hideout's cost of 5.
            NkUserInventory.GetInstance().Clear();
            forms.LoadForm(G_ID_UGUI.TERRITORY_VIEW_DLG);
            GameServerStandIn server = new GameServerStandIn("on QUEST\n" +
                "GS_ITEMMALL_INFO_ACK i16Count=3 i8Login=1\n" +
                "+ ITEMMALL_DATA i32Idx=3 i32Group=6 i32MoneyType=2 i32Price=10 i32LootTableUnique=16204 i32ItemAmount=10 i8IsActive=1\n" +
                "+ ITEMMALL_DATA i32Idx=4 i32Group=6 i32MoneyType=2 i32Price=25 i32LootTableUnique=16205 i32ItemAmount=30 i8IsActive=1\n" +
                "+ ITEMMALL_DATA i32Idx=5 i32Group=6 i32MoneyType=2 i32Price=60 i32LootTableUnique=16206 i32ItemAmount=80 i8IsActive=1\n" +
                "GS_QUESTSYS_ADD_NFY i64QuestID=101 i64CurrentStateID=-49 i8AutoPopupBegin=1\n", null, TextWriter.Null);
            server.Start(0, 0, 0);
            try
            {
                BaseNet_Game.GetInstance().SetServerIPandPort("127.0.0.1", server.GamePort);
                Assert.True(BaseNet_Game.GetInstance().ConnectServer());
                server.SendToAll("QUEST");
                Stopwatch watch = Stopwatch.StartNew();
                // Pumps received packets and frames for up to 5 s until the battle popup has been
                // instantiated.
                while (GameObject.Find("Quest_Battle(Clone)") == null && watch.ElapsedMilliseconds < 5000)
                {
                    NetReceiver.Update();
                    PlayerLoop.RunFrame();
                }
                string footer = "UGUI Canvas/MAIN/Quest_Battle(Clone)/popup/content/footer";
                string screen = PlayerConsole.Show();
                Assert.Contains(footer + "/requirement/alignment/energy_txt \"5\"", screen);
                // The trailing space keeps "btn_fight_disabled" from matching, so this checks that
                // the enabled Fight button is absent.
                Assert.DoesNotContain("/btn_fight ", screen);

                Assert.StartsWith("clicked", new PlayerConsole(1, false).Execute("click " + footer + "/buttons/btn_fight_disabled"));
                // "x10" comes from the first catalogue entry's i32ItemAmount=10.
                Assert.Equal("x10", forms.GetForm(G_ID_UGUI.SHOP_LOWCURRENCY_DLG).Panel.transform.Find("content/options/item_1/amount_txt").GetComponent<UnityEngine.UI.Text>().text);
            }
            finally
            {
                // The item mall manager is a singleton, so its catalogue is cleared for later
                // tests.
                NrTSingleton<ItemMallItemManager>.Instance.ClearItemMallData();
                quests.m_activeQuests.Clear();
                forms.DeleteAll();
                PlayerLoop.Reset();
                NetReceiver.SetReceiveFunction(null);
                BaseNet_Game.GetInstance().Quit();
                server.Stop();
            }
        }

        // the joyride's reward of two goods (500 cash, 30 gold) that the server offers on the map shows both spoils;
        // COLLECT takes clicks once both spoils have played
        [Fact]
        public void QuestReward_OfTwoGoods_ShowsBoth_AndCollectTakesClicksOnceBothHavePlayed()
        {
            FormsManager_UGUI forms = NrTSingleton<FormsManager_UGUI>.Instance;
            QuestSystemManager quests = StartSceneWithQuests();
            // GameMain and the territory scene are set up first so that the map exists when the
            // reward arrives.
            new GameObject("GameMain").AddComponent<NmMainFrameWork>();
            NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_nTerritoryID = 1;
            TsSceneSwitcher.Instance.Switch(TsSceneSwitcher.ESceneType.TerritoryScene);
            // Two goods records, both goods 41, with LootParam1 500 and 30, which the two spoils
            // show as amounts.
            GameServerStandIn server = new GameServerStandIn("on QUEST\n" +
                "GS_QUESTSYS_ADD_NFY i64QuestID=4 i64CurrentStateID=2 i8GoodsCount=2 i8AutoPopupBegin=1\n" +
                "+ GS_QUESTSYS_GOODS_RECORD i64GoodsID=41 i8LootType=0 i32LootUniqueID=78007 i32LootParam1=500\n" +
                "+ GS_QUESTSYS_GOODS_RECORD i64GoodsID=41 i8LootType=0 i32LootUniqueID=70000 i32LootParam1=30\n", null, TextWriter.Null);
            server.Start(0, 0, 0);
            try
            {
                PlayerLoop.RunFrame();
                TerritoryViewDlg_UGUI view = (TerritoryViewDlg_UGUI)forms.LoadForm(G_ID_UGUI.TERRITORY_VIEW_DLG);
                for (int i = 0; i < 10 && !view.IsLoadingDone; i++)
                {
                    PlayerLoop.RunFrame();
                }
                // Connects only after the view has loaded, so the notification lands on a ready
                // map.
                BaseNet_Game.GetInstance().SetServerIPandPort("127.0.0.1", server.GamePort);
                Assert.True(BaseNet_Game.GetInstance().ConnectServer());
                server.SendToAll("QUEST");
                Stopwatch watch = Stopwatch.StartNew();
                while (GameObject.Find("Quest_Reward(Clone)") == null && watch.ElapsedMilliseconds < 5000)
                {
                    NetReceiver.Update();
                    PlayerLoop.RunFrame();
                }
                string spoils = "UGUI Canvas/MAIN/Quest_Reward(Clone)/popup/content/reward/spoils/";
                string collect = "UGUI Canvas/MAIN/Quest_Reward(Clone)/popup/content/footer/buttons/btn_collect";
                string screen = PlayerConsole.Show();
                Assert.Contains(spoils + "spoil_1/text/amount_txt \"500\"", screen);
                Assert.Contains(spoils + "spoil_2/text/amount_txt \"30\"", screen);
                // Right after the popup opens, COLLECT is not yet listed as a button, because the
                // spoils are still playing.
                Assert.DoesNotContain(collect + " [button]", screen);

                // Keeps the same stopwatch, so the wait allows up to 8 s counted from the first
                // send.
                while (!PlayerConsole.Show().Contains(collect + " [button]") && watch.ElapsedMilliseconds < 8000)
                {
                    PlayerLoop.RunFrame();
                }
                Assert.Contains(collect + " [button]", PlayerConsole.Show());
            }
            finally
            {
                quests.m_activeQuests.Clear();
                forms.DeleteAll();
                TsSceneSwitcher.Instance.ClearAllScene();
                PlayerLoop.Reset();
                NetReceiver.SetReceiveFunction(null);
                BaseNet_Game.GetInstance().Quit();
                server.Stop();
            }
        }
    }
}
