using System.Collections.Generic;
using GAME;
using PROTOCOL.GAME;
using UnityEngine;
using UnityEngine.Events;

// The territory map hub (TERRITORY_VIEW_DLG): loads the district map into the territory scene, keeps the players'
// bases and the resource nodes of the district by map position index, and drives the camera pans.
public partial class TerritoryViewDlg_UGUI : Form_UGUI
{
	public const string PANEL_PATH = "Mobile/DLG_UGUI/Territory/TerritoryViewDlg";
	public const string BASE_TAG_PATH = "Mobile/DLG_UGUI/Territory/BaseTag";
	public const string PVE_TAG_PATH = "Mobile/DLG_UGUI/Territory/PVETag";

	// PerspTouchCamera lands a pan at m_pan_point / 100 + PAN_ORIGIN / 100 (scene units): pan points are map cm less PAN_ORIGIN
	public const float PAN_ORIGIN = 8192.0f;

	// GS_WORLDMAP_TERRITORY_MOVE_ACK.result: E_RESULT_FAILED_MAX_CHAR_IN_TERRITORY
	private const int MOVE_RESULT_DISTRICT_FULL = -5;

	public static bool sm_bWantsToShowCurrentCampaignChapterDialog = false;
	public static int sm_highestUnlockedChapterBeforeBattle = 0;

	public bool m_pan_enabled = false;
	public Vector2 m_pan_point = Vector2.zero;
	public float m_pan_velocity = 0.0f;
	public bool m_pan_now = false;
	public float m_pan_offset = 0.0f;
	public float m_pan_zoomOut = 0.0f;
	public UnityEvent m_panStoppedEvent = new UnityEvent();

	// position indices (into the RESOURCE buildings of the map) of the occupied resource nodes, and their resource types
	public List<int> m_resourcePositionIndex = new List<int>();
	public List<int> m_resourcePositionType = new List<int>();

	// position indices into the BASE buildings of the map
	public int m_playerBaseCampIndex = -1;
	public List<int> m_enemyBaseCampIndices = new List<int>();

	public InfluenceSelect m_influenceSelect;

	private GameObject m_pveTag;
	private Dictionary<TerritoryBuildingObject, GameObject> m_tags = new Dictionary<TerritoryBuildingObject, GameObject>();
	private TileCatalog m_tileCatalog;
	private PerspTouchCamera m_touchCamera;
	private long m_territoryID = -1;
	private bool m_loadingDone = false;
	private bool m_pannedHome = false;
	private bool m_wasPanning = false;

	// the district's info that came before the map form was loaded, as it came (GS_WORLDMAP_TERRITORY_INFO_ACK's body)
	private static byte[] s_infoBeforeTheForm;

	private Dictionary<int, WORLDMAP_TERRITORY_PLAYER_INFO> m_players = new Dictionary<int, WORLDMAP_TERRITORY_PLAYER_INFO>();
	private GS_WORLDMAP_TERRITORY_INFO_ACK m_territoryInfo;
	private Dictionary<int, WORLDMAP_TERRITORY_RESOURCE_INFO> m_resources = new Dictionary<int, WORLDMAP_TERRITORY_RESOURCE_INFO>();

	public bool IsLoadingDone
	{
		get { return m_loadingDone; }
	}

	// the campaign (PVE) tag over the campaign building: its button opens the campaign
	public GameObject PVETagGo
	{
		get { return m_pveTag; }
	}

	public override void InitializeComponent()
	{
		InstantiatePanel(PANEL_PATH, FormLayer_UGUI.BACKGROUND);
		m_influenceSelect = new InfluenceSelect(this);
		LoadMap(StageHelper.CommonTasks.TakeTerritoryToView());
		if (null != s_infoBeforeTheForm)
		{
			byte[] info = s_infoBeforeTheForm;
			s_infoBeforeTheForm = null;
			PROTOCOL.NrReceiveGame.GS_WORLDMAP_TERRITORY_INFO_ACK(new PROTOCOL.NkDeserializePacket(info, 0));
		}
	}

