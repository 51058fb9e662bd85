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
    // The tutorial (FTUE): FSMs built from the project's real PlayMaker actions, as the FSM assets would hold them,
    // run by the player loop on forms of the real FormsManager_UGUI.
    [Collection("Engine")]
    public class FtueTests
    {
        class FtueTestForm : Form_UGUI
        {
            public string m_view;

            public override void InitializeComponent()
            {
                InstantiatePanel(m_view);
            }
        }

        const string Canvas = PlayerConsole.CanvasName;
        const string MailButton = Canvas + "/MAIN/HUD(Clone)/BtnMail";

        readonly PlayerConsole m_console = new PlayerConsole(1, false);
        readonly NxAnalyticsServer m_analyticsServer;

        static FormsManager_UGUI Forms
        {
            get { return NrTSingleton<FormsManager_UGUI>.Instance; }
        }

        static FtueSystem.Manager Ftue
        {
            get { return NrTSingleton<FtueSystem.Manager>.Instance; }
        }

        public FtueTests(NxServerFixture fixture)
        {
            m_analyticsServer = fixture.Server;
            string views = Path.Combine(AppContext.BaseDirectory, "Views");
            if (!ResourceFiles.Folders.Contains(views))
            {
                ResourceFiles.Folders.Add(views);
            }
            Forms.DeleteAll();
            Forms.ClearBlockedForms();
            PlayerLoop.Reset();
            PlayerConsole.BuildStartScene();
            MsgHandler.Register("IsNPCTalkState", new Func<bool>(() => false));
            MsgHandler.Register("CreateForm_UGUI", new Func<G_ID_UGUI, Form_UGUI>(CreateForm));
            NrTSingleton<NrTextMgr>.Instance.LoadTexts();
            Ftue.Reset();
            ExclusiveObjectManager.ClearObjects();
            Forms.LoadForm(G_ID_UGUI.MAIN_HUD_DLG);
        }

        static Form_UGUI CreateForm(G_ID_UGUI id)
        {
            FtueTestForm form = new FtueTestForm();
            form.m_view = id == G_ID_UGUI.MAIN_HUD_DLG ? "Ftue/HUD" : "TestForms/PLAIN_DLG";
            return form;
        }

        static FsmEvent Ev(string name)
        {
            return FsmEvent.GetFsmEvent(name);
        }

        static FsmGameObject Var(GameObject value)
        {
            return new FsmGameObject { Value = value };
        }

        // a reference the tutorial prefab keeps to a scene object, by path
        static ExternalGameObject Ref(Transform owner, string name, string path)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(owner, false);
            ExternalGameObject reference = go.AddComponent<ExternalGameObject>();
            reference.gameObjectPath = path;
            return reference;
        }

        // The root FSM: waits for the module states of the server, then the cycler tries each module in turn.
        static PlayMakerFSM BuildRoot(GameObject root, params PlayMakerFSM[] modules)
        {
            Fsm fsm = root.AddComponent<PlayMakerFSM>().Fsm;
            fsm.AddState("Wait Loaded", new WaitFtueLoaded { onFtueLoaded = Ev("Init") }).AddTransition("Init", "Cycler");
            FsmState cycler = fsm.AddState("Cycler", new ModuleCycler { transitionSuccess = Ev("Success"), transitionFailure = Ev("Failure"), initEvent = Ev("Init") });
            foreach (PlayMakerFSM module in modules)
            {
                string name = module.gameObject.name;
                cycler.AddTransition("Go " + name, name);
                fsm.AddState(name, new StartModule { moduleToStart = module })
                    .AddTransition("Success", "Cycler").AddTransition("Failure", "Cycler").AddTransition("Module Failure", "Cycler");
            }
            return root.GetComponent<PlayMakerFSM>();
        }

        static PlayMakerFSM AddModule(GameObject root, string name)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(root.transform, false);
            Fsm fsm = go.AddComponent<PlayMakerFSM>().Fsm;
            fsm.AddState("Idle");
            fsm.AddState("Entry", new ModuleEntry { transitionSuccess = Ev("Success"), transitionFailure = Ev("Failure"), continueEvent = Ev("Continue"), beginEvent = Ev("Begin Module") });
            fsm.AddGlobalTransition("Begin Module", "Entry");
            fsm.AddGlobalTransition("Success", "Entry");
            fsm.AddGlobalTransition("Failure", "Entry");
            return go.GetComponent<PlayMakerFSM>();
        }

        // The "Welcome" module: narrator popup, checkpoint, arrow to the mail button with the input locked to it,
        // wait for its press, open the mail form, finish.
        static PlayMakerFSM AddWelcomeModule(GameObject root)
        {
            PlayMakerFSM module = AddModule(root, "Welcome");
            Fsm fsm = module.Fsm;
            GameObject refs = new GameObject("Refs");
            refs.transform.SetParent(module.transform, false);
            GameObject canvas = GameObject.Find(Canvas);

            ExternalGameObject popup = Ref(refs.transform, "Popup", Canvas + "/NarratorPopup(Clone)");
            foreach (string part in new[] { "NAME", "BODY", "ACTION" })
            {
                Ref(popup.transform, part, Canvas + "/NarratorPopup(Clone)/" + part);
            }
            NarratorPopup narrator = new NarratorPopup { pressedEvent = Ev("Continue"), rootExternalGameObject = popup, bodyTextStr = "1", consumesInput = true };
            narrator.rootPrefab.prefabToCreate = Var(Resources.Load<GameObject>("Ftue/NarratorPopup"));
            narrator.rootPrefab.newPrefabParent = Var(canvas);
            narrator.shouldAnchor = true;
            narrator.anchor.anchorTo = Var(PlayerConsole.FindByPath(MailButton));
            narrator.overlay.prefabToCreate = Var(Resources.Load<GameObject>("Ftue/Overlay"));
            narrator.overlayPress.externalGameObject = Ref(refs.transform, "Overlay", Canvas + "/Overlay(Clone)");
            fsm.GetState("Entry").AddTransition("Continue", "Narrator");
            fsm.AddState("Narrator", narrator).AddTransition("Continue", "Checkpoint");

            fsm.AddState("Checkpoint", new FtueCheckpoint { previousContinueEvent = Ev("Continue"), fromContinueEvent = Ev("Next"), fromCheckpointEvent = Ev("Next") })
                .AddTransition("Next", "Press Mail");

            ExternalGameObject mail = Ref(refs.transform, "Mail", MailButton);
            fsm.AddState("Press Mail",
                new LockInput { exclusiveGameObjects = new[] { mail } },
                new PointToExternalGameObject { arrowPrefab = Var(Resources.Load<GameObject>("Ftue/Arrow")), newPrefabParent = Var(canvas), toPointTo = mail },
                new UiButtonPressed { externalGameObject = mail, pressedEvent = Ev("Pressed") })
                .AddTransition("Pressed", "Open Mail");

            fsm.AddState("Open Mail", new WaitFormEvent { form = G_ID_UGUI.MAIL_DLG, onWaitFormEvent = Ev("Loaded") }, new LoadForm { form = G_ID_UGUI.MAIL_DLG })
                .AddTransition("Loaded", "Finish");
            fsm.AddState("Finish", new DelayNextAction { sendEvent = Ev("Success"), timeInSeconds = 0.5f });
            return module;
        }

        // what GS_FTUE_GET_MODULES_ACK does with the server's module states
        static void ModulesLoaded(params string[] moduleStates)
        {
            Ftue.ClearModuleProgress();
            for (int i = 0; i + 1 < moduleStates.Length; i += 2)
            {
                Ftue.SetModuleState(moduleStates[i], moduleStates[i + 1]);
            }
            Ftue.m_onModulesLoaded.Invoke();
        }

        [Fact]
        public void Example_WelcomeModule_NarratorThenArrowToAButtonThenItsFormThenCompleted()
        {
            GameObject root = new GameObject("Ftue");
            PlayMakerFSM welcome = AddWelcomeModule(root);
            PlayMakerFSM rootFsm = BuildRoot(root, welcome);
            List<string> completed = new List<string>();
            Ftue.m_onModuleCompletedEvent.AddListener(completed.Add);
            m_console.Execute("frames 1");
            ModulesLoaded();

            Assert.Equal("Narrator", welcome.Fsm.ActiveStateName);
            Assert.Contains(Canvas + "/NarratorPopup(Clone)/BODY \"Welcome, survivor.\"", m_console.Execute("show"));
            Assert.True(ExclusiveObjectManager.IsBlocked(PlayerConsole.FindByPath(MailButton)));
            Assert.Equal(PlayerConsole.FindByPath(MailButton).transform.position, PlayerConsole.FindByPath(Canvas + "/NarratorPopup(Clone)").transform.position);

            m_console.Execute("click " + Canvas + "/Overlay(Clone)");
            Assert.Equal("Press Mail", welcome.Fsm.ActiveStateName);
            Assert.Equal("Checkpoint", Ftue.GetCurrentModuleState());
            Assert.Null(PlayerConsole.FindByPath(Canvas + "/NarratorPopup(Clone)"));
            GameObject button = PlayerConsole.FindByPath(MailButton);
            Vector3[] corners = new Vector3[4];
            ((RectTransform)button.transform).GetWorldCorners(corners);
            Vector3 arrow = PlayerConsole.FindByPath(Canvas + "/Arrow(Clone)").transform.position;
            Assert.Equal(corners[0].x, arrow.x, 3);
            Assert.Equal((corners[0].y + corners[1].y) * 0.5f, arrow.y, 3);
            Assert.False(ExclusiveObjectManager.IsBlocked(button));
            Assert.True(ExclusiveObjectManager.IsBlocked(GameObject.Find("Main Camera")));

            m_console.Execute("click " + MailButton);
            Assert.NotNull(Forms.GetForm(G_ID_UGUI.MAIL_DLG));
            Assert.Equal("Finish", welcome.Fsm.ActiveStateName);
            Assert.False(ExclusiveObjectManager.HasBlockedObject());
            Assert.Null(PlayerConsole.FindByPath(Canvas + "/Arrow(Clone)"));
            m_console.Execute("frames 20");

            Assert.False(welcome.gameObject.activeSelf);
            Assert.Equal("Cycler", rootFsm.Fsm.ActiveStateName);
            Ftue.m_onModuleCompletedEvent.RemoveListener(completed.Add);
            Assert.Equal(new[] { "Welcome" }, completed.ToArray());
            Assert.False(Ftue.InModule());
            Ftue.SetCurrentModule("Welcome");
            Assert.Equal("Finish", Ftue.GetCurrentModuleState());
        }

        [Fact]
        public void Modules_CycledAgainWhenAFormLoads_ResumeAtTheSavedCheckpoint_PauseStopsAndResumes()
        {
            GameObject root = new GameObject("Ftue");
            PlayMakerFSM broken = AddModule(root, "Broken");
            broken.gameObject.SetActive(false);
            PlayMakerFSM welcome = AddWelcomeModule(root);
            welcome.gameObject.SetActive(false);
            PlayMakerFSM rootFsm = BuildRoot(root, broken, welcome);
            m_console.Execute("frames 1");
            ModulesLoaded("Welcome", "Checkpoint");
            m_console.Execute("frames 20");
            welcome.gameObject.SetActive(true);
            m_console.Execute("frames 1");
            Assert.Equal("Cycler", rootFsm.Fsm.ActiveStateName);

            Forms.LoadForm(G_ID_UGUI.MAIL_DLG);
            Assert.Equal("Press Mail", welcome.Fsm.ActiveStateName);
            Assert.Null(PlayerConsole.FindByPath(Canvas + "/NarratorPopup(Clone)"));
            Assert.Equal("Welcome", Ftue.GetCurrentModuleName());
            Assert.True(Ftue.InModule());

            Ftue.SetPaused(true);
            Assert.Equal("Cycler", rootFsm.Fsm.ActiveStateName);
            Assert.Equal("Entry", welcome.Fsm.ActiveStateName);
            Assert.False(Ftue.InModule());
            Assert.Null(PlayerConsole.FindByPath(Canvas + "/Arrow(Clone)"));

            Ftue.SetPaused(false);
            Assert.Equal("Welcome", rootFsm.Fsm.ActiveStateName);
            Assert.Equal("Press Mail", welcome.Fsm.ActiveStateName);
            Assert.NotNull(PlayerConsole.FindByPath(Canvas + "/Arrow(Clone)"));
        }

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
            GameObject refs = new GameObject("Refs");
            ExternalGameObject mail = Ref(refs.transform, "Mail", MailButton);
            ExternalGameObject label = Ref(refs.transform, "Label", MailButton + "/Label");
            Button button = PlayerConsole.FindByPath(MailButton).GetComponent<Button>();
            button.interactable = false;
            Fsm fsm = new GameObject("Ftue").AddComponent<PlayMakerFSM>().Fsm;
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
            Assert.Equal("Welcome, survivor.", PlayerConsole.FindByPath(MailButton + "/Label").GetComponent<Text>().text);
            Assert.Equal(0.5f, button.GetComponent<Image>().color.a, 3);
            Assert.True(button.interactable);
        }

        [Fact]
        public void FormActions_BlockedFormDoesNotLoad_TopmostCallAndWaitForClose()
        {
            int loaded = 0;
            UnityEngine.Events.UnityAction onLoaded = () => loaded++;
            Forms.AddFormLoadedEventListener(G_ID_UGUI.MAIL_DLG, onLoaded);
            Fsm fsm = new GameObject("Ftue").AddComponent<PlayMakerFSM>().Fsm;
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
            Assert.Equal(1, loaded);
            Assert.Null(Forms.GetForm(G_ID_UGUI.MAIL_DLG));
        }

        [Fact]
        public void AnalyticEvents_OpenStepAndCloseTheFunnelWithOneInstanceId()
        {
            string tag = "ftue_welcome_" + Guid.NewGuid().ToString("N");
            Fsm fsm = new Fsm();
            fsm.AddState("Idle").AddTransition("Go", "Open");
            fsm.AddState("Open", new AnalyticEvent { m_funnel = AnalyticEvent.FUNNEL_TYPE.START, m_str = tag + "_open" }).AddTransition("FINISHED", "Step");
            fsm.AddState("Step", new AnalyticEvent { m_funnel = AnalyticEvent.FUNNEL_TYPE.STEP, m_str = tag + "_step" }).AddTransition("FINISHED", "Close");
            fsm.AddState("Close", new AnalyticEvent { m_funnel = AnalyticEvent.FUNNEL_TYPE.END, m_str = tag + "_close" });
            fsm.Start();
            fsm.Event("Go");

            Assert.Equal("Close", fsm.ActiveStateName);
            long id = long.Parse(PlayerPrefs.GetString("FTUE_ANALYTICS_ID"));
            foreach (string step in new[] { "_open", "_step", "_close" })
            {
                JObject uploaded = null;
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
            crate.AddComponent<PlayMakerFSM>().Fsm.AddState("Sleep", new HutongGames.PlayMaker.Actions.Sleep { gameObject = new FsmOwnerDefault() });
            m_console.Execute("frames 1");

            Assert.Equal(Vector3.zero, body.velocity);
        }
    }
}
