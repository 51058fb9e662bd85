/*
 * Writes into baseIndex the position of a building of the chosen type inside the player's
 * influence, or -1 if none qualifies. It reads the territory view form and stops early if that
 * form is missing, if there is no influence selection, or if the player's base camp is not active.
 * Otherwise it scans the building spots in list order and keeps the first one that passes the test
 * for that type. Later actions read the shared FsmInt, for example to pan the camera there.
 */
namespace Dalvovio.Ftue.Actions
{
    using UnityEngine;
    using System.Collections.Generic;
    using HutongGames.PlayMaker;

    [HutongGames.PlayMaker.Tooltip("Gets a building inside the player's zone")]
    [HutongGames.PlayMaker.ActionCategory("Dalvovio Functions")]
    public class FindBuildingInZone : HutongGames.PlayMaker.FsmStateAction
    {
        /// <summary>
        /// Dereferenced on entry without a check, so it must be bound to an FSM variable.
        /// </summary>
        public FsmInt baseIndex = null;
        public TerritoryBuildingObject.Building baseType = TerritoryBuildingObject.Building.BASE;
        public bool canBeFriendly = true;

        public override void Reset()
        {
            base.Reset();
            baseType = TerritoryBuildingObject.Building.BASE;
        }

        public override void OnEnter()
        {
            base.OnEnter();
            FineEnemyBase();
            Finish();
        }

        public void FineEnemyBase()
        {
            // Set first so that every early return and every failed scan leaves -1 as the
            // no-result value.
            baseIndex.Value = -1;
            TerritoryViewDlg_UGUI territory = FormsManager_UGUI.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) as TerritoryViewDlg_UGUI;
            if (territory == null)
            {
                Debug.LogWarning("Tried getting territory view but it doesn't exist");
                return;
            }
            
            if(null == territory.m_influenceSelect || !territory.m_influenceSelect.IsActivePlayer(territory.m_playerBaseCampIndex))
            {
                return;
            }

            List<int> buildingSpots = territory.GetBuildingsInInfluence(baseType);
            if (buildingSpots.Count == 0)
            {
                return;
            }

            // for the base, we can return the first enemy base found
            switch (baseType)
            {
                case TerritoryBuildingObject.Building.BASE:
                    TerritoryMap map = territory.GetMap();
                    List<TerritoryBuildingObject> bases = map.GetBuildingsByType(baseType);
                    foreach( int spaceIndex in buildingSpots )
                    {
                        // A spot qualifies if it is not the player's own camp and is either a
                        // listed enemy camp or canBeFriendly is set. Example: with spots [4, 7],
                        // the player at 4 and 7 an enemy camp, the result is 7.
                        if( territory.m_playerBaseCampIndex != spaceIndex
                            && (territory.m_enemyBaseCampIndices.Contains(spaceIndex) || canBeFriendly ) )
                        {
                            baseIndex.Value = spaceIndex;
                            break;
                        }
                    }
                    break;

                case TerritoryBuildingObject.Building.RESOURCE:
                    TerritoryMap resourceMap = territory.GetMap();
                    List<TerritoryBuildingObject> resourceBuildings = resourceMap.GetBuildingsByType(baseType);
                    foreach (int spaceIndex in buildingSpots)
                    {
                        GAME.WORLDMAP_TERRITORY_RESOURCE_INFO info = territory.GetResourceInfoByPositionIndex(spaceIndex);
                        // Spots without resource info are skipped rather than chosen.
                        if (null == info) { continue; }

                        // A resource spot qualifies when canBeFriendly is set, when the player's
                        // guild id is 0, or when none of its three person ids is found in the
                        // player's guild (index -1).
                        if (canBeFriendly || 
                            NrTSingleton<NewGuildManager>.Instance.GetGuildID() == 0 
                            || (NrTSingleton<NewGuildManager>.Instance.GetGuildMemberIndex(info.lPerson1ID) == -1 && NrTSingleton<NewGuildManager>.Instance.GetGuildMemberIndex(info.lPerson2ID) == -1 && NrTSingleton<NewGuildManager>.Instance.GetGuildMemberIndex(info.lPerson3ID) == -1) )
                        {
                            baseIndex.Value = spaceIndex;
                            break;
                        }
                    }
                    break;
                default:
                    // Any other building type takes the first spot, which exists because an empty
                    // list returned earlier.
                    baseIndex.Value = buildingSpots[0];
                    break;
            }
        }
    }
}
