// Stand-in for PlayMaker (HutongGames.PlayMaker.FsmStateAction): base class of the actions a state runs.
namespace HutongGames.PlayMaker
{
    public abstract class FsmStateAction
    {
        /// The FSM running this action; null for an action nested in another action until it is set.
        public Fsm Fsm { get; set; }

        public FsmState State { get; private set; }

        /// Set by Finish(): the action no longer gets OnUpdate; it stays in the state until the state exits.
        public bool Finished { get; set; }

        /// True between the action's OnEnter and OnExit.
        public bool Entered { get; set; }

        public void Init(FsmState state)
        {
            State = state;
            Fsm = state.Fsm;
        }

        public virtual void Reset()
        {
        }

        public virtual void OnEnter()
        {
        }

        public virtual void OnUpdate()
        {
        }

        public virtual void OnExit()
        {
        }

        public virtual string ErrorCheck()
        {
            return string.Empty;
        }

        public void Finish()
        {
            Finished = true;
        }
    }
}