	// the handler keeps the district's info that comes with no map form; the form takes it through the handler
	public static void KeepTerritoryInfo(GS_WORLDMAP_TERRITORY_INFO_ACK ack, List<WORLDMAP_TERRITORY_RESOURCE_INFO> resources, List<WORLDMAP_TERRITORY_PLAYER_INFO> players)
	{
		List<byte> body = new List<byte>(PROTOCOL.NkPacketSerializer.Serialize(ack));
		foreach (WORLDMAP_TERRITORY_RESOURCE_INFO resource in resources)
		{
			body.AddRange(PROTOCOL.NkPacketSerializer.Serialize(resource));
		}
		foreach (WORLDMAP_TERRITORY_PLAYER_INFO player in players)
		{
			body.AddRange(PROTOCOL.NkPacketSerializer.Serialize(player));
		}
		s_infoBeforeTheForm = body.ToArray();
	}

	public override void Update()
	{
		base.Update();
		if (m_wasPanning && !m_pan_enabled)
		{
			m_panStoppedEvent.Invoke();
		}
		m_wasPanning = m_pan_enabled;
	}

	// Binds the scene's map builder and camera to this form and builds the district's map (cached by TileCatalog).
	public void LoadMap(long territoryID)
	{
		m_territoryID = territoryID;
		m_loadingDone = false;
		m_pannedHome = false;
		GameObject scripts = GameObject.Find("GlobalScripts");
		m_tileCatalog = (null != scripts) ? scripts.GetComponent<TileCatalog>() : null;
		GameObject mainCamera = GameObject.Find("Main Camera");
		m_touchCamera = (null != mainCamera) ? mainCamera.GetComponent<PerspTouchCamera>() : null;
		if (null != m_touchCamera)
		{
			m_touchCamera.TerritoryGUI = this;
		}
		if (null == m_tileCatalog)
		{
			Debug.LogError("TerritoryViewDlg_UGUI: no GlobalScripts/TileCatalog in the scene");
			return;
		}
		m_tileCatalog.TerritoryGUI = this;
		m_tileCatalog.Init(territoryID, OnMapLoaded);
	}

	private void OnMapLoaded(TerritoryMap map)
	{
		m_loadingDone = true;
		Debug.Log("Territory " + m_territoryID + ": " + map.GetWidth() + "x" + map.GetDepth() + " tiles, " + map.GetBuildings().Count + " buildings, "
			+ map.GetRoadVerts().Count + " road points");
		map.CommitLights();
		GameObject buildings = GameObject.Find("buildings");
		if (null != buildings)
		{
			foreach (CreateBuilding building in buildings.GetComponentsInChildren<CreateBuilding>())
			{
				Mesh mesh = building.GetComponent<MeshFilter>().mesh;
				Debug.Log("  " + building.name + " (" + building.GetType().Name + "): " + mesh.vertices.Length + " verts, "
					+ mesh.triangles.Length / 3 + " tris, bounds " + mesh.bounds);
			}
		}
		// the district's info may have come before the map stood
		foreach (int baseIndex in new List<int>(m_players.Keys))
		{
			UpdatePlayerTag(baseIndex);
		}
		InfoReceived();
		PerspTouchCamera.PokeEvent.RemoveListener(OnMapPoke);
		PerspTouchCamera.PokeEvent.AddListener(OnMapPoke);
		if (null == m_pveTag && null != GetCampaignBuilding(1))
		{
			m_pveTag = Object.Instantiate(Resources.Load(PVE_TAG_PATH)) as GameObject;
			m_pveTag.transform.SetParent(Panel.transform, false);
			m_pveTag.transform.Find("campaign").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(OnClickCampaign);
		}
		PanHomeOnEntry();
		NrTSingleton<QuestSystem.QuestSystemManager>.Instance.InitialSetupQuestNodes(this);
	}

	public long GetTerritoryID()
	{
		return m_territoryID;
	}

	public TerritoryMap GetMap()
	{
		return (null != m_tileCatalog) ? m_tileCatalog.m_map : null;
	}

	public bool ValidMap()
	{
		TerritoryMap map = GetMap();
		return null != map && map.IsValid();
	}

	// ---- buildings by position index ----

