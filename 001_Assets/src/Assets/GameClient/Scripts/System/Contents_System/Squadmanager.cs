using System;
using System.Collections.Generic;

public partial class SquadManager
{
	public enum SQUAD_GRID_POS
	{
		TOP_RIGHT,
		RIGHT,
		BOTTOM_RIGHT,
		TOP,
		CENTER,
		BOTTOM,
		TOP_LEFT,
		LEFT,
		BOTTOM_LEFT,
		// the loadout screen's names, in the same slot order (DoDragAndDrop's index -> position map)
		SQUAD_GRID_BACK_RIGHT = TOP_LEFT,
		SQUAD_GRID_FRONT_RIGHT = TOP,
		SQUAD_GRID_BACK_CENTER = TOP_RIGHT,
		SQUAD_GRID_FRONT_CENTER = LEFT,
		SQUAD_GRID_BACK_LEFT = CENTER,
		SQUAD_GRID_FRONT_LEFT = RIGHT,
		SQUAD_GRID_BACK_FLANKER = BOTTOM_LEFT,
		SQUAD_GRID_FRONT_FLANKER = BOTTOM,
		SQUAD_GRID_VANGUARD = BOTTOM_RIGHT
	}

	private const byte UPDATE_MODE_RAID_ATTACK_SQUAD = 3;

	private const byte UPDATE_MODE_RAID_DEFENSE_SQUAD = 4;

	private Dictionary<int, NkSoldierInfo> m_campaignSquadMap = new Dictionary<int, NkSoldierInfo>();

	private Dictionary<int, NkSoldierInfo> m_originalCampaignSquadMap;

	private Dictionary<int, NkSoldierInfo> m_raidAttackSquadMap = new Dictionary<int, NkSoldierInfo>();

	private Dictionary<int, NkSoldierInfo> m_originalRaidAttackSquadMap;

	private Dictionary<int, NkSoldierInfo> m_raidDefenseSquadMap = new Dictionary<int, NkSoldierInfo>();

	private Dictionary<int, NkSoldierInfo> m_originalRaidDefenseSquadMap;

	private Dictionary<int, NkSoldierInfo> m_resourceNodeSquadMap = new Dictionary<int, NkSoldierInfo>();

	private Dictionary<int, NkSoldierInfo> m_originalQuestSquadMap;

	private Dictionary<int, NkSoldierInfo> m_questSquadMap = new Dictionary<int, NkSoldierInfo>();

	private GAME.eSQUAD_TYPE m_selectedSquadType = GAME.eSQUAD_TYPE.END;

	private bool m_bIsDefStructLayout;

	private bool m_bIsResourceNode;

	private bool m_bIsQuest;

	private long m_resourceNodeLayout;

	private Mission m_MissionInfo;

	private List<PROTOCOL.GAME.GS_SOLDIER_CHANGE_POSTYPE_REQ> m_liBattlePosREQs = new List<PROTOCOL.GAME.GS_SOLDIER_CHANGE_POSTYPE_REQ>();

	private bool m_bIsSaving;

	private SquadManager.OnSaveDoneCallback m_onSaveDoneCallback;

	private bool m_bCheckValidDefenseSquad = true;

	private List<SurvivorPlacementInfo> m_survivorPlacementList = new List<SurvivorPlacementInfo>();

	public SquadManager()
	{
	}

	public void Init()
	{
		LoadCampaignSquad();
		LoadRaidAttackSquad();
		LoadRaidDefenseSquad();
		LoadQuestSquad();
		InitResourceNodeGrid();
	}

	public bool IsSaving()
	{
		return m_bIsSaving;
	}

	public Dictionary<int, NkSoldierInfo> GetSquadMap(GAME.eSQUAD_TYPE squadType)
	{
		switch (squadType)
		{
		case GAME.eSQUAD_TYPE.CAMPAIGN:
			return m_campaignSquadMap;
		case GAME.eSQUAD_TYPE.RAID_ATTACK:
			return m_raidAttackSquadMap;
		case GAME.eSQUAD_TYPE.RAID_DEFENSE:
			return m_raidDefenseSquadMap;
		case GAME.eSQUAD_TYPE.RESOURCE_NODE:
			return m_resourceNodeSquadMap;
		case GAME.eSQUAD_TYPE.QUEST:
			return m_questSquadMap;
		default:
			return null;
		}
	}

	public void SetSelectedSquadType(GAME.eSQUAD_TYPE squadType)
	{
		m_selectedSquadType = squadType;
	}

	private void InitCampaignGrid()
	{
		for (int i = 0; i < 9; i++)
		{
			m_campaignSquadMap[i] = null;
		}
	}

	private void InitRaidAttackGrid()
	{
		for (int i = 0; i < 9; i++)
		{
			int key = ComputeGridPosForWave(0, i);
			int key2 = ComputeGridPosForWave(1, i);
			int key3 = ComputeGridPosForWave(2, i);
			m_raidAttackSquadMap[key] = null;
			m_raidAttackSquadMap[key2] = null;
			m_raidAttackSquadMap[key3] = null;
		}
	}

	private void InitRaidDefenseGrid()
	{
		for (int i = 0; i < 9; i++)
		{
			int key = ComputeGridPosForWave(0, i);
			int key2 = ComputeGridPosForWave(1, i);
			int key3 = ComputeGridPosForWave(2, i);
			m_raidDefenseSquadMap[key] = null;
			m_raidDefenseSquadMap[key2] = null;
			m_raidDefenseSquadMap[key3] = null;
		}
	}

	private void InitResourceNodeGrid()
	{
		for (int i = 0; i < 9; i++)
		{
			m_resourceNodeSquadMap[i] = null;
		}
	}

	private void InitQuestGrid()
	{
		for (int i = 0; i < 9; i++)
		{
			m_questSquadMap[i] = null;
		}
	}

