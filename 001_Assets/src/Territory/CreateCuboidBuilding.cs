/*
 * Builds an open box over the building footprint: a top and four sides, with no bottom face. The
 * box height comes from the footprint, and m_dim.y is overwritten. Init calls MakeCubeBC when
 * m_barycentric is set, which Start always does, and MakeCube otherwise. MakeCubeBC uses
 * barycentric vertices and quads and then passes the top corners to GeoTopper. MakeCube uses plain
 * vertices and a randomised height. Both paths add vertices 0 to 3 as the top ring and 4 to 7 as
 * the bottom ring, so the quads index into that order.
 */
using UnityEngine;


public class CreateCuboidBuilding : CreateBuilding
{
	GeoTopper topper;

	public CreateCuboidBuilding()
	{
		topper = new GeoTopper(this);
	}

	void Start() 
	{
		m_barycentric = true;
	}

	public override void Init() 
	{
		if (m_building == null) { return; }
		if (m_barycentric) 
		{
			MakeCubeBC();
		}
		else
		{
			MakeCube();
		}
	}

	private void MakeCubeBC()
	{
		Vector3 bottomLeft = new Vector3(-m_building.m_dim.x*0.5f, 0, -m_building.m_dim.z*0.5f);
		Vector3 topRight = new Vector3(m_building.m_dim.x*0.5f, m_building.m_dim.y, m_building.m_dim.z*0.5f);

		bottomLeft *= import_scale;
		topRight *= import_scale;

		// width of x,z dimensions
		float ddz = topRight.z - bottomLeft.z;
		float ddx = topRight.x - bottomLeft.x;

		// top is halfway of one of the dimensions
		topRight.y = (topRight.z - bottomLeft.z)/2;
		// The narrower axis wins. With ddx 10 and ddz 6, y becomes 3.
		if (ddx < ddz) { topRight.y = (topRight.x - bottomLeft.x)/2; }


		// Doubling makes the height equal the narrower width, so the example gives 6.
		topRight.y*=2;

		BeginTriangleGroup();

		// 0 1
		// 4 5
		AddBaryVertex(bottomLeft.x, topRight.y, bottomLeft.z);
		AddBaryVertex(topRight.x, topRight.y, bottomLeft.z);
		AddBaryVertex(topRight.x, topRight.y, topRight.z);
		AddBaryVertex(bottomLeft.x, topRight.y, topRight.z);

		AddBaryVertex(bottomLeft.x, bottomLeft.y, bottomLeft.z);
		AddBaryVertex(topRight.x, bottomLeft.y, bottomLeft.z);
		AddBaryVertex(topRight.x, bottomLeft.y, topRight.z);
		AddBaryVertex(bottomLeft.x, bottomLeft.y, topRight.z);


		// The first quad is the top face, and the next four are the sides, each pairing two top
		// corners with the two bottom corners below them.
		AddBaryQuad(1,0,2,3);
		AddBaryQuad(0,1,4,5);
		AddBaryQuad(1,2,5,6);
		AddBaryQuad(2,3,6,7);
		AddBaryQuad(3,0,7,4);

		EndTriangleGroup();

		// add top piece
		Vector3 tp1 = new Vector3(bottomLeft.x, topRight.y, bottomLeft.z);
		// The two opposite top corners tell the topper the extent of the roof.
		Vector3 tp2 = new Vector3(topRight.x, topRight.y, topRight.z);

		topper.AddToppers(m_building, tp1, tp2, null);
	}


	private void MakeCube()
	{
		Vector3 bottomLeft = new Vector3(-m_building.m_dim.x*0.5f, 0, -m_building.m_dim.z*0.5f);
		Vector3 topRight = new Vector3(m_building.m_dim.x*0.5f, m_building.m_dim.y, m_building.m_dim.z*0.5f);

		bottomLeft *= import_scale;
		topRight *= import_scale;

		// top is halfway of one of the dimensions
		topRight.y = (topRight.z - bottomLeft.z)/2;
		// A coin flip chooses whether the base height comes from the z or the x width.
		if (m_random.value() < 0.5f) 
		{
			topRight.y = (topRight.x - bottomLeft.x)/2;
		}
		
		// some randomized height
		topRight.y += m_random.value()*topRight.y;

		BeginTriangleGroup();

		// 0 1
		// 4 5
		AddVertex(bottomLeft.x, topRight.y, bottomLeft.z);
		AddVertex(topRight.x, topRight.y, bottomLeft.z);
		AddVertex(topRight.x, topRight.y, topRight.z);
		AddVertex(bottomLeft.x, topRight.y, topRight.z);

		AddVertex(bottomLeft.x, bottomLeft.y, bottomLeft.z);
		AddVertex(topRight.x, bottomLeft.y, bottomLeft.z);
		AddVertex(topRight.x, bottomLeft.y, topRight.z);
		AddVertex(bottomLeft.x, bottomLeft.y, topRight.z);


		AddTriangles(1,0,2,3);
		AddTriangles(0,1,4,5);
		AddTriangles(1,2,5,6);
		AddTriangles(2,3,6,7);
		AddTriangles(3,0,7,4);

		EndTriangleGroup();
	}
}
