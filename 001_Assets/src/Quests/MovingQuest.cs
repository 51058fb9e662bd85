/*
 * Drives a fixed set of quest vehicles along the territory road graph and lets a poke on the
 * ground claim one of them. Each vehicle moves one velocity step per frame from intersection to
 * intersection. CheckStart builds parallel per-vehicle lists (position, speed, target, previous
 * target, clone, callback) once the TileCatalog's map is valid, and Update keeps retrying it until
 * it succeeds. Public methods take quest IDs and subtract minQuestID to get the slot index. Hiding
 * a vehicle adds a kill to the static kills table, explodes it and calls its owner back.
 */
using UnityEngine;
using System.Collections.Generic;

public class MovingQuest : MonoBehaviour
{

	public GameObject GlobalScripts;
	public GameObject MovingObject;
	protected ExploderPool m_exploder;
	protected bool m_init = false;
	protected TerritoryMap m_map;
	/// <summary>
	/// Map extent in raw road-vertex units, (width - 1) * 1024, so a width of 5 gives 4096;
	/// GetRandomIntersection compares it against unscaled m_roadVerts.
	/// </summary>
	protected int m_mapWidth;
	protected int m_mapDepth;
	protected Camera _camera;

	protected float m_paused = 0;

	/// <summary>
	/// Slot index is QuestID - minQuestID, so ID 4 is slot 0 and ID 9 is slot 5.
	/// </summary>
	protected int minQuestID = 4;
	protected int maxQuestID = 9;
	protected QuestSystem.AttachPointType m_vehicleType = QuestSystem.AttachPointType.Automobile;

	public bool m_startHidden = true;

	public int m_numQuestParticles = 6;
	public float import_scale = 0.01f;
	public float m_minVelocity = 0.01f;
	public float m_maxVelocity = 0.05f;

	private const float Y = 0.1f;

	public delegate void Callback( int QuestID );
	/// <summary>
	/// Kill counts shared by every instance, indexed by AttachPointType value; only indices 1 to 7
	/// are written, and GetKills returns 0 for any other value.
	/// </summary>
	public static int[] kills = new int[8];
	public static void IncKills( QuestSystem.AttachPointType type )
	{
		int idx = (int)(type);
		if( idx > 0 && idx < 8 )
			kills[idx]++;
	}
	
	public static void SetKills( QuestSystem.AttachPointType type, int numKills )
	{
		int idx = (int)(type);
		if( idx > 0 && idx < 8 )
			kills[idx] = numKills;
	}

	public static int GetKills( QuestSystem.AttachPointType type )
	{
		int idx = (int)(type);
		if( idx > 0 && idx < 8 )
		{
			return kills[idx];
		}
		return 0;
	}

	/// <summary>
	/// Entry i of each list belongs to vehicle slot i; targets are road vertex indices, which also
	/// index m_intersections, the list of connected vertices per vertex.
	/// </summary>
	protected List<Vector3> m_positions = new List<Vector3>();
	protected List<float> m_velocity = new List<float>();
	protected List<int> m_target = new List<int>();
	protected List<int> m_prevTarget = new List<int>();
	protected List<List<ushort>> m_intersections = new List<List<ushort>>();
	protected List<Vector2> m_roadVerts = new List<Vector2>();
	protected List<GameObject> CarObjects = new List<GameObject>();
	protected List<Callback> CallbackObjects = new List<Callback>();
	private Plane m_groundPlane = new Plane( Vector3.up, Vector3.zero );
	// Use this for initialization
	void Start ()
	{
		CheckStart();
		_camera = Camera.main;
	}

