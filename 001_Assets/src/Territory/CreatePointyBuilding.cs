/*
 * Builds a box-shaped building mesh with a pointed roof from m_building's bounds. Init calls
 * MakeBuilding, which uses AddFacesBC when m_barycentric is set (Start sets it) and AddFaces
 * otherwise. Both paths compute the same heights and vertex layout and differ only in the vertex
 * and face calls they make. A footprint narrower than two windows in x or z yields no geometry.
 */
using UnityEngine;

public class CreatePointyBuilding : CreateBuilding
{
	private float window_size = 8f;

	private int min_width = 2;
	private int min_depth = 2;
	private int min_height = 3;

	public CreatePointyBuilding (): base ()
	{

	}

	private void Start ()
	{
		m_barycentric = true;
	}

	public override void Init ()
	{

		if (m_building == null) {
			return;
		}
		MakeBuilding ();

	}

	private void MakeBuilding ()
	{

		if (m_barycentric) {
			AddFacesBC (m_building.GetBounds ());
		} else {
			AddFaces (m_building.GetBounds ());
		}
	}

	private void AddFaces (Bounds b)
	{
	
		Vector3 m = new Vector3 ();
		m = b.min;
		Vector3 M = new Vector3 ();
		M = b.max;


		// Wall height starts as half the depth, or half the width on a coin flip, then grows by a
		// random share of itself, landing between one and two times that half-extent.
		M.y = (M.z - m.z) / 2f;
		if (m_random.value () < 0.50f) {
			M.y = (M.x - m.x) / 2f;
		}
		M.y += m_random.value () * M.y;

		if (b.size.x < window_size * min_width) {
			return;
		}
		if (b.size.z < window_size * min_depth) {
			return;
		}


		// Dividing by window_size, clamping, then multiplying back keeps walls at least min_height
		// windows tall: a depth of 20 gives 10, say 15 after growth, and 15/8 = 1.875 is raised to
		// 3, so the walls stand 24 high.
		M /= window_size;

		if (M.y < min_height) {
			M.y = min_height;
		}
	
		M *= window_size;

		m *= import_scale;
		M *= import_scale;

		// Vertices 0 to 3 form the top ring and 4 to 7 the bottom ring, in matching corner order;
		// every face below indexes into this order.
		BeginTriangleGroup ();
		AddVertex (m.x, M.y, m.z);
		AddVertex (M.x, M.y, m.z);
		AddVertex (M.x, M.y, M.z);
		AddVertex (m.x, M.y, M.z);

		AddVertex (m.x, m.y, m.z);
		AddVertex (M.x, m.y, m.z);
		AddVertex (M.x, m.y, M.z);
		AddVertex (m.x, m.y, M.z);

		// With import_scale of 1, width 32 and depth 20 under 24-high walls give 52, which exceeds
		// 24, so the roof rises 12.
		float len = M.x - m.x + (M.z - m.z);
		if (len > M.y) {
			len = M.y / (float)2;
		}
		// A footprint over 1.5 times longer in x gets a ridge along x through vertices 8 and 9;
		// the mirrored case runs it along z; otherwise a single apex 8 over the centre makes a
		// four-sided pyramid.
		if (b.size.x > 1.5f * b.size.z) {

			AddVertex (m.x, M.y + len, (m.z + M.z) / 2f);
			AddVertex (M.x, M.y + len, (m.z + M.z) / 2f);
			AddTriangles (1, 0, 9, 8);
			AddTriangles (3, 2, 8, 9);
			AddTriangle (2, 1, 9);
			AddTriangle (0, 3, 8);
	
		} else if (b.size.z > 1.5f * b.size.x) {
			AddVertex ((m.x + M.x) / 2f, M.y + len, m.z);
			AddVertex ((m.x + M.x) / 2f, M.y + len, M.z);
			AddTriangles (2, 1, 9, 8);
			AddTriangles (0, 3, 8, 9);
			AddTriangle (1, 0, 8);
			AddTriangle (3, 2, 9);

		} else {
			AddVertex ((m.x + M.x) / 2f, M.y + len, (m.z + M.z) / 2f);
			AddTriangle (8, 1, 0);
			AddTriangle (8, 2, 1);
			AddTriangle (8, 3, 2);
			AddTriangle (8, 0, 3);
		
		}
		// Walls join each top corner pair to its bottom pair; no floor face is added.
		AddTriangles (0, 1, 4, 5);
		AddTriangles (1, 2, 5, 6);
		AddTriangles (2, 3, 6, 7);
		AddTriangles (3, 0, 7, 4);
		EndTriangleGroup ();
	}

	private void AddFacesBC (Bounds b)
	{

		Vector3 m = new Vector3 ();
		m = b.min;
		Vector3 M = new Vector3 ();
		M = b.max;


		M.y = (M.z - m.z) / 2f;
		if (m_random.value () < 0.50f) {
			M.y = (M.x - m.x) / 2f;
		}
		M.y += m_random.value () * M.y;

		if (b.size.x < window_size * min_width) {
			return;
		}
		if (b.size.z < window_size * min_depth) {
			return;
		}


		M /= window_size;

		if (M.y < min_height) {
			M.y = min_height;
		}
	
		M *= window_size;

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

		float len = M.x - m.x + (M.z - m.z);
		if (len > M.y) {
			len = M.y / (float)2;
		}
		if (b.size.x > 1.5f * b.size.z) {

			AddBaryVertex (m.x, M.y + len, (m.z + M.z) / 2f);
			AddBaryVertex (M.x, M.y + len, (m.z + M.z) / 2f);
			AddBaryQuad (1, 0, 9, 8);
			AddBaryQuad (3, 2, 8, 9);
			AddBaryTriangle (2, 1, 9);
			AddBaryTriangle (0, 3, 8);

		} else if (b.size.z > 1.5f * b.size.x) {
			AddBaryVertex ((m.x + M.x) / 2f, M.y + len, m.z);
			AddBaryVertex ((m.x + M.x) / 2f, M.y + len, M.z);
			AddBaryQuad (2, 1, 9, 8);
			AddBaryQuad (0, 3, 8, 9);
			AddBaryTriangle (1, 0, 8);
			AddBaryTriangle (3, 2, 9);

		} else {
			AddBaryVertex ((m.x + M.x) / 2f, M.y + len, (m.z + M.z) / 2f);
			AddBaryTriangle3 (8, 1, 0);
			AddBaryTriangle3 (8, 2, 1);
			AddBaryTriangle3 (8, 3, 2);
			AddBaryTriangle3 (8, 0, 3);

		}
		AddBaryQuad (0, 1, 4, 5);
		AddBaryQuad (1, 2, 5, 6);
		AddBaryQuad (2, 3, 6, 7);
		AddBaryQuad (3, 0, 7, 4);
		EndTriangleGroup ();
	}
}
