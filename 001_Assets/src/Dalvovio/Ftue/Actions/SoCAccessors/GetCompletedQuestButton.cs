/*
 * Returns the side quest list's entry object for a completed quest with the given questId, or null
 * when the quest list dialog cannot be found.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using UnityEngine.UI;

namespace Dalvovio.Ftue.Actions.SoCAccessors
{
    [ActionCategory("Dalvovio SoC Accessors")]
    [HutongGames.PlayMaker.Tooltip("Gets a completed quest button")]
    public class GetCompletedQuestButton : FtueObjAccessor
    {
        public int questId;

        protected override GameObject FindGameObject()
        {
            QuestListDlg_UGUI dlg = (QuestListDlg_UGUI)FormsManager_UGUI.Instance.GetForm( G_ID_UGUI.SIDEQUESTLIST_DLG );
            if (dlg == null)
                return null;  

            // questId is passed through unchecked, because this class adds no ErrorCheck.
            return dlg.GetCompletedGameObject(questId);
        }

    }
}
