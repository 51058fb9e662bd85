/*
 * Adds one form to, or removes it from, the form manager's blocked set on entry, then finishes
 * immediately. With unblockOnExit set, leaving the state always removes the form again, even when
 * this action only unblocked it.
 */
using UnityEngine;
using Dalvovio.Ftue;

namespace Dalvovio.Ftue.Actions
{
    [HutongGames.PlayMaker.ActionCategory("DalvovioFunctions")]
    [HutongGames.PlayMaker.Tooltip("Blocks or unblocks the form from being loaded")]
    public class BlockForm : HutongGames.PlayMaker.FsmStateAction
    {
        public G_ID_UGUI form;
        public bool block = true;
        public bool unblockOnExit = true;

        public override void Reset()
        {
            base.Reset();
            // NONE is the value ErrorCheck rejects, so a reset action must have a form chosen
            // before it passes the editor check.
            form = G_ID_UGUI.NONE;
        }

        public override void OnEnter()
        {
            base.OnEnter();
            if (block)
            {
                Block();
            }
            else
            {
                UnBlock();
            }

            Finish();
        }

        public override void OnExit()
        {
            base.OnExit();

            // This also runs when block is false, which repeats the removal made on entry.
            if(unblockOnExit)
            {
                UnBlock();
            }
        }

        public override string ErrorCheck()
        {
            if (form == G_ID_UGUI.NONE)
            {
                return "Need to choose a form!";
            }

            return string.Empty;
        }

        void Block()
        {
            FormsManager_UGUI.Instance.AddBlockedForm(form);
        }

        void UnBlock()
        {
            FormsManager_UGUI.Instance.RemoveBlockedForm(form);
        }
    }
}
