/*
 * Returns the patch slot object at a position in the patch equip dialog, or null when that dialog
 * cannot be found.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using UnityEngine.UI;

namespace Dalvovio.Ftue.Actions.SoCAccessors
{
    [HutongGames.PlayMaker.Tooltip("Gets the equip patch button inside the equip patch ui")]
    [ActionCategory("Dalvovio SoC Accessors")]
    public class GetEquipPatchButton : FtueObjAccessor
    {
        public int index;

        protected override GameObject FindGameObject()
        {
            PatchEquipDlg_UGUI dlg = (PatchEquipDlg_UGUI)FormsManager_UGUI.Instance.GetForm( G_ID_UGUI.PATCH_EQUIP_DLG );
            if(dlg == null)
                return null;
            
            // index is not range-checked here, and no ErrorCheck override guards against negative
            // values.
            return dlg.GetPatchObjByIndex(index);
        }
    }
}
