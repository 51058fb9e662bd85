/*
 * Runs a pool of reward vehicles over the territory road graph, moving each by one velocity step
 * per frame between neighbouring intersections. A poke hides the claimed vehicle and drops loot.
 * Slots are addressed by plain index and handed out through m_freeIndices: Show dequeues a free
 * slot, while Hide and SetNumberOfVisibleVehicles give slots back. CheckStart is retried from
 * Update until the map is valid and at least one vehicle is configured. Kills are counted in
 * MovingQuest's shared table.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Random = UnityEngine.Random;

public class MovingReward : MonoBehaviour 
{
	public GameObject GlobalScripts;
	public GameObject MovingObject;
	protected ExploderPool m_exploder;
	protected bool m_init = false;
	protected TerritoryMap m_map;
	protected Camera _camera;

	protected float m_paused = 0;

	public bool m_startHidden = true;
	protected QuestSystem.AttachPointType ajp = QuestSystem.AttachPointType.Automobile;

	public float import_scale = 0.01f;
	public float m_minVelocity = 0.01f;
	public float m_maxVelocity = 0.05f;
	/// <summary>
	/// Start turns negative values into 0; with 0, CheckStart never succeeds and the component
	/// stays uninitialised.
	/// </summary>
	public int m_maxNumberOfVehicles = 3;

	private const float Y = 0.1f;

	public delegate void Callback( int QuestID );

	public QuestSystem.AttachPointType VehicleType
	{
		get { return ajp; }
	}

	private List<Vector3> m_positions = new List<Vector3>();
	protected List<float> m_velocity = new List<float>();
	private List<int> m_target = new List<int>();
	private List<int> m_prevTarget = new List<int>();
	private List<List<ushort>> m_intersections = new List<List<ushort>>();
	private List<Vector2> m_roadVerts = new List<Vector2>();
	protected List<GameObject> m_vehicleObjects = new List<GameObject>();
	protected List<Callback> m_callbackObjects = new List<Callback>();
	/// <summary>
	/// Slots that Show can hand out, oldest first.
	/// </summary>
	protected Queue<int> m_freeIndices = new Queue<int>();
	private Plane m_groundPlane = new Plane( Vector3.up, Vector3.zero );
	// Use this for initialization
	void Start ()
	{
		if(m_maxNumberOfVehicles < 1)
		{
			m_maxNumberOfVehicles = 0;
		}
		CheckStart();
		_camera = Camera.main;
	}
	
	protected virtual void CheckStart()
	{
		GameObject temp = GlobalScripts;
		TileCatalog catalog = null;
		if (null != temp )
		{
			catalog = temp.GetComponent<TileCatalog>();
		}
		if (null != catalog && null != catalog.m_map && catalog.m_map.IsValid() && m_maxNumberOfVehicles > 0)
		{
			PerspTouchCamera.PokeEvent.AddListener(PokeEventHandler);
			
			m_map = catalog.m_map;
			m_intersections = m_map.GetIntersections();
			m_roadVerts = m_map.GetRoadVerts();
			
			float velocityRemainder = m_maxVelocity - m_minVelocity;
			for( int i = 0; i < m_maxNumberOfVehicles; i++ )
			{
				// Start index is Floor(Random.value * (count - 1)); with 10 intersections and
				// value 0.55 that is Floor(4.95) = 4. No map-edge check is made.
				m_target.Add( (int) Mathf.Floor(Random.value * (m_intersections.Count-1) ));
				m_prevTarget.Add(-1);
				m_velocity.Add(m_minVelocity + Random.value * velocityRemainder);
				Vector2 importVector = m_roadVerts[m_target[i]] * import_scale; 
				m_positions.Add(new Vector3(importVector.x,Y,importVector.y));
			}

			if( null != MovingObject )
			{
				for( int i = 0; i < m_maxNumberOfVehicles; i++ )
				{
					GameObject carClone = Instantiate(MovingObject) as GameObject;
					carClone.SetActiveRecursively(!m_startHidden);
					carClone.transform.SetParent(MovingObject.transform.parent);
					m_vehicleObjects.Add(carClone);
					m_callbackObjects.Add(null);

                    // Visible vehicles are not queued, so with m_startHidden false Show has
                    // nothing to hand out until a Hide frees a slot.
                    if (m_startHidden)
                        m_freeIndices.Enqueue(i);
				}
			}
			
			m_exploder = temp.GetComponent<ExploderPool>();
			m_init = true;
		}
	}
	
	
	// Update is called once per frame
	void Update () 
	{
		if (m_init)
		{
			if (m_paused > 0)
			{
				m_paused -= Time.deltaTime;
			}
			else
			{
				for( int i = 0; i < m_positions.Count; i++ )
				{
					if( AtTarget(i) )
					{
						ChooseNewTarget(i);
					} 
					else
					{
						MoveToTarget(i);
					}
				}
				SetPoints(ref m_positions);
			}
		} else
		{
			CheckStart();
		}
	}
	
	/// <summary>
	/// Claims the poke by the same height rule as the quest version, but the deferred callback
	/// always hides by slot index and the event is flagged to send a reward.
	/// </summary>
	private void PokeEventHandler( PerspTouch pokeEvent )
	{
		Vector3 screenPt = pokeEvent.position;
		Ray pokeRay = _camera.ScreenPointToRay(screenPt);
		float rayDistance = 0f;
		
		if (m_groundPlane.Raycast(pokeRay, out rayDistance))
		{
			Vector3 pokePt = pokeRay.GetPoint(rayDistance);
			
			for( int i = 0; i < m_positions.Count; i++ )
			{
				Vector3 currPt = m_positions[i];
				if( Vector3.Distance( pokePt, currPt) < 1f )
				{
					GameObject carObj = m_vehicleObjects[i];
					if( carObj.activeSelf && currPt.y > screenPt.z )
					{
						screenPt.z = currPt.y;
						pokeEvent.position = screenPt;
						pokeEvent.obj = i;

						pokeEvent.callback = delegate ( object obj )
						{
							int idx = (int) obj;
							Hide(idx);
						};
						pokeEvent.sendReward = true;
						pokeEvent.vehicleType = GetAttachPointType();
						break;
					}
				}
			}
		}
	}
	
	#region Movement
	private void SetPoints( ref List<Vector3> positions )
	{
		for( int i = 0; i < positions.Count; i++ )
		{
			m_vehicleObjects[i].transform.position = positions[i];
		}
	}
	
	private bool AtTarget( int idx )
	{
		Vector2 targetV = m_roadVerts[m_target[idx]] * import_scale; 
		Vector3 targetPos = new Vector3(targetV.x, Y, targetV.y);
		Vector3 vFromTarget = targetPos - m_positions[idx];
		float vel = m_velocity[idx];
		if( Vector3.Magnitude(vFromTarget) < vel )
		{
			return true;
		} else
		{
			return false;
		}
	}
	
	/// <summary>
	/// Picks a neighbour other than the previous vertex. After 16 rejected draws the target stays,
	/// and since m_prevTarget now equals it, the next frame retries excluding only the current
	/// vertex.
	/// </summary>
	private void ChooseNewTarget( int idx )
	{
		int u_turn = m_prevTarget[idx];
		m_prevTarget[idx] = m_target[idx];
		List<ushort> connectedIntersections = m_intersections[m_target[idx]];
		int tries = 16;
		while( true )
		{
			// Round(value * (count - 1)) gives end indices half the odds of inner ones; with count
			// 3, values below 0.25 give 0 and values from 0.25 to 0.75 give 1.
			int rand = (int)Mathf.Round(Random.value * (connectedIntersections.Count-1) );
			tries--;
			if( tries < 0 )
			{
				return;
			}
			if( connectedIntersections[rand] != u_turn )
			{
				m_target[idx] = (int)connectedIntersections[rand];
				return;
			}
		}
	}
	
	private void MoveToTarget(int idx)
	{
		Vector2 targetV = m_roadVerts[m_target[idx]] * import_scale; 
		Vector3 targetPos = new Vector3(targetV.x, Y, targetV.y);
		Vector3 vFromTarget = targetPos - m_positions[idx];
		float vel = m_velocity[idx];

		// Fixed step per frame, independent of frame time.
		m_positions[idx] += vFromTarget.normalized * vel;

		// Rotate Polices cars
		GameObject tempPoliceCar = m_vehicleObjects[idx];
		Vector3 tempPoliceCarRotation = tempPoliceCar.transform.rotation.eulerAngles;
		tempPoliceCarRotation.y = Mathf.Rad2Deg * Mathf.Atan2(vFromTarget.x, vFromTarget.z) + 180;
		tempPoliceCar.transform.rotation = Quaternion.Euler( tempPoliceCarRotation );
	}
	#endregion
	
	/// <summary>
	/// Acts only on an active vehicle. It counts a kill under ajp, hides it, and explodes it with
	/// the first entry of the loot table from GetLootTableID, using item 0 and amount 0 when that
	/// table is empty.
	/// </summary>
	public virtual void Hide( int idx )
	{
		GameObject tempObject = m_vehicleObjects[idx];
		if( tempObject.activeSelf )
		{
			MovingQuest.IncKills( ajp );
			tempObject.SetActiveRecursively(false);
			List<GAME.LOOT_TABLE_AMOUNT_INFO> lootInfoList = NrTSingleton<LeaderboardManager>.Instance.GetLootTableInfo(GetLootTableID());
			Int64 lootItemId = 0;
			int lootAmount = 0;
			if (lootInfoList.Count > 0){
			    lootItemId = (Int64)lootInfoList[0].i64ItemId;
			    lootAmount = lootInfoList[0].i32Amount;
			}
			m_exploder.CreateAlternateExplosion( tempObject.transform.position, lootAmount, lootItemId);
			Callback Backchannel = m_callbackObjects[idx];
            // The slot is freed before the callback runs, so the callback can Show it again.
            m_freeIndices.Enqueue(idx);
			if( null != Backchannel )
				Backchannel(idx);
		}
	}

	/// <summary>
	/// Activates the oldest free slot with the given callback; does nothing when none is free, and
	/// the caller is not told which slot was used.
	/// </summary>
	public virtual void Show( Callback callback = null )
	{
        if (m_freeIndices.Count > 0)
        {
            int index = m_freeIndices.Dequeue();
            GameObject tempObject = m_vehicleObjects[index];
            m_callbackObjects[index] = callback;
            if (!tempObject.activeSelf)
            {
                tempObject.SetActiveRecursively(true);
            }
        }
	}

	/// <summary>
	/// Hides excess vehicles from the lowest index up, with no kill, explosion or callback, and
	/// frees their slots. For a shortfall it calls Show once per missing vehicle, and Show adds
	/// nothing once the queue is empty. With 3 slots, 1 active and a request for 3, Show is called
	/// twice.
	/// </summary>
	public virtual void SetNumberOfVisibleVehicles( int numberOfVehicles, Callback callback = null)
	{
		int numberOfActiveVehicles = 0;

		for( int i = 0; i < m_vehicleObjects.Count; ++i)
			if(m_vehicleObjects[i].activeSelf)
				numberOfActiveVehicles++;


		if(numberOfActiveVehicles > numberOfVehicles)
		{
			for( int i = 0; i < m_vehicleObjects.Count && numberOfActiveVehicles > numberOfVehicles; ++i)
			{
				if(m_vehicleObjects[i].activeSelf)
				{
					m_vehicleObjects[i].SetActiveRecursively(false);
					m_freeIndices.Enqueue(i);
					numberOfActiveVehicles--;
				}
			}
		}
		else
		{
			for( int i = numberOfActiveVehicles; i < numberOfVehicles ; i++)
			{
				// Vehicles shown here get no callback.
				Show();
			}
		}
	}

	public virtual Vector3 GetPosition( int idx )
	{
		return m_positions[idx];
	}

    public virtual QuestSystem.AttachPointType GetAttachPointType()
    {
        return ajp;
    }

    /// <summary>
    /// Hide drops loot from the table whose ID is read from the common constant table.
    /// </summary>
    public virtual int GetLootTableID()
    {
        return COMMON_CONSTANT_Manager.GetInstance().GetValue(GAME.eCOMMON_CONSTANT.eCOMMON_CONSTANT_LOOT_TABLE_ID_ILLEGAL_ACTIVITIES);
    }
	
	public void PauseForPan()
	{
		m_paused = 2;
	}

    public virtual bool IsActive(int idx)
    {
        return m_vehicleObjects[idx].activeSelf;
    }

	/// <summary>
	/// True once CheckStart has succeeded.
	/// </summary>
	public virtual bool IsValid()
	{
		return m_init;
	}
}
