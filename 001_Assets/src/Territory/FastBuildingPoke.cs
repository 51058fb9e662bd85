/*
 * Selects buildings by mouse click or tap. The screen point is projected onto the ground plane,
 * turned into a map tile, and checked against the bounds of the buildings on that tile. The new
 * hit is brightened and the earlier one restored. The map comes from TileCatalog and is fetched
 * again each frame until it is set; input is ignored until the map is valid.
 */
using UnityEngine;
using System.Collections.Generic;

public class FastBuildingPoke : MonoBehaviour {

	private Camera _camera;
	private TerritoryMap m_map;
	private TerritoryBuildingObject m_building;
	/// <summary>
	/// Horizontal plane at y = 0.
	/// </summary>
	private Plane m_groundPlane = new Plane(Vector3.up, Vector3.zero);

	// Use this for initialization
	void Start () {
		_camera = Camera.main;
		TileCatalog tiles = this.GetComponent<TileCatalog>();
		m_map = tiles.m_map;
	}
	
	// Update is called once per frame
	void Update () {	

		if (m_map != null) {
			if (m_map.IsValid()){
				CheckInput();
			}
		} else {
			TileCatalog tiles = this.GetComponent<TileCatalog>();
			m_map = tiles.m_map;
		}
	}

	void CheckInput()
	{
		Vector3 hitPos = new Vector3();
		bool didHit = false;

		// Check for left mouse click
		if( Input.GetMouseButtonDown(0) )
		{
			didHit = true;
			hitPos = Input.mousePosition;		
		}
		
		// Check for tap
		if( Input.touchCount > 0 )
		{
			// A touch that begins in the same frame as a click replaces the mouse position.
			Touch touch = Input.GetTouch(0);
			if( touch.phase == TouchPhase.Began )
			{
				hitPos = touch.position;
				didHit = true;
			}
		}
		
		if( didHit )
		{
			// Get screen position
			Ray ray = _camera.ScreenPointToRay( hitPos );
			float distance = 0f;

			if(m_groundPlane.Raycast(ray, out distance))
			{
				Vector3 pickPos = ray.GetPoint(distance);
				// Scales by 100 into map units, shifts by 512 and divides by 1024 to get tile
				// columns and rows. Example: x = 6 gives (600 + 512) / 1024 = 1.08, so column 1.
				Vector3 spos = pickPos * 100f;
				spos.x += 512;
				spos.z += 512;
				spos /= 1024.0f;
				int tile = (int)Mathf.Floor(spos.x);
				// Tile index is column + row * map width.
				tile += (int)Mathf.Floor( spos.z) * m_map.GetWidth();

				List<TerritoryBuildingObject> buildings = m_map.GetBuildingsByTile(tile);

				bool deselect = true;
				// Map units again, lifted one unit above the ground before the containment test.
				pickPos *= 100f;
				pickPos.y ++;

				foreach (TerritoryBuildingObject building in buildings){		

					// Emitter buildings cannot be picked.
					if (building.m_emitter)
						continue;

					Bounds bounds = building.GetBounds();
					bounds.center += building.m_pos;					

					if (bounds.Contains(pickPos))
					{
						deselect = false;
						if (m_building != null && m_building != building )
						{
							Deselect(m_building);
						}

						if (m_building != building)
						{
							m_building = building;
							Select( building );
						}		

						break;
					}		
				}	

				// A hit on no building clears the current selection.
				if ( deselect && m_building != null ){
					Deselect( m_building );					
					m_building = null;
				}		

			}				
		}
	}

	void Select(TerritoryBuildingObject building)
	{
		building.BrightenVerts(100f);
	}	

	void Deselect(TerritoryBuildingObject building)
	{
			building.ApplyCachedEmitters();
	}	

}
