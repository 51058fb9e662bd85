using System.Collections.Generic;
using GAME;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using UnityEngine;

// A tap on a resource node of the map opens its popup (POPUP_RESOURCE_NODE_DLG); a held node opens once the
// holder's profile (GS_CHAR_PROFILE_REQ, answered through OnResourceNodePlayerLookup) is in.
public partial class TerritoryViewDlg_UGUI
{
	private WORLDMAP_TERRITORY_RESOURCE_INFO m_tappedNode = null;

	// PerspTouchCamera.PokeEvent: a tap on the map that no collider took; the node, base or baron building under it
	private void OnMapPoke(PerspTouch touch)
	{
		Camera camera = Camera.main;
		float distance;
		if (null == camera || !ValidMap() || NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG) != this)
		{
			return;
		}
		Ray ray = camera.ScreenPointToRay(touch.position);
		if (!new Plane(Vector3.up, Vector3.zero).Raycast(ray, out distance))
		{
			return;
		}
		Vector3 pick = ray.GetPoint(distance) * 100.0f + Vector3.up;
		WORLDMAP_TERRITORY_RESOURCE_INFO node = GetResourceInfoByPositionIndex(PickBuilding(TerritoryBuildingObject.Building.RESOURCE, pick));
		int baseIndex = PickBuilding(TerritoryBuildingObject.Building.BASE, pick);
		if (null != node)
		{
			OpenResourceNodePopup(node);
		}
		else if (baseIndex >= 0)
		{
			OnClickBase(baseIndex);
		}
		else if (PickBuilding(TerritoryBuildingObject.Building.BARON, pick) >= 0)
		{
			TryToOpenBaronNodeDialog();
		}
	}

	// the position index of the building of the type under a map point, -1 if none
	private int PickBuilding(TerritoryBuildingObject.Building type, Vector3 pick)
	{
		List<TerritoryBuildingObject> buildings = GetMap().GetBuildingsByType(type);
		for (int i = 0; i < buildings.Count; i++)
		{
			Bounds bounds = buildings[i].GetBounds();
			bounds.center += buildings[i].m_pos;
			if (bounds.Contains(pick))
			{
				return i;
			}
		}
		return -1;
	}

	// a tap on a base or its tag: mine reports the nodes I hold, another player's opens its popup and what a raid would
	// take; a free spot offers my base's move
	private void OnClickBase(int baseIndex)
	{
		FormsManager_UGUI forms = NrTSingleton<FormsManager_UGUI>.Instance;
		WORLDMAP_TERRITORY_PLAYER_INFO player = GetPlayerInfoByPositionIndex(baseIndex);
		if (null == player)
		{
			MoveBaseDlg_UGUI move = (m_playerBaseCampIndex >= 0) ? forms.LoadForm(G_ID_UGUI.MOVE_BASE_DLG) as MoveBaseDlg_UGUI : null;
			if (null != move)
			{
				move.SetNewPositionIndex((byte)baseIndex);
			}
			return;
		}
		if (baseIndex == m_playerBaseCampIndex)
		{
			Base_BuildingResourceReportDlg_UGUI report = forms.LoadForm(G_ID_UGUI.RESOURCE_REPORT_DLG) as Base_BuildingResourceReportDlg_UGUI;
			if (null != report)
			{
				report.InitializeList(m_territoryInfo, new List<WORLDMAP_TERRITORY_PLAYER_INFO>(m_players.Values), new List<WORLDMAP_TERRITORY_RESOURCE_INFO>(m_resources.Values));
			}
			return;
		}
		PopupPlayerBaseDlg_UGUI popup = forms.LoadForm(G_ID_UGUI.POPUP_PLAYER_BASE_DLG) as PopupPlayerBaseDlg_UGUI;
		NewGuildManager guild = NrTSingleton<NewGuildManager>.Instance;
		if (null != popup)
		{
			popup.SetInfo(player, 0 != guild.GetGuildID() && guild.GetGuildMemberIndex(player.nPersonID) >= 0);
		}
		NrTSingleton<TooltipManager>.Instance.DisplayStealableResourcesTooltip(player);
	}

	// a held node asks for its holder's profile first; an empty one (mercenaries) opens at once
	private void OpenResourceNodePopup(WORLDMAP_TERRITORY_RESOURCE_INFO node)
	{
		m_tappedNode = node;
		if (0 == node.lPerson1ID)
		{
			ShowResourceNodePopup(null);
			return;
		}
		GS_CHAR_PROFILE_REQ req = new GS_CHAR_PROFILE_REQ();
		req.i64PersonID = node.lPerson1ID;
		SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.GS_CHAR_PROFILE_REQ, req);
	}

	// the trickle/clan percentages: nothing in the tables or the district's info gives them (SetInfo only computes
	// bonuses from them that it never shows)
	private void ShowResourceNodePopup(GS_CHAR_PROFILE_ACK holder)
	{
		WORLDMAP_TERRITORY_RESOURCE_INFO node = m_tappedNode;
		m_tappedNode = null;
		PopupResourceNodeDlg_UGUI popup = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.POPUP_RESOURCE_NODE_DLG) as PopupResourceNodeDlg_UGUI;
		if (null != popup)
		{
			popup.SetInfo(node.nPositionIndex, null, (int)m_territoryID, node, new GS_CHAR_PROFILE_ACK[] { holder }, 0.0f, 0.0f);
		}
	}
}
