/*
 * Parses a little-endian binary map from a byte array or a file into a tile grid, buildings,
 * polygon buildings, road vertices and intersections, and keeps buildings in flat, per-tile and
 * per-type lists. Load calls the Read methods in a fixed order, and they share one byte cursor,
 * m_offset, over m_bytes; each section read begins with a four-character tag checked by TagAssert.
 * Tiles are 1024 units wide, and radius and emitter queries read the per-tile lists;
 * GetLocalEmitters keeps its results in a static array shared by every instance. Add and Remove
 * attach buildings to pooled meshes given through SetMeshList and relight neighbours from the
 * emitter list, while CreateStreetLights builds emitter objects spaced along road edges.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ICSharpCode.SharpZipLib.Zip;

public class TerritoryMap {
    /// <summary>
    /// Creates 15 empty type lists so a building's m_type byte can index one directly. It also
    /// clears the static emitter cache, so building a new map discards cached lookups that any
    /// other instance made.
    /// </summary>
    public TerritoryMap() {
        m_buildingsByType.Clear();
        for (int i = 0; i < 15; i++) {
            m_buildingsByType.Add(new List<TerritoryBuildingObject>());
        }
        for (int i=0; i<eCache.Length; i++)
            eCache[i] = null;
    }

    /// <summary>
    /// This offset is added before dividing by the tile width. For example, x = 1000 becomes 1512,
    /// and 1512 / 1024 = 1.48, which floors to column 1; x = -512 lands at the start of column 0.
    /// </summary>
    private Vector3 CACHE_TILE_OFFSET = new Vector3(512.0f, 0.0f, 512.0f);
    private const float CACHE_TILE_WIDTH = 1024.0f;
    /// <summary>
    /// The cache is static and has 100 slots, indexed by GetLocalEmitters as (z+1)*(width+1)+(x+1).
    /// Entries stay until a constructor runs again.
    /// </summary>
    static List<TerritoryBuildingObject>[] eCache = new List<TerritoryBuildingObject>[100];

    /// <summary>
    /// This is the read cursor into m_bytes, and each ReadU call advances it. The Read methods only
    /// line up with the data when they run in the order Load uses.
    /// </summary>
    private int      m_offset;
    /// <summary>
    /// The buffer is held only while Load parses, and Load sets it to null afterwards.
    /// </summary>
    private byte[]   m_bytes;
    private uint     m_version;
    private int      m_width;
    private int      m_depth;
    /// <summary>
    /// Holds one 16-bit value per tile in row-major order, width times depth, filled from the TMAP
    /// section.
    /// </summary>
    private ushort[] m_map;
    private bool     m_valid;

    /// <summary>
    /// Holds one list per tile in the same row-major layout as m_map. ReadTileMap creates these
    /// lists, and they must exist before buildings are read because AddTileCache indexes them.
    /// </summary>
    private List<List<TerritoryBuildingObject>> m_buildingsByTile = new List<List<TerritoryBuildingObject>>();
    private List<List<TerritoryBuildingObject>> m_emittersByTile  = new List<List<TerritoryBuildingObject>>();
    private List<Vector2>                       m_roadVerts       = new List<Vector2>();
    /// <summary>
    /// Each row belongs to one road vertex and lists the m_roadVerts indices that vertex connects
    /// to. CreateStreetLights reads one row per road vertex.
    /// </summary>
    private List<List<ushort>>                  m_intersections   = new List<List<ushort>>();
    private List<TerritoryBuildingObject>       m_emitters        = new List<TerritoryBuildingObject>();
    private List<TerritoryBuildingObject>       m_buildings       = new List<TerritoryBuildingObject>();
    private List<List<TerritoryBuildingObject>> m_buildingsByType = new List<List<TerritoryBuildingObject>>();
    private List<GameObject>                    m_meshList        = new List<GameObject>();

    /// <summary>
    /// Turns a world position into a tile index, clamped into the grid. For example, with width 8,
    /// (3000, 0, -900) gives x = 3512/1024 = 3.43, which floors to 3, and z = -388/1024, which
    /// floors to -1 and is clamped to 0, so the index is 3.
    /// </summary>
    private int PosToCacheIndex(Vector3 pos) {
    	pos += CACHE_TILE_OFFSET;
    	pos /= CACHE_TILE_WIDTH;
    	
    	int lx = (int)Mathf.Floor(pos.x);
    	if(lx >= m_width)
    		lx = m_width-1;
    	if(lx < 0)
    		lx = 0;
    		
		int lz = (int)Mathf.Floor(pos.z);
    	if(lz >= m_depth)
    		lz = m_depth-1;
    	if(lz < 0)
    		lz = 0;
    		
    	lx += lz*m_width;
    	return lx;
    }

	/// <summary>
	/// Unlike PosToCacheIndex, this method does not clamp. The building's position must therefore
	/// fall inside the grid, or the computed index leaves the range of m_buildingsByTile.
	/// </summary>
	private void AddTileCache(TerritoryBuildingObject building) {
		Vector3 pos = building.m_pos + CACHE_TILE_OFFSET;
		pos /= CACHE_TILE_WIDTH;
		
		int x = (int)Mathf.Floor(pos.x);
		int z = (int)Mathf.Floor(pos.z);
		int lx = x + (z*m_width);
		m_buildingsByTile[lx].Add(building);
	}
	
    /// <summary>
    /// Sorts the given emitters into m_emittersByTile, which GetLocalEmitters reads, so this must
    /// run after Load has created the tile lists. Column and row values above 8 are capped at 8,
    /// and lower values pass through unchanged.
    /// </summary>
    public void AddEmittersTileCache(List<TerritoryBuildingObject> emitters) {
    	int count = emitters.Count;
    	for (int i = 0; i < count; i++) {
    		TerritoryBuildingObject building = emitters[i];
			Vector3 pos = building.m_pos + CACHE_TILE_OFFSET;
			pos /= CACHE_TILE_WIDTH;

			int x = (int)Mathf.Floor(pos.x);
			int z = (int)Mathf.Floor(pos.z);
			if(x > 8)
				x = 8;
			if(z > 8)
				z = 8;
				
			int lx = x + (z*m_width);
    		m_emittersByTile[lx].Add(building);
    	}
    }
    
    /// <summary>
    /// Collects every building in the tiles that cover the square around center, then keeps only
    /// those within the radius. For example, with width 8, center (0,0,0) and radius 600, the
    /// corners map to tiles 0, 1 and 8, so tiles 0, 1, 8 and 9 are scanned.
    /// </summary>
    public List<TerritoryBuildingObject> GetBuildingsByRadius(Vector3 center, float radius) {
		List<TerritoryBuildingObject> lbuildings = new List<TerritoryBuildingObject>();
		
		int[] corners = new int[4];

		corners[0] = PosToCacheIndex(center + new Vector3(-radius, 0.0f, -radius));
		corners[1] = PosToCacheIndex(center + new Vector3( radius, 0.0f, -radius));
		corners[2] = PosToCacheIndex(center + new Vector3(-radius, 0.0f,  radius));
		
		// Both corner indices lie in the same row, so their difference is the number of columns
		// spanned minus one, and the inner loop covers gatherWidth+1 tiles.
		int gatherWidth = corners[1] - corners[0];

		for(int gz = corners[0]; gz <= corners[2]; gz += m_width) {
			for(int gx = 0; gx <= gatherWidth; gx++) {
				int index = gz + gx;
				lbuildings.AddRange(m_buildingsByTile[index]);
			}
		}

		List<TerritoryBuildingObject> buildings = new List<TerritoryBuildingObject>();
		// Comparing squared distances avoids a square root. The distance includes y, and a
		// building exactly at the radius is left out.
		float radiusSq = radius*radius;
		
		foreach(TerritoryBuildingObject obj in lbuildings) {
			if((center - obj.m_pos).sqrMagnitude < radiusSq)
				buildings.Add(obj);
		}
		
    	return buildings;
    }
    
    /// <summary>
    /// Divides the raw position by the tile width without adding CACHE_TILE_OFFSET. It then gathers
    /// the 2x2 block (x,z), (x+1,z), (x+1,z+1), (x,z+1) and skips tiles outside the grid. The
    /// cached list itself is returned, so changes a caller makes show up in later calls.
    /// </summary>
    public List<TerritoryBuildingObject> GetLocalEmitters(Vector3 pos) {
    	pos /= CACHE_TILE_WIDTH;
    
    	int x = (int)Mathf.Floor(pos.x);
    	int z = (int)Mathf.Floor(pos.z);

    	int index = 0;
    	// The +1 shifts let a position one tile below zero map to a non-negative slot. For
    	// example, (1500, 0, 300) with width 8 gives x = 1 and z = 0, so the slot is 1*9+2 = 11.
    	// The slot must stay below 100.
    	int cacheIndex = ((z+1)*(m_width+1)) + (x+1);
    	
    	if(eCache[cacheIndex] != null)
    		return eCache[cacheIndex];

		List<TerritoryBuildingObject> emitters = new List<TerritoryBuildingObject>();
    	if(x >= 0 && z >= 0 && x < m_width && z < m_depth) {
	    	index = x + (z*m_width);
    		emitters.AddRange(m_emittersByTile[index]);
    	}
    	
    	x+=1;
    	if(x >= 0 && z >= 0 && x < m_width && z < m_depth) {
	    	index = x + (z*m_width);
    		emitters.AddRange(m_emittersByTile[index]);
    	}
    	
    	z+=1;
    	if(x >= 0 && z >= 0 && x < m_width && z < m_depth) {
	    	index = x + (z*m_width);
    		emitters.AddRange(m_emittersByTile[index]);
    	}
    	
    	x-=1;
    	if(x >= 0 && z >= 0 && x < m_width && z < m_depth) {
	    	index = x + (z*m_width);
    		emitters.AddRange(m_emittersByTile[index]);
    	}

    	eCache[cacheIndex] = emitters;
    	return emitters;
    }

	/// <summary>
	/// Attaches the building to the first pooled mesh that matches its lit state and max_size, has
	/// fewer than 60000 vertices, and has the chosen template in its own list; then it stops. If no
	/// mesh matches, nothing is attached. The building is not appended to m_buildings here.
	/// </summary>
	public void Add(TerritoryBuildingObject building, int presetIndex = -1) {
		CreateBuilding thisBuilding = building.m_UnityObject;
		byte type = building.m_type;

		// The four range fields are set to 0xffff before the building is attached to a mesh.
		// Remove later reads these fields to shift the ranges of sibling buildings.
		building.m_startVertex = 0xffff;
		building.m_endVertex = 0xffff;
		building.m_startPolygon = 0xffff;
		building.m_endPolygon = 0xffff;
		building.m_cached_emitters.Clear();
		building.m_cached_receivers.Clear();

		bool emitter = building.m_emitter;
		CreateCloneBuilding newCloneBuilding = thisBuilding.GetComponent<CreateCloneBuilding>();

		for(int i = 0; i < m_meshList.Count; i++) {
			GameObject mesh = m_meshList[i];
			
			if(null == mesh)
				continue;
				
			CreateCloneBuilding cloneBuilding = mesh.GetComponent<CreateCloneBuilding>();
			if(null == cloneBuilding || cloneBuilding.m_lit != emitter || cloneBuilding.max_size != newCloneBuilding.max_size || cloneBuilding.GetVertexCount() >= 60000)
				continue;

			// Seeding Unity's global generator with the building's seed makes the template choice
			// repeat for the same seed, and it also resets that shared generator's state. Rounding
			// can reach the template count, so the clamp is needed: with 4 templates, a value of
			// 0.9 gives 3.6, which rounds to 4 and is clamped to 3.
			UnityEngine.Random.seed = building.m_seed;
			int v = (int)Mathf.Round(UnityEngine.Random.value*newCloneBuilding.m_templates.Count);
			if(v >= newCloneBuilding.m_templates.Count)
				v = newCloneBuilding.m_templates.Count-1;

			// A presetIndex that is in range overrides the random choice.
			if(presetIndex >= 0 && presetIndex < newCloneBuilding.m_templates.Count)
				v = presetIndex;

			GameObject template = newCloneBuilding.m_templates[v];
			int index = cloneBuilding.m_templates.IndexOf(template);

			// The chosen template must also appear in this mesh's own template list; if it does
			// not, the next mesh is tried.
			if(0 > index)
				continue;

			CreateCloneBuilding clonedBuilding = cloneBuilding;
			clonedBuilding.m_choosePreset = v;
			clonedBuilding.m_color = Color.gray * 0.1f;

			clonedBuilding.AddBuilding(building);

			// An emitter's range times 100 gives a square half-width r; for example, a range of
			// 1.5 gives r = 150. Every building in m_buildings within r on both x and z reapplies
			// the whole emitter list. A non-emitter only takes light from the current emitters.
			if(emitter) {
				building.m_lightColor = Color.white;
				building.m_light_pos = building.CalcLightPos();
				float r = building.m_light_range*100.0f;
				m_emitters.Add(building);
				for (int j = 0; j < m_buildings.Count; j++) {
					TerritoryBuildingObject checker = m_buildings[j];
					float dx = Mathf.Abs(checker.m_pos.x - building.m_pos.x);
					if(dx > r)
						continue;
					float dz = Mathf.Abs(checker.m_pos.z - building.m_pos.z);
					if(dz > r)
						continue;
					checker.ApplyLights(m_emitters);
				}
			} else {
				building.ApplyLights(m_emitters);
			}
			break;
		}
	}
	
	/// <summary>
	/// Drops the building from m_emitters and from every building's cached emitter and receiver
	/// lists, and reapplies cached emitters wherever it had been one. It does not remove the
	/// building from m_buildings or from the tile lists.
	/// </summary>
	public void Remove(TerritoryBuildingObject building) {
		byte type = building.m_type;
		
		m_emitters.Remove(building);
		
		int vert_start = building.m_startVertex;
		// Buildings sharing the same Unity object that start after the removed one move down by
		// its counts. For example, if the removed building spans vertices 100 to 160, a sibling
		// starting at 200 moves to 140.
		int vert_count = building.m_endVertex - vert_start;
		int poly_start = building.m_startPolygon;
		int poly_count = building.m_endPolygon - poly_start;
		
 		for(int i = 0; i < m_buildings.Count; i++) {
 			TerritoryBuildingObject checker = m_buildings[i];
			if(checker.m_cached_emitters.Remove(building)) {
				checker.ApplyCachedEmitters();
			}
			checker.m_cached_receivers.Remove(building);

			if (checker.m_UnityObject != building.m_UnityObject)
				continue;

			if(checker.m_startVertex > vert_start) {
				checker.m_startVertex -= (ushort)vert_count;
				checker.m_endVertex -= (ushort)vert_count;
			}
			
			if(checker.m_startPolygon > poly_start) {
				checker.m_startPolygon -= (ushort)poly_count;
				checker.m_endPolygon -= (ushort)poly_count;
			}
			m_buildings[i] = checker;
 		}
	}

    /// <summary>
    /// These getters return the internal lists and array themselves, so changes a caller makes
    /// alter the map's state.
    /// </summary>
    public List<List<ushort>> GetIntersections() { return m_intersections; }

    public List<Vector2> GetRoadVerts() { return m_roadVerts; }

    public int GetWidth() { return m_width; }

    public int GetDepth() { return m_depth; }

    public ushort[] GetMap() { return m_map; }

    public List<TerritoryBuildingObject> GetBuildings() { return m_buildings; }

    public List<TerritoryBuildingObject> GetBuildingsByTile(int tileIndex) { return m_buildingsByTile[tileIndex]; }

    public List<TerritoryBuildingObject> GetEmittersByTile(int tileIndex) { return m_emittersByTile[tileIndex]; }

    public List<TerritoryBuildingObject> GetBuildingsByType(TerritoryBuildingObject.Building type) { return m_buildingsByType[(int)type]; }
    
    /// <summary>
    /// Add and CommitLights iterate whichever list is set here.
    /// </summary>
    public void SetMeshList(List<GameObject> meshList) {
		m_meshList = meshList;
	}
	
	/// <summary>
	/// Keeps the caller's list rather than a copy: Add appends to it and Remove removes from it.
	/// </summary>
	public void SetEmitters(List<TerritoryBuildingObject> emitters) {
		m_emitters = emitters;
	}
	
	/// <summary>
	/// Every non-null mesh in the list is expected to carry a CreateBuilding component; the mesh is
	/// rebuilt before its colours are updated.
	/// </summary>
	public void CommitLights() {
		foreach(GameObject mesh in m_meshList) {
			if(null == mesh)
				continue;
			CreateBuilding cb = mesh.GetComponent<CreateBuilding>();
			cb.UpdateMesh();
			cb.UpdateColor();
		}
	}

    public bool IsValid() { return m_valid; }

	/// <summary>
	/// Appends the id in lowercase hexadecimal; for example, 255 becomes "ff" followed by ".map9".
	/// </summary>
	public string DownloadUrl(long mapId) {
		string url = TerritoryMapSettings.MapBase + mapId.ToString("x") + ".map9";
		return url;
	}

    /// <summary>
    /// Rejects a null buffer or one shorter than 83 bytes. Lists filled by an earlier load are not
    /// cleared, so loading again on the same instance appends to them.
    /// </summary>
    public void Load(byte[] bytes) {
        m_valid     = false;
        m_offset    = 0;
        m_bytes     = bytes;

        if (m_bytes == null)
            return;

        if (m_bytes.Length < 83)
            return;

        // The && stops at the first section that fails. ReadTileMap must come before ReadBuildings
        // because AddTileCache indexes the per-tile lists it creates.
        if (ReadHeader()
         && ReadTileMap()
         && ReadBuildings()
         && ReadRoadVerts()
         && ReadIntersections()
        ) {
            m_valid = true;
        }
        m_bytes = null;

        // After a successful load, the first BARON building, if there is one, gets a 512 by 512
        // footprint and is moved by -10 on x and +26 on z.
        if (m_valid) {
            List<TerritoryBuildingObject> lBuildings = GetBuildingsByType(TerritoryBuildingObject.Building.BARON);
            if (lBuildings.Count > 0) {
                TerritoryBuildingObject obj = lBuildings[0];
                obj.m_dim.x = obj.m_dim.z = 512.0f;
                obj.m_pos.x = obj.m_pos.x - 10.0f;
                obj.m_pos.z = obj.m_pos.z + 26.0f;
            }
        }
    }

    /// <summary>
    /// Prefixes a slash and loads through LoadBinaryFile; exceptions from a missing file or entry
    /// propagate to the caller.
    /// </summary>
    public void Load(string fileName) {
        Load(LoadBinaryFile("/"+fileName));
    }
    
    /// <summary>
    /// Needs at least one vertex, since it starts from verts[0]. The vector's y is treated as world
    /// z.
    /// </summary>
    private void ContourMinMax(List<Vector2> verts, out Vector2 min, out Vector2 max) {
    	min = max = verts[0];
    	
    	foreach(Vector2 v in verts) {
    		if(v.x < min.x) min.x = v.x;
    		if(v.y < min.y) min.y = v.y;
    		
    		if(v.x > max.x) max.x = v.x;
    		if(v.y > max.y) max.y = v.y;
    	}
	}
    
    /// <summary>
    /// Returns the centre of the bounding box, not the average of the vertices. For example, (0,0),
    /// (10,0) and (10,4) give (5, 0, 2).
    /// </summary>
    private Vector3 ContourCenter(List<Vector2> verts) {
    	Vector2 min, max;
    	min = new Vector2();
    	max = new Vector2();
    	ContourMinMax(verts, out min, out max);
    	
    	Vector3 center = new Vector3((min.x + max.x)/2.0f, 0.0f, (min.y + max.y)/2.0f);
    	return center;
    }
    
    /// <summary>
    /// Returns the size of the box with y fixed at 1; the same three points give (10, 1, 4).
    /// </summary>
    private Vector3 ContourDimensions(List<Vector2> verts) {
    	Vector2 min, max;
    	min = new Vector2();
    	max = new Vector2();
    	ContourMinMax(verts, out min, out max);
    	
    	Vector3 dims = new Vector3(max.x-min.x, 1.0f, max.y-min.y);
    	return dims;
    }
    

	/// <summary>
	/// In version 2, each entry holds a point-count byte, a 16-bit seed and four float pairs, and
	/// the fourth pair is read even when only three points are used. In version 3, the seed's high
	/// bit selects four points and coordinates are signed 16-bit. Other versions read no entries,
	/// and a tag mismatch does not stop reading.
	/// </summary>
	private bool ReadPolyBuildings() {
		uint tag  = ReadU32();
        bool pass = TagAssert(tag, "POLY");

        uint size = ReadU32();
        int  count  = (int)ReadU32();

		switch (m_version){
			case 2:
				for(int i=0; i<count; i++){
					TerritoryBuildingObject building = new TerritoryBuildingObject();
					
					building.m_type = (byte)TerritoryBuildingObject.Building.POLY;
                    int points          = ReadU8();
                    building.m_seed     = (int)ReadU16();

                    List<Vector2> verts = new List<Vector2>();
                    Vector2 point0      = new Vector2(ReadF32(), ReadF32());
                    Vector2 point1      = new Vector2(ReadF32(), ReadF32());
                    Vector2 point2      = new Vector2(ReadF32(), ReadF32());
                    Vector2 point3      = new Vector2(ReadF32(), ReadF32());

                    verts.Add(point0);
                    verts.Add(point1);
                    verts.Add(point2);

                    // In version 2 this throws only when all three points are equal, and the
                    // exception escapes Load.
                    if (point0 == point1 && point0 == point2)
                        throw (new Exception("Degenerate Poly on load"));

                    if (points > 3)
                        verts.Add(point3);

                    building.m_contour    = verts;
					building.m_pos        = ContourCenter(verts);

					// Makes the contour relative to its centre. For example, (0,0), (10,0) and
					// (10,4), centred at (5,2), become (-5,-2), (5,-2) and (5,2).
					for (int j=0; j < verts.Count; j++) {
						Vector2 a     = verts[j];
						a.x          -= building.m_pos.x;
						a.y          -= building.m_pos.z;
						verts[j]      = a;
					}

                    building.m_dim        = ContourDimensions(verts);
                    building.m_dim.y      = 1.0f;
					
					m_buildings.Add(building);
					AddTileCache(building);

                    if (null != m_buildingsByType[(int)building.m_type]) {
                        m_buildingsByType[(int)building.m_type].Add(building);
                    }
				}
				break;
			case 3:
				for(int i=0; i<count; i++){
					TerritoryBuildingObject building = new TerritoryBuildingObject();
					
					int points = 3;
					building.m_type = (byte)TerritoryBuildingObject.Building.POLY;
					building.m_seed = ReadU16();
					// The seed keeps the 0x8000 flag bit that selects four points.
					if((building.m_seed & 0x8000) != 0)
						points = 4;

					List<Vector2> verts = new List<Vector2>();

					Vector2 v0 = new Vector2((short)ReadU16(), (short)ReadU16());
					Vector2 v1 = new Vector2((short)ReadU16(), (short)ReadU16());
					Vector2 v2 = new Vector2((short)ReadU16(), (short)ReadU16());

					verts.Add(v0);
					verts.Add(v1);
					verts.Add(v2);

					// In version 3 this throws when v0 equals v1 or v2, which is stricter than the
					// version 2 check.
					if(v0 == v1 || v0 == v2)
						throw (new Exception("Degenerate Poly on load"));

					if(points > 3) {
						Vector2 v3 = new Vector2((short)ReadU16(), (short)ReadU16());
						verts.Add(v3);
					}

					building.m_contour = verts;
					building.m_pos = ContourCenter(verts);
					
						for(int j=0; j < verts.Count; j++) {
						Vector2 a = verts[j];
						a.x -= building.m_pos.x;
						a.y -= building.m_pos.z;
						verts[j] = a;
					}
					
					building.m_dim = ContourDimensions(verts);
					building.m_dim.y = 1.0f;
	
					m_buildings.Add(building);
					AddTileCache(building);

					if(null != m_buildingsByType[(int)building.m_type])
						m_buildingsByType[(int)building.m_type].Add(building);
				}
				break;
		}

		return pass;
    }

    /// <summary>
    /// Version 2 stores a 32-bit count followed by float pairs, while version 3 stores a 16-bit
    /// count followed by signed 16-bit pairs.
    /// </summary>
    private bool ReadRoadVerts() {
		if(m_version < 2)
			return true;
		
        uint tag  = ReadU32();
        bool pass = TagAssert(tag, "VERT");

        uint size = ReadU32();
        
		switch (m_version){
			case 2: {
				int  count  = (int)ReadU32();
		        for (int i = 0; i < count; ++i) {
					Vector2 vert = new Vector2(ReadF32(), ReadF32());
					m_roadVerts.Add(vert);
		        }
		        break;
		       }
	        case 3: {
				int  count  = (int)ReadU16();
		        for (int i = 0; i < count; ++i) {
					Vector2 vert = new Vector2((short)ReadU16(), (short)ReadU16());
					m_roadVerts.Add(vert);
		        }
		        break;
		       }
	    }
        return pass;
    }
    
    /// <summary>
    /// In version 2, each entry has four 32-bit slots, and indices not below count are dropped, so
    /// a row can hold fewer than four. In version 3, each entry has a length byte followed by that
    /// many 16-bit indices.
    /// </summary>
    private bool ReadIntersections() {
		if(m_version < 2)
			return true;
		
        uint tag  = ReadU32();
        bool pass = TagAssert(tag, "ISTN");

        uint size = ReadU32();
	
		switch (m_version){
			case 2: {
		        int count = (int)ReadU32();
		        for (int i = 0; i < count; i++) {
					List<ushort> intersection = new List<ushort>();
					for(int j=0; j<4; j++) {
						int index = (int)ReadU32();
						if(index < count)
							intersection.Add((ushort)index);
					}
			        m_intersections.Add(intersection);
		        }
		        break;
			   }
		    case 3: {
		        int count = (int)ReadU16();
		        for (int i = 0; i < count; i++) {
					int c = (int)ReadU8();
					List<ushort> intersection = new List<ushort>();
					while(c > 0) {
						--c;
						intersection.Add(ReadU16());
					}
			        m_intersections.Add(intersection);
		        }
		        break;
			   }
	    }
        return pass;
    }

    /// <summary>
    /// Versions 2 and 3 go on to the POLY section and return its result, so the BLDG tag check only
    /// decides the return value for versions 0 and 1. An unknown version fails the load. Each
    /// m_type must be below 15, the number of type lists the constructor creates.
    /// </summary>
    private bool ReadBuildings() {
        uint tag  = ReadU32();
        bool pass = TagAssert(tag, "BLDG");

        uint size = ReadU32();
        int  count  = (int)ReadU32();

        switch (m_version) {
            case 0:
                for (int i = 0; i < count; i++) {
                    TerritoryBuildingObject building = new TerritoryBuildingObject();
                    building.m_type = ReadU8();
                    building.m_seed = (int)ReadU32();
                    building.m_pos  = new Vector3(ReadF32(), ReadF32(), ReadF32());
                    // Version 0 records carry an extra 32-bit value here that is read and not
                    // stored.
                    uint num_gons   = ReadU32();
                    building.m_dim  = new Vector3(ReadF32(), ReadF32(), ReadF32());

                    m_buildings.Add(building);
					AddTileCache(building);
                    
                    if (null != m_buildingsByType[(int)building.m_type]) {
                        m_buildingsByType[(int)building.m_type].Add(building);
                    }
                }
                break;
            case 1:
                for (int i = 0; i < count; i++) {
                    TerritoryBuildingObject building = new TerritoryBuildingObject();
                    building.m_type = ReadU8();
                    building.m_seed = (int)ReadU32();
                    building.m_pos  = new Vector3(ReadF32(), ReadF32(), ReadF32());
                    building.m_dim  = new Vector3(ReadF32(), ReadF32(), ReadF32());

                    m_buildings.Add(building);
					AddTileCache(building);

                    if (null != m_buildingsByType[(int)building.m_type]) {
                        m_buildingsByType[(int)building.m_type].Add(building);
                    }
                }
                break;
            case 2:
                for (int i = 0; i < count; i++) {
                    TerritoryBuildingObject building = new TerritoryBuildingObject();
                    building.m_type = ReadU8();
                    building.m_seed = (int)ReadU32();
                    building.m_pos  = new Vector3(ReadF32(), 0.0f, ReadF32());
                    building.m_dim  = new Vector3(ReadF32(), 1.0f, ReadF32());

                    m_buildings.Add(building);
					AddTileCache(building);

                    if (null != m_buildingsByType[(int)building.m_type]) {
                        m_buildingsByType[(int)building.m_type].Add(building);
                    }
                }
                return ReadPolyBuildings();
            case 3:
                for (int i = 0; i < count; i++) {
                    TerritoryBuildingObject building = new TerritoryBuildingObject();
                    building.m_type = ReadU8();
                    building.m_seed = (int)ReadU16();
                    building.m_pos  = new Vector3((short)ReadU16(), 0.0f, (short)ReadU16());
                    // Version 3 stores footprint sizes as single bytes, so they range from 0 to
                    // 255.
                    building.m_dim  = new Vector3((float)ReadU8(), 1.0f, (float)ReadU8());

                    m_buildings.Add(building);
					AddTileCache(building);

                    if (null != m_buildingsByType[(int)building.m_type]) {
                        m_buildingsByType[(int)building.m_type].Add(building);
                    }
                }
                return ReadPolyBuildings();
			default:
				return false;
        }
        return pass;
    }

    /// <summary>
    /// Reads a 16-bit width and depth, then width times depth tile values in row-major order, and
    /// adds one building list and one emitter list per tile.
    /// </summary>
    private bool ReadTileMap() {
        uint tag  = ReadU32();
        bool pass = TagAssert(tag, "TMAP");

        uint size = ReadU32();
        m_width   = ReadU16();
        m_depth   = ReadU16();
        m_map     = new ushort[m_width * m_depth];

        for (int i=0, e=m_map.Length; i<e; i++){
            m_map[i] = ReadU16();
            
            m_buildingsByTile.Add(new List<TerritoryBuildingObject>());
            m_emittersByTile.Add(new List<TerritoryBuildingObject>());
        }

        return pass;
    }

    /// <summary>
    /// After the tag, size and version, 12 more bytes are skipped, so the header takes 24 bytes.
    /// </summary>
    private bool ReadHeader() {
        uint tag  = ReadU32();
    	bool pass = TagAssert(tag, "TTMF");
        uint size = ReadU32();

        m_version = ReadU32();

        m_offset += 12;
        return pass;
    }

    /// <summary>
    /// Reinterprets the four bytes as an IEEE float; for example, 0x3F800000 gives 1.0.
    /// </summary>
    private float ReadF32() {
        float[] newFloatBuf = new float[1];
        uint[]  newIntBuf   = new uint[1];
        newIntBuf[0]        = ReadU32();
        Buffer.BlockCopy(newIntBuf, 0, newFloatBuf, 0, sizeof( float ));
        return newFloatBuf[0];
    }

    /// <summary>
    /// Reads little-endian: the bytes 01 00 00 00 give 1. Reading past the end throws an index
    /// exception, which escapes Load.
    /// </summary>
    private uint ReadU32() {
        uint retVal  = (uint)m_bytes[m_offset + 0];
        retVal      |= (uint)m_bytes[m_offset + 1] << 8;
        retVal      |= (uint)m_bytes[m_offset + 2] << 16;
        retVal      |= (uint)m_bytes[m_offset + 3] << 24;
        m_offset    += 4;
        return retVal;
    }

    /// <summary>
    /// Reads little-endian: 34 12 gives 0x1234. Callers cast to short to get signed values, so
    /// 0xFFFF becomes -1.
    /// </summary>
    private ushort ReadU16() {
        ushort retVal  = (ushort)m_bytes[m_offset + 0];
        retVal        |= (ushort)(m_bytes[m_offset + 1] << 8);
        m_offset      += 2;
        return retVal;
    }

    private byte ReadU8() {
        byte retVal = m_bytes[m_offset];
        m_offset++;
        return retVal;
    }

    /// <summary>
    /// The first character is compared with the lowest byte, so the tag matches the four characters
    /// in file order.
    /// </summary>
    private bool TagAssert(uint tag, string name) {
        bool ret = true;
        if (name[0] != ((tag >>  0) & 0xFF)) ret = false;
        if (name[1] != ((tag >>  8) & 0xFF)) ret = false;
        if (name[2] != ((tag >> 16) & 0xFF)) ret = false;
        if (name[3] != ((tag >> 24) & 0xFF)) ret = false;
        return ret;
    }
    
    protected string GetLocalFilePath( string url ) {
		string path = url;
		if ( !url.Contains( "file:///" ) )
			path = Application.streamingAssetsPath + url.ToLower();
		else
			path = url;

		path = path.Replace( '\\', '/' );

		if ( Application.platform == RuntimePlatform.Android ) {
			int virtualIndex = path.IndexOf( "assets" );
			path = path.Substring( virtualIndex );
		} else
			path = path.Replace( "file:///", string.Empty );

		return path;
	}

    /// <summary>
    /// On Android, the package at Application.dataPath is opened as a zip archive and the entry is
    /// read; a missing entry or a short read throws. Other platforms read the file directly.
    /// </summary>
    protected byte[] LoadBinaryFile(string fileName) {
    	byte[] ret = null;
    	string path= GetLocalFilePath( fileName );

		if ( Application.platform == RuntimePlatform.Android ) {
			using( FileStream fs = new FileStream( Application.dataPath, FileMode.Open, FileAccess.Read ) ) {
				using( ZipFile zf = new ZipFile( fs ) ) {
					ZipEntry zipEntry = zf.GetEntry( path );
					if ( zipEntry == null )
						throw new Exception( path + " not found in Zip" );

					using( Stream s = zf.GetInputStream( zipEntry ) ) {
						int size = (int)s.Length;
						ret     = new byte[size];
						int bytesRead = s.Read( ret, 0, size );
						if ( bytesRead != size )
							throw new Exception( "file stream error" );
					}
				}
			}
		} else {
    		ret = File.ReadAllBytes(path);
		}
     	return ret;
    }
    
    /// <summary>
    /// Each road vertex needs an intersection row. Keeping only pairs where i is less than index
    /// lists each edge once. The lights are returned to the caller and not added to the map.
    /// </summary>
    public List<TerritoryBuildingObject> CreateStreetLights() {
		Color lc = (Color)new Color32(179, 244, 255, 255);
		Color light = lc * 0.25f;
		List<TerritoryBuildingObject> emitters = new List<TerritoryBuildingObject>();
		
		if(IsValid()) {
			List<Vector2> road_list = new List<Vector2>();
			
	    	int vert_count = m_roadVerts.Count;
	    	for (int i = 0; i<vert_count; i++) {
		    	List<ushort> row = m_intersections[i];
				for (int j = 0; j < row.Count; j++) {
			    	int index = row[j];

			    	if (i < index) {
			    		Vector2 edge = new Vector2((float)i, (float)index);
			    		road_list.Add(edge);
			    	}
				}
			}

			foreach(Vector2 edge in road_list) {
				Vector2 a = m_roadVerts[(int)edge.x];
				Vector2 b = m_roadVerts[(int)edge.y];
				Vector2 v = b - a;
				float d = v.magnitude;
				// Lights are spaced about 50 units apart starting at a. For example, an edge of
				// length 120 gives count 2.4 and a 50-unit step, so lights go at 0, 50 and 100. A
				// zero-length edge gives count 0, so no light is placed.
				float count = d/50.0f;
				Vector2 step = v/count;
				Vector2 current = a;
				for(int i = 0; i < count; i++) {
					TerritoryBuildingObject light_building = new TerritoryBuildingObject();
					light_building.m_emitter = true;
					light_building.m_lightColor = light;
					light_building.m_light_range = 1.0f;
					light_building.m_pos = new Vector3(current.x, 0.0f, current.y);
					light_building.m_dim = new Vector3(1.0f, 1.0f, 1.0f);
					light_building.m_light_pos = light_building.m_pos*0.01f;
					emitters.Add(light_building);
					current += step;
				}
			}
		}
		
		return emitters;
    }
};
