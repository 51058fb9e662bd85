/*
 * Gets a gear button from the battle control form by gearID. It returns null when the form manager
 * returns no battle control form.
 */
using UnityEngine;

namespace Dalvovio.Ftue.Actions.SoCAccessors
{
	[HutongGames.PlayMaker.ActionCategory("Dalvovio SoC Accessors")]
	[HutongGames.PlayMaker.Tooltip("Gets the gear button in the battle screen based on the id")]
	public class GetBattleGearButton : FtueObjAccessor
	{
		public int gearID = 0;
		
		protected override GameObject FindGameObject ()
		{
			Battle_Control_Dlg_UGUI battleHud = (Battle_Control_Dlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.BATTLE_CONTROL_DLG);
			if(battleHud == null)
			{
				return null;
			}
			
			return battleHud.GetGearButton(this.gearID);
		}
	}
}
