using UnityEngine;

namespace Dalvovio.Ftue.Actions
{
	/// <summary>
	/// This action sets an internal timer and sends an event to the ftue when the wait has been completed
	/// </summary>
	[HutongGames.PlayMaker.ActionCategory("Dalvovio")]
	[HutongGames.PlayMaker.Tooltip("Starts a timer which will fire the event specified when the time runs out")]
	public class DelayNextAction : HutongGames.PlayMaker.FsmStateAction 
	{
		[HutongGames.PlayMaker.RequiredField]
		public HutongGames.PlayMaker.FsmEvent sendEvent;

		[HutongGames.PlayMaker.RequiredField]
		public HutongGames.PlayMaker.FsmFloat timeInSeconds = 0.0f;

		protected float countDown = 0f;
		
		/// <summary>
		/// Reset this instance.
		/// </summary>
		public override void Reset()
		{
			base.Reset();
			sendEvent = null;
			timeInSeconds = 0.0f;
		}

		/// <summary>
		/// On enter, we start the clock
		/// </summary>
		public override void OnEnter()
		{
            base.OnEnter();
			countDown = timeInSeconds.Value;
		}

		/// <summary>
		/// Raises the update event and checks if we can quit.
		/// </summary>
		public override void OnUpdate()
		{
            base.OnUpdate();

			// With no event set, the countdown never runs, so this action never finishes by
			// itself.
			if(null == sendEvent)
			{
				return;
			}

			// The countdown drops once per frame. For example, 2 seconds at 60 frames per second
			// runs out after about 120 updates.
			countDown -= Time.deltaTime;

			// A zero or negative time fires on the first update, not during OnEnter.
			if(countDown <= 0f)
			{
				Fsm.Event(sendEvent);
				Finish();
			}
		}
	}
}
