/*
 * Keeps a pool of circling reward drones above the territory map, whose visible count can be set
 * from outside, and drops loot when one is poked down. CheckStart builds index-aligned orbit data
 * for m_maxNumberOfVehicles slots, with a callback slot per drone. m_freeIndices is the queue of
 * hidden slots: Show takes from it, while Hide and SetNumberOfVisibleVehicles give slots back. A
 * poke on a visible drone routes through Hide. Hide counts a kill, explodes with the first entry
 * of the loot table and calls any callback stored by Show.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PredatorReward : MovingReward
{
	public const QuestSystem.AttachPointType m_vehicleType = QuestSystem.AttachPointType.Predator_Drone;

	private List<Vector3> m_center = new List<Vector3>();
    private List<float> m_rate = new List<float>();
    private List<float> m_radius = new List<float>();

    override protected void CheckStart()
    {
        GameObject gs = this.GlobalScripts;
        TileCatalog tileCatalog = null;
        if ( null != gs )
        {
            tileCatalog = gs.GetComponent<TileCatalog>();
        }
        // A zero or negative pool size leaves m_init false, so Update keeps calling CheckStart
        // every frame and nothing is spawned.
        if ( null != tileCatalog && null != tileCatalog.m_map && tileCatalog.m_map.IsValid() && m_maxNumberOfVehicles > 0 )
        {
            // Removing before adding keeps repeated CheckStart calls from stacking handlers.
            PerspTouchCamera.PokeEvent.RemoveListener(PokeEventHandler);
            PerspTouchCamera.PokeEvent.AddListener(PokeEventHandler);

            m_map = tileCatalog.m_map;
            Vector3 mapCorner = new Vector3(40.96f, 0, 40.96f);
            
            if ( null != MovingObject )
            {
                for ( int i = 0; i < m_maxNumberOfVehicles; ++i)
                {
                    m_velocity.Add( 0.04f + UnityEngine.Random.value * 0.04f );

                    float rate = 5.0f + UnityEngine.Random.value * 5.0f;
                    if ( UnityEngine.Random.value < 0.5f ) { rate *= -1.0f; }
                    m_rate.Add(rate);

	                Vector3 center; center = new Vector3();
                    center.x = 20.48f + UnityEngine.Random.value * 30.72f;
                    center.z = 20.48f + UnityEngine.Random.value * 30.72f;
                    // Drones fly 5 to 7 units above the map.
                    center.y = 5.0f + UnityEngine.Random.value * 2.0f;
                    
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
                    // Example: center x = 40, z = 22 gives offsets 0.96 and 18.96, so radius =
                    // 40.96 - 18.96 = 22.
                    radius = 40.96f - radius;
                    
                    m_radius.Add(radius);

                    GameObject obj = GameObject.Instantiate( MovingObject ) as GameObject;
                    obj.SetActiveRecursively(!this.m_startHidden);
                    obj.transform.SetParent( MovingObject.transform.parent );
                    obj.transform.position = center;

                    this.m_vehicleObjects.Add(obj);
                    this.m_callbackObjects.Add(null);
                    // Only hidden slots are queued. When m_startHidden is false the queue starts
                    // empty, and Show does nothing until a drone has been hidden.
                    if ( this.m_startHidden ) { m_freeIndices.Enqueue(i); }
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
            // While the pause countdown is positive, drones stay where they are.
            if ( m_paused > 0 )
            {
                m_paused -= Time.deltaTime;
                return;
            }
            // Hidden drones keep moving too, so they reappear somewhere along their circle.
            for ( int i = 0; i < this.m_vehicleObjects.Count; ++i )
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
        
        // hitLoc.z carries the height of the best hit so far, so the highest visible drone within
        // 1 unit of the poke in its plane wins.
        for ( int i = 0; i < this.m_vehicleObjects.Count; ++i )
        {
            GameObject predatorObject = this.m_vehicleObjects[i];
            if ( ! predatorObject.activeSelf )
            {
                continue;
            }
            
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
                    // Here obj is the list slot, and Hide takes the slot directly with no quest ID
                    // offset.
                    pokeEvent.obj = i;
                    pokeEvent.callback = delegate(System.Object obj) 
                    {	
                        int index = (int)obj;
                        Hide(index);
                    };
                    pokeEvent.sendReward = true;
                    pokeEvent.vehicleType = GetAttachPointType();
                }
	        }
        }
    }

	private void MoveToTarget(int index, Vector3 target) 
	{
        GameObject predatorObject = this.m_vehicleObjects[index];
		// Move our position a step closer to the target.
		var pos = predatorObject.transform.position;
		var move = target - pos;

		float myVelocity = this.m_velocity[index];
		
		// Takes a step of 0.04 to 0.08 per Update call, snapped onto the target when closer than
		// 0.1.
		pos += move.normalized * myVelocity;

		// if already near target, snap to target
		if (Vector3.SqrMagnitude(move) < (0.1f * 0.1f))
		{
			pos = target;
		}
        
		predatorObject.transform.position = pos;

		// Look toward our destination
		var eulerAngleVelocity = predatorObject.transform.rotation.eulerAngles;
		eulerAngleVelocity.y = Mathf.Rad2Deg * Mathf.Atan2(move.x, move.z) + 180.0f;
		predatorObject.transform.rotation = Quaternion.Euler(eulerAngleVelocity);
	}
	
    private Vector3 ChooseNewTarget(int index)
    {
	    // The angle in radians is Time.time / rate, so one lap lasts about 2π·|rate| seconds and a
	    // negative rate reverses direction.
	    float mod = ((Time.time / m_rate[index]) % 360.0f);

	    float z = Mathf.Cos(mod) * m_radius[index];
	    float x = Mathf.Sin(mod) * m_radius[index];
	    
		Vector3 target = new Vector3(x, 0.0f, z) + m_center[index];

		return target;
	}

	override public void Hide(int idx)
    {
        GameObject predatorObject = m_vehicleObjects[idx];
        // This guard keeps a second Hide from counting another kill, dropping loot again or
        // queuing the same slot twice.
        if ( predatorObject.activeSelf )
        {
        	MovingQuest.IncKills( QuestSystem.AttachPointType.Predator_Drone );
            predatorObject.SetActiveRecursively(false);
            var entry = NrTSingleton<LeaderboardManager>.Instance.GetLootTableInfo(GetLootTableID());
	        Int64 lootItemID = 0;
	        int lootCount = 0;
	        // With no loot table entries the explosion gets amount 0 and item 0; when there are
	        // entries, only the first is used.
	        if(entry.Count > 0)	
	        {
		        lootItemID = entry[0].i64ItemId;
		        lootCount = entry[0].i32Amount;
	        }
            m_exploder.CreateAlternateExplosion(predatorObject.transform.position, lootCount, lootItemID);
            // The slot returns to the free queue before the callback runs, so a Show made from the
            // callback can already pick it up, after any slots queued earlier.
            m_freeIndices.Enqueue(idx);            

            MovingReward.Callback cb = m_callbackObjects[idx];
            if ( cb != null )
            {
            	cb(idx);
            }
        }
    }
    
    override public void Show(MovingReward.Callback callback = null)
    {
        if ( m_freeIndices.Count > 0 )
        {
	        // Slots come out in the order they were freed. With an empty queue the call does
	        // nothing and the callback is dropped.
	        int idx = m_freeIndices.Dequeue();

            GameObject predatorObject = m_vehicleObjects[idx];
            m_callbackObjects[idx] = callback;
            if ( ! predatorObject.activeSelf )
            {
                predatorObject.SetActiveRecursively(true);
            }
        }
    }

	override public void SetNumberOfVisibleVehicles(int numberOfVehicles, MovingReward.Callback callback = null)
	{	
		int numVehiclesOn = 0;
		
		for ( int i = 0; i < this.m_vehicleObjects.Count; ++i )
        {
			// Counts every visible drone, whether or not it was shown through the queue.
			if ( this.m_vehicleObjects[i].activeSelf )  { numVehiclesOn++; }
		}
		
		if ( numVehiclesOn > numberOfVehicles ) // need to turn some off
		{
			// Turns drones off from the lowest slot upward and stops once the count is reached.
			// Unlike Hide, this causes no kill, explosion or callback.
			for ( int i = 0; i < this.m_vehicleObjects.Count && numVehiclesOn > numberOfVehicles; ++i )
			{
				if ( this.m_vehicleObjects[i].activeSelf )
				{
					this.m_vehicleObjects[i].SetActiveRecursively(false);
					m_freeIndices.Enqueue(i);
					numVehiclesOn--;
				}
			}
		}
		else // need to turn some on
		{
			// Each Show reveals at most one drone, so fewer than asked become visible when the
			// queue runs dry. Example: 2 visible and a target of 5 gives three Show calls, all
			// with no callback.
			for ( int i = numVehiclesOn; i < numberOfVehicles; ++i )
			{
				this.Show();
			}
		}
	}
	override public QuestSystem.AttachPointType GetAttachPointType() { return QuestSystem.AttachPointType.Predator_Drone; }
	/// <summary>
	/// The loot table ID is read from a shared game constant on every call.
	/// </summary>
	override public int 						GetLootTableID() { return COMMON_CONSTANT_Manager.GetInstance().GetValue(GAME.eCOMMON_CONSTANT.GOLD_PREDATOR_DROP_LOOT_TABLE);  }
}
