/*
 * Checks on entry whether a form is on top in the form manager, optionally only within its own
 * layer. It fires one of two events to match and then finishes. Either event may be left unset,
 * and that outcome then fires nothing, but ErrorCheck requires a chosen form and at least one
 * event.
 */
using UnityEngine;
using Dalvovio.Ftue;

namespace Dalvovio.Ftue.Actions
{
    [HutongGames.PlayMaker.ActionCategory("DalvovioFunctions")]
    [HutongGames.PlayMaker.Tooltip("Calls a function if the given form is the topmost one")]
    public class FormTopmost : HutongGames.PlayMaker.FsmStateAction
    {
        public G_ID_UGUI form;
        public HutongGames.PlayMaker.FsmEvent formTopmostEvent;
        public HutongGames.PlayMaker.FsmEvent formNotTopmostEvent;
        public bool sameLayer;

        public override void Reset()
        {
            base.Reset();
            form = G_ID_UGUI.NONE;
            sameLayer = false;
        }

        public override void OnEnter()
        {
            base.OnEnter();
            if (FormsManager_UGUI.Instance.IsOnTop(form, sameLayer))
            {
                // An unset event is skipped, so in that outcome the state just finishes.
                if (!HutongGames.PlayMaker.FsmEvent.IsNullOrEmpty(formTopmostEvent))
                {
                    Fsm.Event(formTopmostEvent);
                }
            }
            else
            {
                if (!HutongGames.PlayMaker.FsmEvent.IsNullOrEmpty(formNotTopmostEvent))
                {
                    Fsm.Event(formNotTopmostEvent);
                }
            }

            Finish();
        }

        public override string ErrorCheck()
        {
            if (form == G_ID_UGUI.NONE)
            {
                return "Need to choose a form";
            }

            // Both events empty would make the action a no-op, so the editor check flags that
            // case.
            if (HutongGames.PlayMaker.FsmEvent.IsNullOrEmpty(formTopmostEvent) && HutongGames.PlayMaker.FsmEvent.IsNullOrEmpty(formNotTopmostEvent))
            {
                return "Need to set an event!";
            }

            return string.Empty;
        }
    }
}
