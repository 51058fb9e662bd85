/*
 * Spawns a crowd of drones that circle above the territory map and can be destroyed by poking
 * them. Update keeps calling CheckStart until the tile catalog holds a valid map. CheckStart then
 * builds index-aligned lists of speed, orbit rate, center, radius and instance for m_numPredators
 * drones. Each frame every drone steps toward a clock-driven point on its circle. A poke that
 * lands within reach of a visible drone attaches a callback that hides the drone, counts a kill
 * for m_vehicleType and plays an explosion at its position.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PokablePredator : MonoBehaviour
{
	private bool m_init = false;
    public QuestSystem.AttachPointType m_vehicleType;

    public GameObject GlobalScripts = null;
	public GameObject PredatorObject = null;
    private ExploderPool m_exploder = null;

	/// <summary>
	/// Every drone is instantiated up front, so this count sets both the number of objects created
	/// and the length of the per-frame loop.
	/// </summary>
	public int m_numPredators = 100;
	public float import_scale = 1.0f/100.0f;
	
    private List<Vector3> m_center = new List<Vector3>();
    private List<float> m_velocity = new List<float>();
    
    private List<float> m_rate = new List<float>();
    private Plane m_predatorPlane = new Plane(Vector3.up, new Vector3(0.0f, 0.0f, 0.0f));
    private TerritoryMap m_map = null;
    private List<float> m_radius = new List<float>();
    private List<GameObject> PredatorObjects = new List<GameObject>();

	private Camera _camera = null;

	void Start() 
	{
		// If the map is not ready yet, Update keeps calling CheckStart until it is.
		CheckStart();
        _camera = Camera.main;
	}

    private void FixSortingLayer(GameObject droneObject)
    {
        if ( null != droneObject )
        {
            Renderer droneRenderer = droneObject.GetComponentInChildren<Renderer>();
            if ( null != droneRenderer )
            {
                droneRenderer.sortingLayerName = "Particles";
            }
        }
    }
    
	private void CheckStart()
	{
        GameObject gs = this.GlobalScripts;
        TileCatalog tileCatalog = null;
        if ( null != gs )
        {
            tileCatalog = gs.GetComponent<TileCatalog>();
        }
        if ( null != tileCatalog && null != tileCatalog.m_map && tileCatalog.m_map.IsValid() )
        {
            // Removing first prevents a second registration if CheckStart runs again before m_init
            // is set, for example while PredatorObject is null.
            PerspTouchCamera.PokeEvent.RemoveListener(PokeEventHandler);
            PerspTouchCamera.PokeEvent.AddListener(PokeEventHandler);

            m_map = tileCatalog.m_map;
            
            Vector3 mapCorner = new Vector3(40.96f, 0, 40.96f);
            
            if ( null != PredatorObject )
            {
                for ( int i = 0; i < m_numPredators; ++i)
                {
                    m_velocity.Add( 0.04f + UnityEngine.Random.value * 0.04f );

                    float rate = 5.0f + UnityEngine.Random.value * 5.0f;
                    if ( UnityEngine.Random.value < 0.5f ) { rate *= -1.0f; }
                    m_rate.Add(rate);

	                Vector3 center; center = new Vector3();
                    center.x = 20.48f + UnityEngine.Random.value * 30.72f;
                    center.z = 20.48f + UnityEngine.Random.value * 30.72f;
                    // Heights range from 5 to 15, wider than the quest drones, so drones stack at
                    // more levels and the highest one under a poke wins.
                    center.y = 5.0f + UnityEngine.Random.value * 10.0f;
                    
                    m_center.Add(center);

                    Vector3 offset = center - mapCorner;
                    float absX = Mathf.Abs(offset.x);
                    float absZ = Mathf.Abs(offset.z);
                    // distance to nearest map edge
                    float radius = absX;
                    if ( absZ > absX ) 
                    { 
                        radius = absZ;
                    }
                    // Example: center x = 45, z = 25 gives offsets 4.04 and 15.96 from mapCorner,
                    // so radius = 40.96 - 15.96 = 25.
                    radius = 40.96f - radius;
                    
                    m_radius.Add(radius);

                    GameObject obj = GameObject.Instantiate( PredatorObject ) as GameObject;
                    // Activated before the sorting-layer change because GetComponentInChildren
                    // skips inactive objects by default.
                    obj.SetActiveRecursively(true);
                    this.FixSortingLayer(obj);
                    obj.transform.SetParent( PredatorObject.transform.parent );
                    obj.transform.position = center;

                    this.PredatorObjects.Add(obj);
                }
                
                this.m_exploder = gs.GetComponent<ExploderPool>();
                this.m_init = true;
            }
        }
	}
	
	void Update()
	{
        if ( this.m_init )
        {
            // There is no pause timer here. Once initialised, drones move on every frame, hidden
            // ones included.
            for ( int i = 0; i < this.PredatorObjects.Count; ++i )
            {
                Vector3 target = this.ChooseNewTarget(i);
                this.MoveToTarget(i, target);
            }
        }
        else
        {
            this.CheckStart();
        }
	}
    
    private void PokeEventHandler(PerspTouch pokeEvent)
    {
        Vector3 hitLoc = pokeEvent.position;

        // light ray could come from the actual camera position
        // not from the gameobect with a mouse-clickable collider
        // so check our camera
        Ray ray = _camera.ScreenPointToRay(hitLoc);
        float dist = 0f;
        
        for ( int i = 0; i < this.PredatorObjects.Count; ++i )
        {
            // Each drone gets its own horizontal plane at its center height, and the contact point
            // is compared with the drone in that plane.
            Plane predatorPlane = new Plane(Vector3.up, this.m_center[i]);
            
            if ( predatorPlane.Raycast(ray, out dist) )
            {
	            // find out where the mouse touched the plane (downward projection of Predator)
	            Vector3 planeContactPoint = ray.GetPoint(dist);
	            
	            GameObject predatorObject = this.PredatorObjects[i];
                Vector3 objPosition = predatorObject.transform.position;
                float distance = Vector3.Distance(planeContactPoint, objPosition);
	            
	            // The poke's z value holds the height of the best candidate so far, since
	            // ScreenPointToRay ignores z. To take the poke a drone must be within 1 unit in
	            // its plane, visible, and higher than that record.
	            if ( distance < 1.0f && predatorObject.activeSelf && objPosition.y > hitLoc.z )
	            {
                    hitLoc.z = objPosition.y;
                    pokeEvent.position = hitLoc;
                    pokeEvent.obj = predatorObject;
                    // The callback gets the GameObject itself through pokeEvent.obj rather than an
                    // index, so it needs no lookup in the lists.
                    pokeEvent.callback = delegate(System.Object obj) 
                    {	
                        GameObject go = (GameObject)obj;
                        go.SetActiveRecursively(false); 
                        MovingQuest.IncKills( m_vehicleType );
                        m_exploder.CreateExplosion(go.transform.position);
                    };
                    pokeEvent.vehicleType = m_vehicleType;
                }
	        }
        }
    }

	private void MoveToTarget(int index, Vector3 target) 
	{
        GameObject predatorObject = this.PredatorObjects[index];
		// Move our position a step closer to the target.
		var pos = predatorObject.transform.position;
		var move = target - pos;

		float myVelocity = this.m_velocity[index];
		
		// Takes a step of 0.04 to 0.08 per Update call. When less than 0.1 remains, the drone is
		// placed exactly on the target.
		pos += move.normalized * myVelocity;

		// if already near target, snap to target
		if (Vector3.SqrMagnitude(move) < (0.1f * 0.1f))
		{
			pos = target;
		}
        
		predatorObject.transform.position = pos;

		// Look toward our destination
		var eulerAngleVelocity = predatorObject.transform.rotation.eulerAngles;
		// Yaw comes from Atan2(x, z), measured from +z toward +x, plus 180 degrees; pitch and roll
		// are left unchanged.
		eulerAngleVelocity.y = Mathf.Rad2Deg * Mathf.Atan2(move.x, move.z) + 180.0f;
		predatorObject.transform.rotation = Quaternion.Euler(eulerAngleVelocity);
	}
	
    private Vector3 ChooseNewTarget(int index)
    {
	    // The angle in radians grows as Time.time / rate, so one lap takes about 2π·|rate|
	    // seconds. A negative rate reverses direction.
	    float mod = ((Time.time / m_rate[index]) % 360.0f);

	    float z = Mathf.Cos(mod) * m_radius[index];
	    float x = Mathf.Sin(mod) * m_radius[index];
	    
		Vector3 target = new Vector3(x, 0.0f, z) + m_center[index];

		return target;
	}
	
}
