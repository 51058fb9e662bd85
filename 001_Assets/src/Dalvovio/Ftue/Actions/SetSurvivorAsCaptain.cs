/*
 * Picks the best ready soldier whose char kind is in charKinds and sends the server a captain-set
 * request with that soldier's id, then finishes. If no soldier matches, nothing is sent.
 */
namespace Dalvovio.Ftue.Actions
{
    using UnityEngine;
    using PROTOCOL;
    using PROTOCOL.GAME;
    using PROTOCOL.GAME.ID;

    [HutongGames.PlayMaker.Tooltip("Sets the captain to the specified survivor of charkind")]
    [HutongGames.PlayMaker.ActionCategory("Dalvovio Functions")]
    public class SetSurvivorAsCaptain : HutongGames.PlayMaker.FsmStateAction
    {
        [HutongGames.PlayMaker.ArrayEditor(HutongGames.PlayMaker.VariableType.Int)]
        public HutongGames.PlayMaker.FsmArray charKinds;

        public override void OnEnter()
        {
            base.OnEnter();

            NkReadySolList readySols = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetReadySolList();
            // GetBestSoldierFromCharKinds decides which soldier counts as best, and only its id is
            // used here.
            NkSoldierInfo chosenSol = readySols.GetBestSoldierFromCharKinds(charKinds.intValues);

            if(null != chosenSol)
            {
                GS_CHARACTER_CAPTAIN_SET_REQ captainSet = new GS_CHARACTER_CAPTAIN_SET_REQ();
                captainSet.i64SoldierID = chosenSol.GetSolID();
                SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.eGAME_CHARACTER_CAPTAIN_SET_REQ, captainSet);
            }

            Finish();
        }

        public override string ErrorCheck()
        {
            // Returns empty, so the editor never flags this action, even when charKinds is empty.
            return string.Empty;
        }
    }
}
