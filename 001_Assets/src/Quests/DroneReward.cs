using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Reward drones are pooled by raw list index, not by quest ID. m_freeIndices holds the hidden
/// slots that Show can reuse.
/// </summary>
public class DroneReward : MovingReward
{
	public const QuestSystem.AttachPointType m_vehicleType = QuestSystem.AttachPointType.Drone;	

	private const float MAX_VELOCITY = 0.1f;
	private const float EASE_IN = 10f;
	private const float ACCELERATION = 1f / 600f;
	
	// drone specific -nothing really because moving target is handled in the base class
	private List<float> m_distance = new List<float> ();
	private List<Vector3> m_droneTarget = new List<Vector3> ();
	private List<float> m_idle = new List<float> ();

	public DroneReward ()
	{
	}
	
	protected override void CheckStart ()
	{
	
		GameObject script_holder = GlobalScripts;

		TileCatalog catalog = null;
		if (null != script_holder) {
			catalog = script_holder.GetComponent<TileCatalog> ();
		}
		// With m_maxNumberOfVehicles at 0, init never completes and Update keeps retrying every
		// frame.
		if (null != catalog && catalog.m_map != null && catalog.m_map.IsValid () && m_maxNumberOfVehicles > 0) {
			
			// register events first because this class can be initialized by an external entrance
			// QuestSystem can cause an init here if it is actived first
			PerspTouchCamera.PokeEvent.RemoveListener (PokeEventHandler);
			PerspTouchCamera.PokeEvent.AddListener (PokeEventHandler);
			m_map = catalog.m_map;
			
			Vector3 m_center = new Vector3 (40.96f, 0, 40.96f);
			
			if (MovingObject != null) {
				for (int i = 0; i < m_maxNumberOfVehicles; i++) {
					m_velocity.Add (0.005f + Random.value * 0.04f);
					m_idle.Add (Random.value);
					m_distance.Add (0f);
					Vector3 p = new Vector3 ();		
					p.x = 20.48f + (Random.value * 30.72f);
					p.z = 20.48f + (Random.value * 30.72f);
					p.y = 5 + Random.value * EASE_IN;
					
					m_droneTarget.Add (p);
					Vector3 v = p - m_center;
					
					GameObject go = (GameObject)Object.Instantiate (MovingObject);
					go.SetActiveRecursively (!m_startHidden);
					go.transform.parent = MovingObject.transform.parent;
					go.transform.position = p;
					
					m_vehicleObjects.Add (go);
					m_callbackObjects.Add (null);

					// Only hidden drones enter the free queue. If m_startHidden is false, the
					// queue stays empty and Show does nothing until a drone is hidden.
					if (m_startHidden) {
						m_freeIndices.Enqueue(i);
					}
				}

				m_exploder = script_holder.GetComponent<ExploderPool> ();
				
				m_init = true;
			}
		}
	}

	private void Update ()
	{
		
		if (m_init) {
			// delay until our pause time is over to simulate a startup move event
			if (m_paused > 0f) {
				m_paused -= Time.deltaTime;
			} else {
				
				for (int i = 0; i < m_vehicleObjects.Count; i++) {
					if (AtTarget (i) == true) {
						ChooseNewTarget (i);
					} else {
						MoveToTarget (i);
					}
				}
			}
		} else {
			CheckStart ();
		}
	}
	
	private void PokeEventHandler (PerspTouch pokeEvent)
	{
		Vector3 pos = pokeEvent.position;
		
		
		Ray ray = _camera.ScreenPointToRay (pos);
		
		float enter = 0.0f;		
		
		for (int target = 0; target < m_vehicleObjects.Count; target++) {
			GameObject go = m_vehicleObjects [target];
			
			
			Vector3 p = go.transform.position;
			if (go.activeSelf == false) {
				continue;
			}
			
			Plane plane = new Plane (Vector3.up, p);
			if (plane.Raycast (ray, out enter)) { 
				//Get the point that is clicked
				Vector3 hitPoint = ray.GetPoint (enter);
				
				
				if (Vector3.Distance (hitPoint, p) < 1.0f) {
					if (p.y > pos.z) {
						pos.z = p.y;
						pokeEvent.position = pos;
						pokeEvent.obj = target;
						
						
						pokeEvent.callback = delegate(object obj) { 
							int t = (int)obj;

							
							// Unlike the quest classes, Hide here takes the list index directly.
							Hide (t);
						};
						
						// Flags the poke as a reward hit; the quest handlers leave this field
						// untouched.
						pokeEvent.sendReward = true;
						pokeEvent.vehicleType = GetAttachPointType ();
					}
				}
			} 
		}
	}
	
