using System.Collections.Generic;
using GAME;
using PROTOCOL.GAME;
using UnityEngine;

// Attack cooldowns on the district's players and resource nodes, the players' bases and nodes as the other screens
// ask for them, and the packets that change them.
public partial class TerritoryViewDlg_UGUI
{
	private List<COOLDOWN_INFO> m_cooldowns = new List<COOLDOWN_INFO>();

	// GS_COOLDOWN_ACK: the player's running attack cooldowns
	public void OnCooldownInfo(List<COOLDOWN_INFO> cooldowns)
	{
		m_cooldowns = cooldowns;
	}

	// the cooldown on attacking a player, null if none
	public COOLDOWN_INFO GetCooldownInfo(long personId)
	{
		foreach (COOLDOWN_INFO info in m_cooldowns)
		{
			if (info.m_lPersonID == personId)
			{
				return info;
			}
		}
		return null;
	}

	// the cooldown on attacking a resource node, null if none
	public COOLDOWN_INFO GetCooldownInfo(long territoryID, int positionIndex)
	{
		foreach (COOLDOWN_INFO info in m_cooldowns)
		{
			if (0 == info.m_lPersonID && info.m_lTerritoryID == territoryID && info.m_nPositionIndex == positionIndex)
			{
				return info;
			}
		}
		return null;
	}

	// world position (scene units) of a player's base
	public Vector3 GetBaseBuildingPosition(long personId)
	{
		return GetBaseBuildingPosition(GetBaseIndexFromPersonId(personId));
	}

	// world position (scene units) of a resource node
	public Vector3 GetResourceBuildingPosition(WORLDMAP_TERRITORY_RESOURCE_INFO info)
	{
		TerritoryBuildingObject building = (null != info) ? GetBuilding(TerritoryBuildingObject.Building.RESOURCE, info.nPositionIndex) : null;
		return (null != building) ? building.m_pos * 0.01f : Vector3.zero;
	}

	// the player left a node: the seat is free; the node's open popup shows it so
	public void On_GS_WORLDMAP_TERRITORY_RESOURCE_ABANDON_ACK(GS_WORLDMAP_TERRITORY_RESOURCE_ABANDON_ACK ack)
	{
		WORLDMAP_TERRITORY_RESOURCE_INFO info = GetResourceInfoByPositionIndex(ack.nPositionIndex);
		if (0 != ack.i32Result || null == info)
		{
			return;
		}
		long me = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID;
		List<long> seats = new List<long>();
		foreach (long personId in new long[] { info.lPerson1ID, info.lPerson2ID, info.lPerson3ID })
		{
			if (0 != personId && personId != me)
			{
				seats.Add(personId);
			}
		}
		info.lPerson1ID = (seats.Count > 0) ? seats[0] : 0;
		info.lPerson2ID = (seats.Count > 1) ? seats[1] : 0;
		info.lPerson3ID = (seats.Count > 2) ? seats[2] : 0;
		if (null != NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.POPUP_RESOURCE_NODE_DLG))
		{
			OpenResourceNodePopup(info);
		}
	}

	// GS_WORLDMAP_TERRITORY_MOVE_BASE_ACK: the player's base stands on another spot of the district
	public void MovePlayerBaseToEmptySpot(long personId, long territoryID, int newPositionIndex)
	{
		int baseIndex = GetBaseIndexFromPersonId(personId);
		if (territoryID != m_territoryID || baseIndex < 0)
		{
			return;
		}
		WORLDMAP_TERRITORY_PLAYER_INFO info = GetPlayerInfoByPositionIndex(baseIndex);
		RemovePlayerFromMap(personId);
		info.nPosIndex = newPositionIndex;
		InstantiateBaseCamp(info);
		InfoReceived();
	}

	// a player's name or level changed
	public void RefreshPlayerInfo(long personId)
	{
		UpdatePlayerTag(GetBaseIndexFromPersonId(personId));
	}

	// the clan changed: who is an ally changed
	public void NewGuildMemberChangeNotify()
	{
		InfoReceived();
	}

	// a newly unlocked chapter lights its campaign building
	public void LightCampaignBuilding(int chapter)
	{
		TerritoryBuildingObject building = GetCampaignBuilding(chapter);
		if (null != building)
		{
			building.BrightenVerts(1.0f);
		}
	}
}
