/*
 * Draws a flat quad in m_color over the building's footprint, used as a marker for the building's
 * extent. Start calls Init itself, so the plate appears without an outside call.
 */
using UnityEngine;


public class CreateDebugBuilding : CreateBuilding
{
	void Start() 
	{
		Init();
	}

	public override void Init() 
	{
		if (m_building == null) { return; }
		MakePlate();
	}

	private void MakePlate()
	{
		Vector3 bottomLeft = new Vector3(-m_building.m_dim.x*0.5f, 0, -m_building.m_dim.z*0.5f);
		Vector3 topRight = new Vector3(m_building.m_dim.x*0.5f, m_building.m_dim.y, m_building.m_dim.z*0.5f);

		bottomLeft *= import_scale;
		topRight *= import_scale;

		// The small lift keeps the plate just above y = 0 rather than exactly on it.
		bottomLeft.y += 0.001f;

		BeginTriangleGroup();
		AddColorVertex(bottomLeft.x, bottomLeft.y, bottomLeft.z, m_color);
		AddColorVertex(topRight.x, bottomLeft.y, bottomLeft.z, m_color);
		AddColorVertex(topRight.x, bottomLeft.y, topRight.z, m_color);
		AddColorVertex(bottomLeft.x, bottomLeft.y, topRight.z, m_color);
		// The four vertices are added in order 0 to 3 around the footprint.
		AddTriangles(1,0,2,3);

		EndTriangleGroup();
	}
}
