// Stand-in for PlayMaker (HutongGames.PlayMaker.Fsm): the state machine runner - enters states, runs actions, follows events.
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public class Fsm
    {
        private readonly List<FsmState> m_states = new List<FsmState>();
        private readonly List<FsmTransition> m_globalTransitions = new List<FsmTransition>();
        private FsmState m_activeState;
        private int m_entryCount;
        private bool m_exiting;

        public string Name { get; set; }

        /// The PlayMakerFSM component that owns this FSM (null for an FSM run on its own).
        public MonoBehaviour Owner { get; set; }

        public GameObject GameObject
        {
            get { return Owner != null ? Owner.gameObject : null; }
        }

        /// Name of the state entered by Start(); the first state added when not set.
        public string StartState { get; set; }

        public FsmState ActiveState
        {
            get { return m_activeState; }
        }

        public string ActiveStateName
        {
            get { return m_activeState != null ? m_activeState.Name : string.Empty; }
        }

        public FsmState PreviousActiveState { get; private set; }

        /// The transition that entered the active state; null after Start() or SetState().
        public FsmTransition LastTransition { get; private set; }

        public FsmState AddState(string name, params FsmStateAction[] actions)
        {
            FsmState state = new FsmState(this, name, actions);
            foreach (FsmStateAction action in actions)
            {
                action.Init(state);
                FsmSerialization.FillUnset(action);
            }
            m_states.Add(state);
            return state;
        }

        /// A transition taken from any state when eventName is fired.
        public void AddGlobalTransition(string eventName, string toState)
        {
            m_globalTransitions.Add(new FsmTransition(FsmEvent.GetFsmEvent(eventName), toState));
        }

        public FsmState GetState(string stateName)
        {
            foreach (FsmState state in m_states)
            {
                if (state.Name == stateName)
                {
                    return state;
                }
            }
            return null;
        }

        public void Start()
        {
            if (m_states.Count == 0)
            {
                return;
            }
            FsmState start = string.IsNullOrEmpty(StartState) ? m_states[0] : GetState(StartState);
            if (start == null)
            {
                Debug.LogError("Fsm " + Name + ": no start state \"" + StartState + "\"");
                return;
            }
            LastTransition = null;
            SwitchState(start);
        }

        public void Update()
        {
            FsmState state = m_activeState;
            if (state == null)
            {
                return;
            }
            int entry = m_entryCount;
            foreach (FsmStateAction action in state.Actions)
            {
                if (action.Entered && !action.Finished)
                {
                    action.OnUpdate();
                    if (entry != m_entryCount)
                    {
                        return;
                    }
                }
            }
            CheckFinished(state);
        }

        public void Event(string eventName)
        {
            Event(FsmEvent.GetFsmEvent(eventName));
        }

        /// Follows the global or active state's transition for the event at once; an unknown event is ignored.
        public void Event(FsmEvent fsmEvent)
        {
            if (fsmEvent == null || m_activeState == null || m_exiting)
            {
                return;
            }
            FsmTransition transition = null;
            foreach (FsmTransition global in m_globalTransitions)
            {
                if (global.FsmEvent == fsmEvent)
                {
                    transition = global;
                    break;
                }
            }
            if (transition == null)
            {
                transition = m_activeState.FindTransition(fsmEvent);
            }
            if (transition == null)
            {
                return;
            }
            FsmState toState = GetState(transition.ToState);
            if (toState == null)
            {
                Debug.LogError("Fsm " + Name + ": no state \"" + transition.ToState + "\" for event " + fsmEvent.Name);
                return;
            }
            LastTransition = transition;
            SwitchState(toState);
        }

        /// Goes straight to a state by name, without a transition.
        public void SetState(string stateName)
        {
            FsmState state = GetState(stateName);
            if (state == null || m_exiting)
            {
                return;
            }
            LastTransition = null;
            SwitchState(state);
        }

        public GameObject GetOwnerDefaultTarget(FsmOwnerDefault ownerDefault)
        {
            if (ownerDefault == null)
            {
                return null;
            }
            return ownerDefault.OwnerOption == OwnerDefaultOption.UseOwner ? GameObject : ownerDefault.GameObject.Value;
        }

        private void SwitchState(FsmState toState)
        {
            FsmState fromState = m_activeState;
            if (fromState != null)
            {
                m_exiting = true;
                try
                {
                    foreach (FsmStateAction action in fromState.Actions)
                    {
                        if (action.Entered)
                        {
                            action.Entered = false;
                            action.OnExit();
                        }
                    }
                }
                finally
                {
                    m_exiting = false;
                }
                PreviousActiveState = fromState;
            }
            EnterState(toState);
        }

        private void EnterState(FsmState state)
        {
            int entry = ++m_entryCount;
            m_activeState = state;
            state.m_finishedSent = false;
            foreach (FsmStateAction action in state.Actions)
            {
                action.Finished = false;
            }
            foreach (FsmStateAction action in state.Actions)
            {
                action.Entered = true;
                action.OnEnter();
                if (entry != m_entryCount)
                {
                    // an event fired by this action left the state: the remaining actions don't run
                    return;
                }
            }
            CheckFinished(state);
        }

        private void CheckFinished(FsmState state)
        {
            if (state.m_finishedSent)
            {
                return;
            }
            foreach (FsmStateAction action in state.Actions)
            {
                if (!action.Finished)
                {
                    return;
                }
            }
            state.m_finishedSent = true;
            Event(FsmEvent.Finished);
        }
    }
}