	private void MoveToTarget (int index)
	{
		float dt = Time.deltaTime;
		
		if (m_idle [index] > 0) {
			m_idle [index] -= dt;
			return;
		}
		// Same 60 fps rescale as the quest drones: at 30 fps dt becomes 2.
		dt *= 60f;
		
		
		
		GameObject go = m_vehicleObjects [index];
		Vector3 p = m_droneTarget [index];
		
		
		Vector3 p_cur = go.transform.position;
		Vector3 direction = p - p_cur;
		
		// starting speed
		float v = m_velocity [index];
		
		// acceleration
		v += ACCELERATION * dt;
		
		float distance = Vector3.Magnitude (direction);
		m_distance [index] = distance;
		
		// build ease into and away from destination
		float e = distance / EASE_IN;
		// The per-frame speed cap is min(v, distance / 10, 0.1). At 2 units out the cap is 0.1; at
		// 0.3 units out it is 0.03.
		if (MAX_VELOCITY < e) {
			e = MAX_VELOCITY;
		}
		if (v > e) {
			v = e;
		}
		m_velocity [index] = v;
		v *= dt;
		
		// move us toward target
		p_cur += direction.normalized * v;
		
		// close enough to destination?
		if (distance < 0.01f * dt) {
			m_distance [index] = 0;
		}
		
		// update position
		go.transform.position = p_cur;
		

		
		// all our our models are facing z+ by default
		// so we need to derive our absolute angle from point itself
		// in our local coord system
		Vector3 r = go.transform.rotation.eulerAngles;
		r.y = Mathf.Rad2Deg * Mathf.Atan2 (direction.x, direction.z) + 180;
		go.transform.rotation = Quaternion.Euler (r);
		
	}
	

	private void ChooseNewTarget (int index)
	{
		// for this simple application which can be run over and over
		// we need only to notice that the drone has reached its target
		// and then give it a new target aka one endless loop
		Vector3 p = m_droneTarget [index];
		float rx = 20.48f * Random.value - 10.24f;
		float rz = 20.48f * Random.value - 10.24f;
		p.x += rx;
		p.z += rz;
		if (p.x < 10.24f) {
		    p.x = 10.24f;
		}
		if (p.z < 10.24f) {
		   p.z = 10.24f;
		}
		if (p.x > 71.68f) {
		   p.x = 71.68f;
		}
		if (p.z > 71.68f) {
		   p.z = 71.68f;
		}

		p.y = 5f + Random.value * 2f;

		m_droneTarget [index] = p;
		
		m_idle [index] = .5f + Random.value * 2f;
		// Nonzero so AtTarget stays false through the 0.5..2.5 s idle.
		m_distance [index] = 0.2f;// for quest system a great way to disable the drone
	}
	
	private bool AtTarget (int index)
	{
		return 0f == m_distance [index];
	}

	public override void Hide (int idx)
	{
		GameObject go = m_vehicleObjects [idx];
		if (go.activeSelf) {
			MovingQuest.IncKills(QuestSystem.AttachPointType.Drone);
			go.SetActiveRecursively (false);

			// Only the first loot entry feeds the explosion. An empty list gives item 0 and amount
			// 0.
			List<GAME.LOOT_TABLE_AMOUNT_INFO> infoList = NrTSingleton<LeaderboardManager>.Instance.GetLootTableInfo((long)GetLootTableID());

			long itemId = 0;
			int amount = 0;
			if (infoList.Count > 0)
			{
				itemId = infoList[0].i64ItemId;
				amount = infoList[0].i32Amount;
			}

			m_exploder.CreateAlternateExplosion (go.transform.position, amount, itemId);

			Callback task = m_callbackObjects [idx];
			// The slot is freed before the callback runs, so it is already available if the
			// callback calls Show.
			m_freeIndices.Enqueue (idx);
			if (task != null) {
				task (idx);
			}
		}
	}
	
	/// <summary>
	/// With no free slot, this silently does nothing.
	/// </summary>
	public override void Show (Callback callback = null)
	{
		if (m_freeIndices.Count > 0) {
			int idx = m_freeIndices.Dequeue ();
			GameObject go = m_vehicleObjects [idx];
			m_callbackObjects [idx] = callback;
			if (false == go.activeSelf) {
				go.SetActiveRecursively (true);
			}
		}
	}

	/// <summary>
	/// Shrinking hides the lowest active indices first, with no explosion, kill count or callback.
	/// Growing calls Show, which adds nothing once the free queue is empty.
	/// </summary>
	public override void SetNumberOfVisibleVehicles(int numberOfVehicles, Callback callback = null)
	{
		int curVehicleCount = 0;
		for (int i = 0; i < m_vehicleObjects.Count; i++) {
			if(m_vehicleObjects[i].activeSelf) {
				curVehicleCount ++;
			}
		}

		if(curVehicleCount > numberOfVehicles) {
			for(int i=0; i < m_vehicleObjects.Count && curVehicleCount > numberOfVehicles; i++) {
				if(m_vehicleObjects[i].activeSelf) {
					m_vehicleObjects[i].SetActiveRecursively(false);
					// Returned to the queue so later Show calls can reuse the slot.
					m_freeIndices.Enqueue(i);
					curVehicleCount--;
				}
			}
		}
		else {
			for (int i = curVehicleCount; i < numberOfVehicles; i++) {
				Show();
			}
		}
	}
	
	public override QuestSystem.AttachPointType GetAttachPointType()
	{
		return QuestSystem.AttachPointType.Drone;
	}
	
	public override int GetLootTableID ()
	{
		return COMMON_CONSTANT_Manager.GetInstance().GetValue(GAME.eCOMMON_CONSTANT.DRONE_REWARD_LOOT_TABLE_ID);
	}
}
