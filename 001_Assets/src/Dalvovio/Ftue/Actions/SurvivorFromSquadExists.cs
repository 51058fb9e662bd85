/*
 * Checks whether the manage squads form holds a soldier at grid position pos for the squad set up
 * by SurvivorSquadModify, and fires existsEvent or notExistsEvent.
 */
using UnityEngine;
using Dalvovio.Ftue.Actions;
using HutongGames.PlayMaker;
using GAME;

namespace Dalvovio.Ftue.Actions
{	
	[HutongGames.PlayMaker.ActionCategory("Dalvovio Functions")]
	[HutongGames.PlayMaker.Tooltip("Determines if there is a soldier for the given squad")]
	public class SurvivorFromSquadExists : SurvivorSquadModify
	{
		public HutongGames.PlayMaker.FsmEvent existsEvent = null;
		public HutongGames.PlayMaker.FsmEvent notExistsEvent = null;
		public SquadManager.SQUAD_GRID_POS pos = SquadManager.SQUAD_GRID_POS.CENTER;

		public override void DoAction (ManageSquadsDlg_UGUI manageSquads)
		{
			// pos is cast to int as the grid index. Exactly one branch runs, and an unset event in
			// that branch means nothing fires.
			if(manageSquads.GetSolInfoFromGridPos((int)this.pos) != null)
			{
				if(this.existsEvent != null)
				{
					this.Fsm.Event(existsEvent);
				}
			}
			else
			{
				if(this.notExistsEvent != null)
				{
					this.Fsm.Event(notExistsEvent);
				}
			}
		}
	}
}
