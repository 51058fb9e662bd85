/*
 * Fires onWaitEvent when the black market form raises its crates-interactable event. The listener
 * is held from state entry to exit.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace Dalvovio.Ftue.Actions
{	
	[HutongGames.PlayMaker.ActionCategory("DalvovioFunctions")]
	[HutongGames.PlayMaker.Tooltip("Waits for the black market to be interactable")]
	public class WaitBlackMarketInteractable : HutongGames.PlayMaker.FsmStateAction
	{
		[HutongGames.PlayMaker.RequiredField]
		[HutongGames.PlayMaker.Tooltip("Event to be fired when the battle wave wipe completes")]
		public HutongGames.PlayMaker.FsmEvent onWaitEvent;
		
		
		public override void Reset ()
		{
			base.Reset ();
			this.onWaitEvent = null;
		}
		
		public override void OnEnter ()
		{
			base.OnEnter ();
			
			BlackMarketDlg_UGUI blackMarketDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.BLACK_MARKET_DLG) as BlackMarketDlg_UGUI;
			// If the black market form is not open on entry, nothing is subscribed and the event
			// never fires from this action.
			if(blackMarketDlg != null)
			{
				blackMarketDlg.m_cratesInteractable.AddListener(this.OnEvent);
			}
					
			this.Finish();
		}
		
		public override void OnExit ()
		{
			base.OnExit ();
			// The form is looked up again on exit. If it has been closed by then, removal is
			// skipped.
			BlackMarketDlg_UGUI blackMarketDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.BLACK_MARKET_DLG) as BlackMarketDlg_UGUI;
			if(blackMarketDlg != null)
			{
				blackMarketDlg.m_cratesInteractable.RemoveListener(this.OnEvent);
			}
		}
		
		public void OnEvent()
		{
			this.Fsm.Event(this.onWaitEvent);
		}
	
		public override string ErrorCheck ()
		{			
			if(this.onWaitEvent == null)
			{
				return "Need to set event!";
			}
			
			return string.Empty;
		}
	}
}
