// Stand-in for PlayMaker (HutongGames.PlayMaker.FsmState/FsmTransition): a state's actions and its event -> state transitions.
using System.Collections.Generic;

namespace HutongGames.PlayMaker
{
    public class FsmTransition
    {
        public FsmTransition(FsmEvent fsmEvent, string toState)
        {
            FsmEvent = fsmEvent;
            ToState = toState;
        }

        public FsmEvent FsmEvent { get; private set; }

        public string ToState { get; private set; }

        public string EventName
        {
            get { return FsmEvent != null ? FsmEvent.Name : string.Empty; }
        }
    }

    public class FsmState
    {
        private readonly List<FsmTransition> m_transitions = new List<FsmTransition>();

        internal bool m_finishedSent;

        internal FsmState(Fsm fsm, string name, FsmStateAction[] actions)
        {
            Fsm = fsm;
            Name = name;
            Actions = actions;
        }

        public Fsm Fsm { get; private set; }

        public string Name { get; private set; }

        public FsmStateAction[] Actions { get; private set; }

        public FsmTransition[] Transitions
        {
            get { return m_transitions.ToArray(); }
        }

        /// Adds a transition: when eventName is fired while this state is active, go to toState.
        public FsmState AddTransition(string eventName, string toState)
        {
            m_transitions.Add(new FsmTransition(FsmEvent.GetFsmEvent(eventName), toState));
            return this;
        }

        internal FsmTransition FindTransition(FsmEvent fsmEvent)
        {
            foreach (FsmTransition transition in m_transitions)
            {
                if (transition.FsmEvent == fsmEvent)
                {
                    return transition;
                }
            }
            return null;
        }
    }
}
