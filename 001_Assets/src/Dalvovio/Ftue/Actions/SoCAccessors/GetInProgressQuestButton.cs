/*
 * Returns the side quest list's entry object for an in-progress quest with the given questId, or
 * null when the quest list dialog cannot be found.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using UnityEngine.UI;

namespace Dalvovio.Ftue.Actions.SoCAccessors
{
    [HutongGames.PlayMaker.Tooltip("Gets an in progress quest button")]
    [ActionCategory("Dalvovio SoC Accessors")]
    public class GetInProgressQuestButton : FtueObjAccessor
    {
        public int questId;

        protected override GameObject FindGameObject()
        {
            QuestListDlg_UGUI dlg = (QuestListDlg_UGUI)FormsManager_UGUI.Instance.GetForm( G_ID_UGUI.SIDEQUESTLIST_DLG );
            if (dlg == null)
                return null;  

            // Uses the same dialog as the completed-quest accessor but asks for the in-progress
            // entry.
            return dlg.GetInProgressGameObject(questId);
        }

    }
}
