/*
 * Fires onWaitFormEvent when the chosen form is loaded or closed, through listeners that
 * FormsManager_UGUI keeps per form id. The listener is held from state entry to exit.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using PROTOCOL;

namespace Dalvovio.Ftue.Actions
{
	[HutongGames.PlayMaker.ActionCategory("DalvovioFunctions")]
	[HutongGames.PlayMaker.Tooltip("Waits for a form to fire the specified event")]
	public class WaitFormEvent : HutongGames.PlayMaker.FsmStateAction
	{
		[HutongGames.PlayMaker.RequiredField]
		[HutongGames.PlayMaker.Tooltip("Event to be fired when the battle wave wipe completes")]
		public HutongGames.PlayMaker.FsmEvent onWaitFormEvent;
		
		/// <summary>
		/// LOADED or CLOSED picks which of the form manager's listener lists is used; form names
		/// the form to watch.
		/// </summary>
		public WaitFormEvent.FORM_EVENT formEvent = WaitFormEvent.FORM_EVENT.LOADED;
		public G_ID_UGUI form;
		
		public override void Reset ()
		{
			base.Reset ();
			this.onWaitFormEvent = null;
		}
		
		public override void OnEnter ()
		{
			base.OnEnter ();

			switch(this.formEvent)
			{
				case FORM_EVENT.LOADED:
					NrTSingleton<FormsManager_UGUI>.Instance.AddFormLoadedEventListener(this.form, OnEvent);
					break;
				case FORM_EVENT.CLOSED:
					NrTSingleton<FormsManager_UGUI>.Instance.AddFormClosedEventListener(this.form, OnEvent);
					break;
			}
						
			this.Finish();
		}
		
		public override void OnExit ()
		{
			base.OnExit ();
			
			// Removal uses the same formEvent and form as OnEnter. Changing either while the state
			// is active would leave the original listener registered.
			switch(this.formEvent)
			{
				case FORM_EVENT.LOADED:
					NrTSingleton<FormsManager_UGUI>.Instance.RemoveFormLoadedEventListener(this.form, OnEvent);
					break;
				case FORM_EVENT.CLOSED:
					NrTSingleton<FormsManager_UGUI>.Instance.RemoveFormClosedEventListener(this.form, OnEvent);
					break;
			}
		}
		
		public void OnEvent()
		{
			this.Fsm.Event(this.onWaitFormEvent);
		}
		
		public override string ErrorCheck ()
		{			
			if(this.onWaitFormEvent == null)
			{
				return "Need to set event!";
			}
			
			// NONE cannot be watched, so ErrorCheck rejects it.
			if(this.form == G_ID_UGUI.NONE)
			{
				return "Need to choose a form!";
			}
			
			return string.Empty;
		}
		
		public enum FORM_EVENT
		{
			LOADED,
			CLOSED,
		}
	}
}
