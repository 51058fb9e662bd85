/*
 * Fires pressedEvent when a target Button is clicked or a target Toggle is switched on. OnEnter
 * resolves the target, from the external object first and the FSM game object otherwise, and
 * subscribes to the Button's onClick or, when there is no Button, the Toggle's onValueChanged. It
 * then finishes at once. The listener stays active until OnExit unsubscribes it through the stored
 * buttonRef or toggleRef. When no target or neither component is found, it logs a warning and
 * nothing is subscribed.
 */
namespace PlayMakerTests
{
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;
    using UnityEngine.Events;
    using HutongGames.PlayMaker;
    using DalvovioUtility;


    /// <summary>
    /// Sends an event when a UI button is pressed
    /// </summary>
    [ActionCategory("Dalvovio")]
    [Tooltip("Fires an event when the specified external object is pressed")]
    public class UiButtonPressed : FsmStateAction
    {
        [RequiredField]
        [Tooltip("Event that should be fired when specified button is pressed.")]
        public FsmEvent pressedEvent;

        public ExternalGameObject externalGameObject;

        [UIHint(UIHint.GameObject)]
        public FsmGameObject fsmGameObject;

        /// <summary>
        /// At most one of buttonRef and toggleRef is set per entry; each holds the component that
        /// was subscribed, so OnExit can remove the same listener.
        /// </summary>
        private Button buttonRef;
        private Toggle toggleRef;
        
        public override void Reset()
        {
            base.Reset();
            pressedEvent = null;
            externalGameObject = null;
            fsmGameObject = null;

            buttonRef = null;
            toggleRef = null;
        }

        public override void OnEnter()
        {
            base.OnEnter();

            GameObject go = null != this.externalGameObject ? this.externalGameObject.gameObject : null;

            if(null == go)
            {
                go = this.fsmGameObject.Value;
            }

            if (null == go)
            {
                // The external object's own warning is preferred because it can say why it failed
                // to resolve.
                if (null != externalGameObject)
                {
                    externalGameObject.LogWarning();
                }
                else
                {
                    Debug.LogWarning("Cannot find external object or fsm game object for button or toggle.");
                }
            }
            else
            {
                // A Button takes precedence; the Toggle is only looked for when there is no
                // Button.
                Button button = go.GetComponent<Button>();
                if(null == button)
                {
                    Toggle toggle = go.GetComponent<Toggle>();
                    if (null == toggle)
                    {
                        // The log names the external path when one is configured, and otherwise
                        // the object's name.
                        Debug.LogWarning("Cannot find button or toggle on external object of: " + (null != externalGameObject ? externalGameObject.gameObjectPath : go.name));
                    }
                    else
                    {
                        toggleRef = toggle;
                        // onValueChanged passes a bool, so the bool overload of OnClick is the one
                        // subscribed.
                        toggle.onValueChanged.AddListener(OnClick);
                    }
                }
                else
                {
                    buttonRef = button;
                    button.onClick.AddListener(OnClick);
                }
            }

            // Finish is only called when the action is attached to an FSM; the subscription
            // outlives Finish until OnExit.
            if (null != Fsm)
            {
                this.Finish();
            }
        }

        public override void OnExit()
        {
            base.OnExit();

            if (null != buttonRef)
            {
                // Removing the same method on the same instance matches the delegate added in
                // OnEnter.
                buttonRef.onClick.RemoveListener(OnClick);
                buttonRef = null;
            }

            if (null != toggleRef)
            {
                toggleRef.onValueChanged.RemoveListener(OnClick);
                toggleRef = null;
            }
        }

        /// <summary>
        /// Only a switch to on fires the event; turning the toggle off is ignored.
        /// </summary>
        private void OnClick(bool b)
        {
            if(b)
                OnClick();
        }

        /// <summary>
        /// Sends pressedEvent to this action's FSM.
        /// </summary>
        private void OnClick()
        {
            Fsm.Event(this.pressedEvent);
        }


        /// <summary>
        /// Requires exactly one of the two target sources.
        /// </summary>
        public override string ErrorCheck()
        {
            if(null == externalGameObject && fsmGameObject.IsNone)
            {
                return "Need to set game object with button on it!";
            }
            else if(null != externalGameObject && !fsmGameObject.IsNone)
            {
                return "Cannot set both external and fsm object";
            }
            

            return string.Empty;
        }
    }
}
