/*
 * Flies a fixed set of quest helicopters once the tile map is ready. Each chopper and its glow
 * copy circle their own center every frame, and a screen poke that lands on a chopper is turned
 * into a callback. Quest IDs become list indices by subtracting minQuestID, and all the
 * per-chopper lists share that index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ChopperQuest : MovingQuest
{
	public GameObject ChopperGlow;

	private List<Vector3> m_center = new List<Vector3>();
	private List<float> m_rate = new List<float>();
	private List<float> m_radius = new List<float>();

	private List<GameObject> ChopperObjects = new List<GameObject>();
	private List<GameObject> ChopperGlows = new List<GameObject>();

	public ChopperQuest()
	{
		m_vehicleType = QuestSystem.AttachPointType.Helicopter;
		minQuestID = 0;
		maxQuestID = 3;
	}

	protected override void CheckStart()
	{
		GameObject scripts = GlobalScripts;

		TileCatalog cat = null;
		if (null != scripts)
		{
			cat = scripts.GetComponent<TileCatalog>();
		}

		if (null != cat && null != cat.m_map && cat.m_map.IsValid())
		{
			// Removing the listener first keeps a single subscription while CheckStart is retried
			// each frame.
			PerspTouchCamera.PokeEvent.RemoveListener(PokeEventHandler);
			PerspTouchCamera.PokeEvent.AddListener(PokeEventHandler);

			m_map = cat.m_map;
				Vector3 mapSize = new Vector3(40.96f, 0.0f, 40.96f);
				if(MovingObject!=null)
				{
					for(int i = 0; i< m_numQuestParticles; i++)
					{
						// Step length is 0.005 to 0.045, applied once per frame by MoveToTarget
						// with no Time.deltaTime scaling.
						m_velocity.Add(0.005f+Random.value*0.04f);
						// Orbit rate magnitude is 10 to 60, and a coin flip picks its sign so
						// choppers can circle either way.
						float rate = 10.0f+Random.value*50.0f;
						if(Random.value<0.5f)
						{
							rate = -rate;
						}
						m_rate.Add(rate);

						Vector3 center = new Vector3();
					center.x = 20.48f + Random.value*30.72f;
					center.z = 20.48f + Random.value*30.72f;
					center.y = 5.0f+Random.value*2.0f;
						m_center.Add(center);
						// Radius is 40.96 minus the larger of the x and z offsets from (40.96, 0,
						// 40.96). A center at (30, y, 50) has offsets 10.96 and 9.04, so its
						// radius is 30.
						Vector3 dif = center-mapSize;
						float absDifX = Mathf.Abs(dif.x);
						float absDifZ = Mathf.Abs(dif.z);
						float dArg = absDifX;
						if(absDifZ>absDifX)
						{
							dArg = absDifZ;
						}
						dArg = mapSize.x-dArg;
						m_radius.Add(dArg);

						GameObject foe = GameObject.Instantiate(MovingObject);
						foe.SetActiveRecursively(!m_startHidden);
						foe.transform.SetParent(MovingObject.transform.parent);
						foe.transform.position = center;
						ChopperObjects.Add(foe);
						CallbackObjects.Add(null);

						foe = GameObject.Instantiate(ChopperGlow);
						foe.SetActiveRecursively(!m_startHidden);
						foe.transform.SetParent(MovingObject.transform.parent);
						foe.transform.position = center;
						ChopperGlows.Add(foe);
						
					}
					m_exploder = scripts.GetComponent<ExploderPool>();
					
					// Stays false when MovingObject is null, so Update keeps retrying CheckStart.
					m_init = true;
				}
				
		}
	}
	
	// Update is called once per frame
	private void Update () 
	{
		if(m_init)
		{
			if(m_paused>0.0f)
			{
				m_paused -= Time.deltaTime;
			}
			else
			{
				for(int i = 0; i<ChopperObjects.Count; i++)
				{
					Vector3 target = ChooseNewTarget(i);
					MoveToTarget(i,target);
				}
			}
		}
		else
		{
			CheckStart();
		}
	}
	
	private void PokeEventHandler(PerspTouch pokeEvent)
	{
		Vector3 touchPos = pokeEvent.position;
		Ray ray = _camera.ScreenPointToRay(touchPos);
		float distance = 0;
		for(int i = 0; i<ChopperObjects.Count; i++)
		{
			GameObject foe = ChopperObjects[i];
			if(foe.activeSelf)
			{
				// A hit on the horizontal plane at the chopper's orbit height, within 1 unit of
				// the chopper, counts as a poke.
				Plane pokePlane = new Plane(Vector3.up,m_center[i]);
				if(pokePlane.Raycast(ray,out distance))
				{	
					Vector3 pokePosition = ray.GetPoint(distance);
					Vector3 FoePosition = foe.transform.position;
					if(Vector3.Distance(pokePosition,FoePosition)<1.0f)
					{
						// touchPos.z holds the best height found so far, so the highest
						// overlapping chopper claims the poke.
						if(FoePosition.y>touchPos.z)
						{
							touchPos.z = FoePosition.y;
							pokeEvent.position = touchPos;
							pokeEvent.obj = i;
							pokeEvent.callback = delegate(object obj)
							{
								int callbackIndex = (int)obj;
								// With a registered callback, the quest ID is handed to it and the
								// chopper is left to that callback; without one, the chopper is
								// destroyed via Hide.
								if(CallbackObjects[callbackIndex]!=null)
								{
									CallbackObjects[callbackIndex](callbackIndex+minQuestID);
								}
								else
								{
									Hide(callbackIndex+minQuestID);
								}
							};
							pokeEvent.vehicleType = m_vehicleType;
						}
					}
				}
			}
		}
	}
	
	private void MoveToTarget(int index, Vector3 target)
	{
		GameObject tank = ChopperObjects[index];
		Vector3 currentPos = tank.transform.position;
		Vector3 dif = target-currentPos;
		float speed = m_velocity[index];
		currentPos += dif.normalized*speed;
		// Within 0.1 units the chopper snaps onto the target instead of stepping past it.
		if(Vector3.SqrMagnitude(dif)<0.01f)
		{
			currentPos = target;
		}
		tank.transform.position = currentPos;
		ChopperGlows[index].transform.position = currentPos;
		
		Vector3 targetAngle = tank.transform.rotation.eulerAngles;
        // Yaw points along the direction to the target, plus 180 degrees; the x and z angles are
        // kept.
        targetAngle.y = Mathf.Rad2Deg * Mathf.Atan2(dif.x, dif.z) + 180;
        tank.transform.rotation = Quaternion.Euler(targetAngle);
	}
	
	private Vector3 ChooseNewTarget(int index)
	{
		// The angle, in radians, grows by 1/rate per second, so rate 20 at Time.time 10 gives 0.5.
		// The target keeps the center's height.
		float angle = Time.time/m_rate[index]%360.0f;
		float x = Mathf.Cos(angle)*m_radius[index];
		float z = Mathf.Sin(angle)*m_radius[index];
		return new Vector3(z,0,x)+m_center[index];
	}
	
	public override void Hide(int idx)
	{
		int index = idx-minQuestID;
		GameObject chopper = ChopperObjects[index];
		GameObject glow = ChopperGlows[index];
		// Only an active chopper is counted, exploded and reported, so repeating Hide is a no-op.
		if(chopper.activeSelf)
		{
			IncKills(m_vehicleType);
			chopper.SetActiveRecursively(false);
			glow.SetActiveRecursively(false);
			m_exploder.CreateExplosion(chopper.transform.position);
			
			Callback cb = CallbackObjects[index];
			if(cb!=null)
			{
				cb(idx);
			}
		}
	}
	
	
	public override void Show(int idx, Callback callback = null)
	{
		// Only the chopper is activated here; its glow keeps its current state.
		idx -= minQuestID;
		GameObject chopper = ChopperObjects[idx];
		CallbackObjects[idx] = callback;
		if(!chopper.activeSelf)
		{
			chopper.SetActiveRecursively(true);
		}
	}
	
	public override void Disable(int idx)
	{
		int index = idx-minQuestID;
		GameObject chopper = ChopperObjects[index];
		// With the callback cleared, a later poke falls back to Hide.
		CallbackObjects[index] = null;
	}
	
	public override Vector3 GetPosition(int idx)
	{
		idx -= minQuestID;
		return ChopperObjects[idx].transform.position;
	}
	public override bool IsActive(int idx)
	{
		idx -= minQuestID;
		return ChopperObjects[idx].activeSelf;
	}
	
	public override bool IsValid(int QuestID)
	{		
		// False until CheckStart has spawned the choppers.
		return m_init && QuestID >= minQuestID && QuestID <= maxQuestID;
	}
	
	public override int GetMinQuestID()
	{
		return minQuestID;
	}
}