	public void LoadCampaignSquad()
	{
		InitCampaignGrid();
		NrPersonInfoUser charPersonInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1);
		NrSoldierList soldierList = charPersonInfo.GetSoldierList();
		using (List<NkSoldierInfo>.Enumerator enumerator = soldierList.m_kSolInfo.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				NkSoldierInfo current = enumerator.Current;
				int battlePos = current.GetBattlePos();
				if (battlePos >= 0)
				{
					m_campaignSquadMap[battlePos] = current;
				}
			}
		}
		m_originalCampaignSquadMap = new Dictionary<int, NkSoldierInfo>(m_campaignSquadMap);
	}

	public void LoadRaidAttackSquad()
	{
		InitRaidAttackGrid();
		NrPersonInfoUser charPersonInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1);
		NrSoldierList soldierList = charPersonInfo.GetSoldierList();
		using (List<NkSoldierInfo>.Enumerator enumerator = soldierList.m_kSolInfo.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				NkSoldierInfo current = enumerator.Current;
				long solSubData = current.GetSolSubData(GAME.eSOL_SUBDATA.INFINITE_BATTLE_ATTACK);
				int num = (int)solSubData;
				num--;
				if (num >= 0)
				{
					m_raidAttackSquadMap[num] = current;
				}
			}
		}
		NkReadySolList readySolList = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetReadySolList();
		using (Dictionary<long, NkSoldierInfo>.ValueCollection.Enumerator enumerator2 = readySolList.GetList().Values.GetEnumerator())
		{
			while (enumerator2.MoveNext())
			{
				NkSoldierInfo current2 = enumerator2.Current;
				long solSubData2 = current2.GetSolSubData(GAME.eSOL_SUBDATA.INFINITE_BATTLE_ATTACK);
				int num2 = (int)solSubData2;
				num2--;
				if (num2 >= 0)
				{
					m_raidAttackSquadMap[num2] = current2;
				}
			}
		}
		m_originalRaidAttackSquadMap = new Dictionary<int, NkSoldierInfo>(m_raidAttackSquadMap);
	}

	public void LoadRaidDefenseSquad()
	{
		InitRaidDefenseGrid();
		NrPersonInfoUser charPersonInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1);
		NrSoldierList soldierList = charPersonInfo.GetSoldierList();
		using (List<NkSoldierInfo>.Enumerator enumerator = soldierList.m_kSolInfo.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				NkSoldierInfo current = enumerator.Current;
				long solSubData = current.GetSolSubData(GAME.eSOL_SUBDATA.INFINITE_BATTLE_DEFENSE);
				int num = (int)solSubData;
				num--;
				if (num >= 0)
				{
					m_raidDefenseSquadMap[num] = current;
				}
			}
		}
		NkReadySolList readySolList = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetReadySolList();
		using (Dictionary<long, NkSoldierInfo>.ValueCollection.Enumerator enumerator2 = readySolList.GetList().Values.GetEnumerator())
		{
			while (enumerator2.MoveNext())
			{
				NkSoldierInfo current2 = enumerator2.Current;
				long solSubData2 = current2.GetSolSubData(GAME.eSOL_SUBDATA.INFINITE_BATTLE_DEFENSE);
				int num2 = (int)solSubData2;
				num2--;
				if (num2 >= 0)
				{
					m_raidDefenseSquadMap[num2] = current2;
				}
			}
		}
		m_originalRaidDefenseSquadMap = new Dictionary<int, NkSoldierInfo>(m_raidDefenseSquadMap);
	}

	public void LoadQuestSquad()
	{
		InitQuestGrid();
		NkReadySolList readySolList = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetReadySolList();
		using (Dictionary<long, NkSoldierInfo>.ValueCollection.Enumerator enumerator = readySolList.GetList().Values.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				NkSoldierInfo current = enumerator.Current;
				long solSubData = current.GetSolSubData(GAME.eSOL_SUBDATA.QUEST);
				int num = (int)solSubData;
				num--;
				if (num >= 0)
				{
					m_questSquadMap[num] = current;
				}
			}
		}
		m_originalQuestSquadMap = new Dictionary<int, NkSoldierInfo>(m_questSquadMap);
	}

	private void InitGrid()
	{
		switch (m_selectedSquadType)
		{
		case GAME.eSQUAD_TYPE.CAMPAIGN:
			InitCampaignGrid();
			break;
		case GAME.eSQUAD_TYPE.RAID_ATTACK:
			InitRaidAttackGrid();
			break;
		case GAME.eSQUAD_TYPE.RAID_DEFENSE:
			InitRaidDefenseGrid();
			break;
		case GAME.eSQUAD_TYPE.RESOURCE_NODE:
			InitResourceNodeGrid();
			break;
		case GAME.eSQUAD_TYPE.QUEST:
			InitQuestGrid();
			break;
		}
	}

	private bool FindEmptyGridPos(ref int gridPos)
	{
		Dictionary<int, NkSoldierInfo> dictionary = null;
		switch (m_selectedSquadType)
		{
		case GAME.eSQUAD_TYPE.CAMPAIGN:
			dictionary = m_campaignSquadMap;
			break;
		case GAME.eSQUAD_TYPE.RAID_ATTACK:
			dictionary = m_raidAttackSquadMap;
			break;
		case GAME.eSQUAD_TYPE.RAID_DEFENSE:
			dictionary = m_raidDefenseSquadMap;
			break;
		case GAME.eSQUAD_TYPE.RESOURCE_NODE:
			dictionary = m_resourceNodeSquadMap;
			break;
		case GAME.eSQUAD_TYPE.QUEST:
			dictionary = m_questSquadMap;
			break;
		default:
			return false;
		}
		using (Dictionary<int, NkSoldierInfo>.Enumerator enumerator = dictionary.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<int, NkSoldierInfo> current = enumerator.Current;
				if (current.Value == null)
				{
					gridPos = current.Key;
					bool result = true;
					return result;
				}
			}
		}
		return false;
	}

	public void AddSurvivor(NkSoldierInfo solInfo, int gridPos)
	{
		switch (m_selectedSquadType)
		{
		case GAME.eSQUAD_TYPE.CAMPAIGN:
			m_campaignSquadMap[gridPos] = solInfo;
			AddChangeCampaignPosTypeRequest(solInfo.GetSolID(), GAME.eSOL_POSTYPE.BATTLE);
			break;
		case GAME.eSQUAD_TYPE.RAID_ATTACK:
		{
			int key = ComputeGridPosForWave(0, gridPos);
			m_raidAttackSquadMap[key] = solInfo;
			break;
		}
		case GAME.eSQUAD_TYPE.RAID_DEFENSE:
		{
			int key = ComputeGridPosForWave(0, gridPos);
			m_raidDefenseSquadMap[key] = solInfo;
			break;
		}
		case GAME.eSQUAD_TYPE.RESOURCE_NODE:
			m_resourceNodeSquadMap[gridPos] = solInfo;
			break;
		case GAME.eSQUAD_TYPE.QUEST:
			m_questSquadMap[gridPos] = solInfo;
			break;
		}
	}

	public void RemoveSurvivor(int gridPos)
	{
		switch (m_selectedSquadType)
		{
		case GAME.eSQUAD_TYPE.CAMPAIGN:
			if (m_campaignSquadMap[gridPos] != null)
			{
				AddChangeCampaignPosTypeRequest(m_campaignSquadMap[gridPos].GetSolID(), GAME.eSOL_POSTYPE.READY);
			}
			m_campaignSquadMap[gridPos] = null;
			break;
		case GAME.eSQUAD_TYPE.RAID_ATTACK:
		{
			int key = ComputeGridPosForWave(0, gridPos);
			m_raidAttackSquadMap[key] = null;
			break;
		}
		case GAME.eSQUAD_TYPE.RAID_DEFENSE:
		{
			int key = ComputeGridPosForWave(0, gridPos);
			m_raidDefenseSquadMap[key] = null;
			break;
		}
		case GAME.eSQUAD_TYPE.RESOURCE_NODE:
			m_resourceNodeSquadMap[gridPos] = null;
			break;
		case GAME.eSQUAD_TYPE.QUEST:
			m_questSquadMap[gridPos] = null;
			break;
		}
	}

	public void RemoveSurvivorBySolID(long solID)
	{
		KeyValuePair<int, NkSoldierInfo> keyValuePair = default(KeyValuePair<int, NkSoldierInfo>);
		if (FindEntryBySolID(solID, ref keyValuePair))
		{
			RemoveSurvivor(keyValuePair.Key);
		}
	}

	private bool FindEntryBySolID(long solID, ref KeyValuePair<int, NkSoldierInfo> entry)
	{
		Dictionary<int, NkSoldierInfo> dictionary = GetSquadMap(m_selectedSquadType);
		if (dictionary != null)
		{
			foreach (KeyValuePair<int, NkSoldierInfo> current in dictionary)
			{
				if (current.Value != null && current.Value.GetSolID() == solID)
				{
					entry = current;
					return true;
				}
			}
		}
		return false;
	}

	private void RemoveAllSurvivors()
	{
		Dictionary<int, NkSoldierInfo> dictionary = null;
		switch (m_selectedSquadType)
		{
		case GAME.eSQUAD_TYPE.CAMPAIGN:
			dictionary = m_campaignSquadMap;
			break;
		case GAME.eSQUAD_TYPE.RAID_ATTACK:
			dictionary = m_raidAttackSquadMap;
			break;
		case GAME.eSQUAD_TYPE.RAID_DEFENSE:
			dictionary = m_raidDefenseSquadMap;
			break;
		case GAME.eSQUAD_TYPE.RESOURCE_NODE:
			dictionary = m_resourceNodeSquadMap;
			break;
		case GAME.eSQUAD_TYPE.QUEST:
			dictionary = m_questSquadMap;
			break;
		}
		List<int> list = new List<int>();
		List<NkSoldierInfo> list2 = new List<NkSoldierInfo>();
		using (Dictionary<int, NkSoldierInfo>.Enumerator enumerator = dictionary.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<int, NkSoldierInfo> current = enumerator.Current;
				if (current.Value != null)
				{
					list.Add(current.Key);
					list2.Add(current.Value);
				}
			}
		}
		for (int i = 0; i < list.Count; i++)
		{
			int gridPos = list[i];
			RemoveSurvivor(gridPos);
		}
	}

	private int ComputeGridPosForWave(int waveNumber, int gridPos)
	{
		return waveNumber * 100 + gridPos;
	}

	private int ComputeWaveIndexForGridPos(int gridPos)
	{
		return gridPos / 100;
	}

	private NkSoldierInfo GetSolInfoFromGridPos(int gridPos)
	{
		switch (m_selectedSquadType)
		{
		case GAME.eSQUAD_TYPE.CAMPAIGN:
			return m_campaignSquadMap[gridPos];
		case GAME.eSQUAD_TYPE.RAID_ATTACK:
		{
			int key = ComputeGridPosForWave(0, gridPos);
			return m_raidAttackSquadMap[key];
		}
		case GAME.eSQUAD_TYPE.RAID_DEFENSE:
		{
			int key = ComputeGridPosForWave(0, gridPos);
			return m_raidDefenseSquadMap[key];
		}
		case GAME.eSQUAD_TYPE.RESOURCE_NODE:
			return m_resourceNodeSquadMap[gridPos];
		case GAME.eSQUAD_TYPE.QUEST:
			return m_questSquadMap[gridPos];
		default:
			return null;
		}
	}

	public void CopyRaidSquad(GAME.eSQUAD_TYPE srcSquadType, GAME.eSQUAD_TYPE destSquadType)
	{
		if (srcSquadType == GAME.eSQUAD_TYPE.RAID_ATTACK && destSquadType == GAME.eSQUAD_TYPE.RAID_DEFENSE)
		{
			CopyRaidSquad(m_raidAttackSquadMap, out m_raidDefenseSquadMap);
		}
		else if (srcSquadType == GAME.eSQUAD_TYPE.RAID_DEFENSE && destSquadType == GAME.eSQUAD_TYPE.RAID_ATTACK)
		{
			CopyRaidSquad(m_raidDefenseSquadMap, out m_raidAttackSquadMap);
		}
	}

	private void CopyRaidSquad(Dictionary<int, NkSoldierInfo> src, out Dictionary<int, NkSoldierInfo> dest)
	{
		dest = new Dictionary<int, NkSoldierInfo>(src);
	}

	private NkSoldierInfo FindCampaignSurvivorInfoBySolID(long solID)
	{
		using (Dictionary<int, NkSoldierInfo>.ValueCollection.Enumerator enumerator = m_campaignSquadMap.Values.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				NkSoldierInfo current = enumerator.Current;
				if (current != null && current.GetSolID() == solID)
				{
					return current;
				}
			}
		}
		return null;
	}

	public void SetCheckValidDefenseSquad(bool bCheckValidDefenseSquad)
	{
		m_bCheckValidDefenseSquad = bCheckValidDefenseSquad;
	}

	public void AddChangeCampaignPosTypeRequest(long _lSolID, GAME.eSOL_POSTYPE _posType)
	{
		PROTOCOL.GAME.GS_SOLDIER_CHANGE_POSTYPE_REQ gS_SOLDIER_CHANGE_POSTYPE_REQ = new PROTOCOL.GAME.GS_SOLDIER_CHANGE_POSTYPE_REQ();
		gS_SOLDIER_CHANGE_POSTYPE_REQ.SolID = _lSolID;
		gS_SOLDIER_CHANGE_POSTYPE_REQ.SolPosType = (byte)_posType;
		gS_SOLDIER_CHANGE_POSTYPE_REQ.MilitaryUnique = 0;
		m_liBattlePosREQs.Add(gS_SOLDIER_CHANGE_POSTYPE_REQ);
	}

	public void SetSaveCallback(SquadManager.OnSaveDoneCallback callback)
	{
		m_onSaveDoneCallback = callback;
	}

	public void Save()
	{
		m_bIsSaving = true;
		if (m_bCheckValidDefenseSquad && !m_bIsResourceNode && !m_bIsQuest && IsSquadEmpty(m_raidDefenseSquadMap))
		{
			Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("5711"), SYSTEM_MESSAGE_TYPE.IMPORTANT_SYSTEM_MESSAGE);
			m_bIsSaving = false;
		}
		else
		{
			bool flag2 = false;
			bool flag3 = NrTSingleton<StateTracker>.Instance.IsOnManageSquads();
			bool flag4 = false;
			if (!m_bIsResourceNode && !m_bIsQuest)
			{
				if (!IsSquadMapEqual(m_campaignSquadMap, m_originalCampaignSquadMap))
				{
					SaveCampaignSquad();
					flag2 = true;
					if (flag3)
					{
						NrTSingleton<Analytics>.Instance.SendSquadEquip(m_campaignSquadMap, GAME.eSQUAD_TYPE.CAMPAIGN);
						flag4 = true;
					}
				}
				if (!IsSquadMapEqual(m_raidAttackSquadMap, m_originalRaidAttackSquadMap))
				{
					SaveRaidAttackSquad();
					if (flag3)
					{
						NrTSingleton<Analytics>.Instance.SendSquadEquip(m_raidAttackSquadMap, GAME.eSQUAD_TYPE.RAID_ATTACK);
						flag4 = true;
					}
				}
				if (!IsSquadMapEqual(m_raidDefenseSquadMap, m_originalRaidDefenseSquadMap))
				{
					SaveRaidDefenseSquad();
					if (flag3)
					{
						NrTSingleton<Analytics>.Instance.SendSquadEquip(m_raidDefenseSquadMap, GAME.eSQUAD_TYPE.RAID_DEFENSE);
						flag4 = true;
					}
				}
				if (!IsSquadMapEqual(m_questSquadMap, m_originalQuestSquadMap))
				{
					SaveQuestSquad();
					if (flag3)
					{
						NrTSingleton<Analytics>.Instance.SendSquadEquip(m_questSquadMap, GAME.eSQUAD_TYPE.QUEST);
						flag4 = true;
					}
				}
			}
			if (flag4)
			{
				NrTSingleton<Analytics>.Instance.SendActivityMessage(eActivityType.eActivityType_SAVE_SQUAD);
			}
			if (!flag2)
			{
				m_bIsSaving = false;
				if (m_onSaveDoneCallback != null)
				{
					m_onSaveDoneCallback();
				}
			}
		}
	}

	public void SaveCampaignSquad()
	{
		SendNextCampaignPosTypeRequest();
	}

	public void SendNextCampaignPosTypeRequest()
	{
		if (m_bIsSaving)
		{
			if (m_liBattlePosREQs.Count > 0)
			{
				PROTOCOL.GAME.GS_SOLDIER_CHANGE_POSTYPE_REQ gS_SOLDIER_CHANGE_POSTYPE_REQ = m_liBattlePosREQs[0];
				m_liBattlePosREQs.RemoveAt(0);
                PROTOCOL.SendPacket.GetInstance().SendObject((PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_SOLDIER_CHANGE_POSTYPE_REQ), gS_SOLDIER_CHANGE_POSTYPE_REQ);
			}
			else
			{
				SendNewCampaignPositions();
				m_bIsSaving = false;
				if (m_onSaveDoneCallback != null)
				{
					m_onSaveDoneCallback();
				}
			}
		}
	}

	private void SendNewCampaignPositions()
	{
		PROTOCOL.GAME.GS_SOLDIER_CHANGE_BATTLEPOS_REQ gS_SOLDIER_CHANGE_BATTLEPOS_REQ = new PROTOCOL.GAME.GS_SOLDIER_CHANGE_BATTLEPOS_REQ();
		gS_SOLDIER_CHANGE_BATTLEPOS_REQ.MilitaryUnique = 0;
		int num = 0;
		NrMyCharInfo myCharInfo = NrTSingleton<NkCharManager>.Instance.GetMyCharInfo();
		if (myCharInfo == null)
		{
			return;
		}
		else
		{
			using (Dictionary<int, NkSoldierInfo>.Enumerator enumerator = m_campaignSquadMap.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					KeyValuePair<int, NkSoldierInfo> current = enumerator.Current;
					if (current.Value != null && current.Value.GetSolID() > 0L)
					{
						gS_SOLDIER_CHANGE_BATTLEPOS_REQ.SolID[num] = current.Value.GetSolID();
						gS_SOLDIER_CHANGE_BATTLEPOS_REQ.BattlePos[num] = (byte)current.Key;
						num++;
					}
				}
			}
		}
        PROTOCOL.SendPacket.GetInstance().SendObject((PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_SOLDIER_CHANGE_BATTLEPOS_REQ), gS_SOLDIER_CHANGE_BATTLEPOS_REQ);
	}

	private void SaveRaidAttackSquad()
	{
		SaveRaidSquad(UPDATE_MODE_RAID_ATTACK_SQUAD, GAME.eSOL_SUBDATA.INFINITE_BATTLE_ATTACK, m_raidAttackSquadMap, m_originalRaidAttackSquadMap);
	}

	private void SaveRaidDefenseSquad()
	{
		SaveRaidSquad(UPDATE_MODE_RAID_DEFENSE_SQUAD, GAME.eSOL_SUBDATA.INFINITE_BATTLE_DEFENSE, m_raidDefenseSquadMap, m_originalRaidDefenseSquadMap);
	}

	private void SaveRaidSquad(byte nMode, GAME.eSOL_SUBDATA eSubData, Dictionary<int, NkSoldierInfo> m_raidSquadMap, Dictionary<int, NkSoldierInfo> m_originalRaidSquadMap)
	{
		using (Dictionary<int, NkSoldierInfo>.Enumerator enumerator = m_originalRaidSquadMap.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<int, NkSoldierInfo> current = enumerator.Current;
				bool flag = false;
				NkSoldierInfo value = current.Value;
				if (value != null && value.GetSolID() > 0L)
				{
					using (Dictionary<int, NkSoldierInfo>.Enumerator enumerator2 = m_raidSquadMap.GetEnumerator())
					{
						while (enumerator2.MoveNext())
						{
							KeyValuePair<int, NkSoldierInfo> current2 = enumerator2.Current;
							NkSoldierInfo value2 = current2.Value;
							if (value2 != null && value2.GetSolID() == value.GetSolID())
							{
								flag = true;
								break;
							}
						}
					}
					if (!flag)
					{
						value.SetSolSubData((int)eSubData, 0L);
					}
				}
			}
		}
		using (Dictionary<int, NkSoldierInfo>.Enumerator enumerator3 = m_raidSquadMap.GetEnumerator())
		{
			while (enumerator3.MoveNext())
			{
				KeyValuePair<int, NkSoldierInfo> current3 = enumerator3.Current;
				NkSoldierInfo value3 = current3.Value;
				if (value3 != null && value3.GetSolID() > 0L)
				{
					long val = current3.Key + 1;
					value3.SetSolSubData((int)eSubData, val);
				}
			}
		}
		PROTOCOL.GAME.GS_INFIBATTLE_SET_SOLMAKEUP_REQ gS_INFIBATTLE_SET_SOLMAKEUP_REQ = new PROTOCOL.GAME.GS_INFIBATTLE_SET_SOLMAKEUP_REQ();
		gS_INFIBATTLE_SET_SOLMAKEUP_REQ.m_nMode = nMode;
		gS_INFIBATTLE_SET_SOLMAKEUP_REQ.m_nObjBatch = 0L;
		NrPersonInfoUser charPersonInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1);
		if (charPersonInfo == null)
		{
			return;
		}
		else
		{
			int num = 0;
			NrSoldierList soldierList = charPersonInfo.GetSoldierList();
			if (soldierList == null)
			{
				return;
			}
			else
			{
				using (List<NkSoldierInfo>.Enumerator enumerator4 = soldierList.m_kSolInfo.GetEnumerator())
				{
					while (enumerator4.MoveNext())
					{
						NkSoldierInfo current4 = enumerator4.Current;
						if (!(current4.GetSolSubData(eSubData) <= 0L))
						{
							gS_INFIBATTLE_SET_SOLMAKEUP_REQ.m_nSolID[num] = current4.GetSolID();
							gS_INFIBATTLE_SET_SOLMAKEUP_REQ.m_nSolSubData[num] = current4.GetSolSubData(eSubData);
							num++;
						}
					}
				}
				NkReadySolList readySolList = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetReadySolList();
				if (readySolList == null)
				{
					return;
				}
				else
				{
					using (Dictionary<long, NkSoldierInfo>.ValueCollection.Enumerator enumerator5 = readySolList.GetList().Values.GetEnumerator())
					{
						while (enumerator5.MoveNext())
						{
							NkSoldierInfo current5 = enumerator5.Current;
							if (!(current5.GetSolSubData(eSubData) <= 0L))
							{
								gS_INFIBATTLE_SET_SOLMAKEUP_REQ.m_nSolID[num] = current5.GetSolID();
								gS_INFIBATTLE_SET_SOLMAKEUP_REQ.m_nSolSubData[num] = current5.GetSolSubData(eSubData);
								num++;
							}
						}
					}
					if (nMode == UPDATE_MODE_RAID_DEFENSE_SQUAD)
					{
						NrMyCharInfo kMyCharInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
						gS_INFIBATTLE_SET_SOLMAKEUP_REQ.m_nOVR = CalcSquadOVR(GAME.eSQUAD_TYPE.RAID_DEFENSE);
						gS_INFIBATTLE_SET_SOLMAKEUP_REQ.m_nRPS = (int)CalcSquadRPS(GAME.eSQUAD_TYPE.RAID_DEFENSE);
						kMyCharInfo.SetCharSubData(GAME.eCHAR_SUBDATA.INFINITE_BATTLE_DEFENSE_OVR, (long)gS_INFIBATTLE_SET_SOLMAKEUP_REQ.m_nOVR);
						kMyCharInfo.SetCharSubData(GAME.eCHAR_SUBDATA.INFINITE_BATTLE_DEFENSE_RPS, (long)gS_INFIBATTLE_SET_SOLMAKEUP_REQ.m_nRPS);
					}
                    PROTOCOL.SendPacket.GetInstance().SendObject((PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_INFIBATTLE_SET_SOLMAKEUP_REQ), gS_INFIBATTLE_SET_SOLMAKEUP_REQ);
				}
			}
		}
	}

	private void SaveQuestSquad()
	{
		if (m_bIsSaving)
		{
			m_originalQuestSquadMap = m_questSquadMap;
		}
	}

	private void UpdateStatAnimation()
	{
	}

	public void DoAutoFormation()
	{
		NrPersonInfoUser charPersonInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1);
		RemoveAllSurvivors();
		InitGrid();
		m_survivorPlacementList.Clear();
		List<SurvivorScoreInfo> list = GenerateSortedSurvivorScoreList();
		DoAutoFormationForStartPos(0, list);
		for (int i = 0; i < m_survivorPlacementList.Count; i++)
		{
			SurvivorPlacementInfo survivorPlacementInfo = m_survivorPlacementList[i];
			NkSoldierInfo infoFromSolID = charPersonInfo.GetSoldierInfoFromSolID(survivorPlacementInfo.solID);
			int gridPos = ComputeGridPosForWave(survivorPlacementInfo.startPos, survivorPlacementInfo.gridPos);
			AddSurvivor(infoFromSolID, gridPos);
		}
	}

	private void DoAutoFormationForStartPos(int startPos, List<SurvivorScoreInfo> survivorScores)
	{
		int num = 0;
		for (int i = 0; i < survivorScores.Count; i++)
		{
			SurvivorScoreInfo survivorScoreInfo = survivorScores[i];
			NrCharKindInfo charKindInfo = NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindInfo(survivorScoreInfo.charKind);
			if (charKindInfo.IsATB(576460752303423488L))
			{
				num++;
			}
		}
		Dictionary<int, int> dictionary = new Dictionary<int, int>();
		if (startPos == 0 && num > 0 && m_selectedSquadType == GAME.eSQUAD_TYPE.RAID_DEFENSE)
		{
			m_bIsDefStructLayout = true;
			dictionary[1] = 8;
			dictionary[2] = 5;
			dictionary[3] = 6;
			dictionary[4] = 3;
			dictionary[5] = 7;
			dictionary[6] = 4;
		}
		else
		{
			dictionary[1] = 0;
			dictionary[2] = 1;
			dictionary[3] = 2;
			dictionary[4] = 3;
			dictionary[5] = 4;
			dictionary[6] = 5;
		}
		List<int> list = new List<int>();
		for (int j = 0; j < 9; j++)
		{
			if (!dictionary.ContainsValue(j))
			{
				list.Add(j);
			}
		}
		int maxSolCount = GetMaxSolCount(m_selectedSquadType);
		for (int k = 1; k <= maxSolCount; k++)
		{
			int num2 = dictionary[k];
			if (list.Count > 0 && DoesGridSquadHaveDebuff(num2))
			{
				dictionary[k] = list[0];
				list.RemoveAt(0);
			}
		}
		Dictionary<int, string[]> dictionary2 = new Dictionary<int, string[]>();
		string[] value = new string[]
		{
			"CLS_GZ_TANK",
			"CLS_GZ_FIGHTER",
			"CLS_GZ_SPECIALIST",
			"CLS_GZ_SUPPORT"
		};
		dictionary2[1] = value;
		value = new string[]
		{
			"CLS_GZ_FIGHTER",
			"CLS_GZ_SPECIALIST",
			"CLS_GZ_SUPPORT",
			"CLS_GZ_TANK"
		};
		dictionary2[2] = value;
		value = new string[]
		{
			"CLS_GZ_TANK",
			"CLS_GZ_FIGHTER",
			"CLS_GZ_SPECIALIST",
			"CLS_GZ_SUPPORT"
		};
		dictionary2[3] = value;
		value = new string[]
		{
			"CLS_GZ_SUPPORT",
			"CLS_GZ_SPECIALIST",
			"CLS_GZ_FIGHTER",
			"CLS_GZ_TANK"
		};
		dictionary2[4] = value;
		value = new string[]
		{
			"CLS_GZ_FIGHTER",
			"CLS_GZ_SPECIALIST",
			"CLS_GZ_SUPPORT",
			"CLS_GZ_TANK"
		};
		dictionary2[5] = value;
		value = new string[]
		{
			"CLS_GZ_SPECIALIST",
			"CLS_GZ_SUPPORT",
			"CLS_GZ_FIGHTER",
			"CLS_GZ_TANK"
		};
		dictionary2[6] = value;
		int l = 0;
		int maxPVPWaveSolCount = GetMaxPVPWaveSolCount(startPos);
		while (l <= 3)
		{
			int totalSolCount = GetTotalSolCount();
			if (totalSolCount >= maxSolCount)
			{
				break;
			}
			for (int k = 1; k <= maxSolCount; k++)
			{
				int num2 = dictionary[k];
				string[] array = dictionary2[k];
				string text = array[l];
				bool flag10 = false;
				if (m_selectedSquadType == GAME.eSQUAD_TYPE.RAID_ATTACK || m_selectedSquadType == GAME.eSQUAD_TYPE.RAID_DEFENSE)
				{
					int donatedSolCountFromScoreList = GetDonatedSolCountFromScoreList(survivorScores);
					if (donatedSolCountFromScoreList > 0 && k == maxSolCount)
					{
						int startPosDonatedSolCount = GetStartPosDonatedSolCount(0);
						int startPosDonatedSolCount2 = GetStartPosDonatedSolCount(1);
						if (startPos == 0 && startPosDonatedSolCount == 0)
						{
							flag10 = true;
						}
						else
						{
							if (startPos == 1 && startPosDonatedSolCount <= 1)
							{
								flag10 = true;
							}
							else
							{
								if (startPos == 2 && startPosDonatedSolCount + startPosDonatedSolCount2 <= 2)
								{
									flag10 = true;
								}
							}
						}
					}
				}
				if (!IsGridSpotOccupied(startPos, num2))
				{
					TryToFillSpot(startPos, num2, text, survivorScores, flag10);
				}
			}
			l++;
		}
		if (startPos == 0 && num > 0 && m_selectedSquadType == GAME.eSQUAD_TYPE.RAID_DEFENSE)
		{
			TryToFillSpotWithDefStruct(startPos, 0, survivorScores);
			TryToFillSpotWithDefStruct(startPos, 1, survivorScores);
			TryToFillSpotWithDefStruct(startPos, 2, survivorScores);
		}
	}

	private void TryToFillSpot(int startPos, int gridPos, string classCode, List<SurvivorScoreInfo> survivorScores, bool bForceDonation)
	{
		SurvivorScoreInfo survivorScoreInfo = null;
		if (classCode == "CLS_GZ_FIGHTER")
		{
			survivorScores.Sort(new Comparison<SurvivorScoreInfo>(CompareByFighterScoreDESC));
		}
		else
		{
			if (classCode == "CLS_GZ_TANK")
			{
				survivorScores.Sort(new Comparison<SurvivorScoreInfo>(CompareByTankScoreDESC));
			}
			else
			{
				if (classCode == "CLS_GZ_SUPPORT")
				{
					survivorScores.Sort(new Comparison<SurvivorScoreInfo>(CompareBySupportScoreDESC));
				}
				else
				{
					if (classCode == "CLS_GZ_SPECIALIST")
					{
						survivorScores.Sort(new Comparison<SurvivorScoreInfo>(CompareBySpecialistScoreDESC));
					}
					else
					{
						survivorScores.Sort(new Comparison<SurvivorScoreInfo>(CompareBySurvivorScoreDESC));
					}
				}
			}
		}
		if (survivorScores.Count > 0)
		{
			survivorScoreInfo = survivorScores[0];
			AddAutoFormationSurvivor(survivorScoreInfo.solID, survivorScoreInfo.charKind, startPos, gridPos, survivorScoreInfo.bIsDonated);
		}
		if (survivorScoreInfo != null)
		{
			survivorScores.Remove(survivorScoreInfo);
		}
	}

	private void TryToFillSpotWithDefStruct(int startPos, int gridPos, List<SurvivorScoreInfo> survivorScores)
	{
		SurvivorScoreInfo survivorScoreInfo = null;
		for (int i = 0; i < survivorScores.Count; i++)
		{
			SurvivorScoreInfo survivorScoreInfo2 = survivorScores[i];
			NrCharKindInfo charKindInfo = NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindInfo(survivorScoreInfo2.charKind);
			if (charKindInfo.IsATB(576460752303423488L))
			{
				survivorScoreInfo = survivorScoreInfo2;
				AddAutoFormationSurvivor(survivorScoreInfo2.solID, survivorScoreInfo2.charKind, startPos, gridPos, false);
				break;
			}
		}
		if (survivorScoreInfo != null)
		{
			survivorScores.Remove(survivorScoreInfo);
		}
	}

	private void DoAutoFormationPostProcess(int startPos)
	{
		if (!(startPos != 1 && startPos != 2))
		{
			if (!(m_selectedSquadType != GAME.eSQUAD_TYPE.RAID_ATTACK && m_selectedSquadType != GAME.eSQUAD_TYPE.RAID_DEFENSE))
			{
				bool flag3 = false;
				int startPosSolCount = GetStartPosSolCount(0);
				int startPosSolCount2 = GetStartPosSolCount(1);
				int startPosSolCount3 = GetStartPosSolCount(startPos);
				if (!(startPosSolCount3 > 0))
				{
					if (startPos == 1)
					{
						flag3 = true;
					}
					else
					{
						if (startPosSolCount2 <= 1)
						{
							flag3 = true;
						}
					}
					Dictionary<int, int> dictionary = new Dictionary<int, int>();
					if (flag3 && m_bIsDefStructLayout && m_selectedSquadType == GAME.eSQUAD_TYPE.RAID_DEFENSE)
					{
						dictionary[1] = 8;
						dictionary[2] = 5;
						dictionary[3] = 6;
						dictionary[4] = 3;
						dictionary[5] = 7;
						dictionary[6] = 4;
					}
					else
					{
						dictionary[1] = 8;
						dictionary[2] = 2;
						dictionary[3] = 6;
						dictionary[4] = 0;
						dictionary[5] = 7;
						dictionary[6] = 4;
					}
					int[] srcSpotStealPriority = new int[]
					{
						6,
						5,
						4,
						3,
						2,
						1
					};
					if (flag3)
					{
						TryToBorrowSurvivor(0, startPos, dictionary, srcSpotStealPriority);
					}
					else
					{
						TryToBorrowSurvivor(1, startPos, dictionary, srcSpotStealPriority);
					}
				}
			}
		}
	}

	private void TryToBorrowSurvivor(int srcStartPos, int dstStartPos, Dictionary<int, int> srcSpotToGridPos, int[] spotStealPriority)
	{
		int startPosSolCount = GetStartPosSolCount(srcStartPos);
		if (startPosSolCount > 1)
		{
			for (int i = 0; i < spotStealPriority.Length; i++)
			{
				int key = spotStealPriority[i];
				int num = srcSpotToGridPos[key];
				if (IsGridSpotOccupied(srcStartPos, num))
				{
					int newGridPos = 0;
					SwitchSurvivorPosition(srcStartPos, num, dstStartPos, newGridPos);
					break;
				}
			}
		}
	}

	private void AddAutoFormationSurvivor(long solID, int charKind, int startPos, int gridPos, bool bIsDonated)
	{
		SurvivorPlacementInfo survivorPlacementInfo = new SurvivorPlacementInfo();
		survivorPlacementInfo.solID = solID;
		survivorPlacementInfo.charKind = charKind;
		survivorPlacementInfo.startPos = startPos;
		survivorPlacementInfo.gridPos = gridPos;
		survivorPlacementInfo.bIsDonated = bIsDonated;
		m_survivorPlacementList.Add(survivorPlacementInfo);
	}

	public void SetResourceNodeLayout(long layout)
	{
		m_resourceNodeLayout = layout;
	}

	public void SetMissionInfo(Mission missionInfo)
	{
		m_MissionInfo = missionInfo;
	}

	public int MapGridIndexToUI(int index)
	{
		int[] array = new int[]
		{
			2,
			5,
			8,
			1,
			4,
			7,
			0,
			3,
			6
		};
		bool flag = index < 9;
		int result;
		if (flag)
		{
			result = array[index];
		}
		else
		{
			result = -1;
		}
		return result;
	}

	private bool DoesGridSquadHaveDebuff(int index)
	{
		if (m_selectedSquadType == GAME.eSQUAD_TYPE.RESOURCE_NODE)
		{
			if (!(m_resourceNodeLayout <= 0L))
			{
				int num = MapGridIndexToUI(index);
				long battlePlate = Battle.GetBattlePlate(m_resourceNodeLayout, index);
				if (num > -1 && battlePlate > 0L)
				{
					ABILITY_INFO abilityInfo = NrTSingleton<BattleSkill_Manager>.Instance.GetAbilityInfo((int)battlePlate);
					if (abilityInfo != null && abilityInfo.m_vStats != null)
					{
						for (int i = 0; i < abilityInfo.m_vStats.Count; i++)
						{
							ABILITY_STAT aBILITY_STAT = abilityInfo.m_vStats[i];
							if (!aBILITY_STAT.IsPositiveParam())
							{
								return true;
							}
						}
					}
				}
			}
		}
		else
		{
			if (m_MissionInfo != null)
			{
				Dictionary<short, int> dictionary = BASE_BATTLE_PLATE_Manager.GetInstance().GetPlateLayout((short)m_MissionInfo.m_plateLayoutID);
				if (dictionary != null)
				{
					using (Dictionary<short, int>.Enumerator enumerator = dictionary.GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							KeyValuePair<short, int> current = enumerator.Current;
							if (!((int)current.Key != index))
							{
								int num2 = MapGridIndexToUI(current.Key);
								if (num2 > -1 && current.Value > 0)
								{
									ABILITY_INFO abilityInfo2 = NrTSingleton<BattleSkill_Manager>.Instance.GetAbilityInfo(current.Value);
									if (abilityInfo2 != null && abilityInfo2.m_vStats != null)
									{
										for (int j = 0; j < abilityInfo2.m_vStats.Count; j++)
										{
											ABILITY_STAT aBILITY_STAT2 = abilityInfo2.m_vStats[j];
											if (!aBILITY_STAT2.IsPositiveParam())
											{
												return true;
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}
		return false;
	}

	private int GetTotalSolCount()
	{
		int num = 0;
		for (int i = 0; i < m_survivorPlacementList.Count; i++)
		{
			SurvivorPlacementInfo survivorPlacementInfo = m_survivorPlacementList[i];
			if (survivorPlacementInfo.solID != 0L)
			{
				num++;
			}
		}
		return num;
	}

	private int GetStartPosSolCount(int startPos)
	{
		int num = 0;
		for (int i = 0; i < m_survivorPlacementList.Count; i++)
		{
			SurvivorPlacementInfo survivorPlacementInfo = m_survivorPlacementList[i];
			if (survivorPlacementInfo.solID != 0L && survivorPlacementInfo.startPos == startPos)
			{
				num++;
			}
		}
		return num;
	}

	private int GetStartPosDonatedSolCount(int startPos)
	{
		int num = 0;
		for (int i = 0; i < m_survivorPlacementList.Count; i++)
		{
			SurvivorPlacementInfo survivorPlacementInfo = m_survivorPlacementList[i];
			if (survivorPlacementInfo.solID != 0L && survivorPlacementInfo.startPos == startPos && survivorPlacementInfo.bIsDonated)
			{
				num++;
			}
		}
		return num;
	}

	private int GetDonatedSolCountFromScoreList(List<SurvivorScoreInfo> survivorScores)
	{
		int num = 0;
		for (int i = 0; i < survivorScores.Count; i++)
		{
			SurvivorScoreInfo survivorScoreInfo = survivorScores[i];
			if (survivorScoreInfo.solID != 0L && survivorScoreInfo.bIsDonated)
			{
				num++;
			}
		}
		return num;
	}

	private bool IsGridSpotOccupied(int startPos, int gridPos)
	{
		for (int i = 0; i < m_survivorPlacementList.Count; i++)
		{
			SurvivorPlacementInfo survivorPlacementInfo = m_survivorPlacementList[i];
			if (survivorPlacementInfo.solID != 0L && survivorPlacementInfo.startPos == startPos && survivorPlacementInfo.gridPos == gridPos)
			{
				return true;
			}
		}
		return false;
	}

	private bool IsCharKindInSquad(int charKind)
	{
		for (int i = 0; i < m_survivorPlacementList.Count; i++)
		{
			SurvivorPlacementInfo survivorPlacementInfo = m_survivorPlacementList[i];
			if (survivorPlacementInfo.solID != 0L && survivorPlacementInfo.charKind == charKind)
			{
				return true;
			}
		}
		return false;
	}

	private void SwitchSurvivorPosition(int prevStartPos, int prevGridPos, int newStartPos, int newGridPos)
	{
		for (int i = 0; i < m_survivorPlacementList.Count; i++)
		{
			SurvivorPlacementInfo survivorPlacementInfo = m_survivorPlacementList[i];
			if (survivorPlacementInfo.startPos == prevStartPos && survivorPlacementInfo.gridPos == prevGridPos)
			{
				survivorPlacementInfo.startPos = newStartPos;
				survivorPlacementInfo.gridPos = newGridPos;
				break;
			}
		}
	}

	protected List<SurvivorScoreInfo> GenerateSortedSurvivorScoreList()
	{
		List<SurvivorScoreInfo> list = new List<SurvivorScoreInfo>();
		NrPersonInfoUser charPersonInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1);
		bool flag = charPersonInfo == null;
		List<SurvivorScoreInfo> result;
		if (flag)
		{
			result = list;
		}
		else
		{
			NrSoldierList soldierList = charPersonInfo.GetSoldierList();
			if (soldierList == null)
			{
				result = list;
			}
			else
			{
				using (List<NkSoldierInfo>.Enumerator enumerator = soldierList.m_kSolInfo.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						NkSoldierInfo current = enumerator.Current;
						if (!(!current.IsValid() || current.IsLocked()))
						{
							if (!(m_selectedSquadType == GAME.eSQUAD_TYPE.RESOURCE_NODE))
							{
								SurvivorScoreInfo survivorScoreInfo = new SurvivorScoreInfo();
								survivorScoreInfo.solID = current.GetSolID();
								survivorScoreInfo.charKind = current.GetCharKind();
								survivorScoreInfo.classCode = current.GetCharKindInfo().GetCHARKIND_CLASSINFO().CLASSCODE;
								survivorScoreInfo.bIsDonated = false;
								survivorScoreInfo.relevantStatValue = GetRelevantStatValue(survivorScoreInfo.classCode, current.GetCharKind(), current.GetRank(), current.GetLevel(), current.GetEnhanceLevel());
								survivorScoreInfo.fighterScore = GetRelevantStatValue("CLS_GZ_FIGHTER", current.GetCharKind(), current.GetRank(), current.GetLevel(), current.GetEnhanceLevel());
								survivorScoreInfo.tankScore = GetRelevantStatValue("CLS_GZ_TANK", current.GetCharKind(), current.GetRank(), current.GetLevel(), current.GetEnhanceLevel());
								survivorScoreInfo.supportScore = GetRelevantStatValue("CLS_GZ_SUPPORT", current.GetCharKind(), current.GetRank(), current.GetLevel(), current.GetEnhanceLevel());
								survivorScoreInfo.specialistScore = GetRelevantStatValue("CLS_GZ_SPECIALIST", current.GetCharKind(), current.GetRank(), current.GetLevel(), current.GetEnhanceLevel());
								list.Add(survivorScoreInfo);
							}
						}
					}
				}
				NkReadySolList readySolList = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetReadySolList();
				if (readySolList == null)
				{
					result = list;
				}
				else
				{
					using (Dictionary<long, NkSoldierInfo>.ValueCollection.Enumerator enumerator2 = readySolList.GetList().Values.GetEnumerator())
					{
						while (enumerator2.MoveNext())
						{
							NkSoldierInfo current2 = enumerator2.Current;
							if (!(!current2.IsValid() || current2.IsLocked()))
							{
								if (!(IsSoldierInOtherSquads(current2) && m_selectedSquadType == GAME.eSQUAD_TYPE.RESOURCE_NODE))
								{
									if (!((current2.GetSolPosType() == 9 || current2.GetSolPosType() == 8) && (m_selectedSquadType == GAME.eSQUAD_TYPE.CAMPAIGN || m_selectedSquadType == GAME.eSQUAD_TYPE.RAID_ATTACK || m_selectedSquadType == GAME.eSQUAD_TYPE.RAID_DEFENSE)))
									{
										SurvivorScoreInfo survivorScoreInfo2 = new SurvivorScoreInfo();
										survivorScoreInfo2.solID = current2.GetSolID();
										survivorScoreInfo2.charKind = current2.GetCharKind();
										survivorScoreInfo2.classCode = current2.GetCharKindInfo().GetCHARKIND_CLASSINFO().CLASSCODE;
										survivorScoreInfo2.bIsDonated = false;
										survivorScoreInfo2.relevantStatValue = GetRelevantStatValue(survivorScoreInfo2.classCode, current2.GetCharKind(), current2.GetRank(), current2.GetLevel(), current2.GetEnhanceLevel());
										survivorScoreInfo2.fighterScore = GetRelevantStatValue("CLS_GZ_FIGHTER", current2.GetCharKind(), current2.GetRank(), current2.GetLevel(), current2.GetEnhanceLevel());
										survivorScoreInfo2.tankScore = GetRelevantStatValue("CLS_GZ_TANK", current2.GetCharKind(), current2.GetRank(), current2.GetLevel(), current2.GetEnhanceLevel());
										survivorScoreInfo2.supportScore = GetRelevantStatValue("CLS_GZ_SUPPORT", current2.GetCharKind(), current2.GetRank(), current2.GetLevel(), current2.GetEnhanceLevel());
										survivorScoreInfo2.specialistScore = GetRelevantStatValue("CLS_GZ_SPECIALIST", current2.GetCharKind(), current2.GetRank(), current2.GetLevel(), current2.GetEnhanceLevel());
										list.Add(survivorScoreInfo2);
									}
								}
							}
						}
					}
					if (!(m_selectedSquadType == GAME.eSQUAD_TYPE.RAID_ATTACK && m_selectedSquadType == GAME.eSQUAD_TYPE.RAID_DEFENSE))
					{
						int memberCount = NrTSingleton<NewGuildManager>.Instance.GetMemberCount();
						for (int i = 0; i < memberCount; i++)
						{
							NewGuildMember memberInfoFromIndex = NrTSingleton<NewGuildManager>.Instance.GetMemberInfoFromIndex(i);
							PROTOCOL.GAME.USER_NEWGUILDHELPSOL_INFO donatedSurvivor = memberInfoFromIndex.GetDonatedSurvivor();
							if (donatedSurvivor != null)
							{
								if (!(donatedSurvivor.nPersonID <= 0L))
								{
								}
							}
						}
					}
					long num = 0L;
					for (int j = 0; j < list.Count; j++)
					{
						SurvivorScoreInfo survivorScoreInfo3 = list[j];
						num += survivorScoreInfo3.relevantStatValue;
					}
					for (int k = 0; k < list.Count; k++)
					{
						SurvivorScoreInfo survivorScoreInfo4 = list[k];
						float num2 = (float)survivorScoreInfo4.relevantStatValue / (float)num;
						survivorScoreInfo4.overallScore = 2f * num2;
					}
					list.Sort(new Comparison<SurvivorScoreInfo>(CompareBySurvivorScoreDESC));
					result = list;
				}
			}
		}
		return result;
	}

	private int GetRelevantStatValue(string classCode, int charKind, int rank, int level, int enhance)
	{
		bool flag = classCode.Equals("CLS_GZ_FIGHTER");
		int result;
		if (flag)
		{
			int aTK = NrTSingleton<StatInfo_Manager>.Instance.GetATK(charKind, rank, level, enhance);
			int dEF = NrTSingleton<StatInfo_Manager>.Instance.GetDEF(charKind, rank, level, enhance);
			result = aTK + dEF;
		}
		else
		{
			if (classCode.Equals("CLS_GZ_TANK"))
			{
				int hP = NrTSingleton<StatInfo_Manager>.Instance.GetHP(charKind, rank, level, enhance);
				int dEF2 = NrTSingleton<StatInfo_Manager>.Instance.GetDEF(charKind, rank, level, enhance);
				result = hP + dEF2;
			}
			else
			{
				if (classCode.Equals("CLS_GZ_SUPPORT"))
				{
					int aBLDEF = NrTSingleton<StatInfo_Manager>.Instance.GetABLDEF(charKind, rank, level, enhance);
					int aBLPWR = NrTSingleton<StatInfo_Manager>.Instance.GetABLPWR(charKind, rank, level, enhance);
					result = aBLDEF + aBLPWR;
				}
				else
				{
					if (classCode.Equals("CLS_GZ_SPECIALIST"))
					{
						int aTK2 = NrTSingleton<StatInfo_Manager>.Instance.GetATK(charKind, rank, level, enhance);
						int aBLPWR2 = NrTSingleton<StatInfo_Manager>.Instance.GetABLPWR(charKind, rank, level, enhance);
						result = aTK2 + aBLPWR2;
					}
					else
					{
						result = 0;
					}
				}
			}
		}
		return result;
	}

	private bool IsSoldierInOtherSquads(NkSoldierInfo solInfo)
	{
		bool result;
		if (solInfo == null)
		{
			result = false;
		}
		else
		{
			long solSubData = solInfo.GetSolSubData(GAME.eSOL_SUBDATA.INFINITE_BATTLE_ATTACK);
			long solSubData2 = solInfo.GetSolSubData(GAME.eSOL_SUBDATA.INFINITE_BATTLE_DEFENSE);
			result = (solSubData > 0L || solSubData2 > 0L || solInfo.GetSolPosType() == 9 || solInfo.GetSolPosType() == 8);
		}
		return result;
	}

	private int CompareBySurvivorScoreDESC(SurvivorScoreInfo a, SurvivorScoreInfo b)
	{
		return b.overallScore.CompareTo(a.overallScore);
	}

	private int CompareByFighterScoreDESC(SurvivorScoreInfo a, SurvivorScoreInfo b)
	{
		return b.fighterScore.CompareTo(a.fighterScore);
	}

	private int CompareByTankScoreDESC(SurvivorScoreInfo a, SurvivorScoreInfo b)
	{
		return b.tankScore.CompareTo(a.tankScore);
	}

	private int CompareBySupportScoreDESC(SurvivorScoreInfo a, SurvivorScoreInfo b)
	{
		return b.supportScore.CompareTo(a.supportScore);
	}

	private int CompareBySpecialistScoreDESC(SurvivorScoreInfo a, SurvivorScoreInfo b)
	{
		return b.specialistScore.CompareTo(a.specialistScore);
	}

	public int GetPVPCurrentWaveSolCount(GAME.eSQUAD_TYPE squadType)
	{
		return GetPVPWaveSolCount(squadType, 0);
	}

	public int GetPVPWaveSolCount(GAME.eSQUAD_TYPE squadType, int waveIndex)
	{
		int num = 0;
		if (squadType == GAME.eSQUAD_TYPE.RAID_ATTACK || squadType == GAME.eSQUAD_TYPE.RAID_DEFENSE)
		{
			Dictionary<int, NkSoldierInfo> dictionary;
			if (squadType == GAME.eSQUAD_TYPE.RAID_ATTACK)
			{
				dictionary = m_raidAttackSquadMap;
			}
			else
			{
				dictionary = m_raidDefenseSquadMap;
			}
			using (Dictionary<int, NkSoldierInfo>.Enumerator enumerator = dictionary.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					KeyValuePair<int, NkSoldierInfo> current = enumerator.Current;
					NkSoldierInfo value = current.Value;
					int num2 = ComputeWaveIndexForGridPos(current.Key);
					if (value != null && value.GetSolID() > 0L && num2 == waveIndex)
					{
						NrCharKindInfo charKindInfo = value.GetCharKindInfo();
						if (charKindInfo != null && !charKindInfo.IsATB(576460752303423488L))
						{
							num++;
						}
					}
				}
			}
		}
		return num;
	}

	public int GetMaxPVPDefensiveStructureCount()
	{
		bool flag = m_selectedSquadType == GAME.eSQUAD_TYPE.RAID_DEFENSE;
		int result;
		if (flag)
		{
			result = 3;
		}
		else
		{
			result = 0;
		}
		return result;
	}

	public int GetPVPDefensiveStructureCount()
	{
		int result;
		if (m_selectedSquadType != GAME.eSQUAD_TYPE.RAID_DEFENSE)
		{
			result = 0;
		}
		else
		{
			int num = 0;
			using (Dictionary<int, NkSoldierInfo>.Enumerator enumerator = m_raidDefenseSquadMap.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					KeyValuePair<int, NkSoldierInfo> current = enumerator.Current;
					NkSoldierInfo value = current.Value;
					if (value != null && value.GetSolID() > 0L)
					{
						NrCharKindInfo charKindInfo = value.GetCharKindInfo();
						if (charKindInfo != null && charKindInfo.IsATB(576460752303423488L))
						{
							num++;
						}
					}
				}
			}
			result = num;
		}
		return result;
	}

	public int GetMaxPVPCurrentWaveSolCount()
	{
		return GetMaxPVPWaveSolCount(0);
	}

	public int GetMaxPVPWaveSolCount(int waveIndex)
	{
		int result = 0;
		if (m_selectedSquadType == GAME.eSQUAD_TYPE.RAID_ATTACK || m_selectedSquadType == GAME.eSQUAD_TYPE.RAID_DEFENSE)
		{
			NrMyCharInfo kMyCharInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
			int playerLevel = kMyCharInfo.PlayerLevel;
			result = NrTSingleton<InfiBattleSquadSize_Manager>.Instance.GetSquadSize(playerLevel, waveIndex);
		}
		return result;
	}

	public int GetMaxSolCount(GAME.eSQUAD_TYPE squadType)
	{
		BattleLoadoutDlg_UGUI battleLoadoutDlg_UGUI = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.BATTLE_LOADOUT_DLG) as BattleLoadoutDlg_UGUI;
		bool flag = battleLoadoutDlg_UGUI != null;
		int result;
		if (flag)
		{
			result = battleLoadoutDlg_UGUI.GetMaxSolCount(squadType);
		}
		else
		{
			result = 6;
		}
		return result;
	}

	private int GetSolCountBySquadType(GAME.eSQUAD_TYPE squadType)
	{
		NrPersonInfoUser charPersonInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1);
		int num = 0;
		Dictionary<int, NkSoldierInfo> dictionary = null;
		if (squadType == GAME.eSQUAD_TYPE.CAMPAIGN)
		{
			dictionary = m_campaignSquadMap;
		}
		else
		{
			if (squadType == GAME.eSQUAD_TYPE.RAID_ATTACK)
			{
				dictionary = m_raidAttackSquadMap;
			}
			else
			{
				if (squadType == GAME.eSQUAD_TYPE.RAID_DEFENSE)
				{
					dictionary = m_raidDefenseSquadMap;
				}
				else
				{
					if (squadType == GAME.eSQUAD_TYPE.RESOURCE_NODE)
					{
						dictionary = m_resourceNodeSquadMap;
					}
					else
					{
						if (squadType == GAME.eSQUAD_TYPE.QUEST)
						{
							dictionary = m_questSquadMap;
						}
					}
				}
			}
		}
		using (Dictionary<int, NkSoldierInfo>.Enumerator enumerator = dictionary.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<int, NkSoldierInfo> current = enumerator.Current;
				NkSoldierInfo value = current.Value;
				if (value != null && value.GetSolID() > 0L)
				{
					num++;
				}
			}
		}
		return num;
	}

	public int GetSolCountByClassCode(GAME.eSQUAD_TYPE squadType, string classCode)
	{
		NrPersonInfoUser charPersonInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1);
		int num = 0;
		Dictionary<int, NkSoldierInfo> dictionary = null;
		if (squadType == GAME.eSQUAD_TYPE.CAMPAIGN)
		{
			dictionary = m_campaignSquadMap;
		}
		else
		{
			if (squadType == GAME.eSQUAD_TYPE.RAID_ATTACK)
			{
				dictionary = m_raidAttackSquadMap;
			}
			else
			{
				if (squadType == GAME.eSQUAD_TYPE.RAID_DEFENSE)
				{
					dictionary = m_raidDefenseSquadMap;
				}
				else
				{
					if (squadType == GAME.eSQUAD_TYPE.RESOURCE_NODE)
					{
						dictionary = m_resourceNodeSquadMap;
					}
					else
					{
						if (squadType == GAME.eSQUAD_TYPE.QUEST)
						{
							dictionary = m_questSquadMap;
						}
					}
				}
			}
		}
		using (Dictionary<int, NkSoldierInfo>.Enumerator enumerator = dictionary.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<int, NkSoldierInfo> current = enumerator.Current;
				NkSoldierInfo value = current.Value;
				if (value != null && value.GetSolID() > 0L)
				{
					NrCharKindInfo charKindInfo = value.GetCharKindInfo();
					if (charKindInfo != null && classCode.Equals(charKindInfo.GetCHARKIND_CLASSINFO().CLASSCODE))
					{
						num++;
					}
				}
			}
		}
		return num;
	}

	public void DoDragAndDrop(int srcIndex, int destIndex)
	{
		Dictionary<int, NkSoldierInfo> squadMap = GetSquadMap(m_selectedSquadType);
		int[] array = new int[]
		{
			6,
			3,
			0,
			7,
			4,
			1,
			8,
			5,
			2
		};
		int num = array[srcIndex];
		int num2 = array[destIndex];
		NkSoldierInfo value = squadMap[num2];
		squadMap[num2] = squadMap[num];
		squadMap[num] = value;
	}

	public int CalcSquadOVR(GAME.eSQUAD_TYPE squadType)
	{
		int num = 0;
		Dictionary<int, NkSoldierInfo> squadMap = GetSquadMap(squadType);
		using (Dictionary<int, NkSoldierInfo>.Enumerator enumerator = squadMap.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<int, NkSoldierInfo> current = enumerator.Current;
				NkSoldierInfo value = current.Value;
				if (value != null && value.GetSolID() > 0L)
				{
					num += value.ComputeCombatPower();
				}
			}
		}
		return num;
	}

	public GAME.eCharRPSType CalcSquadRPS(GAME.eSQUAD_TYPE squadType)
	{
		int num = 0;
		int num2 = 0;
		int num3 = 0;
		Dictionary<int, NkSoldierInfo> squadMap = GetSquadMap(squadType);
		using (Dictionary<int, NkSoldierInfo>.Enumerator enumerator = squadMap.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<int, NkSoldierInfo> current = enumerator.Current;
				NkSoldierInfo value = current.Value;
				if (value != null && value.GetSolID() > 0L)
				{
					if (value.GetRPS() == GAME.eCharRPSType.ROCK)
					{
						num++;
					}
					else
					{
						if (value.GetRPS() == GAME.eCharRPSType.SCISSORS)
						{
							num2++;
						}
						else
						{
							num3++;
						}
					}
				}
			}
		}
		bool flag4 = num > num2 && num > num3;
		GAME.eCharRPSType result;
		if (flag4)
		{
			result = GAME.eCharRPSType.ROCK;
		}
		else
		{
			if (num2 > num && num2 > num3)
			{
				result = GAME.eCharRPSType.SCISSORS;
			}
			else
			{
				if (num3 > num && num3 > num2)
				{
					result = GAME.eCharRPSType.PAPER;
				}
				else
				{
					result = GAME.eCharRPSType.END;
				}
			}
		}
		return result;
	}

	private bool IsSquadMapEqual(Dictionary<int, NkSoldierInfo> a, Dictionary<int, NkSoldierInfo> b)
	{
		bool flag = a == b;
		bool result;
		if (flag)
		{
			result = true;
		}
		else
		{
			if (a == null || b == null)
			{
				result = false;
			}
			else
			{
				if (a.Count != b.Count)
				{
					result = false;
				}
				else
				{
					EqualityComparer<long> @default = EqualityComparer<long>.Default;
					using (Dictionary<int, NkSoldierInfo>.Enumerator enumerator = a.GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							KeyValuePair<int, NkSoldierInfo> current = enumerator.Current;
							NkSoldierInfo value = current.Value;
							NkSoldierInfo nkSoldierInfo;
							if (!b.TryGetValue(current.Key, out nkSoldierInfo))
							{
								return false;
							}
							if (value != nkSoldierInfo)
							{
								if (value == null || nkSoldierInfo == null)
								{
									return false;
								}
								if (value.GetSolID() != nkSoldierInfo.GetSolID())
								{
									return false;
								}
							}
						}
					}
					result = true;
				}
			}
		}
		return result;
	}

	private bool IsSquadEmpty(Dictionary<int, NkSoldierInfo> squad)
	{
		using (Dictionary<int, NkSoldierInfo>.Enumerator enumerator = squad.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<int, NkSoldierInfo> current = enumerator.Current;
				NkSoldierInfo value = current.Value;
				if (value != null && value.IsValid() && value.GetSolID() > 0L && !value.IsLocked())
				{
					return false;
				}
			}
		}
		return true;
	}

	public bool IsSquadEmpty(GAME.eSQUAD_TYPE squadType)
	{
		Dictionary<int, NkSoldierInfo> squadMap = GetSquadMap(squadType);
		return IsSquadEmpty(squadMap);
	}

	public delegate void OnSaveDoneCallback();
}
