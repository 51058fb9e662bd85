/*
 * Sets a Button's interactable flag when the state is entered, then finishes. The button and its
 * previous value are kept so that OnExit can restore the old value when undoOnExit is set. The
 * button field links the two calls and is cleared on exit, so a second exit without a new entry
 * changes nothing.
 */
namespace PlayMakerTests
{
    using UnityEngine;
    using UnityEngine.UI;
    using HutongGames.PlayMaker;
    using DalvovioUtility;


    /// <summary>
    /// Sets button interactable value
    /// </summary>
    [ActionCategory("Dalvovio")]
    [Tooltip("Sets a UI button to be interactable")]
    public class UiButtonInteractable : FsmStateAction
    {
        public ExternalGameObject gameObject;

        [UIHint(UIHint.GameObject)]
        public FsmGameObject fsmGameObject;

        public bool interactable = true;

        /// <summary>
        /// When true, exiting the state puts back the value captured on entry.
        /// </summary>
        public bool undoOnExit;

        /// <summary>
        /// Holds the value seen on entry; this is only meaningful while button is non-null.
        /// </summary>
        private bool prevInteractable = true;

        private Button button;

        public override void Reset()
        {
            base.Reset();
            this.gameObject = null;
            this.interactable = true;
            this.undoOnExit = false;
            // This becomes true, because interactable has just been reset.
            this.prevInteractable = this.interactable;
        }

        public override void OnEnter()
        {
            base.OnEnter();

            GameObject go = null != gameObject ? gameObject.gameObject : null;

            if (null == go)
            {
                go = this.fsmGameObject.Value;
            }

            // Without a Button, nothing is changed and OnExit has nothing to undo.
            button = null != go ? go.GetComponent<Button>() : null;
            if (null != button)
            {
                // Captured before overwriting; for example, false on entry and true set here means
                // exit restores false.
                prevInteractable = button.interactable;
                button.interactable = interactable;
            }

            this.Finish();
        }

        public override void OnExit()
        {
            if(null != button)
            {
                if(undoOnExit)
                {
                    button.interactable = prevInteractable;
                }

                // Dropping the reference keeps a later exit from touching the button again.
                button = null;
            }
        }

        /// <summary>
        /// Requires exactly one target source.
        /// </summary>
        public override string ErrorCheck()
        {
            if(null == gameObject && this.fsmGameObject.IsNone)
            {
                return "Need to set game object!";
            }
            else if(null != gameObject && !this.fsmGameObject.IsNone)
            {
                return "Can not have both types of game objects set";
            }
            return string.Empty;
        }
    }
}
