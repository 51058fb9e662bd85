/*
 * Sets the battle-wide flag that holds attack orders while the state is active and does not call
 * Finish. By default, the opposite value is written back on exit.
 */
namespace Dalvovio.Ftue.Actions
{
    using UnityEngine;
    using static Battle;

    [HutongGames.PlayMaker.ActionCategory("Dalvovio Functions")]
    [HutongGames.PlayMaker.Tooltip("Pauses or resumes the battle actions")]
    public class BattleActionsPause : HutongGames.PlayMaker.FsmStateAction
    {
        public bool pause = true;
        public bool revertOnExit = true;

        public override void OnEnter()
        {
            base.OnEnter();

            Pause(pause);
        }

        public override void OnExit()
        {
            base.OnExit();

            if(revertOnExit)
            {
                // This writes the inverse of pause rather than the earlier value, so with pause
                // false the exit sets the flag to true.
                Pause(!pause);
            }
        }

        void Pause(bool shouldPause)
        {
            BATTLE.PauseBattleAttackOrders = shouldPause;
        }
    }
}
