using System;
using System.Linq;

namespace Dalvovio.Ftue.Actions 
{
	/// <summary>
	/// This class specifies where a module should start, where we should save if we've finished, etc
	/// </summary>
	[HutongGames.PlayMaker.ActionCategory("Dalvovio")]
	[HutongGames.PlayMaker.Tooltip("Action that should be at the beginning of every single module")]
	public class ModuleEntry : HutongGames.PlayMaker.FsmStateAction 
	{
		/// <summary>
		/// The event that will be fired indicating this transition succeeded.
		/// </summary>
		[HutongGames.PlayMaker.RequiredField]
		[HutongGames.PlayMaker.Tooltip("Event that will be fired indicating the transition succeeded and should never try again")]
		public HutongGames.PlayMaker.FsmEvent transitionSuccess;
		
		/// <summary>
		/// The event that will be fired indicating this transition failed.
		/// </summary>
		[HutongGames.PlayMaker.RequiredField]
		[HutongGames.PlayMaker.Tooltip("Event that will be fired indicating the transition failed and hsould be tried again in the future")]
		public HutongGames.PlayMaker.FsmEvent transitionFailure;
		
		/// <summary>
		/// The event to continue upon entering this state
		/// </summary>
		[HutongGames.PlayMaker.RequiredField]
		[HutongGames.PlayMaker.Tooltip("Event to continue upon entering from the cycler")]
		public HutongGames.PlayMaker.FsmEvent continueEvent;

		/// <summary>
		/// The event to begin the module upon entering this state
		/// </summary>
		[HutongGames.PlayMaker.RequiredField]
		[HutongGames.PlayMaker.Tooltip("Event to continue upon entering from the cycler")]
		public HutongGames.PlayMaker.FsmEvent beginEvent;

		/// <summary>
		/// Whether or not we are listening for the ftue manager being paused
		/// </summary>
		private bool listening = false;

		/// <summary>
		/// Where the root FSM is located
		/// </summary>
		private PlayMakerFSM rootFSM;

		/// <summary>
		/// Called when enters the state.  Sends the appropriate event to the module or the root FSM
		/// </summary>
		public override void OnEnter()
		{
			base.OnEnter();

			// GetComponentInParent also checks the object itself, so starting from the parent
			// skips this module's own FSM.
			rootFSM = Fsm.GameObject.transform.parent.GetComponentInParent<PlayMakerFSM>();
			if(null == rootFSM)
			{
				UnityEngine.Debug.LogWarning("Failed to find root FSM inside a module entry");
				Finish ();
				return;
			}

			// Any named event other than beginEvent is a result from inside the module and goes to
			// the root FSM. No transition, or beginEvent, starts or resumes the module.
			if(null != Fsm.LastTransition && null != Fsm.LastTransition.FsmEvent && beginEvent != Fsm.LastTransition.FsmEvent)
			{
				//No longer need to listen... We received an event from the root fsm
				if(listening)
				{
					NrTSingleton<FtueSystem.Manager>.Instance.m_onManagerPauseChange.RemoveListener(OnFtuePaused);
					listening = false;
				}

				if(transitionSuccess == Fsm.LastTransition.FsmEvent)
				{
					NrTSingleton<FtueSystem.Manager>.Instance.SetCurrentModuleCompleted();
					// The saved state is skipped when it already matches the one the manager
					// holds.
					if(Fsm.PreviousActiveState.Name != NrTSingleton<FtueSystem.Manager>.Instance.GetCurrentModuleState())
					{
						NrTSingleton<FtueSystem.Manager>.Instance.SaveCurrentModule(Fsm.PreviousActiveState.Name);
					}
				}

				// The same event is forwarded to the root FSM.
				rootFSM.ChangeState(Fsm.LastTransition.FsmEvent);

				if(transitionSuccess == Fsm.LastTransition.FsmEvent)
				{
					// A completed module deactivates its own GameObject only after the root has
					// been told.
					Fsm.GameObject.SetActive(false);
				}
			}
			else
			{
				if(false == listening)
				{
					// While the module runs, a pause sends transitionFailure, which comes back
					// through this state to the root.
					NrTSingleton<FtueSystem.Manager>.Instance.m_onManagerPauseChange.AddListener(OnFtuePaused);
					listening = true;
				}

				var ev = continueEvent;
				// Resumes at the saved state. If SetState leaves the active state unchanged, the
				// module continues from the start instead.
				if(NrTSingleton<FtueSystem.Manager>.Instance.HasStartedCurrentModule())
				{
					var prev = Fsm.ActiveState;
					Fsm.SetState(NrTSingleton<FtueSystem.Manager>.Instance.GetCurrentModuleState());
					if(Fsm.ActiveState == prev)
					{
						Fsm.Event(ev);
					}
				}
				else
				{
					Fsm.Event(ev);
				}
			}
			

			Finish();

		}

		/// <summary>
		/// Called when the FTUE was paused.. Send a message to the cycler to reset itself
		/// </summary>
		/// <param name="paused">If set to <c>true</c> then we paused.</param>
		private void OnFtuePaused(bool paused)
		{
			if(paused)
			{
				// Resuming is handled by the cycler, so nothing is sent when paused is false.
				Fsm.Event(transitionFailure);
			}
		}
	}
}
