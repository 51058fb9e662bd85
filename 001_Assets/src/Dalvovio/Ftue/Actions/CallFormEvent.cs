/*
 * Loads or closes one form through the form manager, depending on the chosen event, then finishes.
 * ErrorCheck flags an unset form in the editor.
 */
namespace Dalvovio.Ftue.Actions
{
    using UnityEngine;

    [HutongGames.PlayMaker.ActionCategory("DalvovioFunctions")]
    [HutongGames.PlayMaker.Tooltip("Calls an event in the form manager")]
    public class CallFormEvent : HutongGames.PlayMaker.FsmStateAction
    {
        public enum FORM_EVENT
        {
            LOADED = 0,
            CLOSED,
        }

        public FORM_EVENT formEvent;
        public G_ID_UGUI form;

        public override void Reset()
        {
            base.Reset();
        }

        public override void OnEnter()
        {
            base.OnEnter();

            // Only the two enum members are handled, and any other value does nothing before
            // Finish.
            switch (formEvent)
            {
                case FORM_EVENT.LOADED: FormsManager_UGUI.Instance.LoadForm(form); break;
                case FORM_EVENT.CLOSED: FormsManager_UGUI.Instance.CloseForm(form); break;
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
