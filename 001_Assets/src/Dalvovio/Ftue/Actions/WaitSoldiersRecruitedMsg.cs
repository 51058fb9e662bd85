/*
 * Fires onWaitEvent when a soldier-recruit acknowledgement arrives. For any class other than
 * INSTALLATION, it also fires at once on entry if the player already has a soldier of
 * soldierClassType.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using PROTOCOL;
using GAME;

namespace Dalvovio.Ftue.Actions
{
	[HutongGames.PlayMaker.ActionCategory("DalvovioFunctions")]
	[HutongGames.PlayMaker.Tooltip("Waits for a soldier to be recruited")]
	public class WaitSoldiersRecruitedMsg : HutongGames.PlayMaker.FsmStateAction
	{
		[HutongGames.PlayMaker.RequiredField]
		[HutongGames.PlayMaker.Tooltip("The class type of the soldier we're waiting to be recruited")]
		public eCHARKIND_CLASS soldierClassType = eCHARKIND_CLASS.INSTALLATION;
		
		[HutongGames.PlayMaker.RequiredField]
		[HutongGames.PlayMaker.Tooltip("Event to be fired when the soldier is recruited")]
		public HutongGames.PlayMaker.FsmEvent onWaitEvent = null;
		
		public override void Reset ()
		{
			base.Reset ();
			this.onWaitEvent = null;
		}
		
		public override void OnEnter ()
		{
			base.OnEnter ();
			
			// The listener is added before the count check. An event fired at once on entry can
			// therefore be followed by another one when a recruit acknowledgement arrives.
			NrReceiveGame.s_soldierRecruitAckEvent.AddListener(this.OnEvent);
			
			// INSTALLATION skips the count check, so only the acknowledgement triggers the event.
			if(this.soldierClassType != eCHARKIND_CLASS.INSTALLATION)
			{
				// Person info 1 is used as the user's record. A count of at least one fires the
				// event immediately.
				NrPersonInfoUser userPersonInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1);
				int class1count = userPersonInfo.GetSoldierCountByClassType(this.soldierClassType);
				
				if (class1count >= 1)
				{
					this.OnEvent();
				}
			}
			
			this.Finish();
		}
		
		public override void OnExit ()
		{
			base.OnExit ();
			
			NrReceiveGame.s_soldierRecruitAckEvent.RemoveListener(this.OnEvent);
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
