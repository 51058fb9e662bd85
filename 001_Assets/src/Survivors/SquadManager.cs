/*
 * Keeps the player's squad formations for five squad kinds (campaign, raid attack, raid defense,
 * resource node and quest), each as a dictionary from grid slot to soldier. Every kind except
 * resource node also gets a snapshot taken at load time. The Load methods rebuild the maps from
 * each soldier's battle position or sub-data, and editing calls act on whichever map
 * SetSelectedSquadType last chose. Save compares each map with its snapshot and sends only the
 * squads that changed, finishing campaign saves through a chain of one request per call. Auto
 * formation scores the available soldiers, builds a placement list spot by spot, and then copies
 * that list into the selected map.
 */
using System;
using System.Collections.Generic;

public partial class SquadManager
{
	/// <summary>
	/// The first nine members get the values 0 to 8 in declaration order, so TOP_RIGHT is slot 0,
	/// CENTER is slot 4 and BOTTOM_LEFT is slot 8. The alias members reuse those numbers and add no
	/// new slots.
	/// </summary>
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

	/// <summary>
	/// Sent as m_nMode in GS_INFIBATTLE_SET_SOLMAKEUP_REQ. The defense value also makes
	/// SaveRaidSquad compute and cache the squad's OVR and RPS.
	/// </summary>
	private const byte UPDATE_MODE_RAID_ATTACK_SQUAD = 3;

	private const byte UPDATE_MODE_RAID_DEFENSE_SQUAD = 4;

	/// <summary>
	/// Keys 0 to 8 are battle positions, and a null value marks an empty slot. The grid-init
	/// methods write null to every key, so indexer reads for in-range slots do not throw
	/// KeyNotFoundException.
	/// </summary>
	private Dictionary<int, NkSoldierInfo> m_campaignSquadMap = new Dictionary<int, NkSoldierInfo>();

	/// <summary>
	/// A copy of the dictionary made at the end of LoadCampaignSquad. The soldier objects are
	/// shared with the live map, not copied. Save compares the two with IsSquadMapEqual to decide
	/// whether anything changed.
	/// </summary>
	private Dictionary<int, NkSoldierInfo> m_originalCampaignSquadMap;

	/// <summary>
	/// Keys are wave * 100 + slot, so wave 1 slot 4 is stored under key 104. After
	/// InitRaidAttackGrid the map holds 27 keys: 0-8, 100-108 and 200-208.
	/// </summary>
	private Dictionary<int, NkSoldierInfo> m_raidAttackSquadMap = new Dictionary<int, NkSoldierInfo>();

	private Dictionary<int, NkSoldierInfo> m_originalRaidAttackSquadMap;

	private Dictionary<int, NkSoldierInfo> m_raidDefenseSquadMap = new Dictionary<int, NkSoldierInfo>();

	private Dictionary<int, NkSoldierInfo> m_originalRaidDefenseSquadMap;

	/// <summary>
	/// Has no snapshot and is not filled from soldier data. Init only creates its nine empty slots.
	/// </summary>
	private Dictionary<int, NkSoldierInfo> m_resourceNodeSquadMap = new Dictionary<int, NkSoldierInfo>();

	private Dictionary<int, NkSoldierInfo> m_originalQuestSquadMap;

	private Dictionary<int, NkSoldierInfo> m_questSquadMap = new Dictionary<int, NkSoldierInfo>();

	/// <summary>
	/// END means no squad is selected. With END, the edit and lookup methods either do nothing or
	/// return null/false.
	/// </summary>
	private GAME.eSQUAD_TYPE m_selectedSquadType = GAME.eSQUAD_TYPE.END;

	/// <summary>
	/// Set to true when auto formation uses the layout that reserves slots 0-2 for defensive
	/// structures. DoAutoFormationPostProcess reads it to pick the matching source layout.
	/// </summary>
	private bool m_bIsDefStructLayout;

	/// <summary>
	/// When either this flag or m_bIsQuest is true, Save skips the empty-defense check and every
	/// squad comparison, and reports completion straight away.
	/// </summary>
	private bool m_bIsResourceNode;

	private bool m_bIsQuest;

	/// <summary>
	/// Passed to Battle.GetBattlePlate to find the plate under each slot. A value of zero or less
	/// turns off the resource-node debuff check.
	/// </summary>
	private long m_resourceNodeLayout;

	/// <summary>
	/// Its m_plateLayoutID drives the debuff check for every squad type except resource node. When
	/// it is null, no slot counts as debuffed.
	/// </summary>
	private Mission m_MissionInfo;

	/// <summary>
	/// A FIFO queue of campaign position-type changes. AddSurvivor and RemoveSurvivor append to it
	/// for the campaign map, and SendNextCampaignPosTypeRequest takes one entry from the front per
	/// call.
	/// </summary>
	private List<PROTOCOL.GAME.GS_SOLDIER_CHANGE_POSTYPE_REQ> m_liBattlePosREQs = new List<PROTOCOL.GAME.GS_SOLDIER_CHANGE_POSTYPE_REQ>();

	/// <summary>
	/// True from the start of Save until the save finishes. SendNextCampaignPosTypeRequest does
	/// nothing while it is false, and SaveQuestSquad only acts while it is true.
	/// </summary>
	private bool m_bIsSaving;

	private SquadManager.OnSaveDoneCallback m_onSaveDoneCallback;

	/// <summary>
	/// Defaults to true. While it is true, Save refuses to go on if the raid defense squad has no
	/// usable soldier.
	/// </summary>
	private bool m_bCheckValidDefenseSquad = true;

	/// <summary>
	/// Scratch output of auto formation. Every counting and occupancy helper below reads this list
	/// rather than the squad maps.
	/// </summary>
	private List<SurvivorPlacementInfo> m_survivorPlacementList = new List<SurvivorPlacementInfo>();

	public SquadManager()
	{
	}

	/// <summary>
	/// Must run before any edit call. RemoveSurvivor and GetSolInfoFromGridPos read the maps by
	/// indexer, which throws KeyNotFoundException for keys the init methods never created.
	/// </summary>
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