	public TerritoryBuildingObject GetBuilding(TerritoryBuildingObject.Building type, int positionIndex)
	{
		TerritoryMap map = GetMap();
		if (null == map || !map.IsValid() || positionIndex < 0)
		{
			return null;
		}
		List<TerritoryBuildingObject> buildings = map.GetBuildingsByType(type);
		return positionIndex < buildings.Count ? buildings[positionIndex] : null;
	}

	public TerritoryBuildingObject GetBaseBuilding(int baseIndex)
	{
		return GetBuilding(TerritoryBuildingObject.Building.BASE, baseIndex);
	}

	// world position (scene units) of a base
	public Vector3 GetBaseBuildingPosition(int baseIndex)
	{
		TerritoryBuildingObject building = GetBaseBuilding(baseIndex);
		return (null != building) ? building.m_pos * 0.01f : Vector3.zero;
	}

	public Vector3 GetCampaignBuildingPosition(int chapter)
	{
		TerritoryBuildingObject building = GetCampaignBuilding(chapter);
		return (null != building) ? building.m_pos * 0.01f : Vector3.zero;
	}

	// chapter N stands on the N-th CAMPAIGN building of the map (the last one for later chapters)
	private TerritoryBuildingObject GetCampaignBuilding(int chapter)
	{
		TerritoryMap map = GetMap();
		if (null == map || !map.IsValid())
		{
			return null;
		}
		List<TerritoryBuildingObject> buildings = map.GetBuildingsByType(TerritoryBuildingObject.Building.CAMPAIGN);
		if (buildings.Count == 0)
		{
			return null;
		}
		return buildings[Mathf.Clamp(chapter - 1, 0, buildings.Count - 1)];
	}

	public WORLDMAP_TERRITORY_RESOURCE_INFO GetResourceInfoByPositionIndex(int positionIndex)
	{
		WORLDMAP_TERRITORY_RESOURCE_INFO info;
		return m_resources.TryGetValue(positionIndex, out info) ? info : null;
	}

	public WORLDMAP_TERRITORY_PLAYER_INFO GetPlayerInfoByPositionIndex(int positionIndex)
	{
		WORLDMAP_TERRITORY_PLAYER_INFO info;
		return m_players.TryGetValue(positionIndex, out info) ? info : null;
	}

	public int GetBaseIndexFromPersonId(long personId)
	{
		foreach (KeyValuePair<int, WORLDMAP_TERRITORY_PLAYER_INFO> pair in m_players)
		{
			if (pair.Value.nPersonID == personId)
			{
				return pair.Key;
			}
		}
		return -1;
	}

	public bool ContainsPerson(long personId)
	{
		return GetBaseIndexFromPersonId(personId) >= 0;
	}

	// ---- camera pans ----

	public void PanToPoint(Vector3 mapPos, bool now, float zoomOut, float offset)
	{
		m_pan_point = new Vector2(mapPos.x - PAN_ORIGIN, mapPos.z - PAN_ORIGIN);
		m_pan_now = now;
		m_pan_zoomOut = zoomOut;
		m_pan_offset = offset;
		m_pan_velocity = 0.0f;
		m_pan_enabled = true;
	}

	private bool PanToBuilding(TerritoryBuildingObject building, bool now, float zoomOut, float offset)
	{
		if (null == building)
		{
			return false;
		}
		PanToPoint(building.m_pos, now, zoomOut, offset);
		return true;
	}

	public void PanToPlayer(int baseIndex, bool now, float zoomOut, float offset)
	{
		PanToBuilding(GetBaseBuilding(baseIndex), now, zoomOut, offset);
	}

	public void PanToHome()
	{
		PanToPlayer(m_playerBaseCampIndex, false, 0.0f, 0.0f);
	}

	// the map opens on the home base once per entry, whether the district's info or the map came first
	public void PanHomeOnEntry()
	{
		if (m_loadingDone && !m_pannedHome && m_playerBaseCampIndex >= 0)
		{
			m_pannedHome = true;
			PanToPlayer(m_playerBaseCampIndex, true, 0.0f, 0.0f);
		}
	}

