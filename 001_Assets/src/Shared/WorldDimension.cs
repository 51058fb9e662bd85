using System.Collections.Generic;
using UnityEngine;

// Which world the player's character is in: the main world or a local world (an instance of its own).
public class DimensionManager : MonoBehaviour
{
	public enum DimensionType
	{
		MainWorld = 0,
		LocalWorld,
	}

	public DimensionType m_curDim = DimensionType.MainWorld;
}

// The network side of the world change: set when the character changed world, so the next move is sent anew.
public class ForceNetManager
{
	public bool isChangeDim = false;

	private ForceNetManager()
	{
	}
}

// The adventure zones of the map: a zone is where the player must walk to clear an adventure's move condition.
public class AdventureZoneManager
{
	private const float ZONE_RADIUS = 5f;

	private List<Vector3> m_kZones = new List<Vector3>();
	private List<Vector3> m_kDoneZones = new List<Vector3>();

	private AdventureZoneManager()
	{
	}

	// the centre of the zone that holds the position, Vector3.zero if none
	public Vector3 FindZone(Vector3 vPos)
	{
		for (int i = 0; i < m_kZones.Count; i++)
		{
			if (Vector3.Distance(m_kZones[i], vPos) <= ZONE_RADIUS)
			{
				return m_kZones[i];
			}
		}
		return Vector3.zero;
	}

	public void CheckAdventureDone(Vector3 vZone)
	{
		if (m_kZones.Contains(vZone) && !m_kDoneZones.Contains(vZone))
		{
			m_kDoneZones.Add(vZone);
		}
	}
}

public static class Adventure
{
	public static Vector3 FindAdventureGameObject(Vector3 vPos)
	{
		return NrTSingleton<AdventureZoneManager>.Instance.FindZone(vPos);
	}
}
