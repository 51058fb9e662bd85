/*
 * A PlayMaker state action. On entering the state it moves the external object to the anchor's
 * world position and finishes at once; on leaving the state it puts the object back where it was.
 * The moved object and its old position are kept between the two calls, so OnExit only restores
 * what OnEnter moved.
 */
namespace Dalvovio.Ftue.Actions
{
    using UnityEngine;
    using HutongGames.PlayMaker;
    using DalvovioUtility;

    /// <summary>
    /// Moves an external game object onto another object while the state runs
    /// </summary>
    [ActionCategory("Dalvovio")]
    [HutongGames.PlayMaker.Tooltip("Moves the external game object onto another object; moves it back on exit")]
    public class AnchorExternalGameObject : FsmStateAction
    {
        [RequiredField]
        [HutongGames.PlayMaker.Tooltip("Game Object to move.")]
        public ExternalGameObject externalGameObject;

        [RequiredField]
        [UIHint(UIHint.Variable)]
        [HutongGames.PlayMaker.Tooltip("Object to anchor to.")]
        public FsmGameObject anchorTo;

        /// <summary>
        /// Set only when OnEnter moved something; null means OnExit has nothing to restore.
        /// </summary>
        private GameObject movedObject;
        private Vector3 oldPosition;

        public override void Reset()
        {
            base.Reset();
            externalGameObject = null;
            anchorTo = null;
        }

        public override void OnEnter()
        {
            base.OnEnter();

            // When there is no object to move, the reference's own warning is logged and nothing
            // moves. When there is no anchor, nothing moves and nothing is logged.
            GameObject go = null != externalGameObject ? externalGameObject.gameObject : null;
            GameObject target = anchorTo.Value;
            if (null == go)
            {
                externalGameObject.LogWarning();
            }
            else if (null != target)
            {
                movedObject = go;
                // Positions are in world space, so the object lands on the anchor whatever the
                // parents of either object are.
                oldPosition = go.transform.position;
                go.transform.position = target.transform.position;
            }

            // Finishing at once lets the state go on, while the object stays moved until OnExit.
            if (null != Fsm)
            {
                Finish();
            }
        }

        public override void OnExit()
        {
            base.OnExit();

            if (null != movedObject)
            {
                movedObject.transform.position = oldPosition;
                movedObject = null;
            }
        }

        public override string ErrorCheck()
        {
            // Shown in the PlayMaker editor; an empty string means the action is fully set up.
            if (null == externalGameObject)
            {
                return "Need to set external game object!";
            }
            if (anchorTo.IsNone)
            {
                return "Need to set the object to anchor to!";
            }
            return string.Empty;
        }
    }
}
