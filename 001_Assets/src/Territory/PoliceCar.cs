/*
 * Drives a fleet of cars along the territory map's road graph and lets a poke destroy one.
 * CheckStart waits until the map is valid, then reads intersections and road vertices from it. It
 * picks a random start vertex and speed for each car and instantiates the cars on those vertices.
 * Each frame, a car within one step of its target vertex picks a neighbouring vertex as its next
 * target; otherwise it steps toward the current one. Road vertices are 2D: their y maps to world
 * z, both are scaled by import_scale, and cars stay at the fixed height Y.
 */
using UnityEngine;
using System.Collections.Generic;

public class PoliceCar : MonoBehaviour 
{
    private bool m_init = false;
    
    /// <summary>
    /// Fixed world height of every car and of every target point built from a road vertex.
    /// </summary>
    private const float Y = 0.1f;
    
    public QuestSystem.AttachPointType m_vehicleType;

    public GameObject GlobalScripts = null;
    public GameObject CarObject = null;
    private ExploderPool m_exploder = null;
    
    private TerritoryMap m_map = null;
    
    public int m_numParticles = 1000;
    public float import_scale = 1.0f / 100.0f; // extra-modeling scale adjustment (1.0f/100.0f to convert to meters)
    public float m_minVelocity = 0.01f;
    public float m_maxVelocity = 0.05f;
    
    private List<float> m_velocity = new List<float>();
    /// <summary>
    /// Indexes both m_intersections and m_roadVerts, so the two lists are expected to line up
    /// vertex for vertex.
    /// </summary>
    private List<int> m_target = new List<int>(); // index of road vertex
    /// <summary>
    /// A value of -1 means there is no previous vertex, so a car's first choice can be any
    /// neighbour.
    /// </summary>
    private List<int> m_prevTarget = new List<int>(); // previous road vertex
    /// <summary>
    /// For each road vertex, the indices of the vertices it connects to.
    /// </summary>
    private List<List<ushort>> m_intersections = new List<List<ushort>>();
    private List<Vector2> m_roadVerts = new List<Vector2>();
    private List<GameObject> CarObjects = new List<GameObject>();
    private Plane m_groundPlane = new Plane(Vector3.up, Vector3.zero);
    
	private Camera _camera = null;
    
    void Start() 
    {
       CheckStart();
       _camera = Camera.main;    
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
            if (NmMainFrameWork.LowMemoryDevice)
            {
                // Low-memory devices get a quarter of the cars. Integer division turns 1 to 3 into
                // 0, which leaves no cars.
                m_numParticles = m_numParticles / 4;
                if (m_numParticles <= 0)
                {
                    m_numParticles = 0;
                }
            }

            // Added only on the path that also sets m_init, so the listener is registered once.
            PerspTouchCamera.PokeEvent.AddListener(PokeEventHandler);

            m_map = tileCatalog.m_map;
            m_intersections = m_map.GetIntersections();
            m_roadVerts = m_map.GetRoadVerts();
            
            float spread = m_maxVelocity - m_minVelocity;
            // create particle instances
            for ( int i = 0; i < m_numParticles; ++i)
            {
                // Flooring Random.value * (Count - 1) gives a start vertex from 0 to Count - 2,
                // and Count - 1 only when Random.value is exactly 1. Example: with 10
                // intersections, cars start on vertices 0 to 8 except in that one case.
                m_target.Add ( (int)(Mathf.Floor(Random.value*(m_intersections.Count-1))) );
                m_prevTarget.Add ( -1 );
                // Speed is drawn uniformly between m_minVelocity and m_maxVelocity; the defaults
                // give 0.01 to 0.05 per frame.
                m_velocity.Add ( m_minVelocity + (Random.value*spread) );
            }

            if ( null != CarObject )
            {
                for ( int i = 0; i < m_numParticles; ++i )
                {
                	// Road vertex x becomes world x and vertex y becomes world z.
                	Vector2 tv = m_roadVerts[m_target[i]]*import_scale;
                    var obj = (GameObject)GameObject.Instantiate( CarObject, new Vector3(tv.x, Y, (tv.y)), Quaternion.identity );
                    obj.SetActiveRecursively(true);
                    obj.transform.SetParent( CarObject.transform.parent );
                    CarObjects.Add(obj);
                }
            }
                
            this.m_exploder = gs.GetComponent<ExploderPool>();
            this.m_init = true;
        }
        
