using System;
using System.Collections.Generic;
using System.Linq;

namespace Dalvovio.Ftue.Actions 
{
	/// <summary>
	/// This class will quickly cycle through all available transitions until a success or failure is found.
	/// </summary>
	[HutongGames.PlayMaker.ActionCategory("Dalvovio")]
	[HutongGames.PlayMaker.Tooltip("Will go to the next event in the current state")]
	public class ModuleCycler : HutongGames.PlayMaker.FsmStateAction 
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
		[HutongGames.PlayMaker.Tooltip("Event that will be fired indicating the transition failed and hsould be tried again in the future")]
		[HutongGames.PlayMaker.RequiredField]
		public HutongGames.PlayMaker.FsmEvent transitionFailure;

		[HutongGames.PlayMaker.RequiredField]
		[HutongGames.PlayMaker.Tooltip("The event that is used for init... Will clear out the values and reload the cycle if it comes from this event.")]
		public HutongGames.PlayMaker.FsmEvent initEvent;

		/// <summary>
		/// The total time the cycler may check after receiving an update event
		/// </summary>
		[HutongGames.PlayMaker.Tooltip("The total time the cycler may check after receiving an update event")]
        public float totalCheckTime = 0.5f;

		/// <summary>
		/// Holds the list of remaining transitions for cycling.
		/// </summary>
		[NonSerialized]
		private List<HutongGames.PlayMaker.FsmTransition> remainingTransitions = null;

		/// <summary>
		/// Index of the transition tried last. -1 means the next Cycle starts from the first
		/// transition.
		/// </summary>
		[NonSerialized]
		private int curTransition = -1;

		/// <summary>
		/// Seconds left in which OnUpdate keeps retrying the cycle. Scene and form changes refill
		/// it to totalCheckTime.
		/// </summary>
		[NonSerialized]
		private float checkTimer = 0f;

		/// <summary>
		/// The listening for change flag.
		/// </summary>
		private bool listeningForChange = false;

		/// <summary>
		/// Flag specifying if we initialized this action (should only run once).
		/// </summary>
		private bool initialized = false;

		/// <summary>
		/// Reset this instance.
		/// </summary>
		public override void Reset()
		{
			base.Reset();

			transitionSuccess = null;
			transitionFailure = null;
			curTransition = -1;
			remainingTransitions = null;
		}

		/// <summary>
		/// Called when enters the state.  Builds the transition list and triggers Cycle.
		/// </summary>
		public override void OnEnter()
		{
			// Listeners are registered only on the first entry, so re-entering the state does not
			// register duplicates.
			if(false == initialized)
			{
				initialized = true;
				ListenForEvents();
			}

			base.OnEnter();

			// Arriving by initEvent drops the list so it is rebuilt from every transition of this
			// state.
			if(null != Fsm.LastTransition && Fsm.LastTransition.FsmEvent == initEvent)
			{
				ClearCycles();
			}

			// No module counts as current while the cycler chooses one.
			NrTSingleton<FtueSystem.Manager>.Instance.SetCurrentModule(null);

			// The list is kept across re-entries, so modules removed by OnModuleCompleted are not
			// tried again.
			if (null == remainingTransitions)
			{
				var transitionList = base.State.Transitions;
				remainingTransitions = new List<HutongGames.PlayMaker.FsmTransition>();
				foreach(var transition in transitionList)
				{
					remainingTransitions.Add (transition);
				}
			}

            Cycle();
		}

        public override void OnUpdate()
        {
            base.OnUpdate();

			// While the timer runs and no attempt is pending, a new pass starts each frame. 0.5
			// seconds at 60 frames per second gives about 30 frames.
			if(0f < checkTimer)
			{
				checkTimer -= UnityEngine.Time.deltaTime;
				if(-1 == curTransition)
				{
					Cycle ();
				}
			}
        }

		public override string ErrorCheck()
		{
			if(HutongGames.PlayMaker.FsmEvent.IsNullOrEmpty(transitionSuccess) ||
				HutongGames.PlayMaker.FsmEvent.IsNullOrEmpty(transitionFailure) ||
				HutongGames.PlayMaker.FsmEvent.IsNullOrEmpty(initEvent))
			{
				return "Action needs events for the transition success and failure";
			}

			if(initEvent == transitionSuccess ||
				initEvent == transitionFailure)
			{
				return "Init Event cannot be one of the transition events!";
			}

			return string.Empty;
		}

