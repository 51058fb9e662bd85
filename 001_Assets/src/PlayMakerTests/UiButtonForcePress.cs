/*
 * Simulates pressing a UI control by sending a submit event to the target's ISubmitHandler
 * components, such as a Button, which fires its click. The event data is built from the current
 * EventSystem. The target is the external object first and the FSM game object otherwise, and the
 * action finishes in the same call.
 */
namespace PlayMakerTests
{
    using UnityEngine;
    using UnityEngine.EventSystems;
    using HutongGames.PlayMaker;
    using DalvovioUtility;


    /// <summary>
    /// Forces a UI button to be pressed
    /// </summary>
    [ActionCategory("Dalvovio")]
    [Tooltip("Forces a UI button to be pressed")]
    public class UiButtonForcePress : FsmStateAction
    {
        public ExternalGameObject gameObject;

        [UIHint(UIHint.GameObject)]
        public FsmGameObject fsmGameObject;


        public override void Reset()
        {
            base.Reset();
            gameObject = null;
        }

        public override void OnEnter()
        {
            base.OnEnter();

            

            GameObject go = null != gameObject ? gameObject.gameObject : null;

            if(null == go)
            {
                go = fsmGameObject.Value;

                
            }
            
            PointerEventData pev = new PointerEventData(EventSystem.current);
            // Execute only reaches handlers on go itself, not on its parents or children, and does
            // nothing when no handler is present.
            ExecuteEvents.Execute<ISubmitHandler>(go, pev, ExecuteEvents.submitHandler);

            this.Finish();
        }


        

        /// <summary>
        /// Requires exactly one target source, matching the fallback order in OnEnter.
        /// </summary>
        public override string ErrorCheck()
        {
            if(null == gameObject && fsmGameObject.IsNone)
            {
                return "Need to set game object!";
            }
            else if(null != gameObject && !fsmGameObject.IsNone)
            {
                return "Can not have both types of game objects set";
            }
            return string.Empty;
        }
    }
}
