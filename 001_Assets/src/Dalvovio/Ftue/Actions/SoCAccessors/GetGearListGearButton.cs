/*
 * Returns the button for a gear item in the gear selector dialog, or null when that dialog cannot
 * be found.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using UnityEngine.UI;

namespace Dalvovio.Ftue.Actions.SoCAccessors
{
    [HutongGames.PlayMaker.Tooltip("Gets the gear button in the gear list screen based on the index")]
    [ActionCategory("Dalvovio SoC Accessors")]
    public class GetGearListGearButton : FtueObjAccessor
    {
        public int gearID;

        protected override GameObject FindGameObject()
        {
            GearItemSelectorDlg_UGUI dlg = (GearItemSelectorDlg_UGUI)FormsManager_UGUI.Instance.GetForm( G_ID_UGUI.GEAR_ITEM_SELECTOR_DLG );
            if(dlg == null)
                return null;
            
            // gearID is passed to the dialog unchecked, because no ErrorCheck override validates
            // it.
            return dlg.GetGearButton(gearID);
        }
    }
}
