/*
 * These xUnit tests drive the first-time tutorial end to end and exercise its PlayMaker actions
 * one at a time, all inside one shared engine process. The constructor runs before each test and
 * resets the shared singletons: forms, form blocks, the player loop, the tutorial manager's
 * listeners and the exclusive-input objects. The scenario tests call StartWithModules, which
 * scripts the server's login and module-state replies, adds the example tutorial and logs in. They
 * then click and slide through the console and check forms, input locks, the arrow and the save
 * requests that Saved reads back. The other tests build small FSMs in code with AddState and
 * AddTransition and run a single frame.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Dalvovio.Ftue.Actions;
using DalvovioUtility;
using GameMessage;
using Newtonsoft.Json.Linq;
using NxServer;
using HutongGames.PlayMaker;
using Player;
using PlayMakerTests;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    // The tutorial (FTUE): the example tutorial FSM of the start scene (stubs/Player/TutorialExample.cs) on the real
    // Main HUD from the login, the module states and checkpoints through the server stand-in; FSMs built from the
    // project's real PlayMaker actions, as the FSM assets would hold them, run by the player loop on real forms.
    [Collection("Engine")]
    public class FtueTests : ProgramRun
    {
        const string Canvas = PlayerConsole.CanvasName;
        const string HudButton = TutorialExample.HudButton;
        /// <summary>
        /// Paths run from the canvas into the cloned main HUD; FindByPath and the console's click
        /// and slide commands use them.
        /// </summary>
        const string HomeButton = Canvas + "/MAIN/HUD_Main(Clone)/BottomBar/btn_home";
        const string ShopButton = Canvas + "/MAIN/HUD_Main(Clone)/BottomBar/btn_shop";
        const string SoftCurrencySlider = Canvas + "/MAIN/HUD_Main(Clone)/TopBar/btn_sc/sld_owned";

        /// <summary>
        /// The analytics test polls this fixture server for the events the AnalyticEvent action
        /// uploads.
        /// </summary>
        readonly NxAnalyticsServer m_analyticsServer;

        static FormsManager_UGUI Forms
        {
            // Each access reads NrTSingleton's Instance again instead of caching it in a field.
            get { return NrTSingleton<FormsManager_UGUI>.Instance; }
        }

        static FtueSystem.Manager Ftue
        {
            get { return NrTSingleton<FtueSystem.Manager>.Instance; }
        }

        /// <summary>
        /// xUnit creates a new instance for every test, so this setup runs before each one.
        /// </summary>
        public FtueTests(NxServerFixture fixture)
        {
            m_analyticsServer = fixture.Server;
            // the login's HTTP folder, deleted after each test (the example's tests start the program in it)
            Directory.CreateDirectory(m_httpFolder);
            // Forms, blocks and player-loop work left by an earlier test would otherwise carry
            // over, such as the MAIL_DLG block set in the form-actions test.
            Forms.DeleteAll();
            Forms.ClearBlockedForms();
            PlayerLoop.Reset();
            PlayerConsole.BuildStartScene();
            m_console = new PlayerConsole(1, false);
            // Handlers are registered by message name; form creation goes through FormFactory
            // under "CreateForm_UGUI".
            MsgHandler.Register("IsNPCTalkState", new Func<bool>(() => false));
            MsgHandler.Register("CreateForm_UGUI", new Func<G_ID_UGUI, Form_UGUI>(FormFactory.CreateForm_UGUI));
            // Tables and texts are loaded before any form or action reads them, for example the
            // label text checked in the button-actions test.
            NrTSingleton<NrBaseTableManager>.Instance.LoadTables();
            NrTSingleton<NrTextMgr>.Instance.LoadTexts();
            Ftue.Reset();
            // the FSMs of the tests before no longer listen
            Ftue.m_onModulesLoaded.RemoveAllListeners();
            Ftue.m_onManagerPauseChange.RemoveAllListeners();
            Ftue.m_onModuleCompletedEvent.RemoveAllListeners();
            // IsBlocked and HasBlockedObject must start false, so the objects locked by LockInput
            // in an earlier test are dropped.
            ExclusiveObjectManager.ClearObjects();
        }

        static FsmEvent Ev(string name)
        {
            // Actions take the event object, while transitions name it as a string; looking the
            // event up by name lets both refer to the same event.
            return FsmEvent.GetFsmEvent(name);
        }

        static FsmGameObject Var(GameObject value)
        {
            // Wraps the object in the FsmGameObject type that the actions' fields take.
            return new FsmGameObject { Value = value };
        }

        // the program started as Player does it, the start scene holding the example tutorial, logged in; the game
        // server answers GS_FTUE_GET_MODULES_REQ with these module states (name, state, ...)
        void StartWithModules(params string[] moduleStates)
        {
            // The arguments are flat name/state pairs. ("Welcome", "Checkpoint") gives
            // i16ModuleCount=1 and one GS_FTUE_MODULE_STATE line. No arguments gives a count of 0
            // and no lines. With an odd length the count rounds down and the loop test i + 1 <
            // Length skips the unpaired last item.
            string replies = LoginReplies() + "\non GS_FTUE_GET_MODULES_REQ\nGS_FTUE_GET_MODULES_ACK i16ModuleCount=" + moduleStates.Length / 2 + "\n";
            for (int i = 0; i + 1 < moduleStates.Length; i += 2)
            {
                replies += "+ GS_FTUE_MODULE_STATE szModuleName=" + moduleStates[i] + " szStateName=" + moduleStates[i + 1] + "\n";
            }
            Start(string.Empty, true, replies);
            // The example tutorial is added after Start and before Login.
            TutorialExample.AddToScene();
            Login("player-1");
            // Returns only once the HUD form exists and the tutorial has asked for its module
            // states, so every test starts from the same point.
            RunUntil(() => Forms.GetForm(G_ID_UGUI.MAIN_HUD_DLG) != null && HasRequest("GS_FTUE_GET_MODULES_REQ"));
        }

        List<string> Saved()
        {
            // Rereads all requests on each call and returns the saves in the order they were sent
            // as "module/state", such as "Welcome/Checkpoint". RunUntil can therefore wait on the
            // growing count.
            return m_server.GetRequests().Where(r => r.Name == "GS_FTUE_SAVE_MODULE_REQ").Select(r => (GS_FTUE_SAVE_MODULE_REQ)r.Packet)
                .Select(r => TKString.NEWString(r.szModuleName) + "/" + TKString.NEWString(r.szStateName)).ToList();
        }

        // nothing saved: once the Main HUD is there the narrator speaks; on, the input is locked to the HUD's SOCIAL
        // button with the arrow at it; its press saves the checkpoint on the server, the mail form loads, the module ends
        [Fact]
        public void Example_WelcomeModule_NarratorThenLockAndArrowOnTheHudButton_ThePressSavesTheCheckpoint_ThenTheMailForm()
        {
            StartWithModules();
            RunUntil(() => PlayerConsole.FindByPath(Canvas + "/NarratorPopup(Clone)") != null);
            // The narrator's body text is read from the console's scene listing.
            Assert.Contains(Canvas + "/NarratorPopup(Clone)/BODY \"Welcome, survivor.\"", PlayerConsole.Show());
            // While the narrator shows, even the target button is locked.
            Assert.True(ExclusiveObjectManager.IsBlocked(PlayerConsole.FindByPath(HudButton)));

            // Clicking the overlay dismisses the narrator and moves the tutorial on to the lock
            // and the arrow.
            m_console.Execute("click " + Canvas + "/Overlay(Clone)");
            Assert.Null(PlayerConsole.FindByPath(Canvas + "/NarratorPopup(Clone)"));
            GameObject button = PlayerConsole.FindByPath(HudButton);
            // GetWorldCorners fills the corners as bottom-left, top-left, top-right, bottom-right.
            // The arrow should sit at the left edge, halfway up: with corner y values of 100 and
            // 140 it sits at x = corners[0].x and y = 120, compared to 3 decimal places.
            Vector3[] corners = new Vector3[4];
            ((RectTransform)button.transform).GetWorldCorners(corners);
            Vector3 arrow = PlayerConsole.FindByPath(Canvas + "/Arrow(Clone)").transform.position;
            Assert.Equal(corners[0].x, arrow.x, 3);
            Assert.Equal((corners[0].y + corners[1].y) * 0.5f, arrow.y, 3);
            // The lock leaves only the pointed-at button free; any other HUD button, such as shop,
            // stays blocked.
            Assert.False(ExclusiveObjectManager.IsBlocked(button));
            Assert.True(ExclusiveObjectManager.IsBlocked(PlayerConsole.FindByPath(Canvas + "/MAIN/HUD_Main(Clone)/BottomBar/btn_shop")));
            Assert.Empty(Saved());

            Assert.StartsWith("clicked", m_console.Execute("click " + HudButton));
            // One press produces two saves, the checkpoint first and then the module's end.
            RunUntil(() => Saved().Count == 2);
            Assert.Equal(new[] { "Welcome/Checkpoint", "Welcome/Finish" }, Saved());
            Assert.True(HasRequest("GS_MAILBOX_MINE_REQ"));
            Assert.NotNull(Forms.GetForm(G_ID_UGUI.MAIL_DLG));
            // After the module ends, no object stays locked and the arrow is gone.
            Assert.False(ExclusiveObjectManager.HasBlockedObject());
            Assert.Null(PlayerConsole.FindByPath(Canvas + "/Arrow(Clone)"));
        }

        // while the tutorial points at SOCIAL the HUD's SHOP takes no press, nor its slider a drag; SOCIAL does, and once the
        // module has unlocked (the inbox and the social menu closed) SHOP opens the shop and the slider moves
        [Fact]
        public void Example_WhileLockedToTheHudButton_ShopOpensNothing_UntilTheModuleUnlocks()
        {
            StartWithModules();
            RunUntil(() => PlayerConsole.FindByPath(Canvas + "/NarratorPopup(Clone)") != null);
            m_console.Execute("click " + Canvas + "/Overlay(Clone)");
            // A blocked button's click reply lacks "clicked", and the shop form stays hidden.
            Assert.DoesNotContain("clicked", m_console.Execute("click " + ShopButton));
            Assert.False(Forms.IsShow(G_ID_UGUI.SHOP_MAIN_DLG));
            Slider slider = PlayerConsole.FindByPath(SoftCurrencySlider).GetComponent<Slider>();
            float value = slider.value;
            // The slide is refused because the pointer's raycast does not reach the slider, and
            // its value stays as it was.
            Assert.Equal("'" + SoftCurrencySlider + "' is not reached by the pointer (no raycast hit on it)", m_console.Execute("slide " + SoftCurrencySlider + " 0.5"));
            Assert.Equal(value, slider.value);

            Assert.StartsWith("clicked", m_console.Execute("click " + HudButton));
            RunUntil(() => Saved().Count == 2);
            // The inbox and the social submenu opened by the module are closed before the shop is
            // tried.
            m_console.Execute("click " + Canvas + "/MAIN/InboxPopup(Clone)/popup/btn_close");
            m_console.Execute("click " + Canvas + "/MAIN/HUD_Main(Clone)/SubMenu/btn_exit");
            Assert.StartsWith("clicked", m_console.Execute("click " + ShopButton));
            Assert.True(Forms.IsShow(G_ID_UGUI.SHOP_MAIN_DLG));
            Assert.StartsWith("slid", m_console.Execute("slide " + SoftCurrencySlider + " 0.5"));
        }

        // the server's module states: saved at the checkpoint, a second start goes on after it (the mail form, no narrator,
        // no arrow); saved at its end, the module is done and does not play
        [Fact]
        public void Example_SavedModule_ResumesAfterTheCheckpoint_AndDoesNotPlayOnceDone()
        {
            // Starting from the checkpoint, only the finish is saved, so exactly one save is
            // expected.
            StartWithModules("Welcome", "Checkpoint");
            RunUntil(() => Saved().Count == 1);
            Assert.Equal("Welcome/Finish", Saved()[0]);
            Assert.NotNull(Forms.GetForm(G_ID_UGUI.MAIL_DLG));
            Assert.Null(PlayerConsole.FindByPath(Canvas + "/NarratorPopup(Clone)"));
            Assert.Null(PlayerConsole.FindByPath(Canvas + "/Arrow(Clone)"));

            // The first run is disposed so the same test can start the program again with other
            // module states.
            Dispose();
            StartWithModules("Welcome", "Finish");
            // The Welcome child turning inactive marks the finished module being skipped.
            RunUntil(() => !GameObject.Find("Ftue").transform.Find("Welcome").gameObject.activeSelf);
            // 30 more frames give the skipped module time to act, so the absence checks below mean
            // something.
            m_console.RunFrames(30);
            Assert.Null(Forms.GetForm(G_ID_UGUI.MAIL_DLG));
            Assert.Null(PlayerConsole.FindByPath(Canvas + "/NarratorPopup(Clone)"));
            Assert.Empty(Saved());
        }

        // the example's module, inactive, fails and the cycler tries again when a form loads; pausing the tutorial stops
        // the module, resuming starts it again
        [Fact]
        public void Modules_CycledAgainWhenAFormLoads_PauseStopsAndResumes()
        {
            PlayMakerFSM rootFsm = TutorialExample.AddToScene();
            PlayMakerFSM welcome = rootFsm.transform.Find("Welcome").GetComponent<PlayMakerFSM>();
            // Welcome is inactive when the modules load, so the cycler's attempt fails.
            welcome.gameObject.SetActive(false);
            m_console.Execute("frames 1");
            Ftue.m_onModulesLoaded.Invoke();
            m_console.Execute("frames 20");
            welcome.gameObject.SetActive(true);
            m_console.Execute("frames 1");
            // Reactivating the module alone restarts nothing; the root stays in Cycler.
            Assert.Equal("Cycler", rootFsm.Fsm.ActiveStateName);

            // Loading any form triggers the retry, and the state is asserted at once without
            // running frames.
            Forms.LoadForm(G_ID_UGUI.TIPS_TRICKS_DLG);
            Assert.Equal("Welcome", rootFsm.Fsm.ActiveStateName);
            Assert.Equal("Wait HUD", welcome.Fsm.ActiveStateName);
            Assert.True(Ftue.InModule());

            // Pausing sends the root back to Cycler and the module back to Entry.
            Ftue.SetPaused(true);
            Assert.Equal("Cycler", rootFsm.Fsm.ActiveStateName);
            Assert.Equal("Entry", welcome.Fsm.ActiveStateName);
            Assert.False(Ftue.InModule());

            // Resuming reruns the module from its start up to Wait HUD.
            Ftue.SetPaused(false);
            Assert.Equal("Welcome", rootFsm.Fsm.ActiveStateName);
            Assert.Equal("Wait HUD", welcome.Fsm.ActiveStateName);
        }

        /// <summary>
        /// Near (z=5) and Far (z=10) both lie on the ray from the origin along +z, so a plain
        /// raycast would hit Near first. Locked to Far, ExclusivePhysics skips Near and hits Far.
        /// After the tap and UnlockInput, the same ray hits Near again.
        /// </summary>
        [Fact]
        public void LockInput_RayHitsOnlyTheExclusiveBuilding_ItsTapGoesOn_UnlockFreesTheRest()
        {
            GameObject near = new GameObject("Near");
            near.AddComponent<Collider>();
            near.transform.position = new Vector3(0f, 0f, 5f);
            GameObject far = new GameObject("Far");
            far.AddComponent<Collider>();
            far.transform.position = new Vector3(0f, 0f, 10f);
            GameObject watcher = new GameObject("Watcher");
            watcher.AddComponent<ColliderTrigger>();
            // The container links Far's collider to the Watcher's ColliderTrigger, which the tap
            // below fires.
            far.AddComponent<BoxColliderTriggerContainer>().colliderTrigger = watcher;
            Fsm fsm = new GameObject("Ftue").AddComponent<PlayMakerFSM>().Fsm;
            fsm.AddState("Lock",
                new LockInput { exclusiveFsmGameObjects = new[] { Var(far) } },
                new PointTo3DExternalGameObject { arrowPrefab = Var(Resources.Load<GameObject>("Ftue/Arrow")), newPrefabParent = Var(GameObject.Find(Canvas)), toPointToFsmGameObject = Var(far), fromSide = PointToExternalGameObject.FromSide.Up },
                new ColliderTriggerPressed { fsmGameObject = Var(far), pressedEvent = Ev("Pressed") })
                .AddTransition("Pressed", "Unlock");
            fsm.AddState("Unlock", new UnlockInput());
            m_console.Execute("frames 1");

            RaycastHit hit = new RaycastHit();
            Assert.True(ExclusivePhysics.Raycast(Vector3.zero, Vector3.forward * 1000f, ref hit));
            Assert.Same(far, hit.collider.gameObject);
            // With FromSide.Up the arrow is rotated to 270 degrees about z.
            Assert.Equal(270f, PlayerConsole.FindByPath(Canvas + "/Arrow(Clone)").transform.eulerAngles.z, 3);
            // the territory camera's tap on a building collider
            hit.collider.GetComponent<BoxColliderTriggerContainer>().colliderTrigger.GetComponent<ColliderTrigger>().Trigger();

            Assert.Equal("Unlock", fsm.ActiveStateName);
            Assert.False(ExclusiveObjectManager.HasBlockedObject());
            Assert.True(ExclusivePhysics.Raycast(Vector3.zero, Vector3.forward * 1000f, ref hit));
            Assert.Same(near, hit.collider.gameObject);
        }

        [Fact]
        public void ButtonActions_TextAlphaInteractableThenForcePressIsWaitedFor()
        {
            Forms.LoadForm(G_ID_UGUI.MAIN_HUD_DLG);
            GameObject refs = new GameObject("Refs");
            ExternalGameObject mail = TutorialExample.Ref(refs.transform, "Button", HomeButton);
            ExternalGameObject label = TutorialExample.Ref(refs.transform, "Label", HomeButton + "/btn_txt");
            Button button = PlayerConsole.FindByPath(HomeButton).GetComponent<Button>();
            // The button starts non-interactable, so the force press works only because
            // UiButtonInteractable runs before it in the same state.
            button.interactable = false;
            Fsm fsm = new GameObject("Ftue").AddComponent<PlayMakerFSM>().Fsm;
            // Check moves to Press only when the reference resolves to the HUD's home button.
            fsm.AddState("Check", new ExternalGameObjectExists { externalGameObject = mail, existsEvent = Ev("Exists") }).AddTransition("Exists", "Press");
            fsm.AddState("Press",
                new SetExternalGameObjectText { externalGameObject = label, text = "1" },
                new UIImageSetAlpha { externalGameObject = mail, alpha = 0.5f },
                new UiButtonPressed { externalGameObject = mail, pressedEvent = Ev("Pressed") },
                new UiButtonInteractable { gameObject = mail, interactable = true },
                new UiButtonForcePress { gameObject = mail })
                .AddTransition("Pressed", "Done");
            fsm.AddState("Done");
            m_console.Execute("frames 1");

            Assert.Equal("Done", fsm.ActiveStateName);
            // The label is expected to read "Welcome, survivor." after the action was given the
            // text "1".
            Assert.Equal("Welcome, survivor.", PlayerConsole.FindByPath(HomeButton + "/btn_txt").GetComponent<Text>().text);
            Assert.Equal(0.5f, button.GetComponent<Image>().color.a, 3);
            Assert.True(button.interactable);
        }

        // a reference into a hidden form (its root inactive) still finds the object: the check tells it is not active
        [Fact]
        public void ExternalGameObjectActive_ButtonOfTheHiddenInbox_FiresNotActive()
        {
            Forms.LoadForm(G_ID_UGUI.MAIL_DLG);
            Forms.Hide(G_ID_UGUI.MAIL_DLG);
            // The reference path is relative, with no canvas prefix, and still resolves inside the
            // hidden inbox.
            ExternalGameObject close = TutorialExample.Ref(new GameObject("Refs").transform, "Close", "InboxPopup(Clone)/popup/btn_close");
            Fsm fsm = new GameObject("Ftue").AddComponent<PlayMakerFSM>().Fsm;
            // Only "Not Active" leads anywhere; finding the object but seeing it inactive gives
            // Hidden.
            fsm.AddState("Check", new ExternalGameObjectActive { externalGameObject = close, activeEvent = Ev("Active"), notActiveEvent = Ev("Not Active") })
                .AddTransition("Not Active", "Hidden");
            fsm.AddState("Hidden");
            m_console.Execute("frames 1");

            Assert.Equal("Hidden", fsm.ActiveStateName);
        }

        [Fact]
        public void FormActions_BlockedFormDoesNotLoad_TopmostCallAndWaitForClose()
        {
            int loaded = 0;
            UnityEngine.Events.UnityAction onLoaded = () => loaded++;
            // Counts MAIL_DLG load events over the whole FSM run; the listener is removed after
            // the frame so it does not outlive this test's counter.
            Forms.AddFormLoadedEventListener(G_ID_UGUI.MAIL_DLG, onLoaded);
            Fsm fsm = new GameObject("Ftue").AddComponent<PlayMakerFSM>().Fsm;
            // With MAIL_DLG blocked, the LOADED event is raised by hand and the form is not
            // topmost, which moves the FSM to Open.
            fsm.AddState("Blocked",
                new BlockForm { form = G_ID_UGUI.MAIL_DLG },
                new CallFormEvent { form = G_ID_UGUI.MAIL_DLG, formEvent = CallFormEvent.FORM_EVENT.LOADED },
                new FormTopmost { form = G_ID_UGUI.MAIL_DLG, formNotTopmostEvent = Ev("Not Top") })
                .AddTransition("Not Top", "Open");
            fsm.AddState("Open", new LoadForm { form = G_ID_UGUI.MAIL_DLG }, new FormTopmost { form = G_ID_UGUI.MAIL_DLG, formTopmostEvent = Ev("Top") })
                .AddTransition("Top", "Close");
            fsm.AddState("Close",
                new WaitFormEvent { form = G_ID_UGUI.MAIL_DLG, formEvent = WaitFormEvent.FORM_EVENT.CLOSED, onWaitFormEvent = Ev("Closed") },
                new CallFormFunction { form = G_ID_UGUI.MAIL_DLG, functionName = "OnBackButton" })
                .AddTransition("Closed", "Done");
            fsm.AddState("Done");
            m_console.Execute("frames 1");
            Forms.RemoveFormLoadedEventListener(G_ID_UGUI.MAIL_DLG, onLoaded);

            Assert.Equal("Done", fsm.ActiveStateName);
            // Over all three states exactly one load event is seen, and the form is gone at the
            // end.
            Assert.Equal(1, loaded);
            Assert.Null(Forms.GetForm(G_ID_UGUI.MAIL_DLG));
        }

        [Fact]
        public void AnalyticEvents_OpenStepAndCloseTheFunnelWithOneInstanceId()
        {
            // The GUID suffix keeps events from other runs on the shared analytics server from
            // matching.
            string tag = "ftue_welcome_" + Guid.NewGuid().ToString("N");
            Fsm fsm = new Fsm();
            fsm.AddState("Idle").AddTransition("Go", "Open");
            // Each AnalyticEvent state finishes and follows FINISHED, so the single "Go" event
            // runs Open, then Step, then Close.
            fsm.AddState("Open", new AnalyticEvent { m_funnel = AnalyticEvent.FUNNEL_TYPE.START, m_str = tag + "_open" }).AddTransition("FINISHED", "Step");
            fsm.AddState("Step", new AnalyticEvent { m_funnel = AnalyticEvent.FUNNEL_TYPE.STEP, m_str = tag + "_step" }).AddTransition("FINISHED", "Close");
            fsm.AddState("Close", new AnalyticEvent { m_funnel = AnalyticEvent.FUNNEL_TYPE.END, m_str = tag + "_close" });
            fsm.Start();
            fsm.Event("Go");

            Assert.Equal("Close", fsm.ActiveStateName);
            // The id is stored as a string in PlayerPrefs and parsed to long; every uploaded step
            // must carry it in "ii".
            long id = long.Parse(PlayerPrefs.GetString("FTUE_ANALYTICS_ID"));
            foreach (string step in new[] { "_open", "_step", "_close" })
            {
                JObject uploaded = null;
                // Polls up to 300 times at 100 ms, about 30 seconds per step, for a successful
                // upload to "/api/raw" whose "e" array holds an event with "fs" equal to tag plus
                // the step.
                for (int wait = 0; wait < 300 && uploaded == null; wait++)
                {
                    Thread.Sleep(100);
                    uploaded = m_analyticsServer.Requests().Where(r => r.Path == "/api/raw" && r.Status == 200)
                        .SelectMany(r => (JArray)JObject.Parse(r.Body)["e"]).OfType<JObject>()
                        .FirstOrDefault(e => (string)e["fs"] == tag + step);
                }
                Assert.NotNull(uploaded);
                Assert.Equal("funnel_f", (string)uploaded["et"]);
                Assert.Equal(id, (long)uploaded["ii"]);
            }
        }

        // the stock Sleep action stops the owner's body
        [Fact]
        public void Sleep_StopsTheOwnersBody()
        {
            GameObject crate = new GameObject("Crate");
            Rigidbody body = crate.AddComponent<Rigidbody>();
            body.velocity = new Vector3(0f, -3f, 0f);
            // FsmOwnerDefault targets the FSM's own object, so Sleep acts on the crate's
            // Rigidbody.
            crate.AddComponent<PlayMakerFSM>().Fsm.AddState("Sleep", new HutongGames.PlayMaker.Actions.Sleep { gameObject = new FsmOwnerDefault() });
            m_console.Execute("frames 1");

            // After one frame the downward velocity of (0, -3, 0) is zero.
            Assert.Equal(Vector3.zero, body.velocity);
        }
    }
}
