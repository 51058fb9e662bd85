/*
 * Fills m_building's footprint with a grid of flat-topped boxes, one per 32-unit lot, each with a
 * random height in whole windows; Start calls Init, which sizes the grid and returns when either
 * axis holds less than one lot.
 */
using UnityEngine;
using ProBuilder2.MeshOperations;

public class CreateTinyPackBuilding : CreateBuilding
{
	private float window_size = 8f;
	private float pad = 2f;

	private float building_size = 32f;
	private int max_floors = 10;

	private int num_buildings_x = 0;
	private int num_buildings_z = 0;
	public CreateTinyPackBuilding (): base ()
	{
		
	}

	private void Start ()
	{
		Init ();


	}

	public override void Init ()
	{
		
		if (m_building == null) {
			return;
		}
		
		num_buildings_x = (int)(m_building.m_dim.x / building_size);
		num_buildings_z = (int)(m_building.m_dim.z / building_size);
		
		if (num_buildings_x < 1) {
			return;
		}
		if (num_buildings_z < 1) {
			return;
		}

		MakeCubeBC ();
	}

	private void MakeCubeBC ()
	{
		
	
		Vector3 m = new Vector3 (-m_building.m_dim.x / 2, 0, -m_building.m_dim.z / 2);
		Vector3 M = new Vector3 (m_building.m_dim.x / 2, m_building.m_dim.y, m_building.m_dim.z / 2);
	
		M.y = window_size * max_floors;
		m.y = 0;
		
		// Each box is its cell's width minus pad, centred in the cell: a 100-wide footprint gives
		// 3 cells of 33.3, so the first box spans -49 to -17.7.
		float padx = (m_building.m_dim.x / (float)num_buildings_x - pad) / 2;
		float padz = (m_building.m_dim.z / (float)num_buildings_z - pad) / 2;
		float stepx = m_building.m_dim.x / num_buildings_x;
		float stepz = m_building.m_dim.z / num_buildings_z;
		float minx = m.x;
		float minz = m.z;
		float maxheight = M.y;
		
		for (int i = 0; i < num_buildings_x; i++) {
			for (int j = 0; j < num_buildings_z; j++) {
				// Cells whose random value is at or below 0.1 stay empty.
				if (m_random.value () > 0.1f) {
					m.x = minx + stepx / 2 + i * stepx - padx;
					M.x = minx + stepx / 2 + i * stepx + padx;
					
					m.y = 0;
					M.y = maxheight;
					// Heights are multiples of window_size up to maxheight, and a zero height
					// skips the cell; every coordinate is reassigned before scaling, so
					// import_scale never compounds across cells.
					M.y = Mathf.Round (m_random.value () * maxheight / window_size) * window_size;
					if (M.y == m.y) {
						continue;
					}
					m.z = minz + stepz / 2 + j * stepz - padz;
					M.z = minz + stepz / 2 + j * stepz + padz;
					
					m *= import_scale;
					M *= import_scale;
					
					
					BeginTriangleGroup ();

					AddBaryVertex (m.x, M.y, m.z);
					AddBaryVertex (M.x, M.y, m.z);
					AddBaryVertex (M.x, M.y, M.z);
					AddBaryVertex (m.x, M.y, M.z);
					
					AddBaryVertex (m.x, m.y, m.z);
					AddBaryVertex (M.x, m.y, m.z);
					AddBaryVertex (M.x, m.y, M.z);
					AddBaryVertex (m.x, m.y, M.z);
					
					// Only the top and four walls are emitted; no bottom quad is added.
					AddBaryQuad (1, 0, 2, 3);
					AddBaryQuad (0, 1, 4, 5);
					AddBaryQuad (1, 2, 5, 6);
					AddBaryQuad (2, 3, 6, 7);
					AddBaryQuad (3, 0, 7, 4);

					EndTriangleGroup ();
				}
			}
		}
	}
}
