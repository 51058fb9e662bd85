/*
 * Waits for the battle-ended event from NrReceiveGame and fires onWinnerEvent or onLoserEvent
 * depending on whether the reported ally equals winningAlly. The listener is added on entry and
 * removed on exit, and the action finishes at once.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using PROTOCOL;

namespace Dalvovio.Ftue.Actions
{
	[HutongGames.PlayMaker.ActionCategory("DalvovioFunctions")]
	[HutongGames.PlayMaker.Tooltip("Waits for the battle to fire an end event")]
	public class WaitBattleOverEvent : HutongGames.PlayMaker.FsmStateAction
	{
		[HutongGames.PlayMaker.RequiredField]
		[HutongGames.PlayMaker.Tooltip("Event to be fired when the selected ally wins")]
		public HutongGames.PlayMaker.FsmEvent onWinnerEvent = null;
		
		[HutongGames.PlayMaker.RequiredField]
		[HutongGames.PlayMaker.Tooltip("Event to be fired when the selected ally loses")]
		public HutongGames.PlayMaker.FsmEvent onLoserEvent = null;
		
		public eBATTLE_ALLY winningAlly = eBATTLE_ALLY.TEAM_ALLY_1;
		
		public override void Reset ()
		{
			base.Reset ();
			this.onWinnerEvent = null;
		}
		
		public override void OnEnter ()
		{
			base.OnEnter ();
		
			NrReceiveGame.s_battleEndedEvent.AddListener(this.OnEvent);
						
			this.Finish();
		}
		
		public override void OnExit ()
		{
			base.OnExit ();
			
			NrReceiveGame.s_battleEndedEvent.RemoveListener(this.OnEvent);
		}
		
		public void OnEvent(int ally)
		{
			// Any reported value other than winningAlly counts as a loss. An unset event in the
			// chosen branch means nothing fires.
			if((int)this.winningAlly == ally)
			{
				if(this.onWinnerEvent != null)
				{
					this.Fsm.Event(this.onWinnerEvent);
				}
			}
			else
			{
				if(this.onLoserEvent != null)
				{
					this.Fsm.Event(this.onLoserEvent);
				}
			}
		}
		
		public override string ErrorCheck ()
		{
			// Passes when at least one of the two events is set, because OnEvent skips a null one.
			if(this.onWinnerEvent == null &&
				this.onLoserEvent == null)
			{
				return "Need to set event!";
			}
			
			if(this.winningAlly != eBATTLE_ALLY.TEAM_ALLY_1 && 
			    this.winningAlly != eBATTLE_ALLY.TEAM_ALLY_2)
			{
				return "Only set it to one of the allies!";
			}
			
			return string.Empty;
		}
	}
}
