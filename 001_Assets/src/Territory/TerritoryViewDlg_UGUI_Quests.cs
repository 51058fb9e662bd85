/*
 * Keeps one map marker per quest, keyed by the quest definition id in m_questNodes and made from
 * the QUEST_NODE_PATH prefab under Panel. GetQuestMapPosition gives a quest's point in map units
 * (scene units × 100). It uses the vehicle carrying the quest's location when the current state
 * has an attach point, otherwise the SIDEQUEST building at that location, otherwise the origin.
 * PlaceQuestNodes projects those points to the screen. Instantiating a node places all nodes at
 * once and can pan to the quest; removing one destroys its node and disables its vehicle.
 */
using System.Collections.Generic;
using QuestSystem;
using UnityEngine;

// The quest nodes on the map: a node over the SIDEQUEST building of the quest's location, or a quest vehicle
// (MovingQuest and its kinds, by quest location id) that the node rides on.
public partial class TerritoryViewDlg_UGUI
{
	public const string QUEST_NODE_PATH = "Mobile/DLG_UGUI/Territory/QuestNode";

	private Dictionary<long, GameObject> m_questNodes = new Dictionary<long, GameObject>();

	/// <summary>
	/// This also gives Unspecified when the current state id is not among the quest's states.
	/// </summary>
	private static AttachPointType CurrentAttachPoint(Quest quest)
	{
		StateDefinition state;
		return quest.m_idsToStates.TryGetValue(quest.m_curState, out state) ? state.m_attachPoint : AttachPointType.Unspecified;
	}

	// the quest vehicles of the scene that carry this location id
	private MovingQuest GetQuestVehicles(Quest quest)
	{
		// A quest without an attach point never uses a vehicle, even one that carries its
		// location.
		if (CurrentAttachPoint(quest) == AttachPointType.Unspecified)
		{
			return null;
		}
		GameObject vehicles = GameObject.Find("vehicles");
		if (null == vehicles)
		{
			return null;
		}
		// The first vehicle under the "vehicles" object whose IsValid accepts the location is
		// used.
		foreach (MovingQuest moving in vehicles.GetComponentsInChildren<MovingQuest>())
		{
			if (moving.IsValid(quest.m_location))
			{
				return moving;
			}
		}
		return null;
	}

	private Vector3 GetQuestMapPosition(Quest quest)
	{
		MovingQuest vehicles = GetQuestVehicles(quest);
		if (null != vehicles)
		{
			// Vehicles report scene units, and × 100 brings them to the units of a building's
			// m_pos. For example, a vehicle at (1.5, 0, 2) gives (150, 0, 200).
			return vehicles.GetPosition(quest.m_location) * 100.0f;
		}
		TerritoryBuildingObject building = GetBuilding(TerritoryBuildingObject.Building.SIDEQUEST, quest.m_location);
		return (null != building) ? building.m_pos : Vector3.zero;
	}

	public GameObject InstantiateQuestNode(Quest quest, bool panToQuest)
	{
		if (null == quest || null == Panel)
		{
			return null;
		}
		long id = quest.m_questDefinition.m_id;
		GameObject node;
		// A destroyed node compares equal to null, so its entry is given a new object.
		if (!m_questNodes.TryGetValue(id, out node) || null == node)
		{
			node = Object.Instantiate(Resources.Load(QUEST_NODE_PATH)) as GameObject;
			node.transform.SetParent(Panel.transform, false);
			m_questNodes[id] = node;
		}
		node.name = "quest_" + id;
		node.transform.Find("icon").GetComponent<UnityEngine.UI.Image>().sprite = quest.m_curWorldIcon;
		// Old listeners are removed first so that repeated calls for the same quest don't stack
		// click handlers.
		node.GetComponent<UnityEngine.UI.Button>().onClick.RemoveAllListeners();
		node.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => OnClickQuestNode(quest));

		MovingQuest vehicles = GetQuestVehicles(quest);
		if (null != vehicles)
		{
			// The vehicle's click ignores the id it passes and uses the captured quest instead.
			vehicles.Show(quest.m_location, delegate(int questId) { OnClickQuestNode(quest); });
		}
		if (null != Camera.main)
		{
			// All nodes are placed now so that the new one doesn't sit at the prefab's position
			// until the next placement.
			PlaceQuestNodes(Camera.main);
		}
		if (panToQuest)
		{
			PanToQuest(id);
		}
		return node;
	}

	public void RemoveQuestNode(Quest quest)
	{
		long id = quest.m_questDefinition.m_id;
		GameObject node;
		if (m_questNodes.TryGetValue(id, out node))
		{
			Object.Destroy(node);
			m_questNodes.Remove(id);
		}
		MovingQuest vehicles = GetQuestVehicles(quest);
		if (null != vehicles)
		{
			vehicles.Disable(quest.m_location);
		}
	}

	public void OnClickQuestNode(Quest quest)
	{
		quest.RenderQuestState();
	}

	public GameObject GetQuestInfoObjectById(long questId)
	{
		GameObject node;
		return m_questNodes.TryGetValue(questId, out node) ? node : null;
	}

	public void PanToQuest(long questId)
	{
		Quest quest = NrTSingleton<QuestSystemManager>.Instance.GetQuestFromQuestID(questId);
		if (null == quest)
		{
			return;
		}
		MovingQuest vehicles = GetQuestVehicles(quest);
		if (null != vehicles)
		{
			vehicles.PauseForPan();
		}
		PanToPoint(GetQuestMapPosition(quest), false, 0.0f, 0.0f);
	}

	// world position (scene units) of the quest's node
	public Vector3 GetQuestBuildingPosition(long questId)
	{
		Quest quest = NrTSingleton<QuestSystemManager>.Instance.GetQuestFromQuestID(questId);
		return (null != quest) ? GetQuestMapPosition(quest) * 0.01f : Vector3.zero;
	}

	public bool CheckIfQuestBuildingIsInfluenced(long questId)
	{
		Quest quest = NrTSingleton<QuestSystemManager>.Instance.GetQuestFromQuestID(questId);
		return null != quest && m_influenceSelect.IsInfluenced(GetBuilding(TerritoryBuildingObject.Building.SIDEQUEST, quest.m_location));
	}

	// keeps the quest nodes over their buildings or vehicles
	partial void PlaceQuestNodes(Camera camera)
	{
		foreach (KeyValuePair<long, GameObject> node in m_questNodes)
		{
			Quest quest = NrTSingleton<QuestSystemManager>.Instance.GetQuestFromQuestID(node.Key);
			if (null != quest && null != node.Value)
			{
				// Map units are scaled back to scene units, then projected to screen pixels. Nodes
				// whose quest is no longer found keep their last position.
				node.Value.transform.position = camera.WorldToScreenPoint(GetQuestMapPosition(quest) * 0.01f);
			}
		}
	}
}
