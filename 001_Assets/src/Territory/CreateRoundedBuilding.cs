/*
 * Builds an elliptical prism building. MakeBuilding turns m_building's bounds into window units to
 * pick a random floor count, then passes an origin-centred box to AddFacesBC when m_barycentric is
 * set (Start sets it), or to AddFaces otherwise. Both scale back to world size, place paired top
 * and bottom vertices around an ellipse, cap the top with a fan from vertex 0 and add one wall
 * quad per vertex pair.
 */
using UnityEngine;
using System.Collections.Generic;

public class CreateRoundedBuilding : CreateBuilding
{
	private float window_size = 8f;

	private Bounds m_bounds = new Bounds ();
	
	private int foot_print_width = 16;
	private int foot_print_depth = 16;

	private int min_width = 2;
	private int min_depth = 2;
	private int max_floors = 15;


	private class IntVector3
	{
		public int x, y, z;

		public IntVector3 (int ix, int iy, int iz)
		{
			x = ix;
			y = iy;
			z = iz;
		}
	}

	private class IntVector4
	{
		public int x, y, z, w;

		public IntVector4 (int ix, int iy, int iz, int iw)
		{
			x = ix;
			y = iy;
			z = iz;
			w = iw;
		}
	}

	private GeoTopper topper;

	public CreateRoundedBuilding (): base ()
	{
		topper = new GeoTopper (this);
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

		m_bounds = m_building.GetBounds ();
		if (m_bounds.size.x < window_size * min_width) {
			return;
		}
		if (m_bounds.size.z < window_size * min_depth) {			
			return;
		}

		// After this divide, sizes count windows, so the int casts truncate to whole windows.
		m_bounds.min /= window_size;
		m_bounds.max /= window_size;

		foot_print_width = (int)m_bounds.size.x;
		foot_print_depth = (int)m_bounds.size.z;


		// Floors scale with footprint area, cap at max_floors, then lose up to half at random and
		// round down: 5 by 3 windows gives 7.5, and a random 0.4 removes 1.5, leaving 6.
		float floor_count = foot_print_width * foot_print_depth * 0.5f;

		if (floor_count > max_floors) {
			floor_count = max_floors;
		}
		floor_count -= m_random.value () * (floor_count / 2f);              // randomly reduce height
		floor_count = Mathf.Floor (floor_count);

		Bounds bounds = new Bounds (new Vector3 (0, floor_count / 2f, 0), new Vector3 (foot_print_width, floor_count, foot_print_depth));

		if (m_barycentric) {
			AddFacesBC (bounds);
		} else {
			AddFaces (bounds);
		}
	}

	private void AddFaces (Bounds b)
	{
	
		Vector3 m = new Vector3 ();
		m = b.min;
		Vector3 M = new Vector3 ();
		M = b.max;
		

		
		m *= window_size;
		M *= window_size;
		
		m *= import_scale;
		M *= import_scale;
		
		float radiusx = (M.x - m.x) / 2f;
		float radiusz = (M.z - m.z) / 2f;


		// use a fixed side count for each geo to get some consistency


		int side_count = 16;
		int	max_vertex = side_count <<1;

		// The angle step is 2π/divs, with divs between side_count and twice that, so the vertices
		// sweep between half and all of the ellipse; offset rotates the start, and the wrapped
		// last quad closes any gap with a straight wall.
		float divs = (float)(side_count + (side_count * m_random.value ()));
		int offset = (int)(side_count * m_random.value ());

		BeginTriangleGroup ();
		int side_count_2 = side_count - 2;


		for (int j = 0; j < side_count; j++) {
			float a = (2 * Mathf.PI * ((float)j + offset)) / divs;
			float x = radiusx * Mathf.Cos (a);
			float z = radiusz * Mathf.Sin (a);
			AddVertex (x, M.y, z);
			AddVertex (x, m.y, z);

			int jj = j << 1;

			// Even indices are top vertices and odd ones bottom; a fan over n top vertices needs n
			// minus 2 triangles, so the last two steps add none, and the modulo wraps the last
			// quad back to vertices 0 and 1.
			if (j < side_count_2) {
				AddTriangle (0, (jj + 4) % max_vertex, (jj + 2) % max_vertex);
			}
			
			AddTriangles ((jj + 2) % max_vertex, (jj + 3) % max_vertex, jj % max_vertex, (jj + 1) % max_vertex);
		}

		EndTriangleGroup ();


	}

	private void AddFacesBC (Bounds b)
	{
		Vector3 m = new Vector3 ();
		m = b.min;
		Vector3 M = new Vector3 ();
		M = b.max;



		m *= window_size;
		M *= window_size;
		
		m *= import_scale;
		M *= import_scale;
		
		float radiusx = (M.x - m.x) / 2f;
		float radiusz = (M.z - m.z) / 2f;
		
		// use a fixed side count for each geo to get some consistency
		
		int side_count = 15;
		int max_vertex = side_count << 1;

		float divs = (float)(side_count + (side_count * m_random.value ()));
		int offset = (int)(side_count * m_random.value ());

		BeginTriangleGroup ();

		List<IntVector3> tris;
		tris = new List<IntVector3> ();
		List<IntVector4> quads;
		quads = new List<IntVector4> ();


		for (int j = 0; j < side_count; j++) {
			float a = (2 * Mathf.PI * ((float)j + offset)) / divs;
			float x = radiusx * Mathf.Cos (a);
			float z = radiusz * Mathf.Sin (a);
			AddBaryVertex (x, M.y, z);
			AddBaryVertex (x, m.y, z);

			int jj = j << 1;
			tris.Add (new IntVector3 (0, (jj + 4) % max_vertex, (jj + 2) % max_vertex));
			quads.Add (new IntVector4 ((jj + 2) % max_vertex, (jj + 3) % max_vertex, jj % max_vertex, (jj + 1) % max_vertex));
		}

		// Dropping two entries leaves 13 fan triangles for 15 top vertices; the first and last go
		// out through AddBaryTriangle with rotated vertex order and are then removed, so
		// AddBaryTri1E receives only the inner 11.
		tris.RemoveAt (tris.Count - 1);
		tris.RemoveAt (tris.Count - 1);

		IntVector3 tri = tris [0];
		AddBaryTriangle (tri.z, tri.x, tri.y);
		tri = tris [tris.Count - 1];
		AddBaryTriangle (tri.y, tri.z, tri.x);

		tris.RemoveAt (tris.Count - 1);
		tris.RemoveAt (0);

		foreach (var t in tris) {

			AddBaryTri1E (t.x, t.y, t.z);
		}
		foreach (var q in quads) {

			AddBaryQuad2E (q.x, q.y, q.z, q.w);
		}
		
		EndTriangleGroup ();
	}

}
