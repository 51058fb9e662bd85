/*
 * On start, shifts each vertex of this object's mesh by a random non-negative amount per axis,
 * then writes the vertices back.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
 

public class WackyVerts : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		Mesh mesh = GetComponent<MeshFilter> ().mesh;
 
	    List<Vector3> verts = new List<Vector3>(mesh.vertices);
		Vector3 bounds = mesh.bounds.size;
		bounds *= 0.05f;
		// 0.05 minus its half leaves 2.5% of the size: a 10-wide mesh moves each x by 0 to 0.25.
		bounds = bounds - bounds/2.0f;
 
        for (int i=0; i < verts.Count; i++)
		{
 
            Vector3 vert = verts[i];

			vert.x += UnityEngine.Random.value * bounds.x;
            vert.y += UnityEngine.Random.value * bounds.y;
            vert.z += UnityEngine.Random.value * bounds.z;
 
            verts[i] = vert;
        }
 
        mesh.vertices = verts.ToArray();
    }
}
