/*
 * Finds the 3D root object of a character that stands on a back-line grid of allyTeam and whose
 * grid carries the positive or negative flag chosen by isPositive.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GAME;

namespace Dalvovio.Ftue.Actions.SoCAccessors
{
	[HutongGames.PlayMaker.ActionCategory("Dalvovio SoC Accessors")]
	[HutongGames.PlayMaker.Tooltip("Gets a buff grid piece of the given Type")]
	public class GetBattleBuffGrid : FtueObjAccessor
	{
		public eBATTLE_ALLY allyTeam = eBATTLE_ALLY.TEAM_ALLY_1;
		public bool isPositive = false;
		
		protected override GameObject FindGameObject ()
		{
			List<NmBattleGrid> allyGrids = Battle.BATTLE.GRID_MANAGER.GetBattleGridList(this.allyTeam, NmBattleGridManager.eGRID_LINE_TYPE.BACK);
			foreach(NmBattleGrid grid in allyGrids)
			{
				// Empty grids are skipped. Among occupied grids, the first matching one in list
				// order is returned.
				if(grid.BattleChar != null)
				{
					// true tests only POSITIVE and false tests only NEGATIVE. A grid with both
					// flags set matches either setting.
					if((isPositive == true && grid.POSITIVE == true) ||
						(isPositive == false && grid.NEGATIVE == true))
					{
						return grid.BattleChar.m_k3DChar.GetRootGameObject();
					}
				}
			}
			
			return null;
		}
	}
}
