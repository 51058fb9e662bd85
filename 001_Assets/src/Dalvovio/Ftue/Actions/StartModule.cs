/*
 * Starts an FTUE module: if the manager reports a module is already running, the action logs an
 * error and stops. Otherwise it records the current state name as the current module and sends
 * "Begin Module" to the target FSM, or "Module Failure" to its own FSM when the target is missing
 * or inactive.
 */
namespace Dalvovio.Ftue.Actions
{
    using UnityEngine;
    using HutongGames.PlayMaker;
    using DalvovioUtility;


    /// <summary>
    /// Kicks off a specified module
    /// </summary>
    [ActionCategory("Dalvovio")]
    [Tooltip("Kicks off a specified module")]
    public class StartModule : FsmStateAction
    {
        [RequiredField]
        public PlayMakerFSM moduleToStart;

        public override void Reset()
        {
            base.Reset();
            this.moduleToStart = null;
        }

        public override void OnEnter()
        {
            // This path returns without sending any event or calling Finish.
            if (NrTSingleton<FtueSystem.Manager>.Instance.InModule())
            {
                Debug.LogError("Trying to open a new ftue module \"" + this.Fsm.ActiveStateName + "\" when we're already in a module!!");
                return;
            }
            // The module is registered before the target is validated, so it is recorded even when
            // "Module Failure" is sent.
            NrTSingleton<FtueSystem.Manager>.Instance.SetCurrentModule(this.Fsm.ActiveStateName, true);
            base.OnEnter();
            // A module whose GameObject is inactive in the hierarchy counts as a failure.
            if (null == this.moduleToStart || !this.moduleToStart.gameObject.activeInHierarchy)
            {
                this.Fsm.Event("Module Failure");
            }
            else
            {
                // The target FSM needs a transition on this exact event name for the module to
                // start.
                this.moduleToStart.Fsm.Event("Begin Module");
            }
            this.Finish();
        }

        public override string ErrorCheck()
        {
            if (null == this.moduleToStart)
            {
                return "Set the module!";
            }
            return string.Empty;
        }
    }
}