	/// <summary>
	/// Returns the live map itself, so changes made by the caller affect this manager. Returns null
	/// for END or any unlisted type.
	/// </summary>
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
		// Writing null to keys 0-8 clears old occupants while keeping the keys present. Keys
		// outside 0-8 left over from an earlier load are not removed.
		for (int i = 0; i < 9; i++)
		{
			m_campaignSquadMap[i] = null;
		}
	}

	private void InitRaidAttackGrid()
	{
		// Each pass creates the same slot in all three waves. For example, i = 3 writes keys 3,
		// 103 and 203.
		for (int i = 0; i < 9; i++)
		{
			int wave0Pos = ComputeGridPosForWave(0, i);
			int wave1Pos = ComputeGridPosForWave(1, i);
			int wave2Pos = ComputeGridPosForWave(2, i);
			m_raidAttackSquadMap[wave0Pos] = null;
			m_raidAttackSquadMap[wave1Pos] = null;
			m_raidAttackSquadMap[wave2Pos] = null;
		}
	}

	private void InitRaidDefenseGrid()
	{
		for (int i = 0; i < 9; i++)
		{
			int wave0Pos = ComputeGridPosForWave(0, i);
			int wave1Pos = ComputeGridPosForWave(1, i);
			int wave2Pos = ComputeGridPosForWave(2, i);
			m_raidDefenseSquadMap[wave0Pos] = null;
			m_raidDefenseSquadMap[wave1Pos] = null;
			m_raidDefenseSquadMap[wave2Pos] = null;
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
		// Battle positions come straight from the soldier; a negative position means the soldier
		// is not placed. If two soldiers report the same position, the one later in the list keeps
		// the slot.
		NrPersonInfoUser charPersonInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1);
		NrSoldierList soldierList = charPersonInfo.GetSoldierList();
		using (List<NkSoldierInfo>.Enumerator enumerator = soldierList.m_kSolInfo.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				NkSoldierInfo solInfo = enumerator.Current;
				int battlePos = solInfo.GetBattlePos();
				if (battlePos >= 0)
				{
					m_campaignSquadMap[battlePos] = solInfo;
				}
			}
		}
		// The snapshot is taken after filling, so an unedited squad compares equal to it in Save.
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
				NkSoldierInfo solInfo = enumerator.Current;
				// The sub-data holds key + 1, so a stored 0 means "not in this squad". For
				// example, a stored value of 105 becomes key 104, which is wave 1, slot 4.
				long solSubData = solInfo.GetSolSubData(GAME.eSOL_SUBDATA.INFINITE_BATTLE_ATTACK);
				int gridPos = (int)solSubData;
				gridPos--;
				if (gridPos >= 0)
				{
					m_raidAttackSquadMap[gridPos] = solInfo;
				}
			}
		}
		// Soldiers in the ready list are placed too. They are read after the main list, so if both
		// claim a slot, the ready soldier ends up in the map.
		NkReadySolList readySolList = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetReadySolList();
		using (Dictionary<long, NkSoldierInfo>.ValueCollection.Enumerator readyEnumerator = readySolList.GetList().Values.GetEnumerator())
		{
			while (readyEnumerator.MoveNext())
			{
				NkSoldierInfo readySolInfo = readyEnumerator.Current;
				long solSubData2 = readySolInfo.GetSolSubData(GAME.eSOL_SUBDATA.INFINITE_BATTLE_ATTACK);
				int readyGridPos = (int)solSubData2;
				readyGridPos--;
				if (readyGridPos >= 0)
				{
					m_raidAttackSquadMap[readyGridPos] = readySolInfo;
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
				NkSoldierInfo solInfo = enumerator.Current;
				// Uses the same key + 1 encoding as the attack squad, but reads the defense
				// sub-data field.
				long solSubData = solInfo.GetSolSubData(GAME.eSOL_SUBDATA.INFINITE_BATTLE_DEFENSE);
				int gridPos = (int)solSubData;
				gridPos--;
				if (gridPos >= 0)
				{
					m_raidDefenseSquadMap[gridPos] = solInfo;
				}
			}
		}
		NkReadySolList readySolList = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetReadySolList();
		using (Dictionary<long, NkSoldierInfo>.ValueCollection.Enumerator readyEnumerator = readySolList.GetList().Values.GetEnumerator())
		{
			while (readyEnumerator.MoveNext())
			{
				NkSoldierInfo readySolInfo = readyEnumerator.Current;
				long solSubData2 = readySolInfo.GetSolSubData(GAME.eSOL_SUBDATA.INFINITE_BATTLE_DEFENSE);
				int readyGridPos = (int)solSubData2;
				readyGridPos--;
				if (readyGridPos >= 0)
				{
					m_raidDefenseSquadMap[readyGridPos] = readySolInfo;
				}
			}
		}
		m_originalRaidDefenseSquadMap = new Dictionary<int, NkSoldierInfo>(m_raidDefenseSquadMap);
	}

	public void LoadQuestSquad()
	{
		InitQuestGrid();
		// Only the ready list is scanned for quest members, using the same key + 1 encoding on the
		// quest sub-data field.
		NkReadySolList readySolList = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetReadySolList();
		using (Dictionary<long, NkSoldierInfo>.ValueCollection.Enumerator enumerator = readySolList.GetList().Values.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				NkSoldierInfo solInfo = enumerator.Current;
				long solSubData = solInfo.GetSolSubData(GAME.eSOL_SUBDATA.QUEST);
				int gridPos = (int)solSubData;
				gridPos--;
				if (gridPos >= 0)
				{
					m_questSquadMap[gridPos] = solInfo;
				}
			}
		}
		m_originalQuestSquadMap = new Dictionary<int, NkSoldierInfo>(m_questSquadMap);
	}

	private void InitGrid()
	{
		// Clears only the selected map. SaveRaidSquad and the other maps are untouched, and END
		// does nothing.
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

	/// <summary>
	/// Reports the first null slot the enumerator reaches. For raid maps, that slot may belong to
	/// wave 1 or wave 2. When no slot is free, gridPos is left unchanged.
	/// </summary>
	private bool FindEmptyGridPos(ref int gridPos)
	{
		Dictionary<int, NkSoldierInfo> squadMap = null;
		switch (m_selectedSquadType)
		{
		case GAME.eSQUAD_TYPE.CAMPAIGN:
			squadMap = m_campaignSquadMap;
			break;
		case GAME.eSQUAD_TYPE.RAID_ATTACK:
			squadMap = m_raidAttackSquadMap;
			break;
		case GAME.eSQUAD_TYPE.RAID_DEFENSE:
			squadMap = m_raidDefenseSquadMap;
			break;
		case GAME.eSQUAD_TYPE.RESOURCE_NODE:
			squadMap = m_resourceNodeSquadMap;
			break;
		case GAME.eSQUAD_TYPE.QUEST:
			squadMap = m_questSquadMap;
			break;
		default:
			return false;
		}
		using (Dictionary<int, NkSoldierInfo>.Enumerator enumerator = squadMap.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<int, NkSoldierInfo> slot = enumerator.Current;
				if (slot.Value == null)
				{
					gridPos = slot.Key;
					bool result = true;
					return result;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// For raid types, the key is ComputeGridPosForWave(0, gridPos), which is gridPos itself. A
	/// caller can therefore pass a full wave key, for example 104, and it is stored as is.
	/// </summary>
	public void AddSurvivor(NkSoldierInfo solInfo, int gridPos)
	{
		switch (m_selectedSquadType)
		{
		case GAME.eSQUAD_TYPE.CAMPAIGN:
			m_campaignSquadMap[gridPos] = solInfo;
			// Queues a BATTLE position-type request on every campaign add, even if the same
			// soldier already held another slot.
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

	/// <summary>
	/// Reads the slot by indexer, so gridPos must be an existing key of the selected map.
	/// </summary>
	public void RemoveSurvivor(int gridPos)
	{
		switch (m_selectedSquadType)
		{
		case GAME.eSQUAD_TYPE.CAMPAIGN:
			// A READY request is queued only if the slot was occupied, so clearing an empty
			// campaign slot adds nothing to the queue.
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

	/// <summary>
	/// Looks only in the selected map, and does nothing if the soldier is not there.
	/// </summary>
	public void RemoveSurvivorBySolID(long solID)
	{
		KeyValuePair<int, NkSoldierInfo> entry = default(KeyValuePair<int, NkSoldierInfo>);
		if (FindEntryBySolID(solID, ref entry))
		{
			RemoveSurvivor(entry.Key);
		}
	}

	/// <summary>
	/// Returns the first slot whose soldier has this ID. entry is left untouched when nothing
	/// matches.
	/// </summary>
	private bool FindEntryBySolID(long solID, ref KeyValuePair<int, NkSoldierInfo> entry)
	{
		Dictionary<int, NkSoldierInfo> squadMap = GetSquadMap(m_selectedSquadType);
		if (squadMap != null)
		{
			foreach (KeyValuePair<int, NkSoldierInfo> slot in squadMap)
			{
				if (slot.Value != null && slot.Value.GetSolID() == solID)
				{
					entry = slot;
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Every occupied slot goes through RemoveSurvivor, so clearing the campaign map queues one
	/// READY request per soldier.
	/// </summary>
	private void RemoveAllSurvivors()
	{
		Dictionary<int, NkSoldierInfo> squadMap = null;
		switch (m_selectedSquadType)
		{
		case GAME.eSQUAD_TYPE.CAMPAIGN:
			squadMap = m_campaignSquadMap;
			break;
		case GAME.eSQUAD_TYPE.RAID_ATTACK:
			squadMap = m_raidAttackSquadMap;
			break;
		case GAME.eSQUAD_TYPE.RAID_DEFENSE:
			squadMap = m_raidDefenseSquadMap;
			break;
		case GAME.eSQUAD_TYPE.RESOURCE_NODE:
			squadMap = m_resourceNodeSquadMap;
			break;
		case GAME.eSQUAD_TYPE.QUEST:
			squadMap = m_questSquadMap;
			break;
		}
		List<int> gridPositions = new List<int>();
		List<NkSoldierInfo> solInfos = new List<NkSoldierInfo>();
		// Keys are gathered first and removed only after the enumeration ends, so the dictionary
		// is not written while it is being enumerated.
		using (Dictionary<int, NkSoldierInfo>.Enumerator enumerator = squadMap.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<int, NkSoldierInfo> slot = enumerator.Current;
				if (slot.Value != null)
				{
					gridPositions.Add(slot.Key);
					solInfos.Add(slot.Value);
				}
			}
		}
		for (int i = 0; i < gridPositions.Count; i++)
		{
			int gridPos = gridPositions[i];
			RemoveSurvivor(gridPos);
		}
	}

	/// <summary>
	/// For example, wave 2 slot 7 gives 207. Slots must stay below 100 for
	/// ComputeWaveIndexForGridPos to reverse the mapping: 207 / 100 = 2.
	/// </summary>
	private int ComputeGridPosForWave(int waveNumber, int gridPos)
	{
		return waveNumber * 100 + gridPos;
	}

	/// <summary>
	/// Integer division drops the slot. Keys 0-99 are wave 0, 100-199 are wave 1, and so on.
	/// </summary>
	private int ComputeWaveIndexForGridPos(int gridPos)
	{
		return gridPos / 100;
	}

	/// <summary>
	/// Uses the same key rules as AddSurvivor. Reading a key that is not in the map throws.
	/// </summary>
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

	/// <summary>
	/// Only the two raid pairings are handled; any other combination does nothing. The destination
	/// snapshot is not touched, so Save treats the copied squad as changed whenever it differs from
	/// what was loaded.
	/// </summary>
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

	/// <summary>
	/// Replaces the destination field with a new dictionary. Both squads then hold references to
	/// the same soldier objects.
	/// </summary>
	private void CopyRaidSquad(Dictionary<int, NkSoldierInfo> src, out Dictionary<int, NkSoldierInfo> dest)
	{
		dest = new Dictionary<int, NkSoldierInfo>(src);
	}

	/// <summary>
	/// Returns the first campaign soldier with this ID, or null if none.
	/// </summary>
	private NkSoldierInfo FindCampaignSurvivorInfoBySolID(long solID)
	{
		using (Dictionary<int, NkSoldierInfo>.ValueCollection.Enumerator enumerator = m_campaignSquadMap.Values.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				NkSoldierInfo solInfo = enumerator.Current;
				if (solInfo != null && solInfo.GetSolID() == solID)
				{
					return solInfo;
				}
			}
		}
		return null;
	}

	public void SetCheckValidDefenseSquad(bool bCheckValidDefenseSquad)
	{
		m_bCheckValidDefenseSquad = bCheckValidDefenseSquad;
	}

	/// <summary>
	/// Only appends to the queue. Nothing is sent until the campaign save chain runs.
	/// </summary>
	public void AddChangeCampaignPosTypeRequest(long _lSolID, GAME.eSOL_POSTYPE _posType)
	{
		PROTOCOL.GAME.GS_SOLDIER_CHANGE_POSTYPE_REQ req = new PROTOCOL.GAME.GS_SOLDIER_CHANGE_POSTYPE_REQ();
		req.SolID = _lSolID;
		req.SolPosType = (byte)_posType;
		req.MilitaryUnique = 0;
		m_liBattlePosREQs.Add(req);
	}

	public void SetSaveCallback(SquadManager.OnSaveDoneCallback callback)
	{
		m_onSaveDoneCallback = callback;
	}

	/// <summary>
	/// Runs in this order: the empty-defense check, a compare-and-save for each squad, analytics,
	/// then completion. Raid squads are sent at once, and the quest save only moves its snapshot. A
	/// changed campaign squad leaves m_bIsSaving set and hands completion to
	/// SendNextCampaignPosTypeRequest.
	/// </summary>
	public void Save()
	{
		m_bIsSaving = true;
		// Runs whether or not the defense map was edited. When it fails, a notice is shown,
		// m_bIsSaving is cleared, and the save-done callback is not called.
		if (m_bCheckValidDefenseSquad && !m_bIsResourceNode && !m_bIsQuest && IsSquadEmpty(m_raidDefenseSquadMap))
		{
			Main_UI_SystemMessage_UGUI.ADDMessage(NrTSingleton<NrTextMgr>.Instance.GetTextFromNotify("5711"), SYSTEM_MESSAGE_TYPE.IMPORTANT_SYSTEM_MESSAGE);
			m_bIsSaving = false;
		}
		else
		{
			bool savingCampaign = false;
			// SendSquadEquip analytics go out only when the squad-management state is active. The
			// server saves happen either way.
			bool onManageSquads = NrTSingleton<StateTracker>.Instance.IsOnManageSquads();
			bool sentSquadEquip = false;
			if (!m_bIsResourceNode && !m_bIsQuest)
			{
				if (!IsSquadMapEqual(m_campaignSquadMap, m_originalCampaignSquadMap))
				{
					SaveCampaignSquad();
					savingCampaign = true;
					if (onManageSquads)
					{
						NrTSingleton<Analytics>.Instance.SendSquadEquip(m_campaignSquadMap, GAME.eSQUAD_TYPE.CAMPAIGN);
						sentSquadEquip = true;
					}
				}
				if (!IsSquadMapEqual(m_raidAttackSquadMap, m_originalRaidAttackSquadMap))
				{
					SaveRaidAttackSquad();
					if (onManageSquads)
					{
						NrTSingleton<Analytics>.Instance.SendSquadEquip(m_raidAttackSquadMap, GAME.eSQUAD_TYPE.RAID_ATTACK);
						sentSquadEquip = true;
					}
				}
				if (!IsSquadMapEqual(m_raidDefenseSquadMap, m_originalRaidDefenseSquadMap))
				{
					SaveRaidDefenseSquad();
					if (onManageSquads)
					{
						NrTSingleton<Analytics>.Instance.SendSquadEquip(m_raidDefenseSquadMap, GAME.eSQUAD_TYPE.RAID_DEFENSE);
						sentSquadEquip = true;
					}
				}
				if (!IsSquadMapEqual(m_questSquadMap, m_originalQuestSquadMap))
				{
					SaveQuestSquad();
					if (onManageSquads)
					{
						NrTSingleton<Analytics>.Instance.SendSquadEquip(m_questSquadMap, GAME.eSQUAD_TYPE.QUEST);
						sentSquadEquip = true;
					}
				}
			}
			// At most one activity message is sent per save, and only if at least one
			// SendSquadEquip went out.
			if (sentSquadEquip)
			{
				NrTSingleton<Analytics>.Instance.SendActivityMessage(eActivityType.eActivityType_SAVE_SQUAD);
			}
			// When the campaign squad was saved, the callback is instead called from the end of
			// the request chain.
			if (!savingCampaign)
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

	/// <summary>
	/// Each call sends the oldest queued request and returns, so it must be called once more per
	/// request. For example, with three queued requests the first three calls send one each, and
	/// the fourth sends battle positions, clears m_bIsSaving and calls the callback. If the queue
	/// is already empty, positions go out on the first call.
	/// </summary>
	public void SendNextCampaignPosTypeRequest()
	{
		if (m_bIsSaving)
		{
			if (m_liBattlePosREQs.Count > 0)
			{
				PROTOCOL.GAME.GS_SOLDIER_CHANGE_POSTYPE_REQ req = m_liBattlePosREQs[0];
				m_liBattlePosREQs.RemoveAt(0);
                PROTOCOL.SendPacket.GetInstance().SendObject((PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_SOLDIER_CHANGE_POSTYPE_REQ), req);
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

	/// <summary>
	/// Fills the parallel SolID and BattlePos arrays with only the occupied slots whose soldier ID
	/// is positive. Empty slots are left out, and each key is cast to byte. Returns without sending
	/// if MyCharInfo is null.
	/// </summary>
	private void SendNewCampaignPositions()
	{
		PROTOCOL.GAME.GS_SOLDIER_CHANGE_BATTLEPOS_REQ req = new PROTOCOL.GAME.GS_SOLDIER_CHANGE_BATTLEPOS_REQ();
		req.MilitaryUnique = 0;
		int solCount = 0;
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
					KeyValuePair<int, NkSoldierInfo> slot = enumerator.Current;
					if (slot.Value != null && slot.Value.GetSolID() > 0L)
					{
						req.SolID[solCount] = slot.Value.GetSolID();
						req.BattlePos[solCount] = (byte)slot.Key;
						solCount++;
					}
				}
			}
		}
        PROTOCOL.SendPacket.GetInstance().SendObject((PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_SOLDIER_CHANGE_BATTLEPOS_REQ), req);
	}

	private void SaveRaidAttackSquad()
	{
		SaveRaidSquad(UPDATE_MODE_RAID_ATTACK_SQUAD, GAME.eSOL_SUBDATA.INFINITE_BATTLE_ATTACK, m_raidAttackSquadMap, m_originalRaidAttackSquadMap);
	}

	private void SaveRaidDefenseSquad()
	{
		SaveRaidSquad(UPDATE_MODE_RAID_DEFENSE_SQUAD, GAME.eSOL_SUBDATA.INFINITE_BATTLE_DEFENSE, m_raidDefenseSquadMap, m_originalRaidDefenseSquadMap);
	}

	/// <summary>
	/// Works in three passes. First it clears the sub-data of snapshot soldiers missing from the
	/// current map. Then it writes key + 1 for every current member. Finally it builds the request
	/// from every known soldier whose sub-data is positive. For example, a soldier at key 203 gets
	/// 204.
	/// </summary>
	private void SaveRaidSquad(byte nMode, GAME.eSOL_SUBDATA eSubData, Dictionary<int, NkSoldierInfo> squadMap, Dictionary<int, NkSoldierInfo> originalSquadMap)
	{
		using (Dictionary<int, NkSoldierInfo>.Enumerator originalEnumerator = originalSquadMap.GetEnumerator())
		{
			while (originalEnumerator.MoveNext())
			{
				KeyValuePair<int, NkSoldierInfo> originalSlot = originalEnumerator.Current;
				bool stillInSquad = false;
				NkSoldierInfo originalSolInfo = originalSlot.Value;
				if (originalSolInfo != null && originalSolInfo.GetSolID() > 0L)
				{
					using (Dictionary<int, NkSoldierInfo>.Enumerator squadEnumerator = squadMap.GetEnumerator())
					{
						while (squadEnumerator.MoveNext())
						{
							KeyValuePair<int, NkSoldierInfo> slot = squadEnumerator.Current;
							NkSoldierInfo solInfo = slot.Value;
							if (solInfo != null && solInfo.GetSolID() == originalSolInfo.GetSolID())
							{
								stillInSquad = true;
								break;
							}
						}
					}
					if (!stillInSquad)
					{
						// Writing 0 marks the soldier as out of this squad, so the
						// request-building pass below skips it.
						originalSolInfo.SetSolSubData((int)eSubData, 0L);
					}
				}
			}
		}
		using (Dictionary<int, NkSoldierInfo>.Enumerator squadEnumerator = squadMap.GetEnumerator())
		{
			while (squadEnumerator.MoveNext())
			{
				KeyValuePair<int, NkSoldierInfo> slot = squadEnumerator.Current;
				NkSoldierInfo solInfo = slot.Value;
				if (solInfo != null && solInfo.GetSolID() > 0L)
				{
					long val = slot.Key + 1;
					solInfo.SetSolSubData((int)eSubData, val);
				}
			}
		}
		// Local sub-data has already changed before the null checks below. An early return leaves
		// it changed without sending a request.
		PROTOCOL.GAME.GS_INFIBATTLE_SET_SOLMAKEUP_REQ req = new PROTOCOL.GAME.GS_INFIBATTLE_SET_SOLMAKEUP_REQ();
		req.m_nMode = nMode;
		req.m_nObjBatch = 0L;
		NrPersonInfoUser charPersonInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1);
		if (charPersonInfo == null)
		{
			return;
		}
		else
		{
			int solCount = 0;
			NrSoldierList soldierList = charPersonInfo.GetSoldierList();
			if (soldierList == null)
			{
				return;
			}
			else
			{
				using (List<NkSoldierInfo>.Enumerator solEnumerator = soldierList.m_kSolInfo.GetEnumerator())
				{
					while (solEnumerator.MoveNext())
					{
						NkSoldierInfo solInfo = solEnumerator.Current;
						// The request is built from soldier sub-data, not from the map. Any
						// soldier still carrying a positive value for this field is included.
						if (!(solInfo.GetSolSubData(eSubData) <= 0L))
						{
							req.m_nSolID[solCount] = solInfo.GetSolID();
							req.m_nSolSubData[solCount] = solInfo.GetSolSubData(eSubData);
							solCount++;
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
					using (Dictionary<long, NkSoldierInfo>.ValueCollection.Enumerator readyEnumerator = readySolList.GetList().Values.GetEnumerator())
					{
						while (readyEnumerator.MoveNext())
						{
							NkSoldierInfo readySolInfo = readyEnumerator.Current;
							if (!(readySolInfo.GetSolSubData(eSubData) <= 0L))
							{
								req.m_nSolID[solCount] = readySolInfo.GetSolID();
								req.m_nSolSubData[solCount] = readySolInfo.GetSolSubData(eSubData);
								solCount++;
							}
						}
					}
					// For the defense squad only, the combat-power sum and the majority RPS are
					// sent and also cached as character sub-data.
					if (nMode == UPDATE_MODE_RAID_DEFENSE_SQUAD)
					{
						NrMyCharInfo kMyCharInfo = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
						req.m_nOVR = CalcSquadOVR(GAME.eSQUAD_TYPE.RAID_DEFENSE);
						req.m_nRPS = (int)CalcSquadRPS(GAME.eSQUAD_TYPE.RAID_DEFENSE);
						kMyCharInfo.SetCharSubData(GAME.eCHAR_SUBDATA.INFINITE_BATTLE_DEFENSE_OVR, (long)req.m_nOVR);
						kMyCharInfo.SetCharSubData(GAME.eCHAR_SUBDATA.INFINITE_BATTLE_DEFENSE_RPS, (long)req.m_nRPS);
					}
                    PROTOCOL.SendPacket.GetInstance().SendObject((PROTOCOL.GAME.ID.eGAME_PACKET_ID.GS_INFIBATTLE_SET_SOLMAKEUP_REQ), req);
				}
			}
		}
	}

	/// <summary>
	/// Sends nothing to the server. It makes the snapshot the same dictionary as the live map, so
	/// IsSquadMapEqual returns true on reference equality until LoadQuestSquad builds a new
	/// snapshot.
	/// </summary>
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

	/// <summary>
	/// Clears the selected map (queueing READY requests for campaign), resets its keys, and plans
	/// placements for wave 0 only. Each placement is then added with AddSurvivor, which queues a
	/// BATTLE request when the squad is campaign.
	/// </summary>
	public void DoAutoFormation()
	{
		NrPersonInfoUser charPersonInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1);
		RemoveAllSurvivors();
		InitGrid();
		m_survivorPlacementList.Clear();
		List<SurvivorScoreInfo> survivorScores = GenerateSortedSurvivorScoreList();
		DoAutoFormationForStartPos(0, survivorScores);
		for (int i = 0; i < m_survivorPlacementList.Count; i++)
		{
			SurvivorPlacementInfo survivorPlacementInfo = m_survivorPlacementList[i];
			NkSoldierInfo solInfo = charPersonInfo.GetSoldierInfoFromSolID(survivorPlacementInfo.solID);
			// The startPos is folded into the key. Since startPos is 0 here, gridPos passes
			// through unchanged.
			int gridPos = ComputeGridPosForWave(survivorPlacementInfo.startPos, survivorPlacementInfo.gridPos);
			AddSurvivor(solInfo, gridPos);
		}
	}

	/// <summary>
	/// Maps spots 1-6 to grid slots, fills them in up to four class-priority rounds, and, for a
	/// raid defense wave 0 that has defensive-structure candidates, places those structures last in
	/// slots 0-2. All results go to m_survivorPlacementList; the maps are not touched.
	/// </summary>
	private void DoAutoFormationForStartPos(int startPos, List<SurvivorScoreInfo> survivorScores)
	{
		int defStructCount = 0;
		for (int i = 0; i < survivorScores.Count; i++)
		{
			SurvivorScoreInfo survivorScoreInfo = survivorScores[i];
			NrCharKindInfo charKindInfo = NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindInfo(survivorScoreInfo.charKind);
			// defStructCount counts candidates that have this IsATB flag. The same flag also
			// decides the structure placement below.
			if (charKindInfo.IsATB(576460752303423488L))
			{
				defStructCount++;
			}
		}
		Dictionary<int, int> spotToGridPos = new Dictionary<int, int>();
		// The alternate layout 8,5,6,3,7,4 keeps slots 0, 1 and 2 free for
		// TryToFillSpotWithDefStruct. The default layout puts spots 1-6 on slots 0-5.
		if (startPos == 0 && defStructCount > 0 && m_selectedSquadType == GAME.eSQUAD_TYPE.RAID_DEFENSE)
		{
			m_bIsDefStructLayout = true;
			spotToGridPos[1] = 8;
			spotToGridPos[2] = 5;
			spotToGridPos[3] = 6;
			spotToGridPos[4] = 3;
			spotToGridPos[5] = 7;
			spotToGridPos[6] = 4;
		}
		else
		{
			spotToGridPos[1] = 0;
			spotToGridPos[2] = 1;
			spotToGridPos[3] = 2;
			spotToGridPos[4] = 3;
			spotToGridPos[5] = 4;
			spotToGridPos[6] = 5;
		}
		// Spare slots are the ones no spot uses. The default layout leaves 6, 7 and 8; the
		// structure layout leaves 0, 1 and 2.
		List<int> spareGridPositions = new List<int>();
		for (int j = 0; j < 9; j++)
		{
			if (!spotToGridPos.ContainsValue(j))
			{
				spareGridPositions.Add(j);
			}
		}
		// maxSolCount must not exceed 6, because spotToGridPos and classPriorityBySpot only have
		// keys 1-6.
		int maxSolCount = GetMaxSolCount(m_selectedSquadType);
		for (int k = 1; k <= maxSolCount; k++)
		{
			int gridPos = spotToGridPos[k];
			// A debuffed slot is swapped for the next spare one. For example, in the default
			// layout a debuff on slot 2 moves spot 3 to slot 6. Once the spares run out, debuffed
			// slots stay in use.
			if (spareGridPositions.Count > 0 && DoesGridSquadHaveDebuff(gridPos))
			{
				spotToGridPos[k] = spareGridPositions[0];
				spareGridPositions.RemoveAt(0);
			}
		}
		// Row k lists the class order for spot k. Round l of the fill loop reads entry l, so spot
		// 4 asks for support first and tank last.
		Dictionary<int, string[]> classPriorityBySpot = new Dictionary<int, string[]>();
		string[] classPriority = new string[]
		{
			"CLS_GZ_TANK",
			"CLS_GZ_FIGHTER",
			"CLS_GZ_SPECIALIST",
			"CLS_GZ_SUPPORT"
		};
		classPriorityBySpot[1] = classPriority;
		classPriority = new string[]
		{
			"CLS_GZ_FIGHTER",
			"CLS_GZ_SPECIALIST",
			"CLS_GZ_SUPPORT",
			"CLS_GZ_TANK"
		};
		classPriorityBySpot[2] = classPriority;
		classPriority = new string[]
		{
			"CLS_GZ_TANK",
			"CLS_GZ_FIGHTER",
			"CLS_GZ_SPECIALIST",
			"CLS_GZ_SUPPORT"
		};
		classPriorityBySpot[3] = classPriority;
		classPriority = new string[]
		{
			"CLS_GZ_SUPPORT",
			"CLS_GZ_SPECIALIST",
			"CLS_GZ_FIGHTER",
			"CLS_GZ_TANK"
		};
		classPriorityBySpot[4] = classPriority;
		classPriority = new string[]
		{
			"CLS_GZ_FIGHTER",
			"CLS_GZ_SPECIALIST",
			"CLS_GZ_SUPPORT",
			"CLS_GZ_TANK"
		};
		classPriorityBySpot[5] = classPriority;
		classPriority = new string[]
		{
			"CLS_GZ_SPECIALIST",
			"CLS_GZ_SUPPORT",
			"CLS_GZ_FIGHTER",
			"CLS_GZ_TANK"
		};
		classPriorityBySpot[6] = classPriority;
		// Round l visits each spot and fills empty ones with the best remaining survivor by that
		// round's class score. The loop ends after four rounds or as soon as the placement count
		// reaches maxSolCount.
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
				int gridPos = spotToGridPos[k];
				string[] spotClassPriority = classPriorityBySpot[k];
				string classCode = spotClassPriority[l];
				bool forceDonation = false;
				// The donation flag is only considered for the last spot in raid squads while
				// donated candidates remain. It is set for wave 0 with no donated placement, for
				// wave 1 when wave 0 holds at most one, and for wave 2 when waves 0 and 1 together
				// hold at most two.
				if (m_selectedSquadType == GAME.eSQUAD_TYPE.RAID_ATTACK || m_selectedSquadType == GAME.eSQUAD_TYPE.RAID_DEFENSE)
				{
					int donatedSolCountFromScoreList = GetDonatedSolCountFromScoreList(survivorScores);
					if (donatedSolCountFromScoreList > 0 && k == maxSolCount)
					{
						int startPosDonatedSolCount = GetStartPosDonatedSolCount(0);
						int startPosDonatedSolCount2 = GetStartPosDonatedSolCount(1);
						if (startPos == 0 && startPosDonatedSolCount == 0)
						{
							forceDonation = true;
						}
						else
						{
							if (startPos == 1 && startPosDonatedSolCount <= 1)
							{
								forceDonation = true;
							}
							else
							{
								if (startPos == 2 && startPosDonatedSolCount + startPosDonatedSolCount2 <= 2)
								{
									forceDonation = true;
								}
							}
						}
					}
				}
				// A spot filled in an earlier round keeps its survivor, so later rounds only reach
				// spots that are still empty.
				if (!IsGridSpotOccupied(startPos, gridPos))
				{
					TryToFillSpot(startPos, gridPos, classCode, survivorScores, forceDonation);
				}
			}
			l++;
		}
		// Structures go to slots 0, 1 and 2 in that order, one per call, for as long as flagged
		// candidates remain in the list.
		if (startPos == 0 && defStructCount > 0 && m_selectedSquadType == GAME.eSQUAD_TYPE.RAID_DEFENSE)
		{
			TryToFillSpotWithDefStruct(startPos, 0, survivorScores);
			TryToFillSpotWithDefStruct(startPos, 1, survivorScores);
			TryToFillSpotWithDefStruct(startPos, 2, survivorScores);
		}
	}

	/// <summary>
	/// Re-sorts the shared list in place by the requested class score, highest first, then takes
	/// the head. The candidate's own class is not checked, so any survivor can fill any spot. An
	/// unknown class code ranks by overallScore. An empty list places nothing.
	/// </summary>
	private void TryToFillSpot(int startPos, int gridPos, string classCode, List<SurvivorScoreInfo> survivorScores, bool bForceDonation)
	{
		SurvivorScoreInfo survivorScoreInfo = null;
		if (classCode == "CLS_GZ_FIGHTER")
		{
			// List.Sort is not stable, so survivors with equal scores may come out in any order.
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
			// Removing the chosen survivor keeps them from being placed twice in later spots or
			// rounds.
			survivorScores.Remove(survivorScoreInfo);
		}
	}

	/// <summary>
	/// Takes the first flagged candidate in the list's current order, which is whatever order the
	/// last sort left. The structure is always recorded as not donated.
	/// </summary>
	private void TryToFillSpotWithDefStruct(int startPos, int gridPos, List<SurvivorScoreInfo> survivorScores)
	{
		SurvivorScoreInfo survivorScoreInfo = null;
		for (int i = 0; i < survivorScores.Count; i++)
		{
			SurvivorScoreInfo candidate = survivorScores[i];
			NrCharKindInfo charKindInfo = NrTSingleton<NrCharKindInfoManager>.Instance.GetCharKindInfo(candidate.charKind);
			if (charKindInfo.IsATB(576460752303423488L))
			{
				survivorScoreInfo = candidate;
				AddAutoFormationSurvivor(candidate.solID, candidate.charKind, startPos, gridPos, false);
				break;
			}
		}
		if (survivorScoreInfo != null)
		{
			survivorScores.Remove(survivorScoreInfo);
		}
	}

	/// <summary>
	/// Acts only for waves 1 and 2 of raid squads, and only when that wave has no placements. Wave
	/// 1 always borrows from wave 0. Wave 2 borrows from wave 0 when wave 1 has at most one
	/// placement, and from wave 1 otherwise.
	/// </summary>
	private void DoAutoFormationPostProcess(int startPos)
	{
		if (!(startPos != 1 && startPos != 2))
		{
			if (!(m_selectedSquadType != GAME.eSQUAD_TYPE.RAID_ATTACK && m_selectedSquadType != GAME.eSQUAD_TYPE.RAID_DEFENSE))
			{
				bool borrowFromFirstWave = false;
				int startPosSolCount = GetStartPosSolCount(0);
				int startPosSolCount2 = GetStartPosSolCount(1);
				int startPosSolCount3 = GetStartPosSolCount(startPos);
				if (!(startPosSolCount3 > 0))
				{
					if (startPos == 1)
					{
						borrowFromFirstWave = true;
					}
					else
					{
						if (startPosSolCount2 <= 1)
						{
							borrowFromFirstWave = true;
						}
					}
					// Describes the source wave's layout, so TryToBorrowSurvivor knows which slot
					// each spot occupies there.
					Dictionary<int, int> spotToGridPos = new Dictionary<int, int>();
					if (borrowFromFirstWave && m_bIsDefStructLayout && m_selectedSquadType == GAME.eSQUAD_TYPE.RAID_DEFENSE)
					{
						spotToGridPos[1] = 8;
						spotToGridPos[2] = 5;
						spotToGridPos[3] = 6;
						spotToGridPos[4] = 3;
						spotToGridPos[5] = 7;
						spotToGridPos[6] = 4;
					}
					else
					{
						spotToGridPos[1] = 8;
						spotToGridPos[2] = 2;
						spotToGridPos[3] = 6;
						spotToGridPos[4] = 0;
						spotToGridPos[5] = 7;
						spotToGridPos[6] = 4;
					}
					// Spots are tried from 6 down to 1, so the last-filled spot is taken first.
					int[] srcSpotStealPriority = new int[]
					{
						6,
						5,
						4,
						3,
						2,
						1
					};
					if (borrowFromFirstWave)
					{
						TryToBorrowSurvivor(0, startPos, spotToGridPos, srcSpotStealPriority);
					}
					else
					{
						TryToBorrowSurvivor(1, startPos, spotToGridPos, srcSpotStealPriority);
					}
				}
			}
		}
	}

	/// <summary>
	/// Borrows only when the source wave has more than one placement, so the source is never
	/// emptied. The first occupied spot in priority order moves to slot 0 of the destination wave.
	/// For example, in the default source layout spot 6 is slot 4, so a survivor at wave 0 slot 4
	/// becomes wave 1 slot 0.
	/// </summary>
	private void TryToBorrowSurvivor(int srcStartPos, int dstStartPos, Dictionary<int, int> srcSpotToGridPos, int[] spotStealPriority)
	{
		int startPosSolCount = GetStartPosSolCount(srcStartPos);
		if (startPosSolCount > 1)
		{
			for (int i = 0; i < spotStealPriority.Length; i++)
			{
				int spot = spotStealPriority[i];
				int gridPos = srcSpotToGridPos[spot];
				if (IsGridSpotOccupied(srcStartPos, gridPos))
				{
					int newGridPos = 0;
					SwitchSurvivorPosition(srcStartPos, gridPos, dstStartPos, newGridPos);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Records a planned placement only. Nothing reaches a squad map until DoAutoFormation calls
	/// AddSurvivor.
	/// </summary>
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

	/// <summary>
	/// This is the inverse of DoDragAndDrop's index-to-slot table. For example, slot 0 maps to UI
	/// index 2, and DoDragAndDrop maps index 2 back to slot 0. Indices of 9 or above give -1.
	/// </summary>
	public int MapGridIndexToUI(int index)
	{
		int[] uiIndices = new int[]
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
		bool inRange = index < 9;
		int result;
		if (inRange)
		{
			result = uiIndices[index];
		}
		else
		{
			result = -1;
		}
		return result;
	}

	/// <summary>
	/// A slot counts as debuffed when its plate's ability has at least one stat for which
	/// IsPositiveParam is false. The MapGridIndexToUI result is used only as a range check.
	/// </summary>
	private bool DoesGridSquadHaveDebuff(int index)
	{
		if (m_selectedSquadType == GAME.eSQUAD_TYPE.RESOURCE_NODE)
		{
			if (!(m_resourceNodeLayout <= 0L))
			{
				int uiIndex = MapGridIndexToUI(index);
				// Resource-node plates come from the node's layout value. Other squad types look
				// up the mission's plate layout instead.
				long battlePlate = Battle.GetBattlePlate(m_resourceNodeLayout, index);
				if (uiIndex > -1 && battlePlate > 0L)
				{
					ABILITY_INFO abilityInfo = NrTSingleton<BattleSkill_Manager>.Instance.GetAbilityInfo((int)battlePlate);
					if (abilityInfo != null && abilityInfo.m_vStats != null)
					{
						for (int i = 0; i < abilityInfo.m_vStats.Count; i++)
						{
							ABILITY_STAT stat = abilityInfo.m_vStats[i];
							if (!stat.IsPositiveParam())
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
				Dictionary<short, int> plateLayout = BASE_BATTLE_PLATE_Manager.GetInstance().GetPlateLayout((short)m_MissionInfo.m_plateLayoutID);
				if (plateLayout != null)
				{
					using (Dictionary<short, int>.Enumerator enumerator = plateLayout.GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							KeyValuePair<short, int> plate = enumerator.Current;
							// Only the plate whose key equals the asked-for slot is examined;
							// every other entry is skipped.
							if (!((int)plate.Key != index))
							{
								int uiIndex = MapGridIndexToUI(plate.Key);
								if (uiIndex > -1 && plate.Value > 0)
								{
									ABILITY_INFO abilityInfo = NrTSingleton<BattleSkill_Manager>.Instance.GetAbilityInfo(plate.Value);
									if (abilityInfo != null && abilityInfo.m_vStats != null)
									{
										for (int j = 0; j < abilityInfo.m_vStats.Count; j++)
										{
											ABILITY_STAT stat = abilityInfo.m_vStats[j];
											if (!stat.IsPositiveParam())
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

	/// <summary>
	/// Entries with soldier ID 0 are ignored by this and every other counting helper.
	/// </summary>
	private int GetTotalSolCount()
	{
		int solCount = 0;
		for (int i = 0; i < m_survivorPlacementList.Count; i++)
		{
			SurvivorPlacementInfo survivorPlacementInfo = m_survivorPlacementList[i];
			if (survivorPlacementInfo.solID != 0L)
			{
				solCount++;
			}
		}
		return solCount;
	}

	private int GetStartPosSolCount(int startPos)
	{
		int solCount = 0;
		for (int i = 0; i < m_survivorPlacementList.Count; i++)
		{
			SurvivorPlacementInfo survivorPlacementInfo = m_survivorPlacementList[i];
			if (survivorPlacementInfo.solID != 0L && survivorPlacementInfo.startPos == startPos)
			{
				solCount++;
			}
		}
		return solCount;
	}

	private int GetStartPosDonatedSolCount(int startPos)
	{
		int solCount = 0;
		for (int i = 0; i < m_survivorPlacementList.Count; i++)
		{
			SurvivorPlacementInfo survivorPlacementInfo = m_survivorPlacementList[i];
			if (survivorPlacementInfo.solID != 0L && survivorPlacementInfo.startPos == startPos && survivorPlacementInfo.bIsDonated)
			{
				solCount++;
			}
		}
		return solCount;
	}

	private int GetDonatedSolCountFromScoreList(List<SurvivorScoreInfo> survivorScores)
	{
		int solCount = 0;
		for (int i = 0; i < survivorScores.Count; i++)
		{
			SurvivorScoreInfo survivorScoreInfo = survivorScores[i];
			if (survivorScoreInfo.solID != 0L && survivorScoreInfo.bIsDonated)
			{
				solCount++;
			}
		}
		return solCount;
	}

	/// <summary>
	/// Matches on both wave and slot, so the same slot in another wave does not count as occupied.
	/// </summary>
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

	/// <summary>
	/// Changes the wave and slot of the first placement found at the source position. Anything
	/// already at the destination stays, so two placements can end up sharing it.
	/// </summary>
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

	/// <summary>
	/// Builds the candidates from valid, unlocked soldiers in the main and ready lists. Each gets
	/// four class scores and a score for its own class. overallScore is twice that soldier's share
	/// of the own-class total. For example, own-class values 100, 300 and 600 (total 1000) give
	/// 0.2, 0.6 and 1.2. If the total is 0, each share is 0f/0f, which is NaN.
	/// </summary>
	protected List<SurvivorScoreInfo> GenerateSortedSurvivorScoreList()
	{
		List<SurvivorScoreInfo> survivorScores = new List<SurvivorScoreInfo>();
		NrPersonInfoUser charPersonInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1);
		bool noPersonInfo = charPersonInfo == null;
		List<SurvivorScoreInfo> result;
		if (noPersonInfo)
		{
			result = survivorScores;
		}
		else
		{
			NrSoldierList soldierList = charPersonInfo.GetSoldierList();
			if (soldierList == null)
			{
				result = survivorScores;
			}
			else
			{
				using (List<NkSoldierInfo>.Enumerator enumerator = soldierList.m_kSolInfo.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						NkSoldierInfo solInfo = enumerator.Current;
						if (!(!solInfo.IsValid() || solInfo.IsLocked()))
						{
							// In resource-node mode, soldiers from the main list are never
							// candidates.
							if (!(m_selectedSquadType == GAME.eSQUAD_TYPE.RESOURCE_NODE))
							{
								SurvivorScoreInfo survivorScoreInfo = new SurvivorScoreInfo();
								survivorScoreInfo.solID = solInfo.GetSolID();
								survivorScoreInfo.charKind = solInfo.GetCharKind();
								survivorScoreInfo.classCode = solInfo.GetCharKindInfo().GetCHARKIND_CLASSINFO().CLASSCODE;
								survivorScoreInfo.bIsDonated = false;
								survivorScoreInfo.relevantStatValue = GetRelevantStatValue(survivorScoreInfo.classCode, solInfo.GetCharKind(), solInfo.GetRank(), solInfo.GetLevel(), solInfo.GetEnhanceLevel());
								survivorScoreInfo.fighterScore = GetRelevantStatValue("CLS_GZ_FIGHTER", solInfo.GetCharKind(), solInfo.GetRank(), solInfo.GetLevel(), solInfo.GetEnhanceLevel());
								survivorScoreInfo.tankScore = GetRelevantStatValue("CLS_GZ_TANK", solInfo.GetCharKind(), solInfo.GetRank(), solInfo.GetLevel(), solInfo.GetEnhanceLevel());
								survivorScoreInfo.supportScore = GetRelevantStatValue("CLS_GZ_SUPPORT", solInfo.GetCharKind(), solInfo.GetRank(), solInfo.GetLevel(), solInfo.GetEnhanceLevel());
								survivorScoreInfo.specialistScore = GetRelevantStatValue("CLS_GZ_SPECIALIST", solInfo.GetCharKind(), solInfo.GetRank(), solInfo.GetLevel(), solInfo.GetEnhanceLevel());
								survivorScores.Add(survivorScoreInfo);
							}
						}
					}
				}
				NkReadySolList readySolList = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.GetReadySolList();
				if (readySolList == null)
				{
					result = survivorScores;
				}
				else
				{
					using (Dictionary<long, NkSoldierInfo>.ValueCollection.Enumerator readyEnumerator = readySolList.GetList().Values.GetEnumerator())
					{
						while (readyEnumerator.MoveNext())
						{
							NkSoldierInfo readySolInfo = readyEnumerator.Current;
							if (!(!readySolInfo.IsValid() || readySolInfo.IsLocked()))
							{
								// In resource-node mode, a ready soldier already used by a raid
								// squad or holding position type 9 or 8 is skipped.
								if (!(IsSoldierInOtherSquads(readySolInfo) && m_selectedSquadType == GAME.eSQUAD_TYPE.RESOURCE_NODE))
								{
									// For campaign and raid squads, ready soldiers with position
									// type 9 or 8 are skipped.
									if (!((readySolInfo.GetSolPosType() == 9 || readySolInfo.GetSolPosType() == 8) && (m_selectedSquadType == GAME.eSQUAD_TYPE.CAMPAIGN || m_selectedSquadType == GAME.eSQUAD_TYPE.RAID_ATTACK || m_selectedSquadType == GAME.eSQUAD_TYPE.RAID_DEFENSE)))
									{
										SurvivorScoreInfo survivorScoreInfo = new SurvivorScoreInfo();
										survivorScoreInfo.solID = readySolInfo.GetSolID();
										survivorScoreInfo.charKind = readySolInfo.GetCharKind();
										survivorScoreInfo.classCode = readySolInfo.GetCharKindInfo().GetCHARKIND_CLASSINFO().CLASSCODE;
										survivorScoreInfo.bIsDonated = false;
										survivorScoreInfo.relevantStatValue = GetRelevantStatValue(survivorScoreInfo.classCode, readySolInfo.GetCharKind(), readySolInfo.GetRank(), readySolInfo.GetLevel(), readySolInfo.GetEnhanceLevel());
										survivorScoreInfo.fighterScore = GetRelevantStatValue("CLS_GZ_FIGHTER", readySolInfo.GetCharKind(), readySolInfo.GetRank(), readySolInfo.GetLevel(), readySolInfo.GetEnhanceLevel());
										survivorScoreInfo.tankScore = GetRelevantStatValue("CLS_GZ_TANK", readySolInfo.GetCharKind(), readySolInfo.GetRank(), readySolInfo.GetLevel(), readySolInfo.GetEnhanceLevel());
										survivorScoreInfo.supportScore = GetRelevantStatValue("CLS_GZ_SUPPORT", readySolInfo.GetCharKind(), readySolInfo.GetRank(), readySolInfo.GetLevel(), readySolInfo.GetEnhanceLevel());
										survivorScoreInfo.specialistScore = GetRelevantStatValue("CLS_GZ_SPECIALIST", readySolInfo.GetCharKind(), readySolInfo.GetRank(), readySolInfo.GetLevel(), readySolInfo.GetEnhanceLevel());
										survivorScores.Add(survivorScoreInfo);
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
							NewGuildMember member = NrTSingleton<NewGuildManager>.Instance.GetMemberInfoFromIndex(i);
							PROTOCOL.GAME.USER_NEWGUILDHELPSOL_INFO donatedSurvivor = member.GetDonatedSurvivor();
							if (donatedSurvivor != null)
							{
								if (!(donatedSurvivor.nPersonID <= 0L))
								{
								}
							}
						}
					}
					long totalStatValue = 0L;
					for (int j = 0; j < survivorScores.Count; j++)
					{
						SurvivorScoreInfo survivorScoreInfo = survivorScores[j];
						totalStatValue += survivorScoreInfo.relevantStatValue;
					}
					for (int k = 0; k < survivorScores.Count; k++)
					{
						SurvivorScoreInfo survivorScoreInfo = survivorScores[k];
						float statShare = (float)survivorScoreInfo.relevantStatValue / (float)totalStatValue;
						survivorScoreInfo.overallScore = 2f * statShare;
					}
					survivorScores.Sort(new Comparison<SurvivorScoreInfo>(CompareBySurvivorScoreDESC));
					result = survivorScores;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Each class sums two stats for the given kind, rank, level and enhance: fighter ATK+DEF, tank
	/// HP+DEF, support ABLDEF+ABLPWR, specialist ATK+ABLPWR. Any other code gives 0. The match is
	/// an exact, case-sensitive string comparison.
	/// </summary>
	private int GetRelevantStatValue(string classCode, int charKind, int rank, int level, int enhance)
	{
		bool isFighter = classCode.Equals("CLS_GZ_FIGHTER");
		int result;
		if (isFighter)
		{
			int atk = NrTSingleton<StatInfo_Manager>.Instance.GetATK(charKind, rank, level, enhance);
			int def = NrTSingleton<StatInfo_Manager>.Instance.GetDEF(charKind, rank, level, enhance);
			result = atk + def;
		}
		else
		{
			if (classCode.Equals("CLS_GZ_TANK"))
			{
				int hp = NrTSingleton<StatInfo_Manager>.Instance.GetHP(charKind, rank, level, enhance);
				int def = NrTSingleton<StatInfo_Manager>.Instance.GetDEF(charKind, rank, level, enhance);
				result = hp + def;
			}
			else
			{
				if (classCode.Equals("CLS_GZ_SUPPORT"))
				{
					int ablDef = NrTSingleton<StatInfo_Manager>.Instance.GetABLDEF(charKind, rank, level, enhance);
					int ablPwr = NrTSingleton<StatInfo_Manager>.Instance.GetABLPWR(charKind, rank, level, enhance);
					result = ablDef + ablPwr;
				}
				else
				{
					if (classCode.Equals("CLS_GZ_SPECIALIST"))
					{
						int atk = NrTSingleton<StatInfo_Manager>.Instance.GetATK(charKind, rank, level, enhance);
						int ablPwr = NrTSingleton<StatInfo_Manager>.Instance.GetABLPWR(charKind, rank, level, enhance);
						result = atk + ablPwr;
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

	/// <summary>
	/// Null gives false. Otherwise the result is true when either raid sub-data is positive or the
	/// position type is 9 or 8.
	/// </summary>
	private bool IsSoldierInOtherSquads(NkSoldierInfo solInfo)
	{
		bool result;
		if (solInfo == null)
		{
			result = false;
		}
		else
		{
			long attackSlot = solInfo.GetSolSubData(GAME.eSOL_SUBDATA.INFINITE_BATTLE_ATTACK);
			long defenseSlot = solInfo.GetSolSubData(GAME.eSOL_SUBDATA.INFINITE_BATTLE_DEFENSE);
			result = (attackSlot > 0L || defenseSlot > 0L || solInfo.GetSolPosType() == 9 || solInfo.GetSolPosType() == 8);
		}
		return result;
	}

	/// <summary>
	/// Passing b before a gives descending order, so List.Sort puts the highest score first.
	/// </summary>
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

	/// <summary>
	/// Counts raid soldiers whose key divided by 100 equals waveIndex, leaving out those with the
	/// defensive-structure flag. For example, key 205 counts toward wave 2. Non-raid types give 0.
	/// </summary>
	public int GetPVPWaveSolCount(GAME.eSQUAD_TYPE squadType, int waveIndex)
	{
		int solCount = 0;
		if (squadType == GAME.eSQUAD_TYPE.RAID_ATTACK || squadType == GAME.eSQUAD_TYPE.RAID_DEFENSE)
		{
			Dictionary<int, NkSoldierInfo> squadMap;
			if (squadType == GAME.eSQUAD_TYPE.RAID_ATTACK)
			{
				squadMap = m_raidAttackSquadMap;
			}
			else
			{
				squadMap = m_raidDefenseSquadMap;
			}
			using (Dictionary<int, NkSoldierInfo>.Enumerator enumerator = squadMap.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					KeyValuePair<int, NkSoldierInfo> slot = enumerator.Current;
					NkSoldierInfo solInfo = slot.Value;
					int slotWaveIndex = ComputeWaveIndexForGridPos(slot.Key);
					if (solInfo != null && solInfo.GetSolID() > 0L && slotWaveIndex == waveIndex)
					{
						NrCharKindInfo charKindInfo = solInfo.GetCharKindInfo();
						if (charKindInfo != null && !charKindInfo.IsATB(576460752303423488L))
						{
							solCount++;
						}
					}
				}
			}
		}
		return solCount;
	}

	/// <summary>
	/// Fixed at 3 for the raid defense squad and 0 for every other selection.
	/// </summary>
	public int GetMaxPVPDefensiveStructureCount()
	{
		bool isRaidDefense = m_selectedSquadType == GAME.eSQUAD_TYPE.RAID_DEFENSE;
		int result;
		if (isRaidDefense)
		{
			result = 3;
		}
		else
		{
			result = 0;
		}
		return result;
	}

	/// <summary>
	/// Counts flagged soldiers across all waves of the defense map. Any selection other than raid
	/// defense gives 0.
	/// </summary>
	public int GetPVPDefensiveStructureCount()
	{
		int result;
		if (m_selectedSquadType != GAME.eSQUAD_TYPE.RAID_DEFENSE)
		{
			result = 0;
		}
		else
		{
			int defStructCount = 0;
			using (Dictionary<int, NkSoldierInfo>.Enumerator enumerator = m_raidDefenseSquadMap.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					KeyValuePair<int, NkSoldierInfo> slot = enumerator.Current;
					NkSoldierInfo solInfo = slot.Value;
					if (solInfo != null && solInfo.GetSolID() > 0L)
					{
						NrCharKindInfo charKindInfo = solInfo.GetCharKindInfo();
						if (charKindInfo != null && charKindInfo.IsATB(576460752303423488L))
						{
							defStructCount++;
						}
					}
				}
			}
			result = defStructCount;
		}
		return result;
	}

	public int GetMaxPVPCurrentWaveSolCount()
	{
		return GetMaxPVPWaveSolCount(0);
	}

	/// <summary>
	/// Squad size comes from a table keyed by player level and wave. Outside raid squads the result
	/// is 0.
	/// </summary>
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

	/// <summary>
	/// Uses the loadout dialog's limit while that form exists, and falls back to 6 otherwise.
	/// </summary>
	public int GetMaxSolCount(GAME.eSQUAD_TYPE squadType)
	{
		BattleLoadoutDlg_UGUI loadoutDlg = NrTSingleton<FormsManager_UGUI>.Instance.GetForm(G_ID_UGUI.BATTLE_LOADOUT_DLG) as BattleLoadoutDlg_UGUI;
		bool dlgOpen = loadoutDlg != null;
		int result;
		if (dlgOpen)
		{
			result = loadoutDlg.GetMaxSolCount(squadType);
		}
		else
		{
			result = 6;
		}
		return result;
	}

	/// <summary>
	/// Counts occupied slots whose soldier ID is positive. For raid squads, all three waves are
	/// included.
	/// </summary>
	private int GetSolCountBySquadType(GAME.eSQUAD_TYPE squadType)
	{
		NrPersonInfoUser charPersonInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1);
		int solCount = 0;
		Dictionary<int, NkSoldierInfo> squadMap = null;
		if (squadType == GAME.eSQUAD_TYPE.CAMPAIGN)
		{
			squadMap = m_campaignSquadMap;
		}
		else
		{
			if (squadType == GAME.eSQUAD_TYPE.RAID_ATTACK)
			{
				squadMap = m_raidAttackSquadMap;
			}
			else
			{
				if (squadType == GAME.eSQUAD_TYPE.RAID_DEFENSE)
				{
					squadMap = m_raidDefenseSquadMap;
				}
				else
				{
					if (squadType == GAME.eSQUAD_TYPE.RESOURCE_NODE)
					{
						squadMap = m_resourceNodeSquadMap;
					}
					else
					{
						if (squadType == GAME.eSQUAD_TYPE.QUEST)
						{
							squadMap = m_questSquadMap;
						}
					}
				}
			}
		}
		using (Dictionary<int, NkSoldierInfo>.Enumerator enumerator = squadMap.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<int, NkSoldierInfo> slot = enumerator.Current;
				NkSoldierInfo solInfo = slot.Value;
				if (solInfo != null && solInfo.GetSolID() > 0L)
				{
					solCount++;
				}
			}
		}
		return solCount;
	}

	/// <summary>
	/// A soldier counts when its kind's class code equals classCode exactly.
	/// </summary>
	public int GetSolCountByClassCode(GAME.eSQUAD_TYPE squadType, string classCode)
	{
		NrPersonInfoUser charPersonInfo = NrTSingleton<NkCharManager>.Instance.GetCharPersonInfo(1);
		int solCount = 0;
		Dictionary<int, NkSoldierInfo> squadMap = null;
		if (squadType == GAME.eSQUAD_TYPE.CAMPAIGN)
		{
			squadMap = m_campaignSquadMap;
		}
		else
		{
			if (squadType == GAME.eSQUAD_TYPE.RAID_ATTACK)
			{
				squadMap = m_raidAttackSquadMap;
			}
			else
			{
				if (squadType == GAME.eSQUAD_TYPE.RAID_DEFENSE)
				{
					squadMap = m_raidDefenseSquadMap;
				}
				else
				{
					if (squadType == GAME.eSQUAD_TYPE.RESOURCE_NODE)
					{
						squadMap = m_resourceNodeSquadMap;
					}
					else
					{
						if (squadType == GAME.eSQUAD_TYPE.QUEST)
						{
							squadMap = m_questSquadMap;
						}
					}
				}
			}
		}
		using (Dictionary<int, NkSoldierInfo>.Enumerator enumerator = squadMap.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<int, NkSoldierInfo> slot = enumerator.Current;
				NkSoldierInfo solInfo = slot.Value;
				if (solInfo != null && solInfo.GetSolID() > 0L)
				{
					NrCharKindInfo charKindInfo = solInfo.GetCharKindInfo();
					if (charKindInfo != null && classCode.Equals(charKindInfo.GetCHARKIND_CLASSINFO().CLASSCODE))
					{
						solCount++;
					}
				}
			}
		}
		return solCount;
	}

	/// <summary>
	/// Converts both UI indices to slots and swaps their occupants. Dropping onto an empty slot
	/// moves the soldier and leaves the source null. For example, dragging index 0 to index 2 swaps
	/// slots 6 and 0. No position-type request is queued, so a campaign save of this change sends
	/// battle positions only.
	/// </summary>
	public void DoDragAndDrop(int srcIndex, int destIndex)
	{
		Dictionary<int, NkSoldierInfo> squadMap = GetSquadMap(m_selectedSquadType);
		int[] gridPosByIndex = new int[]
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
		int srcGridPos = gridPosByIndex[srcIndex];
		int destGridPos = gridPosByIndex[destIndex];
		NkSoldierInfo destSolInfo = squadMap[destGridPos];
		squadMap[destGridPos] = squadMap[srcGridPos];
		squadMap[srcGridPos] = destSolInfo;
	}

	/// <summary>
	/// Sums ComputeCombatPower over every occupied slot, across all waves for raid maps.
	/// </summary>
	public int CalcSquadOVR(GAME.eSQUAD_TYPE squadType)
	{
		int ovr = 0;
		Dictionary<int, NkSoldierInfo> squadMap = GetSquadMap(squadType);
		using (Dictionary<int, NkSoldierInfo>.Enumerator enumerator = squadMap.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<int, NkSoldierInfo> slot = enumerator.Current;
				NkSoldierInfo solInfo = slot.Value;
				if (solInfo != null && solInfo.GetSolID() > 0L)
				{
					ovr += solInfo.ComputeCombatPower();
				}
			}
		}
		return ovr;
	}

	/// <summary>
	/// Any soldier that is not ROCK or SCISSORS counts as paper. A type wins only with a strict
	/// majority, so 2 rock, 2 paper and 1 scissors gives END.
	/// </summary>
	public GAME.eCharRPSType CalcSquadRPS(GAME.eSQUAD_TYPE squadType)
	{
		int rockCount = 0;
		int scissorsCount = 0;
		int paperCount = 0;
		Dictionary<int, NkSoldierInfo> squadMap = GetSquadMap(squadType);
		using (Dictionary<int, NkSoldierInfo>.Enumerator enumerator = squadMap.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<int, NkSoldierInfo> slot = enumerator.Current;
				NkSoldierInfo solInfo = slot.Value;
				if (solInfo != null && solInfo.GetSolID() > 0L)
				{
					if (solInfo.GetRPS() == GAME.eCharRPSType.ROCK)
					{
						rockCount++;
					}
					else
					{
						if (solInfo.GetRPS() == GAME.eCharRPSType.SCISSORS)
						{
							scissorsCount++;
						}
						else
						{
							paperCount++;
						}
					}
				}
			}
		}
		bool mostlyRock = rockCount > scissorsCount && rockCount > paperCount;
		GAME.eCharRPSType result;
		if (mostlyRock)
		{
			result = GAME.eCharRPSType.ROCK;
		}
		else
		{
			if (scissorsCount > rockCount && scissorsCount > paperCount)
			{
				result = GAME.eCharRPSType.SCISSORS;
			}
			else
			{
				if (paperCount > rockCount && paperCount > scissorsCount)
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

	/// <summary>
	/// Identical references are equal, and a null on only one side is unequal. Otherwise every key
	/// must exist in both maps, holding either the same object, both null, or soldiers with the
	/// same ID.
	/// </summary>
	private bool IsSquadMapEqual(Dictionary<int, NkSoldierInfo> a, Dictionary<int, NkSoldierInfo> b)
	{
		bool sameMap = a == b;
		bool result;
		if (sameMap)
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
					EqualityComparer<long> comparer = EqualityComparer<long>.Default;
					using (Dictionary<int, NkSoldierInfo>.Enumerator enumerator = a.GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							KeyValuePair<int, NkSoldierInfo> slot = enumerator.Current;
							NkSoldierInfo solInfo = slot.Value;
							NkSoldierInfo otherSolInfo;
							if (!b.TryGetValue(slot.Key, out otherSolInfo))
							{
								return false;
							}
							if (solInfo != otherSolInfo)
							{
								if (solInfo == null || otherSolInfo == null)
								{
									return false;
								}
								if (solInfo.GetSolID() != otherSolInfo.GetSolID())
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

	/// <summary>
	/// Only valid, unlocked soldiers with a positive ID count. A map holding only locked soldiers
	/// is treated as empty.
	/// </summary>
	private bool IsSquadEmpty(Dictionary<int, NkSoldierInfo> squad)
	{
		using (Dictionary<int, NkSoldierInfo>.Enumerator enumerator = squad.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<int, NkSoldierInfo> slot = enumerator.Current;
				NkSoldierInfo solInfo = slot.Value;
				if (solInfo != null && solInfo.IsValid() && solInfo.GetSolID() > 0L && !solInfo.IsLocked())
				{
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Looks up the live map for the type and applies the same test.
	/// </summary>
	public bool IsSquadEmpty(GAME.eSQUAD_TYPE squadType)
	{
		Dictionary<int, NkSoldierInfo> squadMap = GetSquadMap(squadType);
		return IsSquadEmpty(squadMap);
	}

	/// <summary>
	/// Called with no arguments once a save finishes, but not when Save stops at the empty-defense
	/// check.
	/// </summary>
	public delegate void OnSaveDoneCallback();
}
