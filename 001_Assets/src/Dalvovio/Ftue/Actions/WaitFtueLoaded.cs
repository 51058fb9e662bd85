/*
 * Subscribes OnLoaded to the FTUE manager's modules-loaded event and finishes at once, so the FSM
 * moves on and onFtueLoaded is sent later, whenever the manager invokes that event.
 */
namespace Dalvovio.Ftue.Actions
{
    using UnityEngine;
    using HutongGames.PlayMaker;
    using DalvovioUtility;


    /// <summary>
    /// Fires an event once the ftue modules are loaded
    /// </summary>
    [ActionCategory("Dalvovio")]
    [Tooltip("Fires an event when the ftue data is sent from the server")]
    public class WaitFtueLoaded : FsmStateAction
    {
        [RequiredField]
        [Tooltip("Event to be fired when the ftue is loaded")]
        public FsmEvent onFtueLoaded;

        /// <summary>
        /// Set on first entry so that re-entering the state does not add the same listener again.
        /// </summary>
        private bool listening = false;

        public override void Reset()
        {
            base.Reset();
            this.onFtueLoaded = null;
        }

        public override void OnEnter()
        {
            base.OnEnter();

            if (!listening)
            {
                listening = true;
                NrTSingleton<FtueSystem.Manager>.Instance.m_onModulesLoaded.AddListener(this.OnLoaded);
            }

            this.Finish();
        }

        public void OnLoaded()
        {
            // Sends the event to this action's FSM, whatever state it is in at that moment.
            Fsm.Event(onFtueLoaded);
        }
    }
}
