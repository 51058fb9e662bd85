/*
 * Switches battle auto mode off by acting only when the player's auto setting is AUTO. It finishes
 * at once either way.
 */
using UnityEngine;
using Dalvovio.Ftue.Actions;
using HutongGames.PlayMaker;
using GAME;

namespace Dalvovio.Ftue.Actions
{
	[HutongGames.PlayMaker.TooltipAttribute("Turn off auto-battle if it's currently on")]
	[HutongGames.PlayMaker.ActionCategory("Dalvovio Functions")]
	public class TurnOffAutoBattle : HutongGames.PlayMaker.FsmStateAction
	{
		public TurnOffAutoBattle ()
		{
		}
		
		public override void OnEnter ()
		{
			base.OnEnter ();
			this.TurnOff ();
			Finish ();
		}

		public void TurnOff()
		{
			// Without a running battle or the player's character info there is nothing to change,
			// so the method returns quietly.
			if ( Battle.BATTLE == null)
				return;
			NrMyCharInfo charInfo =  NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
			if (charInfo == null)
				return;
			
			// Only the AUTO setting is acted on. Skill input is reinitialised and
			// Send_GS_BATTLE_AUTO_REQ is called, while other settings are left alone.
			if ( charInfo.GetAutoBattle() == E_BF_AUTO_TYPE.AUTO) 
			{
				Battle.BATTLE.Init_BattleSkill_Input(true);
				Battle.BATTLE.Send_GS_BATTLE_AUTO_REQ();
			}
		}

	}
}
