/*
 * Removes the survivor at one grid position from the squad, casting the SQUAD_GRID_POS value to
 * the slot index the squad dialog takes. The position defaults to CENTER.
 */
namespace Dalvovio.Ftue.Actions
{
    using UnityEngine;

    [HutongGames.PlayMaker.Tooltip("Tries to remove the survivor at the given position")]
    [HutongGames.PlayMaker.ActionCategory("Dalvovio Functions")]
    public class RemoveSurvivorFromSquad : SurvivorSquadModify
    {
        public SquadManager.SQUAD_GRID_POS pos = SquadManager.SQUAD_GRID_POS.CENTER;

        public override void DoAction(ManageSquadsDlg_UGUI manageSquads)
        {
            manageSquads.RemoveSurvivor((int)pos);
        }
    }
}
