using UnityEngine;
using System.Collections.Generic;
using ProBuilder2.Common;			// pb_Object, pb_Vertex, pb_Face, ...
using ProBuilder2.MeshOperations;	// pb_Edge, pb_NormalTangentBitangent

/// <summary>
/// Builds a tower from boxes measured in windows. Blocks[0] is the first, narrowest and highest
/// tier; each later block is at least as wide and sits directly below the one before it.
/// </summary>
public class CreateBlockyBuilding:CreateBuilding
{
	GeoTopper topper;

	private int width_2;//int!
	private int depth_2;
	private Bounds m_bounds;
	private float window_size = 8.0f;
	
	private List<Bounds> Blocks = new List<Bounds>();
	
	private int foot_print_width = 16;//will be changed
	private int foot_print_depth = 16;//will be changed
	
	private int min_width = 2;//in windows
	private int min_depth = 2;
	
	private int tier_limit = 5;
	public int max_floors = 25;

	private int m_prev_vertex_index = -1;

	public CreateBlockyBuilding()
	{
		topper = new GeoTopper(this);
	}

	void Start()
	{
		m_barycentric = true;
	}
		
	public override CreateBuilding Copy()
	{
		CreateBlockyBuilding toReturn = new CreateBlockyBuilding();
		toReturn.m_color = m_color;
		return toReturn;
	}
	public override void Init()
	{
		if(m_building == null)
			return;
		tier_limit = 5;
		Blocks = new List<Bounds>();
		MakeBuilding();
	}

	void MakeBuilding()
	{
		m_bounds = m_building.GetBounds();
		// A footprint under 2 windows (16 units) on either axis gives no blocks, faces or toppers.
		if(m_bounds.size.x < window_size*min_width)
			return;
		if(m_bounds.size.z < window_size*min_depth)
			return;
		//convert to windows (each window facade is 8x8 units.
		m_bounds.min /= window_size;
		m_bounds.max /= window_size;

		foot_print_width = (int)m_bounds.size.x;
		foot_print_depth = (int)m_bounds.size.z;

		// Integer halves: a footprint of 5 windows gives 2, so blocks span at most -2..2.
		width_2 = foot_print_width/2;
		depth_2 = foot_print_depth/2;
		//make base brick
		float height = foot_print_width*foot_print_depth*0.5f;
		// Height in floors starts as half the footprint area: 4x6 windows gives 12, and with
		// m_random.value() at 0.5 it drops to 9.
		if(height > max_floors)
			height = max_floors; 
		height -= m_random.value() * (height*0.5f);
		height = Mathf.Floor(height);
		Bounds foundBounds = new Bounds(new Vector3(0,height/2.0f,0),
											new Vector3(min_width,height,min_depth));
		Bounds blockBounds = new Bounds();
		Vector3 newMax = new Vector3();
		Vector3 newMin = new Vector3();
		
		//repeat to keep on getting bigger
		while(tier_limit>0)
		{
			tier_limit--;
			if(MakeBlock(foundBounds, ref blockBounds))
			{
				foundBounds.Encapsulate(blockBounds);//expand the foot first
				newMax = foundBounds.max;
				// The shared top drops by floor(value*(top/2-1)+1): a top of 10 with value 0.5
				// loses 3 and becomes 7, which is also the next block's roof.
				newMax.y -= Mathf.Floor(m_random.value() *(newMax.y*0.5f - 1.0f)+1.0f);
				foundBounds.SetMinMax(foundBounds.min,newMax);//cut the foot because it's gotten smaller

				newMin = blockBounds.min;
				newMin.y = newMax.y;// we can't miss the bottom of new bounds, so we force normal to the previous height
				// The last tier always reaches the ground, however far the cuts went.
				if(tier_limit==0)
					newMin.y = 0;
				blockBounds.SetMinMax(newMin,blockBounds.max);//reset the bottom of new bounds
				Blocks.Add(blockBounds);
			}
		}

		//check that brick tower pieces are not mergeable (same dims until the top, for example)
		for (int i = Blocks.Count-1; i>0; i--)
		{
			// Walking backwards means RemoveAt never shifts an unvisited entry, and a merged block
			// is then compared with the one above it, so a run of equal columns collapses into
			// one.
			Bounds aboveBlock = Blocks[i-1];
			Bounds block = Blocks[i];
			// Exact float equality works because MakeBlock rounds every extent to whole windows.
			if(block.min.x == aboveBlock.min.x)
			{
				if(block.max.x == aboveBlock.max.x)
				{
					if(block.min.z == aboveBlock.min.z)
					{
						if(block.max.z == aboveBlock.max.z)//all are equal
						{
							aboveBlock.Encapsulate(block);
							Blocks[i-1] = aboveBlock;
							Blocks.RemoveAt(i);
						}						
					}
				}
			}
		}

		//add faces
		if(m_barycentric)
		{
			// The first block in the list, the top one, gets a full roof instead of ledge quads.
			m_prev_vertex_index = -1;

			foreach(Bounds block in Blocks)
			{
				AddFacesBC(block);
			}
		}
		else
		{
			foreach(Bounds block in Blocks)
			{
				AddFaces(block);
			}
		}

		// MakeBlock always returns true, so Blocks is not empty here. Blocks[0] is the top tier,
		// so the toppers go on its roof, scaled back to world units.
		Bounds bottomBlock = Blocks[0];
		Vector3 tb_min = new Vector3(bottomBlock.min.x,bottomBlock.max.y,bottomBlock.min.z)*(import_scale*window_size);
		Vector3 tb_max = new Vector3(bottomBlock.max.x,bottomBlock.max.y,bottomBlock.max.z)*(import_scale*window_size);
		topper.AddToppers(m_building, tb_min, tb_max);
	}

