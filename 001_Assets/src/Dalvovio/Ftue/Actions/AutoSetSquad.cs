/*
 * Runs the squad dialog's auto formation as the squad change that the SurvivorSquadModify base
 * applies.
 */
namespace Dalvovio.Ftue.Actions
{
    [HutongGames.PlayMaker.ActionCategory("Dalvovio Functions")]
    [HutongGames.PlayMaker.Tooltip("Calls the \"AutoSetSquad\" function")]
    public class AutoSetSquad : SurvivorSquadModify
    {
        public override void DoAction(ManageSquadsDlg_UGUI manageSquads)
        {
            manageSquads.DoAutoFormation();
        }
    }
}
