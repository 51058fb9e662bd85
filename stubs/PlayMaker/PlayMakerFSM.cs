// Stand-in for PlayMaker (PlayMakerFSM): the component that owns an FSM, starts it and updates it every frame.
using HutongGames.PlayMaker;
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour
{
    private Fsm m_fsm;

    public Fsm Fsm
    {
        get
        {
            if (m_fsm == null)
            {
                m_fsm = new Fsm();
                m_fsm.Owner = this;
            }
            return m_fsm;
        }
    }

    /// Sends the event to this FSM.
    public void ChangeState(FsmEvent fsmEvent)
    {
        Fsm.Event(fsmEvent);
    }

    private void Start()
    {
        Fsm.Start();
    }

    private void Update()
    {
        Fsm.Update();
    }
}
