/*
 * Builds a territory city scene from a downloaded tile map. Init gets the territory bytes from a
 * cache file under persistentDataPath if one exists, and otherwise over the network. It loads them
 * into a TerritoryMap, then places tile prefabs on a grid and builds the buildings and lighting.
 * Building geometry comes from a CreateBuildingsMasterJob that runs while the main thread sets up
 * resource lights. Lighting comes from one LightingJob per processor. Both are waited on inside
 * CreateBuildingObjects, so the whole build holds up the frame. The cache file is deleted once
 * older than 24 hours and written only after the map loads as valid, and LateUpdate then commits
 * the map's lights every frame.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class TileCatalog : MonoBehaviour
{
	/// <summary>
	/// Receives the raw territory bytes from Download, from either the cache file or the network.
	/// </summary>
	public delegate void CallBack( byte[] bytes );


	/// <summary>
	/// Receives the map; Init calls it with the existing map when the ID is unchanged, and
	/// otherwise only once a valid map has been built.
	/// </summary>
	public delegate void MapCallback( TerritoryMap map );
	/// <summary>
	/// Territory that m_map belongs to; starts at -1 so the first Init with a real ID goes on to
	/// load.
	/// </summary>
	private long m_currentTerritoryID = -1;


	public TerritoryMap m_map;
	/// <summary>
	/// Supplies the resource position indices and preset types that decide which resource buildings
	/// are lit.
	/// </summary>
	public TerritoryViewDlg_UGUI TerritoryGUI;

	/// <summary>
	/// Shared by Init and CreateBuildingObjects; the latter overwrites both, so Init times that
	/// call with its own locals.
	/// </summary>
	private double startTime, endTime;

	private void Start()
	{
	}

	/// <summary>
	/// A repeated ID skips all loading and hands back m_map at once; a new ID starts the download,
	/// and the rest of the build runs later inside the download callback.
	/// </summary>
	public void Init( long TerritoryID, MapCallback callback = null)
	{
		if (m_currentTerritoryID == TerritoryID)
		{
			if ( null != callback )
				callback(m_map);

			return;
		}

		m_currentTerritoryID = TerritoryID;
		// GameObject.FindGameObjectsWithTag returns only active objects, so the catalog is
		// switched on first to let the tile templates under it be found.
		GameObject catalog_of_tiles = GameObject.Find( "tiles" );
		if ( null != catalog_of_tiles ) 
			catalog_of_tiles.SetActive(true); // Base is disabled so it does not actually render

		GameObject[] tiles = GameObject.FindGameObjectsWithTag("City Tile");
		// Sorting by name fixes the order, so tile number N in the map picks the Nth template by
		// name.
		Array.Sort( tiles , delegate( GameObject o1, GameObject o2 ) { return o1.name.CompareTo(o2.name); } );

		int numTiles = tiles.Length;
		Debug.Log("Tile Catalog found: " + numTiles + " tiles" );

		Crittercism.BeginUserflow( "LoadTerritory" );
		Crittercism.LeaveBreadcrumb( "LoadTerritory ID "+TerritoryID );



		// With no templates nothing can be built, so the else branch fails the userflow and shows
		// the disconnected dialogue.
		if ( numTiles > 0) 
		{
			TerritoryMap map = new TerritoryMap();
			m_map = map;


		// Backup from Local cache
			string url = map.DownloadUrl(TerritoryID);

			startTime = Time.realtimeSinceStartup;
			// Runs before Download because Download reads the cache file first whenever it exists.
			ClearFromCache( url );
			Crittercism.SetUserflowValue("LoadTerritory", 1);

			Download(url, delegate(byte[] bytes)
			{
				Crittercism.SetUserflowValue("LoadTerritory", 2);

				endTime = Time.realtimeSinceStartup;
				// Progress rises by 1.0 here and 1.0 at the end of the callback, the same 2.0 the
				// no-tiles branch adds in one step.
				NrLoadPageScreen.IncreaseProgress(1.0f);
				Debug.Log("Territory Download: " + (endTime - startTime) + " seconds\n");

				startTime = Time.realtimeSinceStartup;
				map.Load( bytes );
				endTime = Time.realtimeSinceStartup;
				Debug.Log("Map.Load: " + (endTime - startTime) + " seconds\n");

				// If we successfully loaded the territory bytes, Save it to the cache
				if ( map.IsValid() )
				{       
					// Only bytes that loaded into a valid map get cached; SaveToCache leaves an
					// existing file, including one just read, untouched.
					SaveToCache( url, bytes );

					startTime = Time.realtimeSinceStartup;
					CreateTileObjects( map, tiles, catalog_of_tiles.transform.parent);
					endTime = Time.realtimeSinceStartup;
					Debug.Log("CreateTileObjects: " + (endTime - startTime) + " seconds\n");

					// Locals, because CreateBuildingObjects resets the shared startTime and
					// endTime fields.
					double buildingStartTime = Time.realtimeSinceStartup;
					CreateBuildingObjects( map );
					double buildingEndTime = Time.realtimeSinceStartup;
					Debug.Log("CreateBuildingObjects: " + (buildingEndTime - buildingStartTime) + " seconds\n");
					Crittercism.CancelUserflow( "LoadTerritory" );
					NmMainFrameWork.m_instance.UploadLog();

					if ( null != callback )
						callback( m_map );
				}
				else
				{
					Crittercism.SetUserflowValue("LoadTerritory", -1);
					Crittercism.FailUserflow( "LoadTerritory" );
					NmMainFrameWork.m_instance.ShowDisconnectedDialogue( false, false, false, "" );
				}

				// Turned off again on both outcomes, after the valid path has cloned the
				// templates.
				if ( null != catalog_of_tiles )
					catalog_of_tiles.SetActive(false);

				NrLoadPageScreen.IncreaseProgress(1.0f);
			});
		} 
		else
		{
			NrLoadPageScreen.IncreaseProgress(2.0f);
			Crittercism.FailUserflow( "LoadTerritory" );
			NmMainFrameWork.m_instance.ShowDisconnectedDialogue( false, false, false, "" );
		}

	}

	void LateUpdate()
	{
		if ( m_map != null && m_map.IsValid() )
		{
			double startTime = Time.realtimeSinceStartup;
			m_map.CommitLights();
			double endTime = Time.realtimeSinceStartup;
			double l_time = endTime - startTime;

			// Only frames where committing lights takes over 0.25 seconds are logged.
			if ( l_time > 0.25 )
				Debug.Log("LateUpdate: " + l_time +" seconds\n");
		}
	}

	void CreateTileObjects( TerritoryMap map, GameObject[] tiles, Transform parent)
	{
		int width = map.GetWidth();
		int depth = map.GetDepth();
		ushort[] tilemap = map.GetMap();

		for ( int z=0; z < depth; z++ )
		{
			for ( int x=0; x < width; x++ )
			{
				// Row-major: with width 64, x = 3 and z = 2 read tilemap[131].
				int index = width*z + x;

				int tileNumber = tilemap[index];
				// The top two bits are orientation flags and the low 14 bits the template number:
				// 0xC005 sets both flags and picks template 5.
				bool Xaxis = 0 != ( tileNumber & 0x4000 );
				bool Zaxis = 0 != ( tileNumber & 0x8000 );
				tileNumber &= 0x3FFF;

				// Numbers beyond the found templates leave that cell empty.
				if ( tileNumber < tiles.Length )
				{
					// Cells sit 10.24 units apart, so x = 2, z = 1 lands at (20.48, 0, 10.24).
					GameObject obj = Instantiate(tiles[tileNumber], new Vector3(((float)x)*10.24f, 0.0f, ((float)z)*10.24f), Quaternion.identity) as GameObject;
					obj.transform.SetParent( parent );

					// Every tile starts at -90 degrees about X; the flags give X only: (90, 0), Z
					// only: (90, 180), both: (-90, 180).
					float X = -90.0f;
					float Y= 0.0f;

					// if its both, add 180 more.
					if ( Xaxis && Zaxis )
					{
						Y += 180.0f;
					}
					else if ( Xaxis )
					{
						X += 180.0f;
					}
					else if ( Zaxis )
					{
						X += 180.0f;
						Y += 180.0f;
					}

					obj.transform.Rotate(new Vector3(X,Y,0.0f));
					obj.SetActive(true);
				}
			}
		}
	}

	/// <summary>
	/// Builds the buildings in three passes. The first makes debug plates; the second runs a master
	/// job for the listed shapes while resource buildings are split here into lit and unlit
	/// batches. The last marks light emitters and runs lighting jobs before handing meshes and
	/// emitters to the map.
	/// </summary>
	void CreateBuildingObjects( TerritoryMap map )
	{
		startTime = Time.realtimeSinceStartup;
		GameObject buildings = GameObject.Find("buildings");
		// GameObject.Find only returns active objects, so the path lookups below need "buildings"
		// on.
		buildings.SetActive(true); // it is disabled by default to not actually render
            
        // allTemplatesBuilding holds template objects; templateStartIndex maps an enum value, by
        // position, to its slot in that list.
        List<GameObject> allTemplatesBuilding = new List<GameObject>();
        List<int> templateStartIndex = new List<int>();
        
        GameObject DebugPlatePrefab = GameObject.Find("buildings/DebugPlate");
		GameObject SkyScraperPrefab = GameObject.Find("buildings/SkyScraper");
		GameObject BlockyPrefab = GameObject.Find("buildings/Blocky");
		GameObject Resource1Prefab = GameObject.Find("buildings/Resource");
		GameObject Resource2Prefab = GameObject.Find("buildings/Resource2");
		GameObject Resource3Prefab = GameObject.Find("buildings/Resource3");
		GameObject Resource4Prefab = GameObject.Find("buildings/Resource4");
		GameObject Resource5Prefab = GameObject.Find("buildings/Resource5");
		GameObject BasePrefab = GameObject.Find( "buildings/Base");
		GameObject CampaignPrefab = GameObject.Find("buildings/Campaign");
		GameObject ExtrudedPrefab = GameObject.Find( "buildings/Extruded");
		GameObject EmitterResource1Prefab = GameObject.Find("buildings/UnlitResource");
		GameObject EmitterResource2Prefab = GameObject.Find("buildings/UnlitResource2");
		GameObject EmitterResource3Prefab = GameObject.Find("buildings/UnlitResource3");
		GameObject EmitterResource4Prefab = GameObject.Find("buildings/UnlitResource4");
		GameObject EmitterResource5Prefab = GameObject.Find("buildings/UnlitResource5");

		// Prefab and indices must be filled in according enum TerritoryBuildingObject.Building

        templateStartIndex.Add(allTemplatesBuilding.Count);
        allTemplatesBuilding.Add(null);     // NONE

        templateStartIndex.Add(allTemplatesBuilding.Count);
        allTemplatesBuilding.Add(null); // DEBUG_PLATE

        templateStartIndex.Add(allTemplatesBuilding.Count);
        allTemplatesBuilding.Add(null); // CUBOID

        templateStartIndex.Add(allTemplatesBuilding.Count);
        allTemplatesBuilding.Add(CampaignPrefab); // CAMPAIGN

        templateStartIndex.Add(allTemplatesBuilding.Count);
        allTemplatesBuilding.Add(null); // SIDEQUEST

        templateStartIndex.Add(allTemplatesBuilding.Count);
        allTemplatesBuilding.Add(null); // ROUNDED

        templateStartIndex.Add(allTemplatesBuilding.Count);
        allTemplatesBuilding.Add(EmitterResource1Prefab); // RESOURCE

        templateStartIndex.Add(allTemplatesBuilding.Count);
        allTemplatesBuilding.Add(BasePrefab); // BASE

        // Positions 8, 9 and 10 of templateStartIndex, and later 13 and 14, all point to slot 8,
        // the Extruded template.
        int BASE_EXT1_TEMPLATE = allTemplatesBuilding.Count;
        templateStartIndex.Add(allTemplatesBuilding.Count);
        templateStartIndex.Add(allTemplatesBuilding.Count);
        templateStartIndex.Add(allTemplatesBuilding.Count);

        allTemplatesBuilding.Add(ExtrudedPrefab); // POLY

        templateStartIndex.Add(allTemplatesBuilding.Count);
        allTemplatesBuilding.Add(BlockyPrefab); // BLOCKY

        templateStartIndex.Add(allTemplatesBuilding.Count);
        allTemplatesBuilding.Add(SkyScraperPrefab); // SKYSCRAPER

        templateStartIndex.Add(BASE_EXT1_TEMPLATE);
        templateStartIndex.Add(BASE_EXT1_TEMPLATE);

        // Slots 11 to 19 hold the resource prefabs; no templateStartIndex entry points at them,
        // but the whole list goes to GetResults and SetMeshList.
        allTemplatesBuilding.Add(Resource1Prefab);
        allTemplatesBuilding.Add(Resource2Prefab);
        allTemplatesBuilding.Add(Resource3Prefab);
        allTemplatesBuilding.Add(Resource4Prefab);
        allTemplatesBuilding.Add(Resource5Prefab);
        allTemplatesBuilding.Add(EmitterResource2Prefab);
        allTemplatesBuilding.Add(EmitterResource3Prefab);
        allTemplatesBuilding.Add(EmitterResource4Prefab);
        allTemplatesBuilding.Add(EmitterResource5Prefab);
            
		endTime = Time.realtimeSinceStartup;
		Debug.Log("   Find Building Templates in Unity Scene: " + (endTime - startTime) + " seconds\n");

		List<TerritoryBuildingObject> buildings2 = map.GetBuildings();
		Debug.Log("Building Count=" + buildings2.Count);

		Color roundedGray = (Color)(Color.gray * 0.1f);
		Color resourceGray = new Color(1.0f, 1.0f, 0.5f, 1.0f);
		Color ResourceColor5 = (Color)(new Color32 (0xb5, 0x63, 0xfd, 0xff));
		Color ResourceColor4 = (Color)(new Color32 (0xd7, 0x3b, 0x17, 0xff));
		
		// Seventeen entries, picked by type modulo length, so a type of 18 gets entry 1, yellow.
		Color[] allColors = new Color[] { 
			Color.black, Color.yellow, Color.blue, Color.green, Color.white, Color.red, 
			roundedGray, roundedGray, roundedGray, roundedGray, roundedGray, roundedGray, roundedGray, roundedGray, roundedGray, roundedGray, roundedGray };

		Color[] default_colors = new Color[] { 
				Color.black, resourceGray, roundedGray, roundedGray, roundedGray, roundedGray, roundedGray, roundedGray, roundedGray, roundedGray, roundedGray, roundedGray, roundedGray, roundedGray, roundedGray, roundedGray, roundedGray };

		// Create Debug Plates

		if ( null != DebugPlatePrefab )
		{
			CreateBuilding create = DebugPlatePrefab.GetComponent<CreateBuilding>();
			// One CreateBuilding gathers every building, each coloured by its type, and builds its
			// mesh once at the end.
			foreach( TerritoryBuildingObject tbo in buildings2 )
			{	
				create.m_color = allColors[ tbo.m_type % allColors.Length];
				create.AddBuilding( tbo );
			}
			create.UpdateMesh();
		}

		startTime = Time.realtimeSinceStartup;

        List<TerritoryBuildingObject.Building> buildingsType = new List<TerritoryBuildingObject.Building>() 
        {
            TerritoryBuildingObject.Building.BASE,
            TerritoryBuildingObject.Building.CAMPAIGN,
            TerritoryBuildingObject.Building.SIDEQUEST,
            TerritoryBuildingObject.Building.ROUNDED,
            TerritoryBuildingObject.Building.BLOCKY,
            TerritoryBuildingObject.Building.SKYSCRAPER,
            TerritoryBuildingObject.Building.CUBOID,
            TerritoryBuildingObject.Building.POLY,
        };

		// Both arrays are indexed by the enum's integer value; types not in buildingsType stay
		// null.
		CreateBuilding[] templateCreateBuilding = new CreateBuilding[15];
        GameObject[] templateGameObject = new GameObject[(int)TerritoryBuildingObject.Building.NUM_TYPES];
		foreach ( TerritoryBuildingObject.Building type in buildingsType )
		{
            // A type whose value is 13 reads templateStartIndex[13] = 8 and so gets the Extruded
            // template.
            GameObject template = allTemplatesBuilding[templateStartIndex[(int)type]];
			templateGameObject[(int)type] = template;
			templateCreateBuilding[(int)type] = template.GetComponent<CreateBuilding>();
		}

		CreateBuildingsMasterJob createBuildingMasterJob = new CreateBuildingsMasterJob();
		createBuildingMasterJob.createBuilding = templateCreateBuilding;
		createBuildingMasterJob.gameObjects = templateGameObject;
		createBuildingMasterJob.m_map = map;
		createBuildingMasterJob.default_colors = default_colors;
		// Concurrent work is capped at the processor count.
		createBuildingMasterJob.maxActiveJobs = SystemInfo.processorCount;
		
        // Started here so it runs while the resource loop below works on the main thread; its
        // results are collected only after the wait further down.
        createBuildingMasterJob.Start();
		// Each position j here lines up with position j in allResourceLights,
		// resourceLightsEmitters and PresetMapping; only RESOURCE is listed.
		List<TerritoryBuildingObject.Building> EmitterTypes = new List<TerritoryBuildingObject.Building>()
		{
			TerritoryBuildingObject.Building.RESOURCE
		};

		List<List<GameObject>> allResourceLights = new List<List<GameObject>>();
		List<List<GameObject>> resourceLightsEmitters = new List<List<GameObject>>();

		List<GameObject> resourceLightsType = new List<GameObject>()
		{
			Resource1Prefab,
			Resource2Prefab,
			Resource3Prefab,
			Resource4Prefab,
			Resource5Prefab,
		};

		allResourceLights.Add( resourceLightsType );

		List<GameObject> resourceEmittersType = new List<GameObject>()
		{
			EmitterResource1Prefab,
			EmitterResource2Prefab,
			EmitterResource3Prefab,
			EmitterResource4Prefab,
			EmitterResource5Prefab,
		};

		resourceLightsEmitters.Add( resourceEmittersType );

		List<List<int>> PresetMapping = new List<List<int>>()
		{
				TerritoryGUI.m_resourcePositionIndex
		};
		
		List<int> ResourceTypes = TerritoryGUI.m_resourcePositionType;

		for ( int j=0; j < EmitterTypes.Count; j++ )
		{
			List<TerritoryBuildingObject> typeBuildings = map.GetBuildingsByType( EmitterTypes[j] );
            
            List<GameObject> lightType = allResourceLights[j];
            List<GameObject> lightEmitters = resourceLightsEmitters[j];
            List<int> resourceIndices = PresetMapping[j];
            
            // The first prefab of each list is taken and removed, so a later rollover takes the
            // next one; each list holds five.
            GameObject newLightObject = lightType[0];            
            lightType.RemoveAt(0);

		 	GameObject newEmitterObject = lightEmitters[0];
			lightEmitters.RemoveAt(0);

			CreateCloneBuilding create = newLightObject.GetComponent<CreateCloneBuilding>();
			CreateCloneBuilding createEmitter = newEmitterObject.GetComponent<CreateCloneBuilding>();
			create.m_color = default_colors[(int)EmitterTypes[j]];
			createEmitter.m_color = default_colors[(int)EmitterTypes[j]];

			// Examine Each of the Resource Bubbles
			// If the index is in the ResourceTypes List, it should be lit
			// If its not, make a light based on the Emitter type also
			 for ( int i=0; i < typeBuildings.Count; i++ )
			 {
				TerritoryBuildingObject tbo = typeBuildings[i];

				// Need to know what index it is on the map to determine if its on or off
				int res_index = resourceIndices.IndexOf(i);

				if ( res_index < 0 )
				{
					// Unlisted buildings go to the emitter batch with preset -1.
					createEmitter.m_choosePreset = -1;
				
					int numAdded = createEmitter.AddBuilding( tbo );
				
					// Once AddBuilding reports over 60000, later buildings go into the next
					// prefab's batch.
					if ( numAdded > 60000 )
					{
						newEmitterObject = lightEmitters[0];
						lightEmitters.RemoveAt(0);
						createEmitter = newEmitterObject.GetComponent<CreateCloneBuilding>();
						createEmitter.m_color = default_colors[(int)EmitterTypes[j]];
					}
				}
				else
				{
					create.m_choosePreset = ResourceTypes[res_index];		
				
					int numAdded = create.AddBuilding( tbo );
					// Lit resource buildings are flagged as emitters; unlit ones are not.
					tbo.m_emitter = true;

					if ( numAdded > 60000 )
					{
						newLightObject = lightType[0];
						lightType.RemoveAt(0);
						create = newLightObject.GetComponent<CreateCloneBuilding>();
						create.m_color = default_colors[(int)EmitterTypes[j]];
					}
				}
			}			
		}

		// Polls every 100 ms until the master job signals, blocking this frame.
		while( !createBuildingMasterJob.m_waitHandle.WaitOne(100) )
        { }

		// Collects the job's output into allTemplatesBuilding, which is what SetMeshList receives.
		createBuildingMasterJob.GetResults( ref allTemplatesBuilding );
		endTime = Time.realtimeSinceStartup;
		Debug.Log("   Create Buildings: " + (endTime - startTime) + " seconds\n");

		// Bind Geo to Unity

		startTime = Time.realtimeSinceStartup;

		endTime = Time.realtimeSinceStartup;
		Debug.Log("   Bind Building Geo to Unity: " + (endTime - startTime) + " seconds\n");

		List<TerritoryBuildingObject> baseBuildings = map.GetBuildingsByType( TerritoryBuildingObject.Building.BASE );
		List<TerritoryBuildingObject> baseEmitBuildings = new List<TerritoryBuildingObject>();
		foreach (TerritoryBuildingObject building in baseBuildings)
		{
		    building.m_emitter = true;
		    building.m_color = Color.black;
		    building.m_lightColor = Color.white;
            // Light range is twice the light's height: a light at y = 5 reaches 10.
            building.m_light_pos = building.CalcLightPos();
            building.m_light_range = building.m_light_pos.y * 2.0f;
            baseEmitBuildings.Add(building);
		}

		List<TerritoryBuildingObject> campaignBuildings = map.GetBuildingsByType( TerritoryBuildingObject.Building.CAMPAIGN );
		foreach (TerritoryBuildingObject building in campaignBuildings)
		{
		    building.m_emitter = true;
		    building.m_lightColor = Color.white;
            building.m_light_pos = building.CalcLightPos();
            building.m_light_range = building.m_light_pos.y * 2.0f;
            baseEmitBuildings.Add(building);
		}

		List<TerritoryBuildingObject> sidequestBuildings = map.GetBuildingsByType( TerritoryBuildingObject.Building.SIDEQUEST );
		foreach (TerritoryBuildingObject building in sidequestBuildings)
		{
			// Side-quest buildings with a negative start vertex get no light.
			if ( building.m_startVertex < 0 )
				continue;

		    building.m_emitter = true;
		    building.m_lightColor = Color.black;
			building.m_light_pos = building.CalcLightPos();
		    building.m_light_range = building.m_light_pos.y * 2.0f;
		    baseEmitBuildings.Add(building);
		}

		// Resource buildings get a light position and range but are not added to
		// baseEmitBuildings.
		List<TerritoryBuildingObject> resourceLights = map.GetBuildingsByType( TerritoryBuildingObject.Building.RESOURCE );
		foreach( TerritoryBuildingObject building in resourceLights ) {
			building.m_light_pos = building.CalcLightPos();
			building.m_light_range = building.m_light_pos.y * 2.0f;
		}

		// Street lights join the emitter list, which is registered with the map's tile cache
		// before the lighting jobs start.
		baseEmitBuildings.AddRange( map.CreateStreetLights() );
		map.AddEmittersTileCache( baseEmitBuildings );

		startTime = Time.realtimeSinceStartup;

		int NumLightingJobs = SystemInfo.processorCount;
		LightingJob[] lightingJobs = new LightingJob[NumLightingJobs];

		for ( int i=0; i < NumLightingJobs; i++ )
		{
		    LightingJob temp = new LightingJob();
		    temp.m_map = map;
		    lightingJobs[i] = temp;
		}

		int width = map.GetWidth();
		int depth = map.GetDepth();

		int NumTiles = width*depth;

		// Tiles are dealt round-robin: with 4 jobs and 10 tiles, job 0 gets 0, 4, 8 and job 3 gets
		// 3, 7.
		int curIndex = 0;
		for ( int i=0; i < NumTiles; i++ )
		{
		    lightingJobs[curIndex].m_tileIndex.Add( i );
		    curIndex++;
		    curIndex %= NumLightingJobs;
		}

		for ( int i=0; i < NumLightingJobs; i++ )
		{
		    lightingJobs[i].Start();
		}

		// Waits for every lighting job before the map receives meshes and emitters.
		for ( int i=0; i<NumLightingJobs; i++ )
		{
		    lightingJobs[i].m_waitHandle.WaitOne();
		}

		endTime = Time.realtimeSinceStartup;
		Debug.Log("   Calculate Lighting: " + (endTime - startTime) + " seconds\n");		

		map.SetMeshList( allTemplatesBuilding );
		map.SetEmitters( baseEmitBuildings );

		GameObject MainCamera = GameObject.Find("Main Camera");
        PerspTouchCamera perspCam = MainCamera.GetComponent<PerspTouchCamera>();
        perspCam.AddLODShaders("City Shader");
	}

	public void Download( string url, CallBack callback)
	{
		StartCoroutine(_dl(url, callback));
	}

	/// <summary>
	/// Reads the cache file whole if it can; any exception, a missing file included, falls back to
	/// a WWW request.
	/// </summary>
	IEnumerator _dl(string url, CallBack callback)
	{
		bool ret = false;
		byte[] bytes = null;


		// The substring keeps the slash, so a URL ending in /t5.dat gives persistentDataPath +
		// "/t5.dat".
		string bareFileName = url.Substring( url.LastIndexOf('/') );
		string fileName = Application.persistentDataPath + bareFileName;

		try
		{
			FileStream fsPlusEquals = File.OpenRead(fileName);
			int   fsPlusEqualsLen = (int)fsPlusEquals.Length;
			bytes = new byte[fsPlusEqualsLen];

			int   bytesRead = 0;
			int   counter   = 0;

			// Read can return fewer bytes than asked for, so reading continues at counter until it
			// returns 0.
			while ((bytesRead = fsPlusEquals.Read(bytes, counter, fsPlusEqualsLen-counter)) > 0)
			{
				counter += bytesRead;
			}
			fsPlusEquals.Close();
			ret = true;
		}
		catch
		{
			ret = false;
		}

		if ( !ret )
		{
			WWW www = new WWW(url);
			yield return www;
			callback(www.bytes);
		}
		else
		{
			// Yielding first runs the callback on a later frame, as on the network path; an empty
			// cache file produces no callback.
			yield return null;

			if ( null != bytes && bytes.Length > 0 )
				callback(bytes);
		}
	}

	/// <summary>
	/// Deletes the cached file when it was last written more than 24 hours ago: written 30 hours
	/// ago, the cutoff is 6 hours after the write, so it goes.
	/// </summary>
	void ClearFromCache(string url)
    {
	    string bareFileName = url.Substring( url.LastIndexOf('/') );
	    string fileName = Application.persistentDataPath + bareFileName;

		if ( File.Exists( fileName ) )
		{
			DateTime then = System.IO.File.GetLastWriteTimeUtc(fileName);

			DateTime now = DateTime.UtcNow;
			now = now.AddHours(-24);

			if ( now > then )
			{
				Debug.Log("Delete Cached File: " + fileName + "\n" );
				File.Delete( fileName );
			}
		}   
    }

	/// <summary>
	/// Writes the bytes only when no file exists yet; write errors are swallowed, and the stream is
	/// closed in finally.
	/// </summary>
	void SaveToCache(string url, byte[] bytes)
	{
		FileStream fs = null;

		string bareFileName = url.Substring( url.LastIndexOf('/') );
		string fileName = Application.persistentDataPath + bareFileName;

		if ( File.Exists( fileName ) )
			return;

		try
		{
			fs = File.OpenWrite(fileName);
			fs.Write(bytes, 0, bytes.Length);
		}
		catch
		{}
		finally
		{
			if ( null != fs )
				fs.Close();
		}
	}
	
	
}
