/*
 * Fires onBlackMarketReady once the BlackMarketManager reports ready. It fires at once if the
 * manager is already ready, and otherwise waits for the manager's ready event.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using PROTOCOL.GAME;
using PROTOCOL;

namespace Dalvovio.Ftue.Actions
{
	[HutongGames.PlayMaker.ActionCategory("DalvovioFunctions")]
	[HutongGames.PlayMaker.Tooltip("Fires an event when the Black Market is ready (has received required data from the server)")]
	public class WaitBlackMarketReady : HutongGames.PlayMaker.FsmStateAction
	{
		[HutongGames.PlayMaker.RequiredField]
		[HutongGames.PlayMaker.Tooltip("Event to be fired when the Black Market is ready")]
		public HutongGames.PlayMaker.FsmEvent onBlackMarketReady = null;
		/// <summary>
		/// Records whether a listener was added, so OnExit removes one only in that case.
		/// </summary>
		private bool m_bDidSubscribeToEvent = false;
		
		public override void Reset ()
		{
			base.Reset ();
			this.onBlackMarketReady = null;
		}
		
		public override void OnEnter ()
		{
			base.OnEnter ();
			
			// If the manager is already ready, the event is sent during OnEnter without
			// subscribing.
			if(NrTSingleton<BlackMarketManager>.Instance.IsReady()  == true)
			{
				this.OnReady();
			}
			else
			{
				this.m_bDidSubscribeToEvent = true;
				NrTSingleton<BlackMarketManager>.Instance.onBlackMarketReady.AddListener(this.OnReady);
			}
						
			this.Finish();
		}
		
		public override void OnExit ()
		{
			base.OnExit ();
			
			if(this.m_bDidSubscribeToEvent == true)
			{
				NrTSingleton<BlackMarketManager>.Instance.onBlackMarketReady.RemoveListener(this.OnReady);
			}
		}
		
		public void OnReady()
		{
			this.Fsm.Event(this.onBlackMarketReady);
		}
	}
}
