using System.Collections.Generic;
using GAME;
using UnityEngine;
using UnityEngine.Events;

// The territory map hub (TERRITORY_VIEW_DLG): loads the district map into the territory scene, keeps the players'
// bases and the resource nodes of the district by map position index, and drives the camera pans.
public class TerritoryViewDlg_UGUI : Form_UGUI
{
	public const string PANEL_PATH = "Mobile/DLG_UGUI/Territory/TerritoryViewDlg";

	// PerspTouchCamera lands a pan at m_pan_point / 100 + PAN_ORIGIN / 100 (scene units): pan points are map cm less PAN_ORIGIN
	public const float PAN_ORIGIN = 8192.0f;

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

	private Dictionary<TerritoryBuildingObject, GameObject> m_tags = new Dictionary<TerritoryBuildingObject, GameObject>();
	private TileCatalog m_tileCatalog;
	private PerspTouchCamera m_touchCamera;
	private long m_territoryID = -1;
	private bool m_loadingDone = false;
	private bool m_wasPanning = false;

	private Dictionary<int, WORLDMAP_TERRITORY_PLAYER_INFO> m_players = new Dictionary<int, WORLDMAP_TERRITORY_PLAYER_INFO>();
	private Dictionary<int, WORLDMAP_TERRITORY_RESOURCE_INFO> m_resources = new Dictionary<int, WORLDMAP_TERRITORY_RESOURCE_INFO>();

	public bool IsLoadingDone
	{
		get { return m_loadingDone; }
	}

	public override void InitializeComponent()
	{
		InstantiatePanel(PANEL_PATH, FormLayer_UGUI.BACKGROUND);
		m_influenceSelect = new InfluenceSelect(this);
		NrMyCharInfo myChar = NrTSingleton<NkCharManager>.Instance.m_kMyCharInfo;
		LoadMap(null != myChar ? myChar.m_nTerritoryID : 0);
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
		m_influenceSelect.Reselect();
		if (m_playerBaseCampIndex >= 0)
		{
			PanToPlayer(m_playerBaseCampIndex, true, 0.0f, 0.0f);
		}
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

	public PerspTouchCamera GetTouchCamera()
	{
		return m_touchCamera;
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

	// keeps the name tags over their buildings
	public void CameraUpdate(Vector3 cameraPos, float xRatio, float yRatio, bool dragging)
	{
		Camera camera = Camera.main;
		if (null == camera)
		{
			return;
		}
		foreach (KeyValuePair<TerritoryBuildingObject, GameObject> tag in m_tags)
		{
			if (null != tag.Value)
			{
				Vector3 top = tag.Key.m_pos * 0.01f + new Vector3(0.0f, tag.Key.m_dim.y * 0.01f, 0.0f);
				tag.Value.transform.position = camera.WorldToScreenPoint(top);
			}
		}
	}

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
}