	public void PanToPlayerByPersonId(long personId, bool now, float zoomOut, float offset)
	{
		PanToPlayer(GetBaseIndexFromPersonId(personId), now, zoomOut, offset);
	}

	public void PanToRandomEnemyBase()
	{
		if (m_enemyBaseCampIndices.Count > 0)
		{
			PanToPlayer(m_enemyBaseCampIndices[Random.Range(0, m_enemyBaseCampIndices.Count)], false, 0.0f, 0.0f);
		}
	}

	public void PanToResource(int positionIndex, bool now, float zoomOut, float offset)
	{
		PanToBuilding(GetBuilding(TerritoryBuildingObject.Building.RESOURCE, positionIndex), now, zoomOut, offset);
	}

	public void PanToCampaignBuilding(int chapter, bool now = false)
	{
		PanToBuilding(GetCampaignBuilding(chapter), now, 0.0f, 0.0f);
	}

	// ---- camera feedback (PerspTouchCamera) ----

	private void OnClickCampaign()
	{
		NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.CAMPAIGN_DLG);
	}

	// keeps the campaign tag and the quest nodes over their buildings (the name tags stand in the world over theirs)
	public void CameraUpdate(Vector3 cameraPos, float xRatio, float yRatio, bool dragging)
	{
		Camera camera = Camera.main;
		if (null == camera)
		{
			return;
		}
		TerritoryBuildingObject campaign = GetCampaignBuilding(1);
		if (null != m_pveTag && null != campaign)
		{
			m_pveTag.transform.position = camera.WorldToScreenPoint(campaign.m_pos * 0.01f);
		}
		PlaceQuestNodes(camera);
	}

	// the quest nodes (TerritoryViewDlg_UGUI_Quests.cs)
	partial void PlaceQuestNodes(Camera camera);

	// tilts the name tags with the camera's pitch while zooming
	public void UpdateTags(float rotation, float twistDone)
	{
		foreach (GameObject tag in m_tags.Values)
		{
			if (null != tag)
			{
				tag.transform.localRotation = Quaternion.Euler(rotation - 90.0f, 0.0f, 0.0f);
			}
		}
	}

	// ---- the district's players and resource nodes (GS_WORLDMAP_TERRITORY_* handlers) ----
	public GS_WORLDMAP_TERRITORY_INFO_ACK GetTerritoryInfo()
	{
		return m_territoryInfo;
	}

	public void OnTerritoryInfo(GS_WORLDMAP_TERRITORY_INFO_ACK ack, List<WORLDMAP_TERRITORY_PLAYER_INFO> players, List<WORLDMAP_TERRITORY_RESOURCE_INFO> resources)
	{
		// the first info of the district: its intro flies out
		Notify_District_Intro_UGUI intro = (null == m_territoryInfo) ? NrTSingleton<FormsManager_UGUI>.Instance.LoadForm(G_ID_UGUI.TERRITORY_INTRO_DLG) as Notify_District_Intro_UGUI : null;
		if (null != intro)
		{
			intro.BeginFlyout(TKString.NEWString(ack.extendedInfo.szName), ack.extendedInfo.nAverageLevel, ack.extendedInfo.nPopulation, ack.extendedInfo.nClanMemberCount, TKString.NEWString(ack.extendedInfo.szBaronNodeOwnerClanName));
		}
		m_territoryInfo = ack;
		foreach (GameObject tag in m_tags.Values)
		{
			Object.Destroy(tag);
		}
		m_tags.Clear();
		m_players.Clear();
		m_resources.Clear();
		m_resourcePositionIndex.Clear();
		m_resourcePositionType.Clear();
		m_enemyBaseCampIndices.Clear();
		m_playerBaseCampIndex = -1;
	}

	// the district's players and nodes are all in: colour the bases and show the home base's sphere of influence
	public void InfoReceived()
	{
		foreach (KeyValuePair<int, WORLDMAP_TERRITORY_PLAYER_INFO> player in m_players)
		{
			TerritoryBuildingObject building = GetBaseBuilding(player.Key);
			if (null != building && null != building.m_UnityObject)
			{
				building.SetColor(player.Key == m_playerBaseCampIndex ? InfluenceSelect.MyBaseYellow : InfluenceSelect.EnemyBaseRed);
			}
		}
		m_influenceSelect.Reselect();
	}

	public void InstantiateResourceNode(WORLDMAP_TERRITORY_RESOURCE_INFO info)
	{
		m_resources[info.nPositionIndex] = info;
		int index = m_resourcePositionIndex.IndexOf(info.nPositionIndex);
		if (index < 0)
		{
			m_resourcePositionIndex.Add(info.nPositionIndex);
			m_resourcePositionType.Add(info.nResourceType);
		}
		else
		{
			m_resourcePositionType[index] = info.nResourceType;
		}
	}

	public void AddResourceNode(WORLDMAP_TERRITORY_RESOURCE_INFO info, long territoryID)
	{
		if (territoryID == m_territoryID)
		{
			InstantiateResourceNode(info);
		}
	}

	public void UpdateResourceNode(WORLDMAP_TERRITORY_RESOURCE_INFO info, long territoryID)
	{
		if (territoryID == m_territoryID)
		{
			InstantiateResourceNode(info);
		}
	}

	// the node that ran dry, null if the map did not hold it
	public WORLDMAP_TERRITORY_RESOURCE_INFO DeleteResourceNode(int positionIndex, long territoryID)
	{
		WORLDMAP_TERRITORY_RESOURCE_INFO info = GetResourceInfoByPositionIndex(positionIndex);
		if (territoryID != m_territoryID)
		{
			return null;
		}
		m_resources.Remove(positionIndex);
		int index = m_resourcePositionIndex.IndexOf(positionIndex);
		if (index >= 0)
		{
			m_resourcePositionIndex.RemoveAt(index);
			m_resourcePositionType.RemoveAt(index);
		}
		return info;
	}

	public WORLDMAP_TERRITORY_RESOURCE_INFO GetResourceNodeInfo(int positionIndex)
	{
		return GetResourceInfoByPositionIndex(positionIndex);
	}

	// a node held by the player or by members of the player's clan
	public bool IsResourceNodeOwnedByAlly(WORLDMAP_TERRITORY_RESOURCE_INFO info)
	{
		if (null == info)
		{
			return false;
		}
		long me = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID;
		NewGuildManager guild = NrTSingleton<NewGuildManager>.Instance;
		foreach (long personId in new long[] { info.lPerson1ID, info.lPerson2ID, info.lPerson3ID })
		{
			if (0 != personId && (personId == me || (0 != guild.GetGuildID() && guild.GetGuildMemberIndex(personId) >= 0)))
			{
				return true;
			}
		}
		return false;
	}

	public WORLDMAP_TERRITORY_RESOURCE_INFO[] GetTerritoryResourceInfoArray()
	{
		return new List<WORLDMAP_TERRITORY_RESOURCE_INFO>(m_resources.Values).ToArray();
	}

	// a player's base: the home base is the one of the player's own person id
	public void InstantiateBaseCamp(WORLDMAP_TERRITORY_PLAYER_INFO info)
	{
		m_players[info.nPosIndex] = info;
		if (info.nPersonID == NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo.m_PersonID)
		{
			m_playerBaseCampIndex = info.nPosIndex;
			m_enemyBaseCampIndices.Remove(info.nPosIndex);
		}
		else if (!m_enemyBaseCampIndices.Contains(info.nPosIndex))
		{
			m_enemyBaseCampIndices.Add(info.nPosIndex);
		}
		UpdatePlayerTag(info.nPosIndex);
	}

	public void RemovePlayerFromMap(long personId)
	{
		int baseIndex = GetBaseIndexFromPersonId(personId);
		if (baseIndex < 0)
		{
			return;
		}
		m_players.Remove(baseIndex);
		m_enemyBaseCampIndices.Remove(baseIndex);
		if (baseIndex == m_playerBaseCampIndex)
		{
			m_playerBaseCampIndex = -1;
		}
		TerritoryBuildingObject building = GetBaseBuilding(baseIndex);
		GameObject tag;
		if (null != building && m_tags.TryGetValue(building, out tag))
		{
			Object.Destroy(tag);
			m_tags.Remove(building);
		}
		if (null != building && null != building.m_UnityObject)
		{
			building.ResetColor();
		}
	}

	// a player moved into the district (with the record) or out of it (a known base)
	public void UpdateMoveBase(GS_WORLDMAP_TERRITORY_MOVE_BASE_NFY nfy, WORLDMAP_TERRITORY_PLAYER_INFO newPlayerInfo)
	{
		if (null != newPlayerInfo)
		{
			InstantiateBaseCamp(newPlayerInfo);
			InfoReceived();
		}
		else
		{
			RemovePlayerFromMap(nfy.i64PersonID);
		}
	}

	// a move to another district (GS_WORLDMAP_TERRITORY_MOVE_ACK): the map of the new district is entered, unless it was full
	public void On_GS_WORLDMAP_TERRITORY_MOVE_ACK(GS_WORLDMAP_TERRITORY_MOVE_ACK ack)
	{
		if (ack.result != MOVE_RESULT_DISTRICT_FULL && ack.nNewTerritoryID != m_territoryID)
		{
			StageHelper.CommonTasks.GoToTerritoryView(ack.nNewTerritoryID, true);
		}
	}

	public void UpdatePlayerBuildingName()
	{
		UpdatePlayerTag(m_playerBaseCampIndex);
	}

	// the positions (into the buildings of the type) inside the home base's sphere of influence
	public List<int> GetBuildingsInInfluence(TerritoryBuildingObject.Building type)
	{
		List<int> result = new List<int>();
		TerritoryMap map = GetMap();
		if (null == map || !map.IsValid())
		{
			return result;
		}
		List<TerritoryBuildingObject> buildings = map.GetBuildingsByType(type);
		for (int i = 0; i < buildings.Count; i++)
		{
			if (m_influenceSelect.IsInfluenced(buildings[i]))
			{
				result.Add(i);
			}
		}
		return result;
	}

	public bool CheckIfResourceBuildingIsInfluenced(WORLDMAP_TERRITORY_RESOURCE_INFO info)
	{
		return null != info && m_influenceSelect.IsInfluenced(GetBuilding(TerritoryBuildingObject.Building.RESOURCE, info.nPositionIndex));
	}

	public bool CheckIfBaseBuildingIsInfluenced(long personId)
	{
		return m_influenceSelect.IsInfluenced(GetBaseBuilding(GetBaseIndexFromPersonId(personId)));
	}

	public bool CheckIfCampaignBuildingIsInfluenced(int chapter)
	{
		return m_influenceSelect.IsInfluenced(GetCampaignBuilding(chapter));
	}

	public GameObject GetBaseBuildingUI(int baseIndex)
	{
		TerritoryBuildingObject building = GetBaseBuilding(baseIndex);
		GameObject tag;
		return (null != building && m_tags.TryGetValue(building, out tag)) ? tag : null;
	}

	// the name tag over a player's base
	private void UpdatePlayerTag(int baseIndex)
	{
		WORLDMAP_TERRITORY_PLAYER_INFO info = GetPlayerInfoByPositionIndex(baseIndex);
		TerritoryBuildingObject building = GetBaseBuilding(baseIndex);
		if (null == info || null == building || null == Panel)
		{
			return;
		}
		GameObject tag;
		if (!m_tags.TryGetValue(building, out tag) || null == tag)
		{
			tag = Object.Instantiate(Resources.Load(BASE_TAG_PATH)) as GameObject;
			tag.transform.SetParent(Panel.transform, false);
			PositionObject(tag, building);
			m_tags[building] = tag;
			tag.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => OnClickBase(baseIndex));
		}
		string name = (baseIndex == m_playerBaseCampIndex) ? NrTSingleton<NkCharManager>.Instance.GetCharName() : TKString.NEWString(info.szName);
		tag.name = "tag_" + baseIndex;
		tag.transform.Find("name_txt").GetComponent<UnityEngine.UI.Text>().text = name;
		tag.transform.Find("level_txt").GetComponent<UnityEngine.UI.Text>().text = info.nLevel.ToString();
	}
}
