/*
 * Appends buildings one at a time to a growing mesh. AddBuilding seeds a random generator from the
 * building, records the vertex and triangle counts before and after the Init override runs, and
 * stores them on the building as its range in the mesh. Copy gives a fresh instance for a new
 * batch.
 */
using UnityEngine;

public class MyRandom : System.Random {
	
	public MyRandom(int seed) :base (seed){
	}

	public MyRandom()
	{

	}
	
	//return random float >= 0 and < 1.0f
	public float value()  {		
		float val = (float)NextDouble();
		return val;
	}
	
}

public class CreateBuilding : GeoHelper {

	public TerritoryBuildingObject m_building;
	public float import_scale = 0.01f;

	public MyRandom m_random = new MyRandom();
	
	public CreateBuilding():base(){
}

	
	public virtual CreateBuilding Copy()
	{
		// The shallow clone shares reference fields with this instance until Reset runs on it;
		// m_color is set again after Reset.
		CreateBuilding copy = (CreateBuilding)this.MemberwiseClone();

		copy.Reset ();
		copy.m_color = m_color;

		return copy;
	}	
	
	public int AddBuilding(TerritoryBuildingObject building)
	{
		m_geoDirty = true;
		m_building = building;
		m_buildings.Add(building);
		building.m_UnityObject = this;
		m_position = m_building.m_pos * import_scale;
		
		// Seeding from the building means the same building always draws the same random sequence,
		// so its shape repeats between runs.
		m_random = new MyRandom(m_building.m_seed);
		
		// The range markers are ushort, so counts above 65535 would wrap; callers split batches
		// below that size.
		building.m_startVertex = (ushort)Vertices.Count;
		building.m_startPolygon = (ushort)Triangles.Count;
		
		Init();
		
		building.m_endVertex = (ushort)Vertices.Count;
		building.m_endPolygon = (ushort)Triangles.Count;
		
		// If Init added no vertices, both markers become 65535 to show that the building has no
		// geometry here.
		if (building.m_startVertex == building.m_endVertex)
		{
			building.m_startVertex = building.m_endVertex = ushort.MaxValue;
		}
		
		return Vertices.Count;
	}
	
	public virtual void Init()
	{					
	}

	// footprint box around the building position (map units); a map record without a height gets one from the seed
	protected void GetMinMax(out Vector3 min, out Vector3 max)
	{
		// A height of 1 or less is replaced and written back to the building. Example: x=10, z=6,
		// random 0.3 gives 10 * 0.8 = 8.
		if (m_building.m_dim.y <= 1.0f)
			m_building.m_dim.y = Mathf.Max(m_building.m_dim.x, m_building.m_dim.z) * (0.5f + m_random.value());
		min = new Vector3(-m_building.m_dim.x * 0.5f, 0.0f, -m_building.m_dim.z * 0.5f);
		max = new Vector3(m_building.m_dim.x * 0.5f, m_building.m_dim.y, m_building.m_dim.z * 0.5f);
	}
}
