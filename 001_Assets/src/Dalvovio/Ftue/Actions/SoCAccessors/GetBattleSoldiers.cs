/*
 * Finds the root 3D object of the battle character on one team's squad slot, or null when that
 * slot holds nobody.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace Dalvovio.Ftue.Actions.SoCAccessors
{
    [HutongGames.PlayMaker.Tooltip("Gets the squad layout button")]
    [ActionCategory("Dalvovio SoC Accessors")]
    public class GetBattleSoldiers : FtueObjAccessor
    {
        public eBATTLE_ALLY allyTeam;

        public SquadManager.SQUAD_GRID_POS gridIndex;

        protected override GameObject FindGameObject()
        {
            // A two-dimensional table maps team and squad slot to the battle grid index, so both
            // enum values must lie within its bounds.
            int index = NmBattleGrid.squadGridPosToBattleGridIndex[(int)allyTeam, (int)gridIndex];
            foreach (NmBattleGrid grid in Battle.BATTLE.GRID_MANAGER.GetBattleGridList(allyTeam))
            {
                if (grid.INDEX == index && grid.BattleChar != null)
                    return grid.BattleChar.m_k3DChar.GetRootGameObject();
            }
            return null;
        }

        public override string ErrorCheck()
        {
            // The first failing check's message is returned, and base validation runs only after
            // both checks pass.
            if (gridIndex < 0)
                return "Cannot be a negative index";
            if (allyTeam != eBATTLE_ALLY.ALLIES && allyTeam != eBATTLE_ALLY.ENEMIES)
                return "Set it to a valid ally!";

            return base.ErrorCheck();
        }
    }
}
