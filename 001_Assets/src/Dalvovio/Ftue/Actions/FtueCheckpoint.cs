using System.Linq;

namespace Dalvovio.Ftue.Actions
{
	/// <summary>
	/// This action marks a checkpoint in the ftue and saves the current module state
	/// </summary>
	[HutongGames.PlayMaker.ActionCategory("Dalvovio")]
	[HutongGames.PlayMaker.Tooltip("Marks a keypoint in the ftue; saves the state data of the current module *SHOULD BE THE FIRST ACTION IN THE LIST*")]
	public class FtueCheckpoint : HutongGames.PlayMaker.FsmStateAction 
	{
		/// <summary>
		/// The event previously fired when coming from a natural direction
		/// </summary>
		[HutongGames.PlayMaker.RequiredField]
		[HutongGames.PlayMaker.Tooltip("Specifies what event we should come from in a normal case, not from a saved case... Typically the \"Continue\" event is used.")]
		public HutongGames.PlayMaker.FsmEvent previousContinueEvent;

		/// <summary>
		/// The event to fire when coming from a natural direction
		/// </summary>
		[HutongGames.PlayMaker.RequiredField]
		[HutongGames.PlayMaker.Tooltip("If the last event was the previousContinueEvent, then what event should we fire, skipping all content below this action?")]
		public HutongGames.PlayMaker.FsmEvent fromContinueEvent;
		
		/// <summary>
		/// The event to fire when coming from the checkpoint
		/// </summary>
		[HutongGames.PlayMaker.RequiredField]
		[HutongGames.PlayMaker.Tooltip("The event that will fire if the checkpoint was loaded from the ftue manager")]
		public HutongGames.PlayMaker.FsmEvent fromCheckpointEvent;

		/// <summary>
		/// Reset this instance.
		/// </summary>
		public override void Reset()
		{
			base.Reset();

			previousContinueEvent = null;
			fromContinueEvent = null;
		}

		/// <summary>
		/// Called when enters the state.  Saves the checkpoint and fires the matching event.
		/// </summary>
		public override void OnEnter()
		{
			base.OnEnter();

			// Arriving by previousContinueEvent is normal play: this state is saved as the
			// checkpoint and content below is skipped. Any other arrival, including the first
			// state with no transition, counts as a load from a checkpoint and saves nothing.
			if(null != Fsm.LastTransition && previousContinueEvent == Fsm.LastTransition.FsmEvent)
			{
				// The saved value is the name of the state holding this action, which is what the
				// manager resumes to.
				NrTSingleton<FtueSystem.Manager>.Instance.SaveCurrentModule(State.Name);
				Fsm.Event(fromContinueEvent);
			}
			else if(null != fromCheckpointEvent)
			{
				// If fromCheckpointEvent is unset, the action just finishes and later actions in
				// the state run.
				Fsm.Event(fromCheckpointEvent);
			}
			Finish();
		}		
	}
}
