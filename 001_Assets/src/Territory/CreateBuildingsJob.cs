/*
 * Worker thread that turns the buildings on its list of tiles into mesh batches, one per building
 * type. It copies every template first, appends each building to the copy for its type, and moves
 * a batch into fullBuildings once it passes 60000 vertices, continuing with a new copy. It signals
 * m_waitHandle when finished.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Threading;

public class CreateBuildingsJob : ThreadedJob
{
	public int m_buildingCount;

	public TerritoryMap m_map;
	public CreateBuilding[] createBuilding;
	public GameObject[] gameObjects;
	public Color[] default_colors;
	public EventWaitHandle m_waitHandle = new AutoResetEvent( false );
	/// <summary>
	/// Indexed like createBuilding by building type; an entry stays null when that type has no
	/// template.
	/// </summary>
	public List<CreateBuilding>[] fullBuildings = new List<CreateBuilding>[15];
	public List<int> m_tileIndex = new List<int>();
	
	protected override void ThreadFunction()
	{	
		TerritoryMap map = m_map;

		// copy templates
		for (int i=0;i<createBuilding.Length;i++)
		{
			CreateBuilding original = createBuilding[i];
			if (null != original)
			{
				// The copy gives this thread its own instance, so the shared template passed in is
				// not written.
				createBuilding[i] = original.Copy();	
				fullBuildings[i] = new List<CreateBuilding>();
			}
		}				
	
		for (int j=0;j<m_tileIndex.Count;j++)
		{
			List< TerritoryBuildingObject > buildings = map.GetBuildingsByTile(m_tileIndex[j]);		
		
			foreach (TerritoryBuildingObject building in buildings)		
			{			
				int type = building.m_type;
				CreateBuilding template = createBuilding[type];			
							
				if (null != gameObjects[type])
				{
					template.m_color = default_colors[type];
					int count = template.AddBuilding(building);
				
					// need to break these up			
					if (count > 60000)
					{						
						fullBuildings[type].Add(template);
						createBuilding[type] = template.Copy();																
					}	
				}
			}
		}	

		// The master job blocks on this signal before it reads fullBuildings and createBuilding.
		m_waitHandle.Set();
	}
}
