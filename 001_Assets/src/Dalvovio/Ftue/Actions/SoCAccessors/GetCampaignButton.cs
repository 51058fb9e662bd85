/*
 * Returns the first button under an active child of the territory view's campaign tag object, so
 * the tutorial can point at it, or null when the dialog or a button is missing.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using UnityEngine.UI;

namespace Dalvovio.Ftue.Actions.SoCAccessors
{
    [HutongGames.PlayMaker.Tooltip("Gets the campaign button")]
    [ActionCategory("Dalvovio SoC Accessors")]
    public class GetCampaignButton : FtueObjAccessor
    {
        protected override GameObject FindGameObject()
        {
            TerritoryViewDlg_UGUI territoryDlg = (TerritoryViewDlg_UGUI)FormsManager_UGUI.Instance.GetForm( G_ID_UGUI.TERRITORY_VIEW_DLG );

            if( territoryDlg == null)
                return null;

            // Start to find the campaign button
            GameObject objCampaignBtn = territoryDlg.PVETagGo;
            // The search goes on only when the tag object exists and has no Button of its own,
            // since the button is looked for among its children.
            if(null == objCampaignBtn || null != objCampaignBtn.GetComponent<Button>())
                return null;

            //Get camp button
            for( int i = 0,  childCount = objCampaignBtn.transform.childCount; i < childCount; i++)
            {
                GameObject childObj = objCampaignBtn.transform.GetChild(i).gameObject;
                if(null == childObj || !childObj.activeInHierarchy)
                    continue;

                // Searches the active child and its descendants, and children are scanned in
                // hierarchy order, so the first match wins.
                Button button = childObj.GetComponentInChildren<Button>();
                if(null == button || null == button.gameObject)
                    continue;

                return button.gameObject;
            }

            //Return null if fail
            return null;
        }
    }
}
