/*
 * Builds all building meshes on worker threads, then groups the results by prefab. The map's tiles
 * are dealt round-robin to maxActiveJobs workers, which start together; this thread blocks until
 * each one signals. Each worker's finished batches, plus its last batch if it has vertices, are
 * collected into one GeoBucket per template GameObject. After m_waitHandle is set, GetResults is
 * called on the main thread: it gives each bucket's first batch to the existing object and creates
 * a clone for every further batch.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Threading;

public class CreateBuildingsMasterJob : ThreadedJob
{
	public CreateBuilding[] createBuilding;
	public GameObject[] gameObjects;
	public Color[] default_colors;
	public TerritoryMap m_map;
	/// <summary>
	/// Parallel with m_keys: bucket i belongs to the GameObject at index i of m_keys.
	/// </summary>
	public List< GeoBucket > m_buckets ;
	public List< GameObject > m_keys;

	public class GeoBucket
	{
		public GameObject m_gameObject;

		public List<BuildingGeo> m_geoList = new List<BuildingGeo>();

		public GeoBucket(GameObject go)
		{
			m_gameObject = go;
		}
	}

	CreateBuildingsJob[] m_jobs;

	public EventWaitHandle m_waitHandle = new AutoResetEvent( false );

	/// <summary>
	/// Number of worker threads; tile i goes to worker i % maxActiveJobs.
	/// </summary>
	public int maxActiveJobs = 2;

	protected override void ThreadFunction()
	{
        TerritoryMap map;
        int width, depth, total;
        int currentJob;

        map = m_map;

        CreateBuildingsJob[] m_activeJobs = new CreateBuildingsJob[maxActiveJobs];

        for (int i = 0; i < maxActiveJobs; i++)
        {
            CreateBuildingsJob job = new CreateBuildingsJob();
            job.m_map = map;
            // The array clone is shallow, so the workers share the template objects until each
            // copies them at the start of its own run.
            job.createBuilding = (CreateBuilding[])createBuilding.Clone();
            job.gameObjects = gameObjects;
            job.default_colors = default_colors;


            m_activeJobs[i] = job;

        }

        m_jobs = m_activeJobs;

        width = map.GetWidth();
        depth = map.GetDepth();

        // Example: width 4 and depth 3 give 12 tiles; with 2 workers, worker 0 gets tiles 0, 2,
        // ..., 10 and worker 1 gets 1, 3, ..., 11.
        total = width * depth;

        currentJob = 0;
        for (int i = 0; i < total; ++i)
        {
            m_activeJobs[currentJob].m_tileIndex.Add(i);
            currentJob++;

            currentJob %= maxActiveJobs;

        }

        for (int i = 0; i < maxActiveJobs; i++)
        {
            m_activeJobs[i].Start();
        }

        for (int i = 0; i < maxActiveJobs; i++)
        {
            // An AutoResetEvent stays set until it is waited on, so waiting in index order misses
            // no worker that finished earlier.
            m_activeJobs[i].m_waitHandle.WaitOne();
        }

        List<GeoBucket> buckets = new List<GeoBucket>();
        List<GameObject> keys = new List<GameObject>();

        for (int i = 0; i < m_activeJobs.Length; i++)
        {
            CreateBuildingsJob job = m_activeJobs[i];

            for (int j = 0; j < gameObjects.Length; j++)
            {
                GameObject go = gameObjects[j];

                if (go != null)
                {
                    GeoBucket bucket;

                    // Lookup is by reference. A GameObject used at several type indices shares one
                    // bucket across all types and workers.
                    int idx = keys.IndexOf(go);
                    if (idx < 0)
                    {
                        bucket = new GeoBucket(go);
                        bucket.m_gameObject = go;
                        bucket.m_geoList = new List<BuildingGeo>();

                        keys.Add(go);
                        buckets.Add(bucket);
                    }
                    else
                    {
                        bucket = buckets[idx];
                    }



                    // Null when the worker had no template for this type.
                    List<CreateBuilding> buildings = job.fullBuildings[j];
                    if (null != buildings)
                    {
                        for (int b = 0; b < buildings.Count; ++b)
                        {
                            bucket.m_geoList.Add(buildings[b].GetGeo());
                        }
                    }

                    // The batch still being filled never reached the size limit; it is added only
                    // when it holds vertices.
                    BuildingGeo lastGeo = job.createBuilding[j].GetGeo();
                    if (lastGeo.Vertices.Count > 0)
                    {
                        bucket.m_geoList.Add(lastGeo);
                    }
                }
            }
        }

        m_buckets = buckets;
        m_keys = keys;

        m_waitHandle.Set();


    }

    /// <summary>
    /// Needs m_buckets and m_keys, which exist only after ThreadFunction has finished. Clones go
    /// into templateList.
    /// </summary>
    public void GetResults(ref List<GameObject> templateList)
    {

        for (int i = 0; i < m_buckets.Count; i++)
        {
            GeoBucket bucket = m_buckets[i];
            GameObject go = m_keys[i];

            if (bucket.m_geoList.Count > 0)
            {                

                CreateBuilding b = go.GetComponent<CreateBuilding>();
                // The first batch reuses the object that is already in the scene.
                b.SetGeo(bucket.m_geoList[0]);

                for (int j = 1; j < bucket.m_geoList.Count; j++)
                {
                    // Each extra batch needs its own GameObject, so a clone gets the same name and
                    // parent.
                    GameObject newGo = GameObject.Instantiate(go) as GameObject;

                    templateList.Add(newGo);
                    newGo.name = go.name;
                    newGo.transform.parent = go.transform.parent;

                    // do this before assignment since it resets some
                    CreateCloneBuilding cb = newGo.GetComponent<CreateCloneBuilding>();

                    if (null != cb)
                    {
                        // Carries the original's CreateCloneBuilding settings over to the clone.
                        cb.Copy(go.GetComponent<CreateCloneBuilding>());
                    }

                    b = newGo.GetComponent<CreateBuilding>();
                    BuildingGeo geo = bucket.m_geoList[j];
                    b.SetGeo(geo);
                }
            }

        }
    }
}
