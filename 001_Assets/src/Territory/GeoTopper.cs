using System.Collections.Generic;
using UnityEngine;

// Roof details (vents, water tanks) of a procedural building: small boxes on its flat top.
public class GeoTopper
{
	private const float MIN_ROOF = 0.04f;

	private CreateBuilding m_owner;

	public GeoTopper(CreateBuilding owner)
	{
		m_owner = owner;
	}

	public void AddToppers(TerritoryBuildingObject building, Vector3 min, Vector3 max)
	{
		AddToppers(building, min, max, null);
	}

	// min/max: the roof box relative to the building position (scene units); the toppers stay in its middle half,
	// so they sit inside a footprint given by contour verts too.
	public void AddToppers(TerritoryBuildingObject building, Vector3 min, Vector3 max, List<Vector2> verts)
	{
		CreateBuilding target = (null != building && null != building.m_UnityObject) ? building.m_UnityObject : m_owner;
		float sizeX = max.x - min.x;
		float sizeZ = max.z - min.z;
		if (null == target || sizeX < MIN_ROOF || sizeZ < MIN_ROOF)
		{
			return;
		}
		MyRandom random = new MyRandom(null != building ? building.m_seed * 31 + 7 : 7);
		Vector3 center = (min + max) * 0.5f;
		float unit = Mathf.Min(sizeX, sizeZ);
		int count = (int)(random.value() * 3.0f);
		for (int i = 0; i < count; i++)
		{
			float side = unit * (0.1f + random.value() * 0.15f);
			Vector3 dim = new Vector3(side, unit * (0.05f + random.value() * 0.1f), side);
			Vector3 pos = new Vector3(center.x + (random.value() - 0.5f) * (sizeX * 0.5f - side),
				max.y,
				center.z + (random.value() - 0.5f) * (sizeZ * 0.5f - side));
			target.AddCube(pos, dim);
		}
	}
}
