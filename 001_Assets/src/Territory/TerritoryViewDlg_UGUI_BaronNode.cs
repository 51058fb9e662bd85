using System.Collections.Generic;
using GAME;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;

// The district's baron node: what the baron node dialog, its tabs and the vault read (the district's info, its
// resource nodes and the profiles of the players holding them).
public partial class TerritoryViewDlg_UGUI
{
	public class BaronNodeInfo
	{
		private TerritoryViewDlg_UGUI m_territoryView;

		public GS_WORLDMAP_TERRITORY_INFO_ACK m_territoryInfo;
		public int m_population;
		public Dictionary<long, GS_CHAR_PROFILE_ACK> m_profile_map = new Dictionary<long, GS_CHAR_PROFILE_ACK>();

		public BaronNodeInfo(TerritoryViewDlg_UGUI territoryView, GS_WORLDMAP_TERRITORY_INFO_ACK territoryInfo)
		{
			m_territoryView = territoryView;
			m_territoryInfo = territoryInfo;
			m_population = territoryInfo.extendedInfo.nPopulation;
		}

		// the district's resource nodes as they stand now
		public int m_resource_nodes
		{
			get { return m_territoryView.m_resources.Count; }
		}

		public WORLDMAP_TERRITORY_RESOURCE_INFO[] m_resource_nodes_list
		{
			get { return m_territoryView.GetTerritoryResourceInfoArray(); }
		}
	}

	public BaronNodeInfo m_baronNodeInfo = null;

	private bool m_openBaronNodeDialogWhenReady = false;
	private bool m_baronNodeUpdated = false;

	// the district's info is in (GS_WORLDMAP_TERRITORY_INFO_ACK): the baron node of this district
	public void InstantiateBaronNode()
	{
		if (null == m_territoryInfo)
		{
			return;
		}
		m_baronNodeInfo = new BaronNodeInfo(this, m_territoryInfo);
		OpenBaronNodeDialogWhenReady();
	}

	// the dialog shows the players holding the nodes: it opens once all their profiles are in
	private bool IsBaronNodeInfoReady()
	{
		if (null == m_baronNodeInfo)
		{
			return false;
		}
		foreach (WORLDMAP_TERRITORY_RESOURCE_INFO info in m_resources.Values)
		{
			foreach (long personId in new long[] { info.lPerson1ID, info.lPerson2ID, info.lPerson3ID })
			{
				if (0 != personId && !m_baronNodeInfo.m_profile_map.ContainsKey(personId))
				{
					return false;
				}
			}
		}
		return true;
	}

	private void OpenBaronNodeDialogWhenReady()
	{
		if (m_openBaronNodeDialogWhenReady && IsBaronNodeInfoReady())
		{
			m_openBaronNodeDialogWhenReady = false;
			OpenBaronNodeDialog();
		}
	}

	// the baron node dialog (TerritoryViewDlg_UGUI_BaronNodeDialog.cs)
	partial void OpenBaronNodeDialog();

	// the state-specific answer follows
	public void OnRecvBaronNodeInfoAck(GS_BARON_NODE_INFO_ACK ack)
	{
	}

	// the node changed: the next answers (to the request the handler sends) refresh the open dialog
	public void OnRecvBaronNodeUpdate(GS_BARON_NODE_UPDATE_NFY nfy)
	{
		m_baronNodeUpdated = true;
	}

	// asks for the profiles (clan names, char names) of the players holding the district's resource nodes
	public void SendResourceNodePlayerInfoRequest()
	{
		List<long> asked = new List<long>();
		foreach (WORLDMAP_TERRITORY_RESOURCE_INFO info in m_resources.Values)
		{
			foreach (long personId in new long[] { info.lPerson1ID, info.lPerson2ID, info.lPerson3ID })
			{
				if (0 != personId && !asked.Contains(personId))
				{
					asked.Add(personId);
					GS_CHAR_PROFILE_REQ req = new GS_CHAR_PROFILE_REQ();
					req.i64PersonID = personId;
					SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.GS_CHAR_PROFILE_REQ, req);
				}
			}
		}
	}

	// the profile of a node holder: for the baron node dialog, and for the popup of a tapped node (..._NodePopup.cs)
	public void OnResourceNodePlayerLookup(GS_CHAR_PROFILE_ACK profile)
	{
		if (null != m_tappedNode && m_tappedNode.lPerson1ID == profile.i64PlayerID)
		{
			ShowResourceNodePopup(profile);
		}
		if (null != m_baronNodeInfo)
		{
			m_baronNodeInfo.m_profile_map[profile.i64PlayerID] = profile;
			OpenBaronNodeDialogWhenReady();
		}
	}
}
