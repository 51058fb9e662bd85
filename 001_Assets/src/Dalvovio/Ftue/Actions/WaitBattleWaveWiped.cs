/*
 * Fires onBattleWaveWiped when the current battle reports that its wave wipe has finished. The
 * listener is held from state entry to exit.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace Dalvovio.Ftue.Actions
{
	[HutongGames.PlayMaker.ActionCategory("DalvovioFunctions")]
	[HutongGames.PlayMaker.Tooltip("Fires an event when the battle wave wipe completes")]
	public class WaitBattleWaveWiped : HutongGames.PlayMaker.FsmStateAction
	{
		[HutongGames.PlayMaker.Tooltip("Event to be fired when the battle wave wipe completes")]
		[HutongGames.PlayMaker.RequiredField]
		public HutongGames.PlayMaker.FsmEvent onBattleWaveWiped;
		
		public override void Reset ()
		{
			base.Reset ();
			this.onBattleWaveWiped = null;
		}
		
		public override void OnEnter ()
		{
			base.OnEnter ();
			
			// With no battle running, nothing is subscribed and this action never fires its event.
			// OnExit checks again because the battle may be gone by then.
			if( Battle.BATTLE != null)
			{
				Battle.BATTLE.m_waveWipeFinishedEvent.AddListener(this.OnWiped);
			}
			
			this.Finish();
		}
		
		public override void OnExit ()
		{
			base.OnExit ();
			
			if( Battle.BATTLE != null)
			{
				Battle.BATTLE.m_waveWipeFinishedEvent.RemoveListener(this.OnWiped);
			}
		}
		
		public void OnWiped()
		{
			this.Fsm.Event(this.onBattleWaveWiped);
		}
		
		public override string ErrorCheck ()
		{
			if(this.onBattleWaveWiped == null)
			{
				return "Need to set event!";
			}
			
			return string.Empty;
		}
	}
}
