// Stand-in for PlayMaker's part (the host's part): the tutorial FSM that the start scene holds as a PlayMaker asset,
// written as one short example built from the project's own FTUE actions. The root FSM waits for the module states of
// the server (GS_FTUE_GET_MODULES_ACK), then its module cycler starts each module in turn. One module, "Welcome": once
// the Main HUD is there, the narrator's text (Resources/Text/FTUE_INFO), then the input locked to the HUD's SOCIAL
// button with an arrow on it, its press, a checkpoint saved on the server (GS_FTUE_SAVE_MODULE_REQ), the mail form.
using Dalvovio.Ftue.Actions;
using DalvovioUtility;
using HutongGames.PlayMaker;
using PlayMakerTests;
using UnityEngine;

namespace Player
{
	public static class TutorialExample
	{
		const string Canvas = PlayerConsole.CanvasName;
		public const string HudButton = Canvas + "/MAIN/HUD_Main(Clone)/BottomBar/btn_social";

		// the tutorial object of the start scene: the root FSM, its modules as children
		public static PlayMakerFSM AddToScene()
		{
			GameObject root = new GameObject("Ftue");
			PlayMakerFSM welcome = AddWelcome(root);
			Fsm fsm = root.AddComponent<PlayMakerFSM>().Fsm;
			fsm.AddState("Wait Loaded", new WaitFtueLoaded { onFtueLoaded = Ev("Init") }).AddTransition("Init", "Cycler");
			fsm.AddState("Cycler", new ModuleCycler { transitionSuccess = Ev("Success"), transitionFailure = Ev("Failure"), initEvent = Ev("Init") })
				.AddTransition("Go Welcome", "Welcome");
			fsm.AddState("Welcome", new StartModule { moduleToStart = welcome })
				.AddTransition("Success", "Cycler").AddTransition("Failure", "Cycler").AddTransition("Module Failure", "Cycler");
			return root.GetComponent<PlayMakerFSM>();
		}

		static PlayMakerFSM AddWelcome(GameObject root)
		{
			GameObject go = new GameObject("Welcome");
			go.transform.SetParent(root.transform, false);
			Fsm fsm = go.AddComponent<PlayMakerFSM>().Fsm;
			fsm.AddState("Idle");
			fsm.AddState("Entry", new ModuleEntry { transitionSuccess = Ev("Success"), transitionFailure = Ev("Failure"), continueEvent = Ev("Continue"), beginEvent = Ev("Begin Module") })
				.AddTransition("Continue", "Wait HUD");
			fsm.AddGlobalTransition("Begin Module", "Entry");
			fsm.AddGlobalTransition("Success", "Entry");
			fsm.AddGlobalTransition("Failure", "Entry");

			// the references the prefab keeps to scene objects, by path
			GameObject canvas = GameObject.Find(Canvas);
			ExternalGameObject button = Ref(go.transform, "Button", HudButton);
			ExternalGameObject popup = Ref(go.transform, "Popup", Canvas + "/NarratorPopup(Clone)");
			foreach (string part in new[] { "NAME", "BODY", "ACTION" })
			{
				Ref(popup.transform, part, Canvas + "/NarratorPopup(Clone)/" + part);
			}

			fsm.AddState("Wait HUD", new ExternalGameObjectExists { externalGameObject = button, existsEvent = Ev("Exists"), everyFrame = true })
				.AddTransition("Exists", "Narrator");
			NarratorPopup narrator = new NarratorPopup { pressedEvent = Ev("Continue"), rootExternalGameObject = popup, bodyTextStr = "1", consumesInput = true };
			narrator.rootPrefab.prefabToCreate = new FsmGameObject { Value = Resources.Load<GameObject>("Ftue/NarratorPopup") };
			narrator.rootPrefab.newPrefabParent = new FsmGameObject { Value = canvas };
			narrator.overlay.prefabToCreate = new FsmGameObject { Value = Resources.Load<GameObject>("Ftue/Overlay") };
			narrator.overlayPress.externalGameObject = Ref(go.transform, "Overlay", Canvas + "/Overlay(Clone)");
			fsm.AddState("Narrator", narrator).AddTransition("Continue", "Press");
			fsm.AddState("Press",
				new LockInput { exclusiveGameObjects = new[] { button } },
				new PointToExternalGameObject { arrowPrefab = new FsmGameObject { Value = Resources.Load<GameObject>("Ftue/Arrow") }, newPrefabParent = new FsmGameObject { Value = canvas }, toPointTo = button },
				new UiButtonPressed { externalGameObject = button, pressedEvent = Ev("Pressed") })
				.AddTransition("Pressed", "Checkpoint");
			fsm.AddState("Checkpoint", new FtueCheckpoint { previousContinueEvent = Ev("Pressed"), fromContinueEvent = Ev("Next"), fromCheckpointEvent = Ev("Next") })
				.AddTransition("Next", "Open Mail");
			fsm.AddState("Open Mail", new WaitFormEvent { form = G_ID_UGUI.MAIL_DLG, onWaitFormEvent = Ev("Loaded") }, new LoadForm { form = G_ID_UGUI.MAIL_DLG })
				.AddTransition("Loaded", "Finish");
			fsm.AddState("Finish", new DelayNextAction { sendEvent = Ev("Success"), timeInSeconds = 0.5f });
			return go.GetComponent<PlayMakerFSM>();
		}

		static FsmEvent Ev(string name)
		{
			return FsmEvent.GetFsmEvent(name);
		}

		// a reference the tutorial prefab keeps to a scene object, by path
		public static ExternalGameObject Ref(Transform owner, string name, string path)
		{
			GameObject go = new GameObject(name);
			go.transform.SetParent(owner, false);
			ExternalGameObject reference = go.AddComponent<ExternalGameObject>();
			reference.gameObjectPath = path;
			return reference;
		}
	}
}
