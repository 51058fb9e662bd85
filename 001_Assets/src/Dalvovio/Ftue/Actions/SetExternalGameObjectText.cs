/*
 * When the state is entered, finds a Text component on an external object and replaces its text
 * with the string NrTextMgr returns for the configured value, then finishes. A missing object or
 * component produces a warning instead of an exception.
 */
namespace Dalvovio.Ftue.Actions
{
    using System;
    using FtueSystem;
    using UnityEngine;
    using UnityEngine.UI;
    using HutongGames.PlayMaker;
    using DalvovioUtility;

    /// <summary>
    /// Sets text on an external object
    /// </summary>
    [ActionCategory("Dalvovio")]
    [Tooltip("Sets the text inside a text component of the selected external object")]
    public class SetExternalGameObjectText : FsmStateAction
    {
        [Tooltip("Game Object that has a text component attached to it.")]
        [RequiredField]
        public ExternalGameObject externalGameObject;

        /// <summary>
        /// The value is passed to GetTextFromFTUEInfo, and the result is displayed rather than the
        /// value itself.
        /// </summary>
        public FsmString text;

        public override void Reset()
        {
            base.Reset();
            externalGameObject = null;
        }

        public override void OnEnter()
        {
            base.OnEnter();

            

            // externalGameObject itself is assumed non-null, which ErrorCheck enforces; only its
            // resolved object is checked here.
            if (null != externalGameObject.gameObject)
            {
                Text txt = externalGameObject.gameObject.GetComponent<Text>();
                if (null != txt)
                {
                    txt.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromFTUEInfo(this.text.Value);
                }
                else
                {
                    Debug.LogWarning("Could not find text on external object: " + externalGameObject.gameObjectPath);
                }
            }
            else
            {
                // The external object reports its own failure to resolve.
                externalGameObject.LogWarning();
            }

            // Finish is only called when the action is attached to an FSM.
            if (null != Fsm)
            {
                this.Finish();
            }
        }

        public override string ErrorCheck()
        {
            if (null == externalGameObject)
            {
                return "Need to set external game object!";
            }
            return string.Empty;
        }
    }
}
