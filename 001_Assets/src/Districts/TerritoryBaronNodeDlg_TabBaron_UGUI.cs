/*
 * Initialize must run before any Setup call, because it finds the four panels, the owner-name text
 * and hides all the panels. Each Setup or Refresh call shows a single panel through ShowPanel, and
 * every Refresh just forwards to its Setup. The two boss panels get their component added the
 * first time they are shown. The first call initializes that component and later calls refresh the
 * same instance.
 */
using UnityEngine;
using UnityEngine.UI;

/////////////////////////////////////////////////////////////////////////// class : TerritoryBaronNodeDlg_TabBaron_UGUI
// The baron node dialog's "Baron Control" tab: one of its four panels shows, after the node's state (a clan holds
// it, idle or under a challenge; the boss holds it, idle or under attack). The boss panels fill themselves.
public class TerritoryBaronNodeDlg_TabBaron_UGUI : MonoBehaviour
{
	private GameObject m_goClanIdle;
	private GameObject m_goClanAttack;
	private GameObject m_goBossIdle;
	private GameObject m_goBossAttack;

	private Text m_txtClanIdleName;

	private TerritoryBaronNodeDlg_TabBaron_BossIdle_UGUI m_bossIdle;
	private TerritoryBaronNodeDlg_TabBaron_BossAttack_UGUI m_bossAttack;

	public void Initialize()
	{
		// The search includes inactive objects and this object itself. If two objects share one of
		// these names, the one found last is kept.
		Transform[] array = base.gameObject.GetComponentsInChildren<Transform>(true);
		foreach (Transform transform in array)
		{
			switch (transform.name)
			{
				case "Clan Idle":
					m_goClanIdle = transform.gameObject;
					break;
				case "Clan Attack":
					m_goClanAttack = transform.gameObject;
					break;
				case "Boss Idle":
					m_goBossIdle = transform.gameObject;
					break;
				case "Boss Attack":
					m_goBossAttack = transform.gameObject;
					break;
			}
		}
		if (m_goClanIdle != null)
		{
			// Transform.Find with a plain name looks only at direct children of the Clan Idle
			// panel, not at deeper descendants.
			m_txtClanIdleName = m_goClanIdle.transform.Find("txt_owner_clan").GetComponent<Text>();
		}
		// No panel equals null, so every panel that was found is deactivated.
		ShowPanel(null);
	}

	public void SetupClanIdle(PROTOCOL.GAME.GS_BARON_NODE_INFO_CLAN_IDLE_ACK ack, long lBaronNodeID, long lTerritoryID, long lLastOccupiedAttemptTime)
	{
		ShowPanel(m_goClanIdle);
		// The fixed-size name is padded with NUL characters, and removing them turns
		// {'A','B','\0','\0'} into "AB".
		m_txtClanIdleName.text = new string(ack.szGuildName).Replace("\0", string.Empty);
	}

	public void RefreshClanIdle(PROTOCOL.GAME.GS_BARON_NODE_INFO_CLAN_IDLE_ACK ack, long lBaronNodeID, long lTerritoryID, long lLastOccupiedAttemptTime)
	{
		SetupClanIdle(ack, lBaronNodeID, lTerritoryID, lLastOccupiedAttemptTime);
	}

	public void SetupClanAttack(PROTOCOL.GAME.GS_BARON_NODE_INFO_CLAN_ATTACK_ACK ack, long lBaronNodeID)
	{
		ShowPanel(m_goClanAttack);
	}

	public void RefreshClanAttack(PROTOCOL.GAME.GS_BARON_NODE_INFO_CLAN_ATTACK_ACK ack, long lBaronNodeID)
	{
		SetupClanAttack(ack, lBaronNodeID);
	}

	public void SetupBossIdle(PROTOCOL.GAME.GS_BARON_NODE_INFO_BOSS_IDLE_ACK ack, GAME.BaronNodeDefine.eBARON_NODE_STATE state, long lTerritoryID, long lLastUnoccupiedAttemptTime)
	{
		ShowPanel(m_goBossIdle);
		// The component is added only once. Every later call goes to Refresh on that same
		// instance.
		if (m_bossIdle == null)
		{
			m_bossIdle = m_goBossIdle.AddComponent<TerritoryBaronNodeDlg_TabBaron_BossIdle_UGUI>();
			m_bossIdle.Initialize(ack, state, lTerritoryID, lLastUnoccupiedAttemptTime);
		}
		else
		{
			m_bossIdle.Refresh(ack, state, lTerritoryID, lLastUnoccupiedAttemptTime);
		}
	}

	public void RefreshBossIdle(PROTOCOL.GAME.GS_BARON_NODE_INFO_BOSS_IDLE_ACK ack, GAME.BaronNodeDefine.eBARON_NODE_STATE state, long lTerritoryID, long lLastUnoccupiedAttemptTime)
	{
		SetupBossIdle(ack, state, lTerritoryID, lLastUnoccupiedAttemptTime);
	}

	public void SetupBossAttack(PROTOCOL.GAME.GS_BARON_NODE_INFO_BOSS_ATTACK_ACK ack, GAME.BARON_NODE_ROSTER_INFO[] roster)
	{
		ShowPanel(m_goBossAttack);
		if (m_bossAttack == null)
		{
			m_bossAttack = m_goBossAttack.AddComponent<TerritoryBaronNodeDlg_TabBaron_BossAttack_UGUI>();
			m_bossAttack.Initialize(ack, roster);
		}
		else
		{
			m_bossAttack.Refresh(ack, roster);
		}
	}

	public void RefreshBossAttack(PROTOCOL.GAME.GS_BARON_NODE_INFO_BOSS_ATTACK_ACK ack, GAME.BARON_NODE_ROSTER_INFO[] roster)
	{
		SetupBossAttack(ack, roster);
	}

	private void ShowPanel(GameObject panel)
	{
		// The array is rebuilt on every call from the current fields. Panels that Initialize did
		// not find stay null and are skipped.
		GameObject[] panels = new GameObject[] { m_goClanIdle, m_goClanAttack, m_goBossIdle, m_goBossAttack };
		foreach (GameObject go in panels)
		{
			if (go != null)
			{
				// Only the panel passed in stays active. Passing null, or an object that is not
				// one of the four panels, hides all of them.
				go.SetActive(go == panel);
			}
		}
	}
}