	#region BC adds
	void AddFacesBC(Bounds b)
	{
		Vector3 lower = new Vector3();
		lower = b.min;
		Vector3 upper = new Vector3();
		upper = b.max;

		lower *= window_size;
		upper *= window_size;
		lower *= import_scale;
		upper *= import_scale;


		//means that quads are going to be discarded in order
		//to make the grid get by strips
		int curr_vertex_index = BeginTriangleGroup();
	
		// IdentifyCase and the protrusion methods read group vertices 0 and 2 as the roof's min
		// and max corners, and they take vertex k+4 to lie below roof vertex k. Keep this order.
		AddBaryVertex(lower.x,upper.y,lower.z);//0 roof ix 0
		AddBaryVertex(upper.x,upper.y,lower.z);//1 index 1
		AddBaryVertex(upper.x,upper.y,upper.z);//2 index 2
		AddBaryVertex(lower.x,upper.y,upper.z);//3 index 3
				
		AddBaryVertex(lower.x,lower.y,lower.z);// upper left
		AddBaryVertex(upper.x,lower.y,lower.z);//up right
		AddBaryVertex(upper.x,lower.y,upper.z);//bottom right
		AddBaryVertex(lower.x,lower.y,upper.z);//bottom left (6)
		//index 0 - 7

		if(m_prev_vertex_index>=0)
		{
			// Below the top block, only the parts of this roof that stick out past the block above
			// get quads.
			SubtractGeoQuads(curr_vertex_index,m_prev_vertex_index);
		}
		else
		{
			AddBaryQuad(1,0,2,3);//roof is last (and counter clockwise)
		}
		
		AddBaryQuad2E(0,1,4,5);//1 (4 is all right)
		AddBaryQuad2E(1,2,5,6);//2
		AddBaryQuad2E(2,3,6,7);
		AddBaryQuad2E(3,0,7,4);//1

		EndTriangleGroup();
		
		m_prev_vertex_index = curr_vertex_index;
	}

	#endregion

	//NOTE: reference indices ([0-3]) are clockwise indices.
	//add quad and add triangles manage indices to be managed clockwise
	void AddFaces(Bounds b)
	{
		Vector3 lower = new Vector3();
		lower = b.min;
		Vector3 upper = new Vector3();
		upper = b.max;
		
		lower *= window_size;
		upper *= window_size;
		
		lower *= import_scale;
		upper *= import_scale;
		
		//means that quads are going to be discarded in order
		//to make the grid get by strips
		BeginTriangleGroup();
		
		AddVertex(lower.x,upper.y,lower.z);//0
		AddVertex(upper.x,upper.y,lower.z);//1
		AddVertex(upper.x,upper.y,upper.z);//2
		AddVertex(lower.x,upper.y,upper.z);//3
		
		AddVertex(lower.x,lower.y,lower.z);//upper left
		AddVertex(upper.x,lower.y,lower.z);//up right
		AddVertex(upper.x,lower.y,upper.z);//bottom right
		AddVertex(lower.x,lower.y,upper.z);//bottom left

		// Every block gets a full roof here, including the area under the block above.
		AddTriangles(1,0,2,3);//roof is last (and counter clockwise)
		
		AddTriangles(0,1,4,5);
		AddTriangles(1,2,5,6);
		AddTriangles(2,3,6,7);
		AddTriangles(3,0,7,4);
		EndTriangleGroup();
	}

