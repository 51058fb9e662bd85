/*
 * Invokes a public method, found by name through reflection, on the live instance of a chosen
 * form. It runs once on entry, or every frame until the state exits when everyFrame is set. A
 * missing form or method is skipped silently each time.
 */
namespace Dalvovio.Ftue.Actions
{
    using UnityEngine;
    using System;
    using System.Reflection;

    [HutongGames.PlayMaker.ActionCategory("Dalvovio Functions")]
    [HutongGames.PlayMaker.Tooltip("Trys to call a function on the select Form, if it exists")]
    public class CallFormFunction : HutongGames.PlayMaker.FsmStateAction
    {
        public G_ID_UGUI form;
        public string functionName = string.Empty;
        public bool everyFrame;

        /// <summary>
        /// Passed as-is to Invoke; its length and element types must match the method's parameters,
        /// or Invoke throws.
        /// </summary>
        public object[] parameters;

        public override void OnEnter()
        {
            base.OnEnter();

            Call();

            if (!everyFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            Call();
        }

        void Call()
        {
            Form_UGUI BMForm = FormsManager_UGUI.Instance.GetForm(form);
            if (BMForm != null)
            {
                Type BMType = BMForm.GetType();
                // GetMethod with only a name finds public members only, and it throws
                // AmbiguousMatchException if several overloads share that name.
                MethodInfo method = BMType.GetMethod(functionName);
                if (method != null)
                {
                    method.Invoke(BMForm, parameters);
                }
            }
        }

        public override string ErrorCheck()
        {
            if (form == G_ID_UGUI.NONE)
            {
                return "Need to set form type!";
            }

            if (functionName.Length == 0)
            {
                return "Need a function name!";
            }

            return string.Empty;
        }
    }
}
