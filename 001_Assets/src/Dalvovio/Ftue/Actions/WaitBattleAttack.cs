/*
 * Listens for attack orders from battle characters and fires onEvent when the ally reported with
 * an order equals allyGettingHit. Listeners go on NkBattleChar's static skill and/or execute order
 * events in OnEnter, chosen by toListenTo, and come off in OnExit. The action finishes at once, so
 * the state keeps listening until it is left.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace Dalvovio.Ftue.Actions
{
	[HutongGames.PlayMaker.ActionCategory("DalvovioFunctions")]
	[HutongGames.PlayMaker.Tooltip("Fires an event when the a character attacks another of the specified ally")]
	public class WaitBattleAttack : HutongGames.PlayMaker.FsmStateAction
	{
		[HutongGames.PlayMaker.RequiredField]
		[HutongGames.PlayMaker.Tooltip("Event to be fired when a character is attacked")]
		public HutongGames.PlayMaker.FsmEvent onEvent;
		public eBATTLE_ALLY allyGettingHit = eBATTLE_ALLY.TEAM_ALLY_1;
		/// <summary>
		/// Picks which of the two static order events are subscribed; BOTH adds the same handler to
		/// each.
		/// </summary>
		public TO_LISTEN toListenTo = TO_LISTEN.BOTH;
		
		public enum TO_LISTEN
		{
			BOTH,
			SKILL,
			EXECUTE,
		}
		
		public override void Reset ()
		{
			base.Reset ();
			this.onEvent = null;
		}
		
		public override void OnEnter ()
		{
			base.OnEnter ();

			switch(this.toListenTo)
			{
				case TO_LISTEN.BOTH:
					// With BOTH, one attack that raises both events can fire onEvent twice.
					NkBattleChar.s_executeOrderEvent.AddListener(this.OnEvent);
					NkBattleChar.s_skillOrderEvent.AddListener(this.OnEvent);
					break;
				case TO_LISTEN.SKILL:
					NkBattleChar.s_skillOrderEvent.AddListener(this.OnEvent);
					break;
				case TO_LISTEN.EXECUTE:
					NkBattleChar.s_executeOrderEvent.AddListener(this.OnEvent);
					break;					
			}			
						
			this.Finish();
		}
		
		public override void OnExit ()
		{
			base.OnExit ();

			// This switch mirrors the one in OnEnter so each listener that was added is removed.
			// Otherwise the static events would keep calling this action after its state ends.
			switch(this.toListenTo)
			{
				case TO_LISTEN.BOTH:
					NkBattleChar.s_executeOrderEvent.RemoveListener(this.OnEvent);
					NkBattleChar.s_skillOrderEvent.RemoveListener(this.OnEvent);
					break;
				case TO_LISTEN.SKILL:
					NkBattleChar.s_skillOrderEvent.RemoveListener(this.OnEvent);
					break;
				case TO_LISTEN.EXECUTE:
					NkBattleChar.s_executeOrderEvent.RemoveListener(this.OnEvent);
					break;
			}
		}
		
		/// <summary>
		/// ally is compared with the enum's int value. For example, with allyGettingHit set to
		/// TEAM_ALLY_1, an order reported for TEAM_ALLY_2 is ignored.
		/// </summary>
		public void OnEvent(int ally)
		{
			if(ally == (int)this.allyGettingHit)
			{
				this.Fsm.Event(this.onEvent);
			}
		}
		
		public override string ErrorCheck ()
		{
			if(FsmEvent.IsNullOrEmpty(this.onEvent))
			{
				return "Need to set event!";
			}
			
			// Only the two team values are accepted, since OnEvent compares against a single team.
			if(this.allyGettingHit != eBATTLE_ALLY.TEAM_ALLY_1 && 
				this.allyGettingHit != eBATTLE_ALLY.TEAM_ALLY_2)
			{
				return "Only set it to one of the allies!";
			}
			
			return string.Empty;
		}
	}
}
