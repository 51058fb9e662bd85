/*
 * Waits for the black market form to report received crates. It can copy the ids of soldier
 * rewards into outIds, then fires onWaitEvent. The listener is held from state entry to exit.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using System.Collections.Generic;
using PROTOCOL.GAME;
using PROTOCOL;

namespace Dalvovio.Ftue.Actions
{
	[HutongGames.PlayMaker.ActionCategory("DalvovioFunctions")]
	[HutongGames.PlayMaker.Tooltip("Waits for the black market to be interactable")]
	public class WaitCrateDropEvent : HutongGames.PlayMaker.FsmStateAction
	{
		[HutongGames.PlayMaker.RequiredField]
		[HutongGames.PlayMaker.Tooltip("Event to be fired when the battle wave wipe completes")]
		public HutongGames.PlayMaker.FsmEvent onWaitEvent;
		
		/// <summary>
		/// Selects which reward kind is collected; SOLDIER is the only value.
		/// </summary>
		public WaitCrateDropEvent.REWARD_TYPE rewardType = WaitCrateDropEvent.REWARD_TYPE.SOLDIER;
		
		/// <summary>
		/// Optional int array that receives the collected ids; when it is unset, only the event
		/// fires.
		/// </summary>
		[HutongGames.PlayMaker.ArrayEditor(VariableType.Int)]
		public HutongGames.PlayMaker.FsmArray outIds = null;
		
		public override void Reset ()
		{
			base.Reset ();
			this.onWaitEvent = null;
		}
		
		public override void OnEnter ()
		{
			base.OnEnter ();
			
			BlackMarketDlg_UGUI blackMarketDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.BLACK_MARKET_DLG) as BlackMarketDlg_UGUI;
			// If the black market form is not open on entry, nothing is subscribed.
			if(blackMarketDlg != null)
			{
				blackMarketDlg.m_blackMarketCratesReceived.AddListener(this.OnEvent);
			}
					
			this.Finish();
		}
		
		public override void OnExit ()
		{
			base.OnExit ();
			BlackMarketDlg_UGUI blackMarketDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.BLACK_MARKET_DLG) as BlackMarketDlg_UGUI;
			if(blackMarketDlg != null)
			{
				blackMarketDlg.m_blackMarketCratesReceived.RemoveListener(this.OnEvent);
			}
		}
		
		public void OnEvent(List<BlackMarketDlg_UGUI.BlackMarketCrate> crates)
		{
			if(this.outIds != null)
			{
				List<int> serialList = new List<int>();
				foreach(BlackMarketDlg_UGUI.BlackMarketCrate crate in crates)
				{
					foreach(object o in crate.rewards)
					{
						// Only SOLDIER is handled: each reward that is a GACHA_REWARD_SOLDIER adds
						// its i32CharKind, and other rewards are skipped. For example, crates
						// holding soldiers of kinds 5 and 7 plus one non-soldier reward give [5,
						// 7].
						switch(this.rewardType)
						{
						case REWARD_TYPE.SOLDIER:
							GACHA_REWARD_SOLDIER solDrop = o as GACHA_REWARD_SOLDIER;
							if(solDrop != null)
							{
								serialList.Add(solDrop.i32CharKind);
							}
							break;
						}
					}
				}			   
				
				// The array's contents are replaced on every event, and an empty list yields an
				// empty array. The FSM event fires whether or not outIds is set.
				this.outIds.intValues = serialList.ToArray();
			}
			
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
		
		public enum REWARD_TYPE
		{
			SOLDIER,
		}
	}
}