	/// <summary>
	/// Succeeds only when GlobalScripts has a TileCatalog with a valid map; setting m_init then
	/// stops Update from retrying, so the poke listener is added once.
	/// </summary>
	protected virtual void CheckStart()
	{
		GameObject temp = GlobalScripts;
		TileCatalog catalog = null;
		if (null != temp )
		{
			catalog = temp.GetComponent<TileCatalog>();
		}
		if (null != catalog && null != catalog.m_map && catalog.m_map.IsValid())
		{
			PerspTouchCamera.PokeEvent.AddListener(PokeEventHandler);

			m_map = catalog.m_map;
			m_mapWidth = ( m_map.GetWidth() - 1 ) * 1024;
			m_mapDepth = ( m_map.GetDepth() - 1 ) * 1024;
			m_intersections = m_map.GetIntersections();
			m_roadVerts = m_map.GetRoadVerts();

			float velocityRemainder = m_maxVelocity - m_minVelocity;
			for( int i = 0; i < m_numQuestParticles; i++ )
			{
				m_target.Add(GetRandomIntersection());
				m_prevTarget.Add(-1);
				// With defaults 0.01 and 0.05 and Random.value 0.5, the speed is 0.01 + 0.5 * 0.04
				// = 0.03 world units per frame.
				m_velocity.Add(m_minVelocity + Random.value * velocityRemainder);
				// import_scale turns road-vertex units into world units; the vertex y becomes
				// world z, and height is fixed at Y.
				Vector2 importVector = m_roadVerts[m_target[i]] * import_scale; 
				m_positions.Add(new Vector3(importVector.x,Y,importVector.y));
			}
			
			if( null != MovingObject )
			{
				for( int i = 0; i < m_numQuestParticles; i++ )
				{
					GameObject carClone = Instantiate(MovingObject) as GameObject;
					carClone.SetActiveRecursively(!m_startHidden);
					carClone.transform.SetParent(MovingObject.transform.parent);
					CarObjects.Add(carClone);
					// A null callback makes a poke simply hide the vehicle.
					CallbackObjects.Add(null);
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
	/// Casts the poke through the main camera onto the y = 0 plane and claims it for the first
	/// active vehicle within 1 unit whose height exceeds the event's z. Writing that height into
	/// position.z raises the bar for listeners that handle the event later.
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
					GameObject carObj = CarObjects[i];
					if( carObj.activeSelf && currPt.y > screenPt.z )
					{
						screenPt.z = currPt.y;
						pokeEvent.position = screenPt;
						pokeEvent.obj = i;

						// Runs later with the slot index; a registered callback gets the quest ID,
						// otherwise Hide gets the quest ID and converts it back.
						pokeEvent.callback = delegate ( object obj )
						{
							int idx = (int) obj;
							if( null != CallbackObjects[idx] )
							{
								CallbackObjects[idx](idx + minQuestID);
							}
							else
							{
								Hide(idx + minQuestID);
							}
						};

						pokeEvent.vehicleType = m_vehicleType;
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
			CarObjects[i].transform.position = positions[i];
		}
	}
	
	/// <summary>
	/// True once the remaining distance is under one frame's step; the vehicle is not snapped onto
	/// the vertex.
	/// </summary>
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
	/// Picks a neighbour other than the vertex just left. After 16 rejected draws the target is
	/// unchanged, but m_prevTarget now equals it, so the next frame retries excluding only the
	/// current vertex.
	/// </summary>
	private void ChooseNewTarget( int idx )
	{
		int u_turn = m_prevTarget[idx];
		m_prevTarget[idx] = m_target[idx];
		int tries = 16;
		while( true )
		{
			int curr = GetRandomIntersection(m_target[idx]);
			tries--;
			if( tries < 0 )
			{
				return;
			}
			if( curr != u_turn )
			{
				m_target[idx] = curr;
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

		m_positions[idx] += vFromTarget.normalized * vel;

		// Rotate Polices cars
		GameObject tempPoliceCar = CarObjects[idx];
		Vector3 tempPoliceCarRotation = tempPoliceCar.transform.rotation.eulerAngles;
		// Moving along +x gives Atan2(1, 0) = 90 degrees, plus 180 makes 270; pitch and roll are
		// kept.
		tempPoliceCarRotation.y = Mathf.Rad2Deg * Mathf.Atan2(vFromTarget.x, vFromTarget.z) + 180;
		tempPoliceCar.transform.rotation = Quaternion.Euler( tempPoliceCarRotation );
	}
	#endregion

	/// <summary>
	/// Draws any vertex, or a neighbour of startingIntersection, and redraws while it lies within
	/// 512 units of the low edges or past m_mapWidth/m_mapDepth. After 9 draws the last one is
	/// returned anyway. With count 5 and value 0.3 the index is Round(1.2) = 1.
	/// </summary>
	public virtual int GetRandomIntersection( int startingIntersection = -1 )
	{
		int curr = 0;
		for (int tries = 8; tries >= 0; tries--) {
			if (startingIntersection < 0) {
				curr = (int)Mathf.Round(Random.value * (m_intersections.Count - 1));
			} else {
				List<ushort> connectedIntersections = m_intersections [startingIntersection];
				curr = connectedIntersections [(int)Mathf.Round (Random.value * (connectedIntersections.Count - 1))];
			}
			Vector2 position = m_roadVerts[curr];
			if (position.x < 512f || position.y < 512f
				|| position.x > m_mapWidth || position.y > m_mapDepth)
				continue;
			break;
		}
		return curr;
	}

	/// <summary>
	/// Takes a quest ID and acts only on an active vehicle: counts a kill, hides it, explodes it
	/// and calls its callback.
	/// </summary>
	public virtual void Hide( int idx )
	{
		idx -= minQuestID;
		GameObject tempObject = CarObjects[idx];
		if( tempObject.activeSelf )
		{
			IncKills( m_vehicleType );
			tempObject.SetActiveRecursively(false);
			m_exploder.CreateExplosion( tempObject.transform.position );
			Callback Backchannel = CallbackObjects[idx];
			if( null != Backchannel )
				Backchannel(idx+minQuestID);
		}
	}

	/// <summary>
	/// Takes a quest ID; replaces the slot's callback even when the vehicle is already visible.
	/// </summary>
	public virtual void Show( int idx, Callback callback = null )
	{
		idx -= minQuestID;
		GameObject tempObject = CarObjects[idx];
		CallbackObjects[idx] = callback;
		if( !tempObject.activeSelf )
		{
			tempObject.SetActiveRecursively(true);
		}
	}

	/// <summary>
	/// Clears the callback only, so a later poke hides the vehicle directly.
	/// </summary>
	public virtual void Disable( int idx )
	{
		int callbackIdx = idx - minQuestID;
		CallbackObjects[callbackIdx] = null;
	}

	public virtual Vector3 GetPosition( int idx )
	{
		idx -= minQuestID;
		return m_positions[idx];
	}

	public virtual bool IsValid( int QuestID )
	{
		return ( m_init && ( QuestID >= minQuestID ) && ( QuestID <= maxQuestID ) );
	}

	/// <summary>
	/// Update counts this down in seconds; calling again restarts the 2 seconds.
	/// </summary>
	public void PauseForPan()
	{
		m_paused = 2;
	}

	public virtual bool IsActive( int idx )
	{
		idx -= minQuestID;
		return CarObjects[idx].activeSelf;
	}

	public virtual int GetMinQuestID()
	{
		return minQuestID;
	}
}
