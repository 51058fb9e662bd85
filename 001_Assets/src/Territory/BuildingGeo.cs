/*
 * Holds one batch of generated mesh data: parallel vertex, colour and barycentric lists, ushort
 * triangle indices, and the buildings in the batch.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuildingGeo{
	
	public List<Vector3> Vertices = new List<Vector3>();
	public List<ushort> Triangles = new List<ushort>();
	public List<Color> Colors = new List<Color>();			
	public List<Vector4> Barycentric = new List<Vector4>();	
	public List<TerritoryBuildingObject> m_buildings = new List<TerritoryBuildingObject>();
}
