/*
 * Opens the baron node dialog and routes the server's per-state answers into it.
 * TryToOpenBaronNodeDialog either sets m_openBaronNodeDialogWhenReady, which
 * OpenBaronNodeDialogWhenReady checks as the district's info and the node holders' profiles
 * arrive, or loads the dialog and sends GS_BARON_NODE_INFO_REQ. Each state answer first goes
 * through GetBaronNodeDialog. It then calls Setup on the dialog for the first answer after a
 * request, and Refresh once OnRecvBaronNodeUpdate has set m_baronNodeUpdated.
 */
using GAME;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;

// The baron node dialog opened from the map, and the GS_BARON_NODE_INFO_* answers that fill it.
public partial class TerritoryViewDlg_UGUI
{
	// opens the baron node dialog and asks for the node's state; before the district's info and the node holders'
	// profiles are in, it opens once they are
	public void TryToOpenBaronNodeDialog()
	{
		if (!IsBaronNodeInfoReady())
		{
			// OpenBaronNodeDialogWhenReady clears this flag before it calls back here, so a
			// deferred open happens once.
			m_openBaronNodeDialogWhenReady = true;
			return;
		}
		Territory_Baron_Node_Dlg_UGUI dlg = NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.TERRITORY_BARON_NODE_DLG) as Territory_Baron_Node_Dlg_UGUI;
		if (null == dlg)
		{
			return;
		}
		dlg.SetInfo(m_territoryID, m_territoryID);
		// This is cleared before the request so that its answer builds the dialog with Setup. An
		// update notice after this point switches later answers to Refresh until the next open.
		m_baronNodeUpdated = false;
		GS_BARON_NODE_INFO_REQ req = new GS_BARON_NODE_INFO_REQ();
		req.i64PersonID = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID;
		req.i64TerritoryID = m_territoryID;
		SendPacket.GetInstance().SendObject(eGAME_PACKET_ID.GS_BARON_NODE_INFO_REQ, req);
	}

	partial void OpenBaronNodeDialog()
	{
		TryToOpenBaronNodeDialog();
	}

	private Territory_Baron_Node_Dlg_UGUI GetBaronNodeDialog(BaronNodeDefine.eBARON_NODE_STATE state)
	{
		Territory_Baron_Node_Dlg_UGUI dlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_BARON_NODE_DLG) as Territory_Baron_Node_Dlg_UGUI;
		if (null != dlg)
		{
			dlg.SetState(state);
		}
		if (null != m_territoryInfo)
		{
			// The answered state is recorded in the district's info as a byte, even when the
			// dialog is closed and dlg is null.
			m_territoryInfo.extendedInfo.nBaronNodeState = (byte)state;
		}
		return dlg;
	}

	public void OnRecvClanIdleAck(GS_BARON_NODE_INFO_CLAN_IDLE_ACK ack)
	{
		Territory_Baron_Node_Dlg_UGUI dlg = GetBaronNodeDialog(BaronNodeDefine.eBARON_NODE_STATE.CLAN_IDLE);
		if (null == dlg)
		{
			return;
		}
		if (m_baronNodeUpdated)
		{
			dlg.RefreshClanIdle(ack, 0);
		}
		else
		{
			dlg.SetupClanIdle(ack, 0);
		}
	}

	public void OnRecvClanAttackAck(GS_BARON_NODE_INFO_CLAN_ATTACK_ACK ack)
	{
		Territory_Baron_Node_Dlg_UGUI dlg = GetBaronNodeDialog(BaronNodeDefine.eBARON_NODE_STATE.CLAN_ATTACK);
		if (null == dlg)
		{
			return;
		}
		if (m_baronNodeUpdated)
		{
			dlg.RefreshClanAttack(ack, m_territoryID);
		}
		else
		{
			dlg.SetupClanAttack(ack, m_territoryID);
		}
	}

	public void OnRecvBossIdleAck(GS_BARON_NODE_INFO_BOSS_IDLE_ACK ack)
	{
		Territory_Baron_Node_Dlg_UGUI dlg = GetBaronNodeDialog(BaronNodeDefine.eBARON_NODE_STATE.BOSS_IDLE);
		if (null == dlg)
		{
			return;
		}
		// This replaces the first value given to SetInfo at open, which was the district id, with
		// the node's id.
		dlg.SetInfo(ack.i64BaronNodeID, m_territoryID);
		if (m_baronNodeUpdated)
		{
			dlg.RefreshBossIdle(ack, m_territoryID, ack.i64PrevAttackTimestamp);
		}
		else
		{
			dlg.SetupBossIdle(ack, m_territoryID, ack.i64PrevAttackTimestamp);
		}
	}

	public void OnRecvBossAttackAck(GS_BARON_NODE_INFO_BOSS_ATTACK_ACK ack, BARON_NODE_ROSTER_INFO[] roster)
	{
		Territory_Baron_Node_Dlg_UGUI dlg = GetBaronNodeDialog(BaronNodeDefine.eBARON_NODE_STATE.BOSS_ATTACK);
		if (null == dlg)
		{
			return;
		}
		if (m_baronNodeUpdated)
		{
			dlg.RefreshBossAttack(ack, roster);
		}
		else
		{
			dlg.SetupBossAttack(ack, roster);
		}
	}

	// the clan master renamed the district (GS_WORLDMAP_TERRITORY_NAME_ACK)
	public void OnTerritoryNameChange(GS_WORLDMAP_TERRITORY_NAME_ACK ack)
	{
		// Any nonzero result leaves both the stored name and the open dialog unchanged.
		if (null == m_territoryInfo || 0 != ack.i32Result)
		{
			return;
		}
		m_territoryInfo.extendedInfo.szName = ack.szName;
		Territory_Baron_Node_Dlg_UGUI dlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.TERRITORY_BARON_NODE_DLG) as Territory_Baron_Node_Dlg_UGUI;
		if (null != dlg)
		{
			dlg.RefreshName();
		}
	}
}