	//min and max are in windows
	//foundBounds is the foot of the previous tower. Here we change this foot constraining it
	//toward one side
	//newBlock is the new block made up to be added to blocks, and become the new previous_foundBounds to
	//a new block.

	private bool MakeBlock(Bounds last, ref Bounds newBlock)
	{
		Vector3 minB = new Vector3();
		Vector3 maxB = new Vector3();
		newBlock.SetMinMax(last.min,last.max);
		minB = last.min;
		maxB = last.max;

		minB = newBlock.min;
		maxB = newBlock.max;

		//restrict edges
		minB.x -= Mathf.Round(m_random.value()*(width_2+minB.x));
		// Each side moves outward by a random share of its room to the footprint edge, rounded to
		// whole windows. For example, max.x 1 with width_2 4 and value 0.6 moves by round(1.8) =
		// 2, to 3.
		maxB.x += Mathf.Round(m_random.value()*(width_2 - maxB.x));
		minB.z -= Mathf.Round(m_random.value()*(depth_2+minB.z));
		maxB.z += Mathf.Round(m_random.value()*(depth_2 - maxB.z));

		//adjust to limits for when real size is odd
		if(minB.x<-width_2)
			minB.x = -width_2;
		if(maxB.x>width_2)
			maxB.x = width_2;
		if(minB.z<-depth_2)
			minB.z = -depth_2;
		if(maxB.z>depth_2)
			maxB.z = depth_2;
		
		newBlock.SetMinMax(minB,maxB);
		return true;
	}



	private void SubtractGeoQuads(int curr_vertex_index, int prev_vertex_index)
	{
		int type = IdentifyCase(curr_vertex_index,prev_vertex_index);
		switch (type)
		{
			case 0:
			//nothing
				break;
				
			case 1:
				OneProtrusion(curr_vertex_index,prev_vertex_index);
				break;
				
			case 2://two protrusions opposite faces
				OppositeProtrusion(curr_vertex_index,prev_vertex_index);
				break;
				
			case 3:
			case 4:
			case 5:
				MultiCornerProtrusion(curr_vertex_index,prev_vertex_index);
				break;
				
			default:
				break;
		}
	}

	/// <summary>
	/// Counts the sides where this block sticks out past the one above. It returns 0 for none, 1
	/// for one side, 2 for two opposite sides, 3 for two adjacent sides, 4 for three sides and 5
	/// for all four.
	/// </summary>
	private int IdentifyCase(int curr_vertex_index, int prev_vertex_index)
	{
		int to_Return = 0;
		int minBoundsCounter = 0;
		int maxBoundsCounter = 0;
		int zCounter = 0;

		Vector3 lowerPrev = Vertices[prev_vertex_index];
		Vector3 lowerCurr = Vertices[curr_vertex_index];
		Vector3 upperPrev = Vertices[prev_vertex_index+2];
		Vector3 upperCurr = Vertices[curr_vertex_index+2];

		//x getting lowest overlaps
		if(lowerCurr.x < lowerPrev.x)
		{
			minBoundsCounter++;
		}

		if(lowerCurr.z < lowerPrev.z)
		{
			zCounter++;
		}

		//get biggest overlaps
		if(upperCurr.x > upperPrev.x)
		{
			maxBoundsCounter++;
		}

		if(upperCurr.z > upperPrev.z)
		{
			zCounter++;
		}

		//indexing max cases
		to_Return = minBoundsCounter+maxBoundsCounter+zCounter;

		switch (to_Return)
		{
			case 0:
				return 0;
				
			case 1:
				return 1;
				
			case 2:
			//this case, is counted for different edges opposite at
			//opposite direction
				if(minBoundsCounter+maxBoundsCounter == zCounter)
				{
					return 3;//two in same direction. That's a single corner protrusion
				}
				return 2;	
				
			default:
			//depending on previous 2 cases, this will be bijective
				return to_Return+1;//3-5
		}
	}

