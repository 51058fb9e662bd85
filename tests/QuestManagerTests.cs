using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using GameMessage;
using Player;
using PROTOCOL;
using PROTOCOL.GAME;
using QuestSystem;
using ServerStandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    // The quest manager's jobs (QuestSystemManager, Quest) on the shipped quest definitions; requests reach the server stand-in.
    [Collection("Engine")]
    public class QuestManagerTests
    {
        /// <summary>
        /// Person ID put into the player's char info and into every add notification; the
        /// transition and score requests are checked against it.
        /// </summary>
        const long ME = 7001;

        /// <summary>
        /// Created and started on the first constructor run and kept for every later test, so the
        /// game connection can stay open between tests.
        /// </summary>
        static GameServerStandIn s_server;

        /// <summary>
        /// Count of requests the shared server had already received when this test began;
        /// `Requests` skips that many so earlier tests' requests are not counted.
        /// </summary>
        readonly int m_firstRequest;

        static QuestSystemManager Quests
        {
            get { return NrTSingleton<QuestSystemManager>.Instance; }
        }

        /// <summary>
        /// Runs before each test, because xUnit constructs a fresh instance per test method.
        /// </summary>
        public QuestManagerTests()
        {
            NrTSingleton<FormsManager_UGUI>.Instance.DeleteAll();
            PlayerLoop.Reset();
            PlayerConsole.BuildStartScene();
            MsgHandler.Register("IsNPCTalkState", new Func<bool>(() => false));
            MsgHandler.Register("CreateForm_UGUI", new Func<G_ID_UGUI, Form_UGUI>(FormFactory.CreateForm_UGUI));
            NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID = ME;
            // The manager is a process-wide singleton, so the definitions are parsed once and
            // reused by later tests.
            if (!Quests.IsInitialized())
            {
                Assert.True(Quests.InitQuestSystemInfo(new WWW(Path.Combine(AppContext.BaseDirectory, "StreamingAssets", "data", "gamedata", "xml", "all_quests.xml"))));
            }
            // Active quests, the rendered quest, timer texts and kill counters survive between
            // tests in statics and the singleton, so they are emptied here.
            Quests.m_activeQuests.Clear();
            Quests.m_RenderingQuest = null;
            Quest.m_allQuestTimerTexts.Clear();
            Array.Clear(MovingQuest.kills, 0, MovingQuest.kills.Length);

            if (s_server == null)
            {
                s_server = new GameServerStandIn(string.Empty, null, TextWriter.Null);
                s_server.Start(0, 0, 0);
            }
            BaseNet_Game.GetInstance().SetServerIPandPort("127.0.0.1", s_server.GamePort);
            if (!BaseNet_Game.GetInstance().IsConnected())
            {
                Assert.True(BaseNet_Game.GetInstance().ConnectServer());
            }
            m_firstRequest = s_server.GetRequests().Count;
        }

        /// <summary>
        /// Unix time in seconds, moved back by `secondsAgo`; for example, Now(60) is one minute
        /// before now and marks a state change that happened a minute ago.
        /// </summary>
        static int Now(int secondsAgo)
        {
            return (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds - secondsAgo;
        }

        /// <summary>
        /// Builds the add notification as the server would send it for ME, with one goods record
        /// (ID 41) and a "boss" count of 1, and hands it to AddQuest, which returns the quest
        /// through its out parameter.
        /// </summary>
        static Quest Add(long questId, long stateId, int secondsAgo)
        {
            GS_QUESTSYS_ADD_NFY nfy = new GS_QUESTSYS_ADD_NFY();
            nfy.i64QuestID = questId;
            nfy.i64PersonID = ME;
            nfy.i64CurrentStateID = stateId;
            nfy.i32StateChangeTime = Now(secondsAgo);
            GS_QUESTSYS_GOODS_RECORD goods = new GS_QUESTSYS_GOODS_RECORD();
            goods.i64GoodsID = 41;
            Quest quest;
            Quests.AddQuest(out quest, nfy, new List<GS_QUESTSYS_GOODS_RECORD> { goods }, new Dictionary<string, int> { { "boss", 1 } });
            return quest;
        }

        static Text PanelText(string name)
        {
            Transform main = NrTSingleton<FormsManager_UGUI>.Instance.GetLayerObj(FormLayer_UGUI.MAIN).transform;
            // Passing true also searches inactive children; First throws if no Text of that name
            // exists under the MAIN layer.
            return main.GetComponentsInChildren<Text>(true).First(t => t.name == name);
        }

        // the requests of this name the server got, waiting up to 5 s for the count
        List<T> Requests<T>(string name, int count)
        {
            // Polls every 5 ms until `count` requests of this name have arrived or 5 s have
            // passed, then returns whatever has arrived; a caller's Single() or index then fails
            // if there are too few.
            Stopwatch watch = Stopwatch.StartNew();
            while (s_server.GetRequests().Skip(m_firstRequest).Count(r => r.Name == name) < count && watch.ElapsedMilliseconds < 5000)
            {
                System.Threading.Thread.Sleep(5);
            }
            return s_server.GetRequests().Skip(m_firstRequest).Where(r => r.Name == name).Select(r => (T)r.Packet).ToList();
        }

        // a quest added before the map of the district stands gets its map node once it does
        [Fact]
        public void QuestAddedBeforeTheMap_GetsItsMapNode()
        {
            // The quest is added before GameMain and the territory scene exist, so there is no map
            // yet when it arrives.
            Add(4, -49, 0);
            new GameObject("GameMain").AddComponent<NmMainFrameWork>();
            PlayerLoop.AddFrameHook(NrTSingleton<FormsManager_UGUI>.Instance.Update);
            NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_nTerritoryID = 1;
            TsSceneSwitcher.Instance.Switch(TsSceneSwitcher.ESceneType.TerritoryScene);
            try
            {
                PlayerLoop.RunFrame();
                TerritoryViewDlg_UGUI view = (TerritoryViewDlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.TERRITORY_VIEW_DLG);
                // Gives the territory view up to ten frames to finish loading before the map-node
                // check.
                for (int i = 0; i < 10 && !view.IsLoadingDone; i++)
                {
                    PlayerLoop.RunFrame();
                }
                Assert.True(view.IsLoadingDone);
                Assert.NotNull(view.GetQuestInfoObjectById(4));
            }
            finally
            {
                // Tears down the scene and forms so the next test starts without a territory view.
                NrTSingleton<FormsManager_UGUI>.Instance.DeleteAll();
                TsSceneSwitcher.Instance.ClearAllScene();
                PlayerLoop.Reset();
            }
        }

        [Fact]
        public void AddNfy_ThenTransitionAck_PutsTheQuestInProgress_AndItsDialogCountsDown()
        {
            Quest quest = Add(4, -49, 0);
            // A quest in begin state -49 is not counted as in progress.
            Assert.Equal(0, Quests.GetInProgressCount());

            // Accepting into state 1 with a change time 60 s ago makes the countdown start one
            // minute in, so the expected pattern allows 13:xx or 14:xx.
            Quests.TransitionQuest(4, ME, true, 1, 0, Now(60));
            Assert.Equal(1, quest.m_curState);
            Assert.Same(quest, Quests.GetInProgressList().Single());

            quest.RenderQuestState();
            Quest.UpdateAllTimerTexts();
            Assert.Equal("JOYRIDERS", PanelText("quest_title_Txt").text);
            Assert.Equal("Tap the stolen cars on the map.", PanelText("module_txt").text);
            Assert.Matches("^1[34]:[0-5][0-9]$", PanelText("energy_txt").text);
            Assert.Equal(Color.red, PanelText("energy_txt").color);

            // Moving to state -46 removes the quest from the manager entirely.
            Quests.TransitionQuest(4, ME, true, -46, 0, Now(0));
            Assert.Null(Quests.GetQuestFromQuestID(4));
        }

        [Fact]
        public void PressingCollect_SendsTheTransitionRequest()
        {
            // Quest 4's state 2 is its reward state, whose dialog carries the COLLECT button.
            Quest quest = Add(4, 2, 0);
            quest.RenderQuestState();
            Button collect = NrTSingleton<FormsManager_UGUI>.Instance.GetLayerObj(FormLayer_UGUI.MAIN).GetComponentsInChildren<Button>().First(b => b.name == "btn_collect");
            Assert.Equal("COLLECT", collect.transform.Find("btn_txt").GetComponent<Text>().text);

            collect.onClick.Invoke();

            GS_QUESTSYS_TRANSITION_REQ req = Requests<GS_QUESTSYS_TRANSITION_REQ>("GS_QUESTSYS_TRANSITION_REQ", 1).Single();
            Assert.Equal(4, req.i64QuestID);
            // Pressing COLLECT asks the server for the Accept transition of quest 4.
            Assert.Equal((byte)TransitionEventType.Accept, req.ui8TransitionEvent);
        }

        [Fact]
        public void BattleDialog_AsksForTheEnemy_AndShowsItsSquad()
        {
            // Quest 101 is the hideout; rendering its begin state makes the dialog ask the server
            // for the battle info.
            Quest quest = Add(101, -49, 0);
            quest.RenderQuestState();

            GS_QUESTSYS_BATTLE_INFO_REQ req = Requests<GS_QUESTSYS_BATTLE_INFO_REQ>("GS_QUESTSYS_BATTLE_INFO_REQ", 1).Single();
            // The scenario ID travels as a fixed-size char array, so the NUL padding is trimmed
            // before comparing.
            Assert.Equal("quest_hideout_01", new string(req.szScenarioID).TrimEnd('\0'));
            GS_QUESTSYS_BATTLE_INFO_ACK ack = new GS_QUESTSYS_BATTLE_INFO_ACK();
            ack.i64QuestID = 101;
            ack.i32EnemyOVR = 350;
            ack.i32NumEnemySoldiers = 4;
            quest.OnBattleInfoAck(ack);
            Assert.Equal("350", PanelText("ovr_txt").text);
            Assert.Equal("4", PanelText("amount_txt").text);
            // "5" is the hideout's energy cost, not a field from the ack.
            Assert.Equal("5", PanelText("energy_txt").text);
        }

        [Fact]
        public void ExpiredTimer_AsksToTerminate_AndKillsAtTheTarget_AskForVictory()
        {
            // A state change 1000 s ago is past the timer state's countdown, so the next
            // UpdateQuests asks to terminate.
            Add(4, 1, 1000);
            Quests.UpdateQuests();
            Assert.Equal((byte)TransitionEventType.Terminate, Requests<GS_QUESTSYS_TRANSITION_REQ>("GS_QUESTSYS_TRANSITION_REQ", 1)[0].ui8TransitionEvent);

            Quests.m_activeQuests.Clear();
            // Re-adds the quest with a fresh timer so that the second part starts from a clean
            // count.
            Add(4, 1, 0);
            NrTSingleton<NrBaseTableManager>.Instance.LoadTables();
            NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetBaseEntityList().AddEntityInfo(new GAME.BASE_ENTITY_INFO { nEntityCode = 2, nLevel = 1 });
            Transform progress = ((Main_HUD_Dlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.MAIN_HUD_DLG)).GetQuestProgress().transform;
            // Five automobile kills meet the timer state's scoring target of 5, so UpdateQuests
            // reports a score of 5 and then asks for Victory.
            for (int i = 0; i < 5; i++)
            {
                MovingQuest.IncKills(AttachPointType.Automobile);
            }
            Quests.UpdateQuests();
            GS_QUESTSYS_INCREMENT_SCORE_REQ score = Requests<GS_QUESTSYS_INCREMENT_SCORE_REQ>("GS_QUESTSYS_INCREMENT_SCORE_REQ", 1).Single();
            Assert.Equal(ME, score.i64PersonID);
            Assert.Equal(5, score.i32ScoreAdd);
            // Index 1, because the Terminate request from the first part is also counted.
            Assert.Equal((byte)TransitionEventType.Victory, Requests<GS_QUESTSYS_TRANSITION_REQ>("GS_QUESTSYS_TRANSITION_REQ", 2)[1].ui8TransitionEvent);

            // GS_QUESTSYS_DELETE_NFY: the quest's scoring panel leaves the HUD
            Assert.Equal("5", progress.GetComponentsInChildren<Text>().First(t => t.name == "current_txt").text);
            // Deleting the quest hides the scoring header in the HUD progress panel that was
            // captured earlier.
            Quests.DeleteQuest(4);
            Assert.False(progress.Find("header").gameObject.activeSelf);
        }

        [Fact]
        public void QuestList_ShowsInProgressAndCompleted_AndAbandonSendsTheRequest()
        {
            // Quest 4 in timer state 1 lists as in progress; quest 101 in state 2 lists as
            // completed.
            Add(4, 1, 0);
            Add(101, 2, 0);
            QuestListDlg_UGUI list = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.SIDEQUESTLIST_DLG) as QuestListDlg_UGUI;
            Assert.NotNull(list);
            list.Update();
            Assert.NotNull(list.GetInProgressGameObject(4));

            GameObject row = list.GetInProgressGameObject(4);
            Assert.Equal("JOYRIDERS", row.transform.Find("header_txt").GetComponent<Text>().text);
            // The quest was added just now, so the countdown still reads 14:xx or 15:xx.
            Assert.Matches("^1[45]:[0-5][0-9]$", row.transform.Find("expires/timer_txt").GetComponent<Text>().text);
            Assert.Equal("The hideout is yours.", list.GetCompletedGameObject(101).transform.Find("type_txt").GetComponent<Text>().text);

            // The abandon button acts on the selected row, so the row's toggle is turned on first.
            row.GetComponent<Toggle>().isOn = true;
            Button abandon = row.transform.parent.root.GetComponentsInChildren<Button>().First(b => b.name == "btn_abandon");
            abandon.onClick.Invoke();
            Assert.Equal((byte)TransitionEventType.Abandon, Requests<GS_QUESTSYS_TRANSITION_REQ>("GS_QUESTSYS_TRANSITION_REQ", 1).Single().ui8TransitionEvent);

            row.transform.parent.root.GetComponentsInChildren<Button>().First(b => b.name == "btn_close").onClick.Invoke();
            // The close request takes effect only after the forms manager's Update and a frame
            // have run.
            NrTSingleton<FormsManager_UGUI>.Instance.Update();
            PlayerLoop.RunFrame();
            Assert.Null(NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.SIDEQUESTLIST_DLG));
        }

        [Fact]
        public void TheProgramsStartLoadsTheQuestDefinitions()
        {
            // Emptying the definitions makes the check below prove that program start loads them
            // again.
            Quests.m_questDefintions.Clear();
            Quests.m_classificationDefintions.Clear();
            PlayerConsole.AddBootstrap();
            PlayerConsole console = new PlayerConsole(1, false);
            // Runs up to 200 frames, 10 ms apart, until the last definition appears.
            for (int i = 0; i < 200 && !Quests.m_questDefintions.ContainsKey(101); i++)
            {
                System.Threading.Thread.Sleep(10);
                console.RunFrames(1);
            }

            Assert.True(Quests.m_questDefintions.ContainsKey(4));
            Assert.True(Quests.m_questDefintions.ContainsKey(101));
        }
    }
}
