/*
 * Empties a squad by asking the squad dialog to remove the survivor at each slot index from 0
 * through 8 in turn.
 */
namespace Dalvovio.Ftue.Actions
{
    using UnityEngine;

    [HutongGames.PlayMaker.ActionCategory("Dalvovio Functions")]
    [HutongGames.PlayMaker.Tooltip("Tries to clear the survivors on the given squad")]
    public class ClearSurvivorFromSquad : SurvivorSquadModify
    {
        public override void DoAction(ManageSquadsDlg_UGUI manageSquads)
        {
            for(int i = 0; i < 9; ++i)
            {
                manageSquads.RemoveSurvivor(i);
            }
        }
    }
}