	private void OneProtrusion(int curr_vertex_index, int prev_vertex_index)
	{
		Vector3 lowerPrev = Vertices[prev_vertex_index];
		Vector3 lowerCurr = Vertices[curr_vertex_index];
		Vector3 upperPrev = Vertices[prev_vertex_index+2];
		Vector3 upperCurr = Vertices[curr_vertex_index+2];

		// Turns local index k into the previous block's base vertex k. With prev 0 and curr 8 it
		// is -4, and 8-4 gives vertex 4.
		int inv_jump_index = prev_vertex_index - curr_vertex_index+4;

		if(lowerCurr.x < lowerPrev.x)
		{
			//north-negative-west
			AddBaryQuad(0+inv_jump_index,0,3+inv_jump_index,3);
			return;
		}

		if(upperCurr.x > upperPrev.x)
		{
			//north-positive-east
			AddBaryQuad(1,1+inv_jump_index,2,2+inv_jump_index);
			return;
		}

		// Case 1 means exactly one side sticks out, so if none of these tests match, max z is the
		// side.
		if(lowerCurr.z < lowerPrev.z)
		{
			//west-positive-north
			AddBaryQuad(1,0,1+inv_jump_index,0+inv_jump_index);
			return;
		}

			//west-negative-south
			AddBaryQuad(3,2,3+inv_jump_index,2+inv_jump_index);
			return;
	}
	private void OppositeProtrusion(int curr_vertex_index, int prev_vertex_index)
	{
		Vector3 lowerPrev = Vertices[prev_vertex_index];
		Vector3 lowerCurr = Vertices[curr_vertex_index];

		int inv_jump_index = prev_vertex_index - curr_vertex_index+4;
		
		// Case 2 is either both x sides or both z sides, so the min x test alone picks the pair.
		if(lowerCurr.x < lowerPrev.x)
		{
			//north-east
			AddBaryQuad(0+inv_jump_index,0,3+inv_jump_index,3);
			AddBaryQuad(1,1+inv_jump_index,2,2+inv_jump_index);

		}
		else//no way to exceed 2
		{
			//west-north
			AddBaryQuad(1,0,1+inv_jump_index,0+inv_jump_index);
			AddBaryQuad(3,2,3+inv_jump_index,2+inv_jump_index);
		}
	}
	private void CornerProtrusion(int curr_vertex_index, int prev_vertex_index)
	{
		Vector3 lowerPrev = Vertices[prev_vertex_index];
		Vector3 lowerCurr = Vertices[curr_vertex_index];
		
		int inv_jump_index = prev_vertex_index - curr_vertex_index+4;
		
		if(lowerCurr.x < lowerPrev.x)
		{
			if(lowerCurr.z < lowerPrev.z)
			{
				//north-east-west-positive-north
				AddBaryQuad(0+inv_jump_index,0,3+inv_jump_index,3);
				AddBaryQuad(1,0,1+inv_jump_index,0+inv_jump_index);
			}
			else
			{
				//north-east-west-south
				AddBaryQuad(0+inv_jump_index,0,3+inv_jump_index,3);
				AddBaryQuad(3,2,3+inv_jump_index,2+inv_jump_index);
			}

		}
		else
		{
			if(lowerCurr.z < lowerPrev.z)
			{
				//north-positive-east-west-north
				AddBaryQuad(1,1+inv_jump_index,2,2+inv_jump_index);
				AddBaryQuad(1,0,1+inv_jump_index,0+inv_jump_index);
			}
			else
			{
				//north-positive-east-west-negative-south
				AddBaryQuad(1,1+inv_jump_index,2,2+inv_jump_index);
				AddBaryQuad(3,2,3+inv_jump_index,2+inv_jump_index);
			}
		}
	}
	private void MultiCornerProtrusion(int curr_vertex_index, int prev_vertex_index)
	{
		Vector3 lowerPrev = Vertices[prev_vertex_index];
		Vector3 lowerCurr = Vertices[curr_vertex_index];
		Vector3 upperPrev = Vertices[prev_vertex_index+2];
		Vector3 upperCurr = Vertices[curr_vertex_index+2];

		int inv_jump_index = prev_vertex_index - curr_vertex_index+4;
		
		// Each side that sticks out gets its own ledge quad, and each side is tested
		// independently.
		if(lowerCurr.x < lowerPrev.x)
		{
			//west-negative-south
			AddBaryQuad2R(0,0+inv_jump_index,0,3+inv_jump_index,3);
		}

		if(upperCurr.x > upperPrev.x)
		{
			//west-positive-north
			AddBaryQuad2R(0,1,1+inv_jump_index,2,2+inv_jump_index);
		}

		if(lowerCurr.z < lowerPrev.z)
		{
			//north-east
			AddBaryQuad2R(1,1,0,1+inv_jump_index,0+inv_jump_index);
		}
		
		if(upperCurr.z > upperPrev.z)
		{
			//north-positive-pre-inverted west
			AddBaryQuad2R(1,3,2,3+inv_jump_index,2+inv_jump_index);
		}
	}
}
