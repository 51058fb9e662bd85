/*
 * Loads a chosen form on entry and finishes at once. Unless loadIfExists is set, it does nothing
 * when the form manager already has that form.
 */
using UnityEngine;
using Dalvovio.Ftue;

namespace Dalvovio.Ftue.Actions
{
    [HutongGames.PlayMaker.ActionCategory("DalvovioFunctions")]
    [HutongGames.PlayMaker.Tooltip("Loads the specified form")]
    public class LoadForm : HutongGames.PlayMaker.FsmStateAction
    {
        public G_ID_UGUI form;
        public bool loadIfExists;

        public override void Reset()
        {
            base.Reset();
            form = G_ID_UGUI.NONE;
            loadIfExists = false;
        }

        public override void OnEnter()
        {
            base.OnEnter();
            // With loadIfExists true, LoadForm is called even for a form that is already loaded.
            if (loadIfExists || FormsManager_UGUI.Instance.GetForm(form) == null)
            {
                FormsManager_UGUI.Instance.LoadForm(form);
            }
            
            Finish();
        }

        public override string ErrorCheck()
        {
            if (form == G_ID_UGUI.NONE)
            {
                return "Need to choose a form!";
            }

            return string.Empty;
        }
    }
}
