/*
 * Builds a flat filled disc of radius 1 in the XZ plane at start and writes it into this object's
 * MeshFilter mesh. The disc is a center vertex plus m_segments rim vertices, each rim vertex the
 * previous one rotated by 2π/m_segments, joined by a triangle fan.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class Circle : MonoBehaviour 
{
	public int m_segments = 20;

	// Use this for initialization
	void Start()
	{
		List<Vector3> verts = new List<Vector3>();
		List<int> tris = new List<int>();
		
		MakeCircleVertsXZ(ref verts,1.0f,m_segments);
		MakeCircleTriangles(ref verts,ref tris);
		Mesh newMesh = GetComponent<MeshFilter>().mesh;
		newMesh.Clear();
		newMesh.vertices = verts.ToArray();
		newMesh.triangles = tris.ToArray();
	}

	
	private void MakeCircleTriangles(ref List<Vector3> verts, ref List<int> tris)
	{
		for(int i = 1; i<verts.Count; i++)
		{
			tris.Add(0);
			tris.Add (i);
			tris.Add(i+1);
		}
		// Wraps the fan: with 20 segments, the last triangle (0,20,21) becomes (0,20,1). With
		// m_segments 0 the list is empty and this index is -1.
		tris[tris.Count-1] = 1;//connect to the first vertex from the last
	}
	
	void MakeCircleVertsXZ(ref List<Vector3> verts, float radius, int num_segments)
	{
		float delta_angle = 2.0f*(float)Math.PI/num_segments;
		float cos_da = Mathf.Cos(delta_angle);
		float sin_da = Mathf.Sin(delta_angle);
		float prev_x;
		float current_x = radius;
		float current_z = 0.0f;
		verts.Add(Vector3.zero);//center
		for(int vertex = 0; vertex<num_segments; vertex++)
		{
			verts.Add(new Vector3(current_x,0.0f,current_z));
			prev_x = current_x;
			current_x = cos_da*current_x - sin_da*current_z;
			current_z = sin_da*prev_x + cos_da*current_z;
		}
	}
}
