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
		bool flag = m_bCheckValidDefenseSquad && !m_bIsResourceNode && !m_bIsQuest && IsSquadEmpty(m_raidDefenseSquadMap);
		if (flag)
		{
			Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("5711"), SYSTEM_MESSAGE_TYPE.IMPORTANT_SYSTEM_MESSAGE);
			m_bIsSaving = false;
		}
		else
		{
			bool flag2 = false;
			bool flag3 = NrTSingleton<StateTracker>.Instance.IsOnManageSquads();
			bool flag4 = false;
			bool flag5 = !m_bIsResourceNode && !m_bIsQuest;
			if (flag5)
			{
				bool flag6 = !IsSquadMapEqual(m_campaignSquadMap, m_originalCampaignSquadMap);
				if (flag6)
				{
					SaveCampaignSquad();
					flag2 = true;
					bool flag7 = flag3;
					if (flag7)
					{
						NrTSingleton<Analytics>.Instance.SendSquadEquip(m_campaignSquadMap, GAME.eSQUAD_TYPE.CAMPAIGN);
						flag4 = true;
					}
				}
				bool flag8 = !IsSquadMapEqual(m_raidAttackSquadMap, m_originalRaidAttackSquadMap);
				if (flag8)
				{
					SaveRaidAttackSquad();
					bool flag9 = flag3;
					if (flag9)
					{
						NrTSingleton<Analytics>.Instance.SendSquadEquip(m_raidAttackSquadMap, GAME.eSQUAD_TYPE.RAID_ATTACK);
						flag4 = true;
					}
				}
				bool flag10 = !IsSquadMapEqual(m_raidDefenseSquadMap, m_originalRaidDefenseSquadMap);
				if (flag10)
				{
					SaveRaidDefenseSquad();
					bool flag11 = flag3;
					if (flag11)
					{
						NrTSingleton<Analytics>.Instance.SendSquadEquip(m_raidDefenseSquadMap, GAME.eSQUAD_TYPE.RAID_DEFENSE);
						flag4 = true;
					}
				}
				bool flag12 = !IsSquadMapEqual(m_questSquadMap, m_originalQuestSquadMap);
				if (flag12)
				{
					SaveQuestSquad();
					bool flag13 = flag3;
					if (flag13)
					{
						NrTSingleton<Analytics>.Instance.SendSquadEquip(m_questSquadMap, GAME.eSQUAD_TYPE.QUEST);
						flag4 = true;
					}
				}
			}
			bool flag14 = flag4;
			if (flag14)
			{
				NrTSingleton<Analytics>.Instance.SendActivityMessage(eActivityType.eActivityType_SAVE_SQUAD);
			}
			bool flag15 = !flag2;
			if (flag15)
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
		bool flag = !m_bIsSaving;
		if (!flag)
		{
			bool flag2 = m_liBattlePosREQs.Count > 0;
			if (flag2)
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
					bool flag2 = current.Value != null && current.Value.GetSolID() > 0L;
					if (flag2)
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
				bool flag2 = value != null && value.GetSolID() > 0L;
				if (flag2)
				{
					using (Dictionary<int, NkSoldierInfo>.Enumerator enumerator2 = m_raidSquadMap.GetEnumerator())
					{
						while (enumerator2.MoveNext())
						{
							KeyValuePair<int, NkSoldierInfo> current2 = enumerator2.Current;
							NkSoldierInfo value2 = current2.Value;
							bool flag3 = value2 != null && value2.GetSolID() == value.GetSolID();
							if (flag3)
							{
								flag = true;
								break;
							}
						}
					}
					bool flag4 = !flag;
					if (flag4)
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
				bool flag5 = value3 != null && value3.GetSolID() > 0L;
				if (flag5)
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
		bool flag6 = charPersonInfo == null;
		if (flag6)
		{
			return;
		}
		else
		{
			int num = 0;
			NrSoldierList soldierList = charPersonInfo.GetSoldierList();
			bool flag7 = soldierList == null;
			if (flag7)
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
						bool flag8 = current4.GetSolSubData(eSubData) <= 0L;
						if (!flag8)
						{
							gS_INFIBATTLE_SET_SOLMAKEUP_REQ.m_nSolID[num] = current4.GetSolID();
							gS_INFIBATTLE_SET_SOLMAKEUP_REQ.m_nSolSubData[num] = current4.GetSolSubData(eSubData);
							num++;
						}
					}
				}
				NkReadySolList readySolList = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetReadySolList();
				bool flag9 = readySolList == null;
				if (flag9)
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
							bool flag10 = current5.GetSolSubData(eSubData) <= 0L;
							if (!flag10)
							{
								gS_INFIBATTLE_SET_SOLMAKEUP_REQ.m_nSolID[num] = current5.GetSolID();
								gS_INFIBATTLE_SET_SOLMAKEUP_REQ.m_nSolSubData[num] = current5.GetSolSubData(eSubData);
								num++;
							}
						}
					}
					bool flag11 = nMode == UPDATE_MODE_RAID_DEFENSE_SQUAD;
					if (flag11)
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
		bool flag = m_bIsSaving;
		if (flag)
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
			bool flag = charKindInfo.IsATB(576460752303423488L);
			if (flag)
			{
				num++;
			}
		}
		Dictionary<int, int> dictionary = new Dictionary<int, int>();
		bool flag2 = startPos == 0 && num > 0 && m_selectedSquadType == GAME.eSQUAD_TYPE.RAID_DEFENSE;
		if (flag2)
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
			bool flag4 = !dictionary.ContainsValue(j);
			if (flag4)
			{
				list.Add(j);
			}
		}
		int maxSolCount = GetMaxSolCount(m_selectedSquadType);
		for (int k = 1; k <= maxSolCount; k++)
		{
			int num2 = dictionary[k];
			bool flag5 = list.Count > 0 && DoesGridSquadHaveDebuff(num2);
			if (flag5)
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
			bool flag7 = totalSolCount >= maxSolCount;
			if (flag7)
			{
				break;
			}
			for (int k = 1; k <= maxSolCount; k++)
			{
				int num2 = dictionary[k];
				string[] array = dictionary2[k];
				string text = array[l];
				bool flag10 = false;
				bool flag11 = m_selectedSquadType == GAME.eSQUAD_TYPE.RAID_ATTACK || m_selectedSquadType == GAME.eSQUAD_TYPE.RAID_DEFENSE;
				if (flag11)
				{
					int donatedSolCountFromScoreList = GetDonatedSolCountFromScoreList(survivorScores);
					bool flag12 = donatedSolCountFromScoreList > 0 && k == maxSolCount;
					if (flag12)
					{
						int startPosDonatedSolCount = GetStartPosDonatedSolCount(0);
						int startPosDonatedSolCount2 = GetStartPosDonatedSolCount(1);
						bool flag13 = startPos == 0 && startPosDonatedSolCount == 0;
						if (flag13)
						{
							flag10 = true;
						}
						else
						{
							bool flag14 = startPos == 1 && startPosDonatedSolCount <= 1;
							if (flag14)
							{
								flag10 = true;
							}
							else
							{
								bool flag15 = startPos == 2 && startPosDonatedSolCount + startPosDonatedSolCount2 <= 2;
								if (flag15)
								{
									flag10 = true;
								}
							}
						}
					}
				}
				bool flag16 = !IsGridSpotOccupied(startPos, num2);
				if (flag16)
				{
					TryToFillSpot(startPos, num2, text, survivorScores, flag10);
				}
			}
			l++;
		}
		bool flag17 = startPos == 0 && num > 0 && m_selectedSquadType == GAME.eSQUAD_TYPE.RAID_DEFENSE;
		if (flag17)
		{
			TryToFillSpotWithDefStruct(startPos, 0, survivorScores);
			TryToFillSpotWithDefStruct(startPos, 1, survivorScores);
			TryToFillSpotWithDefStruct(startPos, 2, survivorScores);
		}
	}

	private void TryToFillSpot(int startPos, int gridPos, string classCode, List<SurvivorScoreInfo> survivorScores, bool bForceDonation)
	{
		SurvivorScoreInfo survivorScoreInfo = null;
		bool flag = classCode == "CLS_GZ_FIGHTER";
		if (flag)
		{
			survivorScores.Sort(new Comparison<SurvivorScoreInfo>(CompareByFighterScoreDESC));
		}
		else
		{
			bool flag2 = classCode == "CLS_GZ_TANK";
			if (flag2)
			{
				survivorScores.Sort(new Comparison<SurvivorScoreInfo>(CompareByTankScoreDESC));
			}
			else
			{
				bool flag3 = classCode == "CLS_GZ_SUPPORT";
				if (flag3)
				{
					survivorScores.Sort(new Comparison<SurvivorScoreInfo>(CompareBySupportScoreDESC));
				}
				else
				{
					bool flag4 = classCode == "CLS_GZ_SPECIALIST";
					if (flag4)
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
		bool flag5 = survivorScores.Count > 0;
		if (flag5)
		{
			survivorScoreInfo = survivorScores[0];
			AddAutoFormationSurvivor(survivorScoreInfo.solID, survivorScoreInfo.charKind, startPos, gridPos, survivorScoreInfo.bIsDonated);
		}
		bool flag6 = survivorScoreInfo != null;
		if (flag6)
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
			bool flag = charKindInfo.IsATB(576460752303423488L);
			if (flag)
			{
				survivorScoreInfo = survivorScoreInfo2;
				AddAutoFormationSurvivor(survivorScoreInfo2.solID, survivorScoreInfo2.charKind, startPos, gridPos, false);
				break;
			}
		}
		bool flag2 = survivorScoreInfo != null;
		if (flag2)
		{
			survivorScores.Remove(survivorScoreInfo);
		}
	}

	private void DoAutoFormationPostProcess(int startPos)
	{
		bool flag = startPos != 1 && startPos != 2;
		if (!flag)
		{
			bool flag2 = m_selectedSquadType != GAME.eSQUAD_TYPE.RAID_ATTACK && m_selectedSquadType != GAME.eSQUAD_TYPE.RAID_DEFENSE;
			if (!flag2)
			{
				bool flag3 = false;
				int startPosSolCount = GetStartPosSolCount(0);
				int startPosSolCount2 = GetStartPosSolCount(1);
				int startPosSolCount3 = GetStartPosSolCount(startPos);
				bool flag4 = startPosSolCount3 > 0;
				if (!flag4)
				{
					bool flag5 = startPos == 1;
					if (flag5)
					{
						flag3 = true;
					}
					else
					{
						bool flag6 = startPosSolCount2 <= 1;
						if (flag6)
						{
							flag3 = true;
						}
					}
					Dictionary<int, int> dictionary = new Dictionary<int, int>();
					bool flag7 = flag3 && m_bIsDefStructLayout && m_selectedSquadType == GAME.eSQUAD_TYPE.RAID_DEFENSE;
					if (flag7)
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
					bool flag8 = flag3;
					if (flag8)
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
		bool flag = startPosSolCount > 1;
		if (flag)
		{
			for (int i = 0; i < spotStealPriority.Length; i++)
			{
				int key = spotStealPriority[i];
				int num = srcSpotToGridPos[key];
				bool flag2 = IsGridSpotOccupied(srcStartPos, num);
				if (flag2)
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
		bool flag = m_selectedSquadType == GAME.eSQUAD_TYPE.RESOURCE_NODE;
		if (flag)
		{
			bool flag2 = m_resourceNodeLayout <= 0L;
			if (!flag2)
			{
				int num = MapGridIndexToUI(index);
				long battlePlate = Battle.GetBattlePlate(m_resourceNodeLayout, index);
				bool flag3 = num > -1 && battlePlate > 0L;
				if (flag3)
				{
					ABILITY_INFO abilityInfo = NrTSingleton<BattleSkill_Manager>.Instance.GetAbilityInfo((int)battlePlate);
					bool flag4 = abilityInfo != null && abilityInfo.m_vStats != null;
					if (flag4)
					{
						for (int i = 0; i < abilityInfo.m_vStats.Count; i++)
						{
							ABILITY_STAT aBILITY_STAT = abilityInfo.m_vStats[i];
							bool flag5 = !aBILITY_STAT.IsPositiveParam();
							if (flag5)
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
			bool flag6 = m_MissionInfo != null;
			if (flag6)
			{
				Dictionary<short, int> dictionary = BASE_BATTLE_PLATE_Manager.GetInstance().GetPlateLayout((short)m_MissionInfo.m_plateLayoutID);
				bool flag7 = dictionary != null;
				if (flag7)
				{
					using (Dictionary<short, int>.Enumerator enumerator = dictionary.GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							KeyValuePair<short, int> current = enumerator.Current;
							bool flag8 = (int)current.Key != index;
							if (!flag8)
							{
								int num2 = MapGridIndexToUI(current.Key);
								bool flag9 = num2 > -1 && current.Value > 0;
								if (flag9)
								{
									ABILITY_INFO abilityInfo2 = NrTSingleton<BattleSkill_Manager>.Instance.GetAbilityInfo(current.Value);
									bool flag10 = abilityInfo2 != null && abilityInfo2.m_vStats != null;
									if (flag10)
									{
										for (int j = 0; j < abilityInfo2.m_vStats.Count; j++)
										{
											ABILITY_STAT aBILITY_STAT2 = abilityInfo2.m_vStats[j];
											bool flag11 = !aBILITY_STAT2.IsPositiveParam();
											if (flag11)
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
			bool flag = survivorPlacementInfo.solID != 0L;
			if (flag)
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
			bool flag = survivorPlacementInfo.solID != 0L && survivorPlacementInfo.startPos == startPos;
			if (flag)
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
			bool flag = survivorPlacementInfo.solID != 0L && survivorPlacementInfo.startPos == startPos && survivorPlacementInfo.bIsDonated;
			if (flag)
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
			bool flag = survivorScoreInfo.solID != 0L && survivorScoreInfo.bIsDonated;
			if (flag)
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
			bool flag = survivorPlacementInfo.solID != 0L && survivorPlacementInfo.startPos == startPos && survivorPlacementInfo.gridPos == gridPos;
			if (flag)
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
			bool flag = survivorPlacementInfo.solID != 0L && survivorPlacementInfo.charKind == charKind;
			if (flag)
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
			bool flag = survivorPlacementInfo.startPos == prevStartPos && survivorPlacementInfo.gridPos == prevGridPos;
			if (flag)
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
			bool flag2 = soldierList == null;
			if (flag2)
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
						bool flag3 = !current.IsValid() || current.IsLocked();
						if (!flag3)
						{
							bool flag4 = m_selectedSquadType == GAME.eSQUAD_TYPE.RESOURCE_NODE;
							if (!flag4)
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
				bool flag5 = readySolList == null;
				if (flag5)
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
							bool flag6 = !current2.IsValid() || current2.IsLocked();
							if (!flag6)
							{
								bool flag7 = IsSoldierInOtherSquads(current2) && m_selectedSquadType == GAME.eSQUAD_TYPE.RESOURCE_NODE;
								if (!flag7)
								{
									bool flag8 = (current2.GetSolPosType() == 9 || current2.GetSolPosType() == 8) && (m_selectedSquadType == GAME.eSQUAD_TYPE.CAMPAIGN || m_selectedSquadType == GAME.eSQUAD_TYPE.RAID_ATTACK || m_selectedSquadType == GAME.eSQUAD_TYPE.RAID_DEFENSE);
									if (!flag8)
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
					bool flag9 = m_selectedSquadType == GAME.eSQUAD_TYPE.RAID_ATTACK && m_selectedSquadType == GAME.eSQUAD_TYPE.RAID_DEFENSE;
					if (!flag9)
					{
						int memberCount = NrTSingleton<NewGuildManager>.Instance.GetMemberCount();
						for (int i = 0; i < memberCount; i++)
						{
							NewGuildMember memberInfoFromIndex = NrTSingleton<NewGuildManager>.Instance.GetMemberInfoFromIndex(i);
							PROTOCOL.GAME.USER_NEWGUILDHELPSOL_INFO donatedSurvivor = memberInfoFromIndex.GetDonatedSurvivor();
							bool flag10 = donatedSurvivor != null;
							if (flag10)
							{
								bool flag11 = donatedSurvivor.nPersonID <= 0L;
								if (!flag11)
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
			bool flag2 = classCode.Equals("CLS_GZ_TANK");
			if (flag2)
			{
				int hP = NrTSingleton<StatInfo_Manager>.Instance.GetHP(charKind, rank, level, enhance);
				int dEF2 = NrTSingleton<StatInfo_Manager>.Instance.GetDEF(charKind, rank, level, enhance);
				result = hP + dEF2;
			}
			else
			{
				bool flag3 = classCode.Equals("CLS_GZ_SUPPORT");
				if (flag3)
				{
					int aBLDEF = NrTSingleton<StatInfo_Manager>.Instance.GetABLDEF(charKind, rank, level, enhance);
					int aBLPWR = NrTSingleton<StatInfo_Manager>.Instance.GetABLPWR(charKind, rank, level, enhance);
					result = aBLDEF + aBLPWR;
				}
				else
				{
					bool flag4 = classCode.Equals("CLS_GZ_SPECIALIST");
					if (flag4)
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
		bool flag = squadType == GAME.eSQUAD_TYPE.RAID_ATTACK || squadType == GAME.eSQUAD_TYPE.RAID_DEFENSE;
		if (flag)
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
					bool flag2 = value != null && value.GetSolID() > 0L && num2 == waveIndex;
					if (flag2)
					{
						NrCharKindInfo charKindInfo = value.GetCharKindInfo();
						bool flag3 = charKindInfo != null && !charKindInfo.IsATB(576460752303423488L);
						if (flag3)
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
					bool flag = value != null && value.GetSolID() > 0L;
					if (flag)
					{
						NrCharKindInfo charKindInfo = value.GetCharKindInfo();
						bool flag2 = charKindInfo != null && charKindInfo.IsATB(576460752303423488L);
						if (flag2)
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
		bool flag = m_selectedSquadType == GAME.eSQUAD_TYPE.RAID_ATTACK || m_selectedSquadType == GAME.eSQUAD_TYPE.RAID_DEFENSE;
		if (flag)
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
		bool flag = squadType == GAME.eSQUAD_TYPE.CAMPAIGN;
		if (flag)
		{
			dictionary = m_campaignSquadMap;
		}
		else
		{
			bool flag2 = squadType == GAME.eSQUAD_TYPE.RAID_ATTACK;
			if (flag2)
			{
				dictionary = m_raidAttackSquadMap;
			}
			else
			{
				bool flag3 = squadType == GAME.eSQUAD_TYPE.RAID_DEFENSE;
				if (flag3)
				{
					dictionary = m_raidDefenseSquadMap;
				}
				else
				{
					bool flag4 = squadType == GAME.eSQUAD_TYPE.RESOURCE_NODE;
					if (flag4)
					{
						dictionary = m_resourceNodeSquadMap;
					}
					else
					{
						bool flag5 = squadType == GAME.eSQUAD_TYPE.QUEST;
						if (flag5)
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
				bool flag6 = value != null && value.GetSolID() > 0L;
				if (flag6)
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
		bool flag = squadType == GAME.eSQUAD_TYPE.CAMPAIGN;
		if (flag)
		{
			dictionary = m_campaignSquadMap;
		}
		else
		{
			bool flag2 = squadType == GAME.eSQUAD_TYPE.RAID_ATTACK;
			if (flag2)
			{
				dictionary = m_raidAttackSquadMap;
			}
			else
			{
				bool flag3 = squadType == GAME.eSQUAD_TYPE.RAID_DEFENSE;
				if (flag3)
				{
					dictionary = m_raidDefenseSquadMap;
				}
				else
				{
					bool flag4 = squadType == GAME.eSQUAD_TYPE.RESOURCE_NODE;
					if (flag4)
					{
						dictionary = m_resourceNodeSquadMap;
					}
					else
					{
						bool flag5 = squadType == GAME.eSQUAD_TYPE.QUEST;
						if (flag5)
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
				bool flag6 = value != null && value.GetSolID() > 0L;
				if (flag6)
				{
					NrCharKindInfo charKindInfo = value.GetCharKindInfo();
					bool flag7 = charKindInfo != null && classCode.Equals(charKindInfo.GetCHARKIND_CLASSINFO().CLASSCODE);
					if (flag7)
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
				bool flag = value != null && value.GetSolID() > 0L;
				if (flag)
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
				bool flag = value != null && value.GetSolID() > 0L;
				if (flag)
				{
					bool flag2 = value.GetRPS() == GAME.eCharRPSType.ROCK;
					if (flag2)
					{
						num++;
					}
					else
					{
						bool flag3 = value.GetRPS() == GAME.eCharRPSType.SCISSORS;
						if (flag3)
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
			bool flag5 = num2 > num && num2 > num3;
			if (flag5)
			{
				result = GAME.eCharRPSType.SCISSORS;
			}
			else
			{
				bool flag6 = num3 > num && num3 > num2;
				if (flag6)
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
			bool flag2 = a == null || b == null;
			if (flag2)
			{
				result = false;
			}
			else
			{
				bool flag3 = a.Count != b.Count;
				if (flag3)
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
							bool flag4 = !b.TryGetValue(current.Key, out nkSoldierInfo);
							if (flag4)
							{
								return false;
							}
							bool flag5 = value != nkSoldierInfo;
							if (flag5)
							{
								bool flag6 = value == null || nkSoldierInfo == null;
								if (flag6)
								{
									return false;
								}
								bool flag7 = value.GetSolID() != nkSoldierInfo.GetSolID();
								if (flag7)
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
				bool flag = value != null && value.IsValid() && value.GetSolID() > 0L && !value.IsLocked();
				if (flag)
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
