/*
 * Holds one territory building's placement, footprint and lighting state, and forwards colour
 * changes to its CreateBuilding mesh over the range m_startVertex..m_endVertex. Buildings flagged
 * m_emitter act as lights. ApplyLights links each non-emitter to the emitters in range in both
 * directions. UpdateEmitterLightColor can then relight just the cached receivers, and
 * ApplyCachedEmitters rebuilds a building's lighting from its cache. A start vertex of 0xFFFF
 * marks a building without a mesh range, and the lighting methods skip it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TerritoryBuildingObject
{
	public TerritoryBuildingObject()
	{
	}

	public byte m_type;
	public int m_seed;
	public Vector3 m_pos;
	public Vector3 m_dim;
	public List<Vector2> m_contour;
	public bool m_emitter;
	public Vector3 m_light_pos;
	public CreateBuilding m_UnityObject;
	public Color m_color = Color.gray*0.1f;
	public float m_light_range = 2.0f;
	public Color m_lightColor = Color.black;
	public List<TerritoryBuildingObject> m_cached_emitters = new List<TerritoryBuildingObject>();
	public List<TerritoryBuildingObject> m_cached_receivers = new List<TerritoryBuildingObject>(32);
	/// <summary>
	/// 0xFFFF means no vertex or polygon range has been assigned.
	/// </summary>
	public ushort m_startVertex = 0xFFFF;
	public ushort m_endVertex = 0xFFFF;
	public ushort m_startPolygon = 0xFFFF;
	public ushort m_endPolygon = 0xFFFF;
	public enum Building
	{
		DEBUG			= 0,
		BARON			= 1,
		PLAYER_BASE		= 2,
		CAMPAIGN		= 3,
		PVE				= 4,
		STORAGE			= 5,
		RESOURCE		= 6,
		BASE			= 7,
		TRADER			= 8,
		SIDEQUEST		= 9,
		ROUNDED			= 10,
		BLOCKY			= 11,
		SKYSCRAPER		= 12,
		CUBOID			= 13,
		POLY			= 14,
		NUM_TYPES		= 15,
	}
	/// <summary>
	/// Local bounds centred on x and z with the base at y = 0; dimensions (2, 10, 2) give centre
	/// (0, 5, 0).
	/// </summary>
	public Bounds GetBounds()
	{
		Vector3 center = new Vector3(0, m_dim.y/2.0f, 0.0f);
		Bounds bounds = new Bounds(center, m_dim);
		return bounds;
	}
	public void Remove()
	{
		if(null != m_UnityObject)
		{
			m_UnityObject.Remove(this);
		}
	}
	/// <summary>
	/// Returns the top centre of the vertices: the x and z midpoints with the maximum y. Gives zero
	/// when there is no mesh or vertex range.
	/// </summary>
	public Vector3 CalcLightPos()
	{
		if(null != m_UnityObject && m_startVertex != 0xFFFF && m_endVertex > 0)
		{
			Vector3 min_corner = new Vector3();
			Vector3 max_corner = new Vector3();
			m_UnityObject.GetVertexBounds(m_startVertex, m_endVertex, out min_corner, out max_corner);
			max_corner.x = (max_corner.x + min_corner.x)/2.0f;
			max_corner.z = (max_corner.z + min_corner.z)/2.0f;
			return max_corner;
		}
		return new Vector3(0.0f, 0.0f, 0.0f);
	}
	/// <summary>
	/// Restores the base colour, then applies every emitter whose XZ position lies within this
	/// building's m_light_range * 100, compared squared; range 2 gives 200 units and a limit of
	/// 40000. Links are added to both caches without duplicates and are never removed.
	/// </summary>
	public void ApplyLights(List<TerritoryBuildingObject> emitters)
	{
		float max_range = m_light_range*100.0f;
		float max_dist_delta = max_range*max_range;
		if(!m_emitter && null != m_UnityObject && m_startVertex != 0xFFFF && m_endVertex > 0)
		{
				m_UnityObject.m_color = m_color;
				m_UnityObject.ClearLighting(m_startVertex, m_endVertex);
				foreach(TerritoryBuildingObject emitter in emitters)
				{
					float dist_from_light_x = emitter.m_pos.x - m_pos.x;
					float dist_from_light_z = emitter.m_pos.z - m_pos.z;
					float dist_delta = dist_from_light_x*dist_from_light_x + dist_from_light_z*dist_from_light_z;
					if(dist_delta < max_dist_delta)
					{
						m_UnityObject.ApplyLighting(emitter.m_light_pos, emitter.m_light_range, emitter.m_lightColor, m_startVertex, m_endVertex);
						if(m_cached_emitters.IndexOf(emitter) < 0)
						{
							m_cached_emitters.Add(emitter);
						}
						if(emitter.m_cached_receivers.IndexOf(this) < 0)
						{
							emitter.m_cached_receivers.Add(this);
						}
					}
				}
		}
	}
	/// <summary>
	/// Expects m_UnityObject to be set.
	/// </summary>
	public void ResetColor()
	{
		m_UnityObject.m_color = m_color;
		m_UnityObject.ClearLighting(m_startVertex, m_endVertex);
		ApplyCachedEmitters();
	}
	/// <summary>
	/// Changes the base colour and clears lighting without reapplying emitters.
	/// </summary>
	public void SetColor(Color newColor)
	{
		m_color = newColor;
		m_UnityObject.m_color = m_color;
		m_UnityObject.ClearLighting(m_startVertex, m_endVertex);
	}
	public void AddColor(Color newColor)
	{
		m_UnityObject.AddLighting(newColor, m_startVertex, m_endVertex);
	}
	public void BlendColor(Color newColor)
	{
		m_UnityObject.BlendLighting(newColor, m_startVertex, m_endVertex);
	}
	public void MulColor(Color newColor)
	{
		m_UnityObject.MulLighting(newColor, m_startVertex, m_endVertex);
	}
	public void MulColor2(Color newColor)
	{
		m_UnityObject.MulLighting2(newColor, m_startVertex, m_endVertex);
	}
	/// <summary>
	/// Non-emitters ignore this; for an emitter, every cached receiver rebuilds its lighting from
	/// its own cached emitters.
	/// </summary>
	public void UpdateEmitterLightColor(Color newColor)
	{
		if(m_emitter)
		{
			m_lightColor = newColor;
			foreach( TerritoryBuildingObject receiver in m_cached_receivers )
			{
				receiver.ApplyCachedEmitters();
			}
		}
	}
	public void ApplyCachedEmitters()
	{
		if(!m_emitter && null != m_UnityObject && m_startVertex != 0xFFFF && m_endVertex > 0)
		{
			m_UnityObject.m_color = m_color;
			m_UnityObject.ClearLighting(m_startVertex, m_endVertex);
			foreach(TerritoryBuildingObject emitter in m_cached_emitters)
			{
				m_UnityObject.ApplyLighting(emitter.m_light_pos, emitter.m_light_range, emitter.m_lightColor, m_startVertex, m_endVertex);
			}
		}
	}
	public void BrightenVerts(float factor)
	{
		if(!m_emitter && null != m_UnityObject && m_startVertex != 0xFFFF && m_endVertex > 0)
		{
				m_UnityObject.BrightenVerts(m_startVertex, m_endVertex, factor);
		}
	}
}
