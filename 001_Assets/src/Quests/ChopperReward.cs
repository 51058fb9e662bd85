/*
 * Keeps a pool of reward helicopters that circle like the quest choppers, handing out slots
 * through m_freeIndices. Show takes a free slot, while Hide and SetNumberOfVisibleVehicles put
 * slots back. A poke on a chopper always destroys it via Hide and marks the poke as a reward. The
 * explosion carries the first item and amount from the helicopter loot table. Indices here are
 * plain list positions with no quest ID offset.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChopperReward : MovingReward {

	public const QuestSystem.AttachPointType m_vehicleType = QuestSystem.AttachPointType.Helicopter;
	
	public GameObject ChopperGlow;
	
	// used to animate the choppers
	private List<Vector3> m_center = new List<Vector3>();
	private List<float> m_rate = new List<float>();	
	private List<float> m_radius = new List<float>();

	private List<GameObject> m_chopperGlows = new List<GameObject>();
	
	protected override void CheckStart()
	{
		GameObject scripts = GlobalScripts;

		TileCatalog cat = null;
		if (null != scripts)
		{
			cat = scripts.GetComponent<TileCatalog>();
		}

		// Nothing is spawned while m_maxNumberOfVehicles is zero or less; CheckStart is then
		// retried from Update every frame.
		if (null != cat && null != cat.m_map && cat.m_map.IsValid() && m_maxNumberOfVehicles > 0)
		{
			PerspTouchCamera.PokeEvent.RemoveListener(PokeEventHandler);
			PerspTouchCamera.PokeEvent.AddListener(PokeEventHandler);

			m_map = cat.m_map;
			Vector3 mapSize = new Vector3(40.96f, 0.0f, 40.96f);
			if(MovingObject!=null)
			{
				for(int i = 0; i< m_maxNumberOfVehicles; i++)
				{
					// Spawning matches the quest version: a step of 0.005 to 0.045 per frame, an
					// orbit rate of plus or minus 10 to 60, a center x and z of 20.48 to 51.2, and
					// a height of 5 to 7.
					m_velocity.Add(0.005f+Random.value*0.04f);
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
					// 40.96). A center at (45, y, 25) has offsets 4.04 and 15.96, giving a radius
					// of 25.
					Vector3 dif = center-mapSize;
					float absDifX = Mathf.Abs(dif.x);
					float absDifZ = Mathf.Abs(dif.z);
					float dArg = absDifX;
					if(absDifZ>absDifX)
					{
						dArg = absDifZ;
					}
					dArg = mapSize.x-dArg;//going with x, this is in case z is largest
					m_radius.Add(dArg);
					
					GameObject plane = GameObject.Instantiate(MovingObject);
					plane.SetActiveRecursively(!m_startHidden);
					plane.transform.SetParent(MovingObject.transform.parent);
					plane.transform.position = center;

					m_vehicleObjects.Add(plane);
					m_callbackObjects.Add(null);
					
					plane = GameObject.Instantiate(ChopperGlow);
					plane.SetActiveRecursively(!m_startHidden);
					plane.transform.SetParent(MovingObject.transform.parent);
					plane.transform.position = center;
					m_chopperGlows.Add(plane);

					// Only hidden slots are free. When choppers start visible the queue starts
					// empty, so Show does nothing until a chopper is hidden.
					if(m_startHidden)
					{
						m_freeIndices.Enqueue(i);
					}
				}
				m_exploder = scripts.GetComponent<ExploderPool>();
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
				for(int i = 0; i<m_vehicleObjects.Count; i++)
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
		for(int i = 0; i<m_vehicleObjects.Count; i++)
		{
			GameObject foe = m_vehicleObjects[i];
			if(foe.activeSelf)
			{
				Plane pokePlane = new Plane(Vector3.up,m_center[i]);
				if(pokePlane.Raycast(ray,out distance))
				{	
					Vector3 pokePosition = ray.GetPoint(distance);
					Vector3 FoePosition = foe.transform.position;
					if(Vector3.Distance(pokePosition,FoePosition)<1.0f)
					{
						// touchPos.z records the height of the best match so far, so the highest
						// overlapping chopper wins the poke.
						if(FoePosition.y>touchPos.z)
						{
							touchPos.z = FoePosition.y;
							pokeEvent.position = touchPos;
							pokeEvent.obj = i;
							pokeEvent.callback = delegate(object obj)
							{
								int callbackIndex = (int)obj;
								Hide(callbackIndex);
							};
							// Flags the poke as a reward, unlike the quest choppers.
							pokeEvent.sendReward = true;
							pokeEvent.vehicleType = GetAttachPointType();
						}
					}
				}
			}
		}
	}
	
	private void MoveToTarget(int index, Vector3 target)
	{
		GameObject tank = m_vehicleObjects[index];
		Vector3 currentPos = tank.transform.position;
		Vector3 dif = target-currentPos;
		float speed = m_velocity[index];
		currentPos += dif.normalized*speed;
		if(Vector3.SqrMagnitude(dif)<0.01f)
		{
			currentPos = target;
		}
		tank.transform.position = currentPos;
		m_chopperGlows[index].transform.position = currentPos;
		
		Vector3 targetAngle = tank.transform.rotation.eulerAngles;
        targetAngle.y = Mathf.Rad2Deg * Mathf.Atan2(dif.x, dif.z) + 180;
        tank.transform.rotation = Quaternion.Euler(targetAngle);
	}
	
	private Vector3 ChooseNewTarget(int index)
	{
		float angle = Time.time/m_rate[index]%360.0f;
		float x = Mathf.Cos(angle)*m_radius[index];
		float z = Mathf.Sin(angle)*m_radius[index];
		return new Vector3(z,0,x)+m_center[index];
	}
	
	public override void Hide(int idx)
	{
		GameObject tank = m_vehicleObjects[idx];
		GameObject glow = m_chopperGlows[idx];

		// An inactive chopper is skipped entirely, so it is neither counted again nor queued as
		// free twice.
		if(tank.activeSelf)
		{
			MovingQuest.IncKills(QuestSystem.AttachPointType.Helicopter);
			tank.SetActiveRecursively(false);
			glow.SetActiveRecursively(false);

			List<GAME.LOOT_TABLE_AMOUNT_INFO> amounts = NrTSingleton<LeaderboardManager>.Instance.GetLootTableInfo(GetLootTableID());
			long itemtype = 0;
			int itemcount = 0;

			// An empty loot table yields item 0 with amount 0; otherwise only the first entry is
			// used.
			if (amounts.Count > 0)
			{
				itemtype = amounts[0].i64ItemId;
				itemcount = amounts[0].i32Amount;
			}

			m_exploder.CreateAlternateExplosion(tank.transform.position, itemcount, itemtype);

			Callback cb = m_callbackObjects[idx];

			// The slot is freed before the callback runs, so a callback that calls Show can get
			// this same chopper back.
			m_freeIndices.Enqueue(idx);
			if(cb!=null)
			{
				cb(idx);
			}
		}
	}
	
	
	public override void Show(Callback callback = null)
	{
		// With no free slot, the call does nothing and the callback is dropped.
		if(m_freeIndices.Count > 0)
		{
			int index = m_freeIndices.Dequeue();
			GameObject tank = m_vehicleObjects[index];
			GameObject glow = m_chopperGlows[index];
			m_callbackObjects[index] = callback;
			if(!tank.activeSelf)
			{
				tank.SetActiveRecursively(true);
			}
			if (!glow.activeSelf)
			{
				glow.SetActiveRecursively(true);
			}
		}
	}

	public override void SetNumberOfVisibleVehicles(int numberOfVehicles, Callback callback = null)
	{
		int numberOfShownPlanes = 0;
		for(int i = 0; i<m_vehicleObjects.Count; i++)
		{
			if(m_vehicleObjects[i].activeSelf)
			{
				numberOfShownPlanes++;
			}
		}
		// Extra choppers are hidden from the lowest index up, with no kill count, explosion or
		// callback, and their slots go back to the queue.
		if(numberOfShownPlanes > numberOfVehicles)
		{
			for(int i = 0; i<m_vehicleObjects.Count && numberOfShownPlanes > numberOfVehicles; i++)
			{
				if(m_vehicleObjects[i].activeSelf)
				{
					m_vehicleObjects[i].SetActiveRecursively(false);
					m_chopperGlows[i].SetActiveRecursively(false);
					m_freeIndices.Enqueue(i);
					numberOfShownPlanes --;
				}
			}
		}
		else
		{
			// Each Show takes one free slot. With 2 visible and 5 requested, Show is called three
			// times, and fewer choppers appear if the queue runs short.
			for(int i = numberOfShownPlanes; i < numberOfVehicles; i++)
			{
				Show();
			}
		}
	}

	public override QuestSystem.AttachPointType GetAttachPointType()
	{
		return QuestSystem.AttachPointType.Helicopter;
	}
	
	public override int GetLootTableID()
	{
		// The loot table ID is a shared game constant, read on each call.
		return COMMON_CONSTANT_Manager.GetInstance().GetValue(GAME.eCOMMON_CONSTANT.HELICOPTER_LOOT_TABLE_ID);
	}
}