        _camera = Camera.main;    
    }
    
    void Update()
    {
        if ( this.m_init )
        {
            for ( int i = 0; i < CarObjects.Count; ++i )
            {
                // A car that reaches its vertex spends this frame only choosing the next one, and
                // moves again from the next frame.
                if ( AtTarget(i) )
                {
                    ChooseNewTarget(i);
                    continue;
                }
                this.MoveToTarget(i);
                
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
        
        // Cars sit at y = 0.1, so one ground plane at y = 0 serves for every car; the contact
        // point is compared with each car's position within 1 unit.
        if (m_groundPlane.Raycast(ray, out dist))
        {
            // find out where the mouse touched the plane (downward projection of plane)
            Vector3 planeContactPoint = ray.GetPoint(dist);
            
            for ( int i = 0; i < CarObjects.Count; ++i )
            {
                GameObject carObj = CarObjects[i];
                var objPosition = carObj.transform.position;
                float distance = Vector3.Distance(planeContactPoint, objPosition);
                
                // hitLoc.z holds the height of the best hit so far, since ScreenPointToRay ignores
                // z. A car takes the poke only if no other listener has already claimed a higher
                // object.
                if ( distance < 1.0f && carObj.activeSelf && objPosition.y > hitLoc.z)
                {
                    hitLoc.z = objPosition.y;
                    pokeEvent.position = hitLoc;
                    pokeEvent.obj = carObj;
                    pokeEvent.callback = delegate(System.Object obj) 
                    {	
                        GameObject go = (GameObject)obj;
                        go.SetActiveRecursively(false); 
                        MovingQuest.IncKills( m_vehicleType );
                        m_exploder.CreateExplosion(go.transform.position);
                    };

                    pokeEvent.vehicleType = m_vehicleType;

                    break; // only kill one vehicle per poke event
                }
            }
        }
    }
    
    private bool AtTarget(int idx)
    {
        Vector2 roadPt = m_roadVerts[m_target[idx]]*import_scale;
        Vector3 target = new Vector3(roadPt.x, Y, (roadPt.y));
        var move = target - this.CarObjects[idx].transform.position;

        float myVelocity = this.m_velocity[idx];
        
        // True when the remaining distance is under one step, so the next move would overshoot.
        // Example: a speed of 0.03 with 0.02 left counts as arrived.
        if ( Vector3.Magnitude(move) < myVelocity )
        {
            return true;
        }
        return false;    
    }
    
    private void ChooseNewTarget(int idx)
    {
        int prev = m_prevTarget[idx];

        // The current vertex becomes the previous one before the new target is drawn, so the car
        // does not immediately turn back along the edge it came from.
        m_prevTarget[idx] = m_target[idx];
        
        List<ushort> interVerts = m_intersections[m_target[idx]];
        
        int numVertices = m_roadVerts.Count;
        
        int maxChecks = 16;
        while (true) // check a few time then abort if needed
        {
            // Rounding over 0..Count-1 makes the first and last neighbours half as likely as the
            // others.
            int idxRnd = (int)(Mathf.Round(Random.value*(interVerts.Count-1)));
            maxChecks -= 1;
            // After 16 draws that all hit the previous vertex, for example at a dead end with one
            // neighbour, the target stays unchanged. Next frame AtTarget is true again and prev is
            // then the current vertex, so the way back is allowed.
            if ( maxChecks < 0 )
            {
                break;
            }
            
            if ( interVerts[idxRnd] != prev ) 
            {
                m_target[idx] = interVerts[idxRnd];
                break;
            }
        }

        return;
    }
    
    private void MoveToTarget(int idx) 
    {
        GameObject move = CarObjects[idx];
        var pos = move.transform.position;

        Vector2 roadPt = m_roadVerts[m_target[idx]]*import_scale;
        Vector3 target = new Vector3(roadPt.x, Y, (roadPt.y));
        var dir = target - pos;

        // normalize direction and multiply by velocity value
        float v = this.m_velocity[idx];
        // There is no snap here, because AtTarget stops the car before a step would overshoot.
        pos += dir.normalized * v;
        move.transform.position = pos;

        // Look toward our destination
        var eulerAngleVelocity = move.transform.rotation.eulerAngles;
        // Yaw comes from Atan2(x, z) plus 180 degrees, as for the drones; pitch and roll are kept.
        eulerAngleVelocity.y = Mathf.Rad2Deg * Mathf.Atan2(dir.x, dir.z) + 180.0f;
        move.transform.rotation = Quaternion.Euler(eulerAngleVelocity);
	}

}
