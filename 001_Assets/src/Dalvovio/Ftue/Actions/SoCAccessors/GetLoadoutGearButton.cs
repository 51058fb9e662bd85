/*
 * Returns the gear button at gearIndex in the battle loadout dialog, or null when that dialog
 * cannot be found.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using UnityEngine.UI;

namespace Dalvovio.Ftue.Actions.SoCAccessors
{
    [ActionCategory("Dalvovio SoC Accessors")]
    [HutongGames.PlayMaker.Tooltip("Gets the gear button in the loadout screen based on the index")]
    public class GetLoadoutGearButton : FtueObjAccessor
    {
        public int gearIndex;

        protected override GameObject FindGameObject()
        {
            BattleLoadoutDlg_UGUI dlg = (BattleLoadoutDlg_UGUI)FormsManager_UGUI.Instance.GetForm( G_ID_UGUI.BATTLE_LOADOUT_DLG );
            if(dlg == null)
                return null;
            
            // gearIndex reaches the dialog unchecked, since unlike the chapter accessor there is
            // no ErrorCheck that rejects negative values.
            return dlg.GetGearButton(gearIndex);
        }
    }
}
