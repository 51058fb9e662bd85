using System.Collections.Generic;
using UnityEngine;

// The sphere of influence on the territory map: the buildings within the radius around the selected base are
// "influenced" (in reach of that player) and shown brightened.
public class InfluenceSelect
{
	public static readonly Color EnemyBaseRed = new Color(0.6f, 0.05f, 0.05f, 1.0f);
	public static readonly Color MyBaseYellow = new Color(0.6f, 0.5f, 0.05f, 1.0f);

	// map cm: one and a half map tiles
	public const float DEFAULT_RADIUS = 1536.0f;

	private TerritoryViewDlg_UGUI m_territoryView;
	private TerritoryBuildingObject m_selected;
	private float m_radius = DEFAULT_RADIUS;
	private int m_districtLevel;
	private List<TerritoryBuildingObject> m_influenced = new List<TerritoryBuildingObject>();

	public InfluenceSelect(TerritoryViewDlg_UGUI territoryView)
	{
		m_territoryView = territoryView;
	}

	public void SetDistrictLevel(int level)
	{
		m_districtLevel = level;
	}

	public float GetRadius()
	{
		return m_radius;
	}

	public void SetRadius(float radius)
	{
		m_radius = radius;
	}

	public TerritoryBuildingObject GetHomeBase()
	{
		return m_territoryView.GetBaseBuilding(m_territoryView.m_playerBaseCampIndex);
	}

	// a player stands on the base
	public bool IsActivePlayer(int baseIndex)
	{
		return null != m_territoryView.GetPlayerInfoByPositionIndex(baseIndex) && null != m_territoryView.GetBaseBuilding(baseIndex);
	}

	// the building is in the sphere around the selected base (the home base when none is): the enemy profile selects
	// the enemy's base and asks for my home base
	public bool IsInfluenced(TerritoryBuildingObject building)
	{
		TerritoryBuildingObject centre = (null != m_selected) ? m_selected : GetHomeBase();
		if (null == building || null == centre)
		{
			return false;
		}
		Vector3 d = building.m_pos - centre.m_pos;
		d.y = 0.0f;
		return d.magnitude <= m_radius;
	}

	public void SelectPlayerIndex(int baseIndex)
	{
		Select(m_territoryView.GetBaseBuilding(baseIndex));
	}

	public void Select(TerritoryBuildingObject building)
	{
		foreach (TerritoryBuildingObject old in m_influenced)
		{
			old.ApplyCachedEmitters();
		}
		m_influenced.Clear();
		m_selected = building;
		TerritoryMap map = m_territoryView.GetMap();
		if (null == building || null == map || !map.IsValid())
		{
			return;
		}
		foreach (TerritoryBuildingObject other in map.GetBuildings())
		{
			Vector3 d = other.m_pos - building.m_pos;
			d.y = 0.0f;
			if (other != building && d.magnitude <= m_radius && other.m_startVertex != 0xFFFF)
			{
				other.BrightenVerts(1.0f);
				m_influenced.Add(other);
			}
		}
	}

	public void Reselect()
	{
		Select(null != m_selected ? m_selected : GetHomeBase());
	}
}
