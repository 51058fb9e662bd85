/*
 * Shows the baron node dialog for one territory. SetComponent binds named child controls, copies
 * node data from the open territory view form, attaches three tab components and computes the top
 * harvesting player and clan. Callers then use SetInfo and SetState before the Setup and Refresh
 * methods, which forward server acks to the baron tab and patch the status text. SetState must
 * come before SetupClanIdle, because the clan name replaces a placeholder in the text SetState
 * wrote, and the boss methods pass along the state it stored. Renaming goes through a generic
 * input dialog whose callback sends a territory name request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class Territory_Baron_Node_Dlg_UGUI : Form_UGUI
{
	/// <summary>
	/// Last state given to SetState; the boss idle setup and refresh pass it on to the baron tab.
	/// </summary>
	private GAME.BaronNodeDefine.eBARON_NODE_STATE m_state;
	/// <summary>
	/// Per-player harvest totals, keyed by person ID cast to int and filled by HandleNode during
	/// SetComponent.
	/// </summary>
	private Dictionary<int, PlayerClanPair> m_playerList = new Dictionary<int, PlayerClanPair>();

	// Panel controls
	private Button m_btnClose;
	private Button m_btnBlack;
	private Button m_btnEditName;
	private Text m_txtHeader;
	private Text m_txtStatus;
	private Text m_txtStatusSub;
	private Text m_txtPopulation;
	private Text m_txtResourceNodes;
	private Text m_txtTopClan;
	private Text m_txtTopPlayer;

	// Data Sources
	private TerritoryViewDlg_UGUI.BaronNodeInfo m_baronNodeInfo;

	// TABS
	private TerritoryBaronNodeDlg_TabResources_UGUI m_resourceTab;
	private TerritoryBaronNodeDlg_TabScoreboard_UGUI m_scoreboardTab;
	private TerritoryBaronNodeDlg_TabBaron_UGUI m_baronTab;

	/// <summary>
	/// Stored by SetInfo and passed on by the clan idle methods; the clan attack methods take their
	/// node ID as a parameter instead.
	/// </summary>
	private long m_nBaronNodeID;
	private long m_nTerritoryID;

	public Territory_Baron_Node_Dlg_UGUI()
	{
	}

	public override void InitializeComponent()
	{
		this.InstantiatePanel("Mobile/DLG_UGUI_NEW/Territory/Baron Node", FormLayer_UGUI.MAIN);
	}

	public override void SetComponent()
	{
		GameObject resourcesTabContainer = null;
		GameObject scoreboardTabContainer = null;
		GameObject baronTabContainer = null;
		
		// Passing true includes inactive children, so controls on hidden tabs are still found by
		// their exact object name. A name with no match leaves its field null, and the null checks
		// below allow for that.
		Transform[] array = this.Panel.GetComponentsInChildren<Transform>(true);
		foreach (Transform transform in array)
		{
			switch (transform.name)
			{
				case "BTN_Close":
					this.m_btnClose = transform.GetComponent<Button>();
					break;
				case "Black":
					this.m_btnBlack = transform.GetComponent<Button>();
					break;
				case "BTN_edit_title":
					this.m_btnEditName = transform.GetComponent<Button>();
					break;
				case "txt_header":
					this.m_txtHeader = transform.GetComponent<Text>();
					break;
				case "txt_status":
					this.m_txtStatus = transform.GetComponent<Text>();
					break;
				case "txt_status_sub":
					this.m_txtStatusSub = transform.GetComponent<Text>();
					break;
				case "txt_population":
					this.m_txtPopulation = transform.GetComponent<Text>();
					break;
				case "txt_resource_nodes":
					this.m_txtResourceNodes = transform.GetComponent<Text>();
					break;
				case "txt_clan":
					this.m_txtTopClan = transform.GetComponent<Text>();
					break;
				case "txt_player":
					this.m_txtTopPlayer = transform.GetComponent<Text>();
					break;
				case "Nodes":
					resourcesTabContainer = transform.gameObject;
					break;
				case "Scoreboard":
					scoreboardTabContainer = transform.gameObject;
					break;
				case "Baron Control":
					baronTabContainer = transform.gameObject;
					break;
			}
		}

		// Node data is copied from the territory view form. Everything below reads
		// m_baronNodeInfo, so that form is expected to be open and filled first.
		TerritoryViewDlg_UGUI invokerDlg = (TerritoryViewDlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_VIEW_DLG);
		if (invokerDlg != null)
		{
			m_baronNodeInfo = invokerDlg.m_baronNodeInfo;
		}
		// The name is a fixed-size char array padded with '\0'; removing the padding turns, for
		// example, "Ash\0\0\0" into "Ash".
		string territoryName = new string(this.m_baronNodeInfo.m_territoryInfo.extendedInfo.szName).Replace("\0", string.Empty);

		if (this.m_btnClose != null)
		{
			// Both the close button and the dark backdrop close the dialog.
			this.m_btnClose.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClickClose));
		}

		if (this.m_btnBlack != null)
		{
			this.m_btnBlack.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClickClose));
		}

		if (this.m_txtPopulation != null)
		{
			// Shown as the count over a fixed 120; for example, a population of 37 gives "37/120".
			this.m_txtPopulation.text = this.m_baronNodeInfo.m_population.ToString() + "/" + 120.ToString();
		}

		if (this.m_txtResourceNodes != null)
		{
			// Same format over a fixed 45; for example, 12 nodes gives "12/45".
			this.m_txtResourceNodes.text = this.m_baronNodeInfo.m_resource_nodes.ToString() + "/" + 45.ToString();
		}

		if (this.m_txtHeader != null)
		{
			this.m_txtHeader.text = territoryName + " " + NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32022");
		}
		
		if (this.m_btnEditName != null)
		{
			this.m_btnEditName.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClickEdit));
		}

		if (resourcesTabContainer != null)
		{
			// Tabs are added at runtime as components on the containers found above, and only the
			// resource tab receives the node list.
			this.m_resourceTab = resourcesTabContainer.AddComponent<TerritoryBaronNodeDlg_TabResources_UGUI>();
			this.m_resourceTab.Initialize();
			this.m_resourceTab.InitializeList(m_baronNodeInfo.m_resource_nodes_list);
		}

		if (scoreboardTabContainer != null)
		{
			this.m_scoreboardTab = scoreboardTabContainer.AddComponent<TerritoryBaronNodeDlg_TabScoreboard_UGUI>();
			this.m_scoreboardTab.Initialize();
		}

		if (baronTabContainer != null)
		{
			this.m_baronTab = baronTabContainer.AddComponent<TerritoryBaronNodeDlg_TabBaron_UGUI>();
			this.m_baronTab.Initialize();
		}

		// Reads the resource node list and profile map from m_baronNodeInfo and writes the top
		// player and clan texts without null checks, so both text objects must exist.
		this.CalculateTopPlayerAndClan();
		// Labels are looked up by fixed hierarchy paths without null checks, so each of these
		// objects must exist in the prefab.
		this.Panel.transform.Find("Content/Header/Status/lbl").GetComponent<Text>().text			= NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32025");
		this.Panel.transform.Find("Content/Header/population/lbl").GetComponent<Text>().text		= NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32024");
		this.Panel.transform.Find("Content/Header/resource_nodes/lbl").GetComponent<Text>().text	= NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32023");
		this.Panel.transform.Find("Content/Header/top_clan_player/lbl_clan").GetComponent<Text>().text	= NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32026");
		this.Panel.transform.Find("Content/Header/top_clan_player/lbl_player").GetComponent<Text>().text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32027");
		this.Panel.transform.Find("Content/lbl_baronNo").GetComponent<Text>().text					= NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32028");
	}

	public void SetTabBaron()
	{
		// Switching this toggle on selects the Baron Control tab.
		Panel.transform.Find("Content/Baron Control/Panel").GetComponent<Toggle>().isOn	= true;
	}

	public void SetInfo(long nBaronNodeID, long nTerritoryID)
	{
		m_nBaronNodeID	= nBaronNodeID;
		m_nTerritoryID	= nTerritoryID;
	}

	public void SetState(GAME.BaronNodeDefine.eBARON_NODE_STATE state)
	{
		// Both texts are rewritten from the state. The status text can carry an "@clan_name@"
		// placeholder that the clan idle methods replace, so this has to run before them.
		this.m_state = state;
		if (this.m_txtStatus != null)
		{
			this.m_txtStatus.text = this.GetStatusString(state);
		}
		if (this.m_txtStatusSub != null)
		{
			this.m_txtStatusSub.text = this.GetStatusSubString(state);
		}
	}

	public void SetupClanIdle(PROTOCOL.GAME.GS_BARON_NODE_INFO_CLAN_IDLE_ACK ack, long lLastOccupiedAttemptTime)
	{
		// m_baronTab is used without a check, so the Baron Control container must have been found
		// in SetComponent.
		m_baronTab.SetupClanIdle(ack, m_nBaronNodeID, m_nTerritoryID, lLastOccupiedAttemptTime);
		// Replace only acts while the placeholder is still there. A later refresh changes the name
		// only if SetState rewrote the text in between.
		m_txtStatus.text	= m_txtStatus.text.Replace("@clan_name@", new string(ack.szGuildName));
		// The edit button shows only when the ack's guild is the player's own guild and the player
		// is its master.
		m_btnEditName.gameObject.SetActive(ack.i64GuildID == NrTSingleton<NewGuildManager>.Instance.GetGuildID() && NrTSingleton<NewGuildManager>.Instance.IsMaster(NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID));
	}

	public void RefreshClanIdle(PROTOCOL.GAME.GS_BARON_NODE_INFO_CLAN_IDLE_ACK ack, long lLastOccupiedAttemptTime)
	{
		m_baronTab.RefreshClanIdle(ack, m_nBaronNodeID, m_nTerritoryID, lLastOccupiedAttemptTime);
		m_txtStatus.text	= m_txtStatus.text.Replace("@clan_name@", new string(ack.szGuildName));
		m_btnEditName.gameObject.SetActive(ack.i64GuildID == NrTSingleton<NewGuildManager>.Instance.GetGuildID() && NrTSingleton<NewGuildManager>.Instance.IsMaster(NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID));
	}
	
	public void SetupClanAttack(PROTOCOL.GAME.GS_BARON_NODE_INFO_CLAN_ATTACK_ACK ack, long lBaronNodeID)
	{
		m_baronTab.SetupClanAttack(ack, lBaronNodeID);
	}

	public void RefreshClanAttack(PROTOCOL.GAME.GS_BARON_NODE_INFO_CLAN_ATTACK_ACK ack, long lBaronNodeID)
	{
		m_baronTab.RefreshClanAttack(ack, lBaronNodeID);
	}

	public void SetupBossIdle(PROTOCOL.GAME.GS_BARON_NODE_INFO_BOSS_IDLE_ACK ack, long lTerritoryID, long lLastUnoccupiedAttemptTime)
	{
		// Passes the state stored by SetState rather than a parameter, so the tab gets whichever
		// state was set last.
		m_baronTab.SetupBossIdle(ack, m_state, lTerritoryID, lLastUnoccupiedAttemptTime);
	}

	public void RefreshBossIdle(PROTOCOL.GAME.GS_BARON_NODE_INFO_BOSS_IDLE_ACK ack, long lTerritoryID, long lLastUnoccupiedAttemptTime)
	{
		m_baronTab.RefreshBossIdle(ack, m_state, lTerritoryID, lLastUnoccupiedAttemptTime);
	}

	public void SetupBossAttack(PROTOCOL.GAME.GS_BARON_NODE_INFO_BOSS_ATTACK_ACK ack, GAME.BARON_NODE_ROSTER_INFO[] roster)
	{
		m_baronTab.SetupBossAttack(ack, roster);
	}

	public void RefreshBossAttack(PROTOCOL.GAME.GS_BARON_NODE_INFO_BOSS_ATTACK_ACK ack, GAME.BARON_NODE_ROSTER_INFO[] roster)
	{
		m_baronTab.RefreshBossAttack(ack, roster);
	}

	public void RefreshName()
	{
		// Rebuilds the header the same way SetComponent does, from the current contents of the
		// name array.
		string territoryName = new string(this.m_baronNodeInfo.m_territoryInfo.extendedInfo.szName).Replace("\0", string.Empty);
		this.m_txtHeader.text = territoryName + " " + NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32022");
	}

	private void OnClickClose()
	{
		Close();
	}
	
	private void OnClickEdit()
	{
		// Opens the generic input dialog with OnNameSet as the callback and this dialog's ID, so
		// the entered text comes back to OnNameSet.
		GenericSearchDlg_UGUI nameSetDlg = (GenericSearchDlg_UGUI)NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.GENERIC_SEARCH_DLG);
		if (nameSetDlg != null)
		{
			nameSetDlg.SetData(OnNameSet, NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32419"), G_ID_UGUI.TERRITORY_BARON_NODE_DLG);
		}
	}

	private void OnNameSet(object obj)
	{
		// Sends the name as entered, together with the player's own guild ID; this method does not
		// touch the header, which RefreshName rebuilds.
		string name = obj as string;

		var req = new PROTOCOL.GAME.GS_WORLDMAP_TERRITORY_NAME_REQ();
		req.Name = name.ToCharArray();
		req.nGuildID = NrTSingleton<NewGuildManager>.Instance.GetGuildID();

		PROTOCOL.SendPacket.GetInstance().SendObject((int)PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_WORLDMAP_TERRITORY_NAME_REQ, req);
	}

	private string GetStatusString(GAME.BaronNodeDefine.eBARON_NODE_STATE status)
	{
		// Any state not listed shows the literal "error", as does the sub-string below.
		switch (status)
		{
			case GAME.BaronNodeDefine.eBARON_NODE_STATE.CLAN_IDLE:
				return NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32029");
			case GAME.BaronNodeDefine.eBARON_NODE_STATE.CLAN_ATTACK:
				return NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32031");
			case GAME.BaronNodeDefine.eBARON_NODE_STATE.BOSS_IDLE:
				return NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32033");
			case GAME.BaronNodeDefine.eBARON_NODE_STATE.BOSS_ATTACK:
				return NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32035");
			default:
				return "error";
		}
	}

	private string GetStatusSubString(GAME.BaronNodeDefine.eBARON_NODE_STATE status)
	{
		switch (status)
		{
			case GAME.BaronNodeDefine.eBARON_NODE_STATE.CLAN_IDLE:
				return NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32030");
			case GAME.BaronNodeDefine.eBARON_NODE_STATE.CLAN_ATTACK:
				return NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32032");
			case GAME.BaronNodeDefine.eBARON_NODE_STATE.BOSS_IDLE:
				return NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32034");
			case GAME.BaronNodeDefine.eBARON_NODE_STATE.BOSS_ATTACK:
				return NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32036");
			default:
				return "error";
		}
	}

	private void CalculateTopPlayerAndClan()
	{
		// Null entries are skipped; each remaining node adds its harvest rate to every occupant it
		// lists.
		for(int i = 0; i < m_baronNodeInfo.m_resource_nodes_list.Length; i++)
		{
			if (m_baronNodeInfo.m_resource_nodes_list[i] == null)
				continue;

			HandleNode(m_baronNodeInfo.m_resource_nodes_list[i]);
		}

		Dictionary<string, int> clans = new Dictionary<string, int>();
		PlayerClanPair topPlayer = null;
		// For example, A (clan X, 5), B (X, 3) and C (Y, 6) give clan totals X 8 and Y 6, so the
		// top player is C and the top clan is X. With strict greater-than, the first player met
		// keeps the lead on a tie.
		foreach(KeyValuePair<int, PlayerClanPair> p in m_playerList)
		{
			if(topPlayer == null || p.Value.m_harvest > topPlayer.m_harvest)
			{
				topPlayer = p.Value;
			}

			if(!clans.ContainsKey(p.Value.m_clan))
			{
				clans[p.Value.m_clan] = p.Value.m_harvest;
			}
			else if(p.Value.m_clan.Length > 0)
			{
				clans[p.Value.m_clan] += p.Value.m_harvest;
			}
		}

		string topClan = null;
		foreach(KeyValuePair<string, int> p in clans)
		{
			if(topClan == null)
			{
				topClan = p.Key;
				continue;
			}

			// The first clan seeds topClan, and a later clan replaces it only with a strictly
			// larger total.
			if(clans.ContainsKey(topClan) && p.Value > clans[topClan])
			{
				topClan = p.Key;
			}
		}

		// A top player with zero harvest counts as no top player and shows the fallback text.
		if(topPlayer == null || topPlayer.m_harvest == 0)
		{
			m_txtTopPlayer.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32077");
		}
		else
		{
			// The character name is looked up in the profile map by the player's ID.
			m_txtTopPlayer.text = new string(m_baronNodeInfo.m_profile_map[topPlayer.m_pid].szCharName);
		}

		// An empty top clan name also shows the fallback text.
		if (topClan == null || topClan.Length == 0)
		{
			m_txtTopClan.text = NrTSingleton<NrTextMgr>.Instance.GetTextFromInterface("32078");
		}
		else
		{
			m_txtTopClan.text = topClan;
		}
	}

	/// <summary>
	/// Each of the three occupant slots counts only when its ID is above zero. The same player on
	/// several nodes accumulates, so rates 5 and 3 give 8. The clan is read from the profile map
	/// only the first time a player is seen.
	/// </summary>
	private void HandleNode(GAME.WORLDMAP_TERRITORY_RESOURCE_INFO nodeInfo)
	{
		if (nodeInfo.lPerson1ID > 0)
		{
			if(!m_playerList.ContainsKey((int)nodeInfo.lPerson1ID))
			{
				PlayerClanPair p = new PlayerClanPair();
				p.m_pid		= (int)nodeInfo.lPerson1ID;
				p.m_clan	= TKString.NEWString(m_baronNodeInfo.m_profile_map[nodeInfo.lPerson1ID].szClanName);
				p.m_harvest = nodeInfo.nHarvestRate;
				m_playerList[(int)nodeInfo.lPerson1ID] = p;
			}
			else
			{
				m_playerList[(int)nodeInfo.lPerson1ID].m_harvest += nodeInfo.nHarvestRate;
			}
		}
		
		if(nodeInfo.lPerson2ID > 0)
		{
			if(!m_playerList.ContainsKey((int)nodeInfo.lPerson2ID))
			{
				PlayerClanPair p = new PlayerClanPair();
				p.m_pid		= (int)nodeInfo.lPerson2ID;
				p.m_clan	= TKString.NEWString(m_baronNodeInfo.m_profile_map[nodeInfo.lPerson2ID].szClanName);
				p.m_harvest = nodeInfo.nHarvestRate;
				m_playerList[(int)nodeInfo.lPerson2ID] = p;
			}
			else
			{
				m_playerList[(int)nodeInfo.lPerson2ID].m_harvest += nodeInfo.nHarvestRate;
			}
		}
		
		if(nodeInfo.lPerson3ID > 0)
		{
			if(!m_playerList.ContainsKey((int)nodeInfo.lPerson3ID))
			{
				PlayerClanPair p = new PlayerClanPair();
				p.m_pid		= (int)nodeInfo.lPerson3ID;
				p.m_clan	= TKString.NEWString(m_baronNodeInfo.m_profile_map[nodeInfo.lPerson3ID].szClanName);
				p.m_harvest = nodeInfo.nHarvestRate;
				m_playerList[(int)nodeInfo.lPerson3ID] = p;
			}
			else
			{
				m_playerList[(int)nodeInfo.lPerson3ID].m_harvest += nodeInfo.nHarvestRate;
			}
		}
	}

	/// <summary>
	/// Record for one player: ID, summed harvest rate, and clan name taken from the profile map.
	/// </summary>
	private class PlayerClanPair
	{
		public int m_pid;
		public int m_harvest;
		public string m_clan;
	}
}
