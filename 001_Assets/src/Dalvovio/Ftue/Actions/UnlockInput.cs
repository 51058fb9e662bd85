/*
 * On entering the state, clears every object registered with ExclusiveObjectManager and finishes
 * in the same call.
 */
namespace Dalvovio.Ftue.Actions
{
    using UnityEngine;
    using HutongGames.PlayMaker;
    using DalvovioUtility;

    /// <summary>
    /// Unlocks the input, allowing anyhting to happen
    /// </summary>
    [ActionCategory("Dalvovio")]
    [Tooltip("Unlocks the input, allowing anyhting to happen")]
    public class UnlockInput : FsmStateAction
    {
        public override void OnEnter()
        {
            base.OnEnter();
            
            ExclusiveObjectManager.ClearObjects();

            this.Finish();
        }
    }
}
