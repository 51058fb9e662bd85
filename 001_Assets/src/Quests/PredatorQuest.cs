/*
 * Flies a small set of quest drones in horizontal circles above the territory map. A poke on one
 * of them either destroys it or hands it to a quest callback. Update retries CheckStart every
 * frame until the tile catalog's map is valid. CheckStart then builds per-drone lists (speed,
 * orbit rate, center, radius, instance, callback) that share one index. Each later frame, unless a
 * pause timer is running, computes a clock-driven point on each drone's circle and steps the drone
 * toward it. Outside callers address drones by quest ID, which Show, Hide, Disable, GetPosition
 * and IsActive turn into a list slot by subtracting minQuestID.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PredatorQuest : MovingQuest
{
    /// <summary>
    /// Per-drone circle center. Its y is the flight height, since targets add only x and z offsets
    /// to it.
    /// </summary>
    private List<Vector3> m_center = new List<Vector3>();
    /// <summary>
    /// Signed orbit rate per drone, in seconds per radian. The sign sets the direction of travel.
    /// </summary>
    private List<float> m_rate = new List<float>();
    /// <summary>
    /// Orbit radius per drone, from 20.48 to 40.96 given the center ranges used in CheckStart.
    /// </summary>
    private List<float> m_radius = new List<float>();
    /// <summary>
    /// Spawned drone instances. Slot i lines up with slot i of every other per-drone list and of
    /// CallbackObjects.
    /// </summary>
    private List<GameObject> PredatorObjects = new List<GameObject>();

    public PredatorQuest()
    {
        m_vehicleType = QuestSystem.AttachPointType.Predator_Drone;
        // Quest IDs 35 to 39 map to list slots 0 to 4; for example, quest 37 addresses drone 2.
        minQuestID = 35;
        maxQuestID = 39;
    }

    private void FixSortingLayer(GameObject droneObject)
    {
        if ( null != droneObject )
        {
            // Only the first renderer found is moved to the Particles layer; any other renderers
            // in the hierarchy keep their layer.
            Renderer droneRenderer = droneObject.GetComponentInChildren<Renderer>();
            if ( null != droneRenderer )
            {
                droneRenderer.sortingLayerName = "Particles";
            }
        }
    }
    
    override protected void CheckStart()
    {
        GameObject gs = this.GlobalScripts;
        TileCatalog tileCatalog = null;
        if ( null != gs )
        {
            tileCatalog = gs.GetComponent<TileCatalog>();
        }
        if ( null != tileCatalog && null != tileCatalog.m_map && tileCatalog.m_map.IsValid() )
        {
            // CheckStart can run on several frames before m_init is set, for example while
            // MovingObject is null. Removing first keeps the handler from being registered more
            // than once.
            PerspTouchCamera.PokeEvent.RemoveListener(PokeEventHandler);
            PerspTouchCamera.PokeEvent.AddListener(PokeEventHandler);

            m_map = tileCatalog.m_map;
            
            // create the quest marker 
            Vector3 mapCorner = new Vector3(40.96f, 0, 40.96f);
            
            if ( null != MovingObject )
            {
                for ( int i = 0; i < m_numQuestParticles; ++i)
                {
                    m_velocity.Add( 0.04f + UnityEngine.Random.value * 0.04f );

                    float rate = 5.0f + UnityEngine.Random.value * 5.0f;
                    if ( UnityEngine.Random.value < 0.5f ) { rate *= -1.0f; }
                    m_rate.Add(rate);

	                Vector3 center; center = new Vector3();
                    center.x = 20.48f + UnityEngine.Random.value * 30.72f;
                    center.z = 20.48f + UnityEngine.Random.value * 30.72f;
                    center.y = 5.0f + UnityEngine.Random.value * 2.0f;
                    
                    m_center.Add(center);

                    // The radius is 40.96 minus the larger of the two axis offsets from mapCorner.
                    // Example: center x = 30, z = 50 gives offsets 10.96 and 9.04, so radius =
                    // 40.96 - 10.96 = 30. With x and z in 20.48..51.2 the larger offset never
                    // exceeds 20.48, so the radius stays between 20.48 and 40.96.
                    Vector3 offset = center - mapCorner;
                    float absX = Mathf.Abs(offset.x);
                    float absZ = Mathf.Abs(offset.z);
                    // distance to nearest map edge
                    float radius = absX;
                    if ( absZ > absX ) 
                    { 
                        radius = absZ;
                    }
                    radius = 40.96f - radius;
                    
                    m_radius.Add(radius);

                    GameObject obj = GameObject.Instantiate( MovingObject ) as GameObject;
                    // The instance is activated first because GetComponentInChildren skips
                    // inactive objects by default. Only after the layer is set is it hidden again
                    // when m_startHidden is true.
                    obj.SetActiveRecursively(true);
                    this.FixSortingLayer(obj);
                    obj.SetActiveRecursively(!this.m_startHidden);
                    obj.transform.SetParent( MovingObject.transform.parent );
                    obj.transform.position = center;

                    this.PredatorObjects.Add(obj);
                    // A null placeholder keeps CallbackObjects the same length as PredatorObjects,
                    // so Show and Disable can index it directly.
                    this.CallbackObjects.Add(null);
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
            // m_paused is a countdown in seconds. While it is positive every drone holds still and
            // only the timer runs down.
            if ( m_paused > 0 )
            {
                m_paused -= Time.deltaTime;
                return;
            }
            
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
        
        // ScreenPointToRay does not use hitLoc.z, so z carries the height of the best hit so far.
        // A drone claims the poke only if it sits higher than anything already recorded, including
        // hits written by other PokeEvent listeners, so among overlapping drones the highest wins.
        for ( int i = 0; i < this.PredatorObjects.Count; ++i )
        {
            GameObject predatorObject = this.PredatorObjects[i];
            if ( ! predatorObject.activeSelf )
            {
                continue;
            }
            
            // The ray meets a horizontal plane at this drone's orbit height, so the 1-unit reach
            // is measured in that plane.
            Plane predatorPlane = new Plane(Vector3.up, this.m_center[i]);
            
            if ( predatorPlane.Raycast(ray, out dist) )
            {
	            // find out where the mouse touched the plane (downward projection of Predator)
	            Vector3 planeContactPoint = ray.GetPoint(dist);
	            
                Vector3 objPosition = predatorObject.transform.position;
                float distance = Vector3.Distance(planeContactPoint, objPosition);
	            
	            if ( distance < 1.0f && objPosition.y > hitLoc.z )
	            {
                    hitLoc.z = objPosition.y;
                    pokeEvent.position = hitLoc;
                    pokeEvent.obj = i;
                    // The callback receives pokeEvent.obj, which holds the list slot. It adds
                    // minQuestID back because both the stored callback and Hide expect a quest ID.
                    pokeEvent.callback = delegate(System.Object obj) 
                    {	
                        int index = (int)obj;
                        if ( this.CallbackObjects[index] != null ) // if the callback works fine, we don't need to Hide so we're done
                        {
                            this.CallbackObjects[index](index+minQuestID);
                        }
                        else
                        {
                            Hide(index+minQuestID);
                        }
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
		
		// Moves a fixed distance per Update call, not scaled by frame time, using the 0.04 to 0.08
		// speeds drawn in CheckStart.
		pos += move.normalized * myVelocity;

		// if already near target, snap to target
		if (Vector3.SqrMagnitude(move) < (0.1f * 0.1f))
		{
			pos = target;
		}
        
		predatorObject.transform.position = pos;

		// Look toward our destination
		var eulerAngleVelocity = predatorObject.transform.rotation.eulerAngles;
		// Yaw is measured from +z toward +x, then turned 180 degrees; pitch and roll are kept.
		// Example: moving along +x gives Atan2(1, 0) = 90, so yaw becomes 270.
		eulerAngleVelocity.y = Mathf.Rad2Deg * Mathf.Atan2(move.x, move.z) + 180.0f;
		predatorObject.transform.rotation = Quaternion.Euler(eulerAngleVelocity);
	}
	
    private Vector3 ChooseNewTarget(int index)
    {
	    // Sin and Cos take radians, so the angle Time.time / rate makes a drone lap its circle
	    // about every 2π·|rate| seconds, roughly 31 to 63 seconds for the 5 to 10 range. A
	    // negative rate runs the circle the other way.
	    float mod = ((Time.time / m_rate[index]) % 360.0f);

	    float z = Mathf.Cos(mod) * m_radius[index];
	    float x = Mathf.Sin(mod) * m_radius[index];
	    
		// The y offset is zero, so targets stay at the center height and the drone keeps its
		// altitude.
		Vector3 target = new Vector3(x, 0.0f, z) + m_center[index];

		return target;
	}

    public override void Hide(int idx)
    {
        int index = idx - minQuestID;
        GameObject predatorObject = this.PredatorObjects[index];
        
        // Because of this guard, a second Hide on an already hidden drone neither counts another
        // kill nor fires the callback again.
        if ( predatorObject.activeSelf )
        {
        	MovingQuest.IncKills( m_vehicleType );
            predatorObject.SetActiveRecursively(false);
            this.m_exploder.CreateExplosion(predatorObject.transform.position);

            MovingQuest.Callback cb = CallbackObjects[index];
            if ( cb != null )
            {
            	// The callback gets the quest ID, not the list slot.
            	cb(idx);
            }
        }
    }
    
    override public void Show(int idx, MovingQuest.Callback callback = null)
    {
        idx -= minQuestID;
        GameObject predatorObject = this.PredatorObjects[idx];
        // The callback is replaced even when the drone is already visible.
        this.CallbackObjects[idx] = callback;
        if ( ! predatorObject.activeSelf )
        {
            predatorObject.SetActiveRecursively(true);
        }
    }
    
    override public void Disable(int idx)
    {
        int index = idx - minQuestID;
        GameObject predatorObject = this.PredatorObjects[index];
        // Clearing the callback sends later pokes on this drone to Hide instead; the drone's
        // visibility is left as it is.
        this.CallbackObjects[index] = null;
    }
    
    override public Vector3 GetPosition(int idx)
    {
        idx -= minQuestID;
        GameObject predatorObject = this.PredatorObjects[idx];
        
        return predatorObject.transform.position;
    }
    
    override public bool IsActive(int idx)
    {
        idx -= minQuestID;
        GameObject predatorObject = this.PredatorObjects[idx];
        return predatorObject.activeSelf;
    }
    
    override public bool IsValid(int QuestID)
    {
        // Returns false until CheckStart has built the drones, so callers can poll this before
        // using the ID-based methods.
        return this.m_init && 
               QuestID >= this.minQuestID && 
               QuestID <= this.maxQuestID;
    }

    override public int GetMinQuestID() { return minQuestID; }
}
