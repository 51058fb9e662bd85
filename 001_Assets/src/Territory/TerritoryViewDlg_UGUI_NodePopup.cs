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

	// PerspTouchCamera.PokeEvent: a tap on the map that no collider took; the node whose building is under it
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
		List<TerritoryBuildingObject> buildings = GetMap().GetBuildingsByType(TerritoryBuildingObject.Building.RESOURCE);
		for (int i = 0; i < buildings.Count; i++)
		{
			WORLDMAP_TERRITORY_RESOURCE_INFO node = GetResourceInfoByPositionIndex(i);
			Bounds bounds = buildings[i].GetBounds();
			bounds.center += buildings[i].m_pos;
			if (null != node && bounds.Contains(pick))
			{
				OpenResourceNodePopup(node);
				return;
			}
		}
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
