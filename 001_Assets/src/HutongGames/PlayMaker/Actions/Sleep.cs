/*
 * Puts the Rigidbody on the owner-default target to sleep once when the state is entered, then
 * finishes. UpdateCache, from ComponentAction, looks up and caches the Rigidbody, and the sleep
 * call only runs when a Rigidbody is found.
 */
using System;
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.Physics)]
    [Tooltip("Forces a Game Object's Rigid Body to Sleep at least one frame.")]
    public class Sleep : ComponentAction<Rigidbody>
    {
        [RequiredField]
        [CheckForComponent(typeof(Rigidbody))]
        public FsmOwnerDefault gameObject;

        public override void Reset()
        {
            gameObject = null;
        }

        public override void OnEnter()
        {
            DoSleep();

            Finish();
        }

        void DoSleep()
        {
            var go = Fsm.GetOwnerDefaultTarget(gameObject);
            // When the target has no Rigidbody, nothing happens and the action still finishes.
            if (UpdateCache(go))
            {
                rigidbody.Sleep();
            }
        }


    }
}
