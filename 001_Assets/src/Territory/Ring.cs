/*
 * Builds a flat ring mesh in the XZ plane with outer radius 1 on Start, replaces the MeshFilter's
 * mesh with it and draws it on the Particles sorting layer.
 */
using UnityEngine;
using System.Collections.Generic;

public class Ring : MonoBehaviour
{
	public int m_segments = 20;
	public float m_thickness = 1.0f;

	private void Start ()
	{
		List<Vector3> verts = new List<Vector3>();
		List<int> tris = new List<int>();

		MakeRingVertsXZ(ref verts, 1.0f, m_segments);
		MakeRingTriangles(ref verts, ref tris);

		Mesh mesh = GetComponent<MeshFilter>().mesh;
		mesh.Clear();
		mesh.vertices = verts.ToArray();
		mesh.triangles = tris.ToArray();

		MeshRenderer mr = GetComponent<MeshRenderer>();
		mr.sortingLayerName = "Particles";
	}

	private void MakeRingTriangles(ref List<Vector3> verts, ref List<int> tris)
	{
		int i=0;

		// Vertices alternate outer (even index) and inner (odd index), and each step joins pair i
		// to pair i+2 with two triangles; with 20 segments i ends at 38 for the closing quad back
		// to vertices 0 and 1.
		for (; i < verts.Count - 2; i += 2)
		{
			tris.Add(i + 2);
			tris.Add(i + 0);
			tris.Add(i + 1);

			tris.Add(i + 1);
			tris.Add(i + 3);
			tris.Add(i + 2);
		}

		// the last pair that connections to the first set
		tris.Add(0);
		tris.Add(i + 0);
		tris.Add(i + 1);

		tris.Add(i + 1);
		tris.Add(1);
		tris.Add(0);
	}

	private void MakeRingVertsXZ(ref List<Vector3> verts, float radius, int num_segments)
	{
		float angle = (2.0f * Mathf.PI) / (float)num_segments;
		float s = Mathf.Cos(angle);
		float t = Mathf.Sin(angle);

		float d, x = radius, y = 0;
		float x2, y2;
		// m_thickness is a percentage of the radius, so 1.0 puts the inner edge at 0.99.
		float a = 1.0f - (m_thickness*0.01f);

		for (int i = 0; i < num_segments; i ++)
		{
			verts.Add( new Vector3 ( x, 0, y ) );

			x2 = x*a;
			y2 = y*a;
			verts.Add( new Vector3 ( x2, 0, y2 ) );

			// Rotates (x, y) by one segment angle with the precomputed cos and sin.
			d = x;
			x = s*x - t*y;
			y = t*d + s*y;
		}
	}
}