		/// <summary>
		/// Cycle this instance.
		/// </summary>
		private void Cycle()
		{
			// Nothing left to try, or the FTUE is paused: stay idle until an event calls Cycle
			// again.
			if(0 == remainingTransitions.Count || NrTSingleton<FtueSystem.Manager>.Instance.IsPaused())
			{
				return;
			}

			// With 3 transitions, calls try indexes 0, 1 and 2. The fourth call resets to -1 and
			// waits for a change event.
			curTransition++;

			if(curTransition >= remainingTransitions.Count && 0 != remainingTransitions.Count)
			{
				curTransition = -1;
				listeningForChange = true;
				return;
			}
			else if(0 != remainingTransitions.Count)
			{
				var transition = remainingTransitions[curTransition];
				var ev = transition.FsmEvent;
				// Firing leaves this state. When the module fails back here, OnEnter calls Cycle
				// and moves on to the next index.
				Fsm.Event(ev);
				Finish ();
			}

		}

		/// <summary>
		/// Clear the Cycles.
		/// </summary>
		private void ClearCycles()
		{
			curTransition = -1;
			checkTimer = totalCheckTime;
			remainingTransitions = null;
		}

		/// <summary>
		/// Called when a change event is fired off.
		/// </summary>
		private void OnCycleEvent()
		{
			// Any change refills the retry window, even when no pass is waiting.
			checkTimer = totalCheckTime;

			if(false == listeningForChange)
			{
				return;
			}

			listeningForChange = false;
			Cycle();
		}

		/// <summary>
		/// Called when the scene changes.
		/// </summary>
		/// <param name="sceneType">Scene type.</param>
		private void OnSceneChangeEvent(Teldetec.Framework.Stage.Scene.Type sceneType)
		{
			OnCycleEvent();
		}

		/// <summary>
		/// Adds our event listeners
		/// </summary>
		private void ListenForEvents()
		{
			Main.s_sceneChangeEvent.AddListener(OnSceneChangeEvent);
			// Form loads and form closes both count as change events.
			NrTSingleton<FormsManager_UGUI>.Instance.AddFormLoadedEventListener(G_ID_UGUI.NONE, OnCycleEvent);
			NrTSingleton<FormsManager_UGUI>.Instance.AddFormClosedEventListener(G_ID_UGUI.NONE, OnCycleEvent);
			NrTSingleton<FtueSystem.Manager>.Instance.m_onManagerPauseChange.AddListener(OnManagerPause);
			NrTSingleton<FtueSystem.Manager>.Instance.m_onModuleCompletedEvent.AddListener(OnModuleCompleted);
		}

		/// <summary>
		/// Called when the manager is paused. We need to be able to resume after.
		/// </summary>
		/// <param name="paused">paused.</param>
		private void OnManagerPause(bool paused)
		{
			// Pausing or resuming restarts the pass from the first transition with no current
			// module.
			curTransition = -1;
			checkTimer = totalCheckTime;
			NrTSingleton<FtueSystem.Manager>.Instance.SetCurrentModule(null);

			if(paused)
			{
				//Leave ourselves loaded. When we resume we'll try to reload.
				return;
			}

			Cycle();
		}

		/// <summary>
		/// Called when a module is complete... Removed from list in case the FTUE was saved.
		/// </summary>
		/// <param name="moduleName">Module name.</param>
		private void OnModuleCompleted(string moduleName)
		{
			// Removes every transition whose target state has the completed module's name. --i
			// offsets the shift caused by RemoveAt.
			for(int i = 0; i < remainingTransitions.Count; ++i)
			{
				var transition = remainingTransitions[i];
				if(moduleName == transition.ToState)
				{
					remainingTransitions.RemoveAt(i);
					--i;
				}
			}

			// The next pass starts from the front of the shortened list.
			curTransition = -1;
		}
	}


}
