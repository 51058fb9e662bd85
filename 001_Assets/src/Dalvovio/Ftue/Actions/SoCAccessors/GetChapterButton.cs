/*
 * Returns the campaign dialog's object for the chapter at chapterIndex, or null when the dialog
 * cannot be found.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using NxJSON;

namespace Dalvovio.Ftue.Actions.SoCAccessors
{
    [HutongGames.PlayMaker.Tooltip("Gets the chapter button")]
    [ActionCategory("Dalvovio SoC Accessors")]
    public class GetChapterButton : FtueObjAccessor
    {
        public int chapterIndex;

        protected override GameObject FindGameObject()
        {
            CampaignDlg_UGUI campaignDlg = (CampaignDlg_UGUI)FormsManager_UGUI.Instance.GetForm( G_ID_UGUI.CAMPAIGN_DLG );

            if(campaignDlg == null)
                return null;

            return campaignDlg.GetChapterGameObject(chapterIndex);
        }

        public override string ErrorCheck()
        {
            // Negative indexes are rejected before the base checks run, and no upper bound is
            // checked here.
            if (chapterIndex < 0)
                return "Cannot be a negative index";

            return base.ErrorCheck();
        }
    }
}
