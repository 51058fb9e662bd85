/*
 * Flies drones between random points above the map and lets pokes shoot them down. Setup waits for
 * a valid map, subscribes to PerspTouchCamera.PokeEvent and clones DroneObject at random spots.
 * For each drone, m_distance doubles as the arrival flag. ChooseNewTarget sets a nearby point, a
 * pause and a non-zero distance. MoveToTarget waits out the pause, then accelerates and eases in,
 * zeroing the distance on arrival, which AtTarget reads. Pokes are claimed by the highest drone
 * under the pointer, with a callback that hides it, records the kill and requests an explosion.
 */
using UnityEngine;
using System.Collections.Generic;

public class PokableDrone : MonoBehaviour
{
    private bool m_init = false;

    public QuestSystem.AttachPointType m_vehicleType;

    public GameObject GlobalScripts = null;

    private ExploderPool m_exploder = null;

    public GameObject DroneObject = null;

    public int m_numDrones = 100;
    public float import_scale = 0.01f;

    private List<float> m_velocity = new List<float>();
    private List<float> m_distance = new List<float>();
    private List<Vector3> m_target = new List<Vector3>();
    private List<float> m_idle = new List<float>();
    private List<GameObject> DroneObjects = new List<GameObject>();

    private TerritoryMap m_map = null;

    Plane m_dronePlane = new Plane(Vector3.up, new Vector3(0, 0, 0));
    private Camera _camera;

    /// <summary>
    /// Speeds are in units per frame at 60 fps. ACCELERATION adds 0.1 per second at that rate, and
    /// EASE_IN caps speed at a tenth of the remaining distance.
    /// </summary>
    const float MAX_VELOCITY = 0.1f;
    const float EASE_IN = 10.0f;
    const float ACCELERATION = 0.0016666667f;

    void Start()
    {
        CheckStart();
        _camera = Camera.main; // main camera tags
    }

    private void FixSortingLayer(GameObject droneObject)
    {
        if(null != droneObject)
        {
            // Only the first renderer found in the drone or its children gets the sorting layer.
            Renderer rendererC = droneObject.GetComponentInChildren<Renderer>();
            if(null != rendererC)
            {
                rendererC.sortingLayerName = "Particles";
            }
        }
    }
    private void CheckStart()
    {
        GameObject temp = GlobalScripts;
        TileCatalog catalog = null;
        if (null != temp)
        {
            catalog = temp.GetComponent<TileCatalog>();
        }
        if (null != catalog && catalog.m_map != null && catalog.m_map.IsValid())
        {
            PerspTouchCamera.PokeEvent.RemoveListener(PokeEventHandler);
            PerspTouchCamera.PokeEvent.AddListener(PokeEventHandler);
            m_map = catalog.m_map;

            // create drones
            if (DroneObject != null)
            {
                for (int i = 0; i < m_numDrones; i++)
                {
                    m_velocity.Add(0.005f + Random.value * 0.04f);
                    m_idle.Add(Random.value);
                    // Zero means arrived, so on the first Update each drone picks a real target
                    // and replaces this starting pause.
                    m_distance.Add(0.0f);
                    Vector3 loc;
                    loc = new Vector3();
                    // Spawn points lie between 20.48 and 51.2 on x and z, at heights from 5 to 15.
                    loc.x = 20.48f + Random.value * 30.72f;
                    loc.z = 20.48f + Random.value * 30.72f;
                    loc.y = 5.0f + Random.value * 10.0f;
                    m_target.Add(loc);

                    GameObject drone = (GameObject)Instantiate(DroneObject);
                    drone.SetActiveRecursively(true);
                    FixSortingLayer(drone);
                    drone.transform.parent = DroneObject.transform.parent;
                    drone.transform.position = loc;
                    DroneObjects.Add(drone);
                }
                m_exploder = catalog.GetComponent<ExploderPool>();
                m_init = true;
            }
        }
    }

    // delta time
    void Update()
    {
        if (m_init)
        {
            for (int i = 0; i < DroneObjects.Count; i++)
            {
                if (AtTarget(i)) ChooseNewTarget(i);
                else MoveToTarget(i);
            }
        }
        else
        {
            CheckStart();
        }
    }

    private void PokeEventHandler(PerspTouch pokeEvent)
    {
        Vector3 input = pokeEvent.position;

        Ray cameraHit = _camera.ScreenPointToRay(input);

        float rayDistance = 0f;
        for (int i = 0; i < DroneObjects.Count;i++)
        {
            GameObject drone = DroneObjects[i];
            Vector3 dronePos = drone.transform.position;
            Plane dronePlane = new Plane(Vector3.up, dronePos);
            if(dronePlane.Raycast(cameraHit, out rayDistance))
            {
                Vector3 raypos = cameraHit.GetPoint(rayDistance);

                if (Vector3.Distance(raypos,dronePos) < 1.0f && drone.activeSelf == true && dronePos.y > input.z)
                {// close enough.do something with this
                    input.z = dronePos.y;
                    pokeEvent.position = input;

                    // The callback receives the drone object itself and hides it. The drone keeps
                    // its slot in DroneObjects.
                    pokeEvent.obj = drone;
                    pokeEvent.callback = delegate(object obj)
                    {
                        GameObject killMe = (GameObject)obj;
                        killMe.SetActiveRecursively(false);
                        MovingQuest.IncKills(m_vehicleType);
                        m_exploder.CreateExplosion(killMe.transform.position);
                        return;
                    };
                    pokeEvent.vehicleType = m_vehicleType;
                }
            }
        }

    }

    // target, normalize etc
    private void MoveToTarget(int index)
    {
        float dt = Time.deltaTime;
        // m_idle is a pause in seconds. While it lasts the drone stays still.
        if (m_idle[index] > 0)
        {
            m_idle[index] -= dt;
            return;
        }
        // dt becomes a multiple of a 60 fps frame, so motion is the same at any frame rate.
        dt *= 60f;
        GameObject drone = DroneObjects[index];
        Vector3 target = m_target[index];
        Vector3 dronePos = drone.transform.position;
        Vector3 diff = target - dronePos;
        float vel = m_velocity[index];
        vel += ACCELERATION * dt;
        // max speed
        float distance = Vector3.Magnitude(diff);
        m_distance[index] = distance;
        // Example: at distance 0.5, ease is 0.05 (below the 0.1 cap), so speed is at most 0.05 per
        // frame. That is a tenth of the remaining gap, so the drone slows as it nears.
        float ease = distance / EASE_IN;
        if(MAX_VELOCITY < ease)
        {
            ease = MAX_VELOCITY;
        }
        if(vel > ease)
        {
            vel = ease;
        }
        m_velocity[index] = vel;
        vel *= dt;
        dronePos += diff.normalized * vel;

        // mark as arrived if we are close
        if (distance < 0.01f*dt)
        {
            m_distance[index] = 0f;
        }

        drone.transform.position = dronePos;

        Vector3 angles = drone.transform.rotation.eulerAngles;
        angles.y = Mathf.Rad2Deg * Mathf.Atan2(diff.x, diff.z) + 180f;
        drone.transform.rotation = Quaternion.Euler(angles);
    }
    private void ChooseNewTarget( int index)
    {
        Vector3 loc = m_target[index];

        // Offsets range from -10.24 to 10.24 on x and z, and the result is clamped to the map's
        // 0..81.92 square.
        float x = 20.48f * Random.value-10.24f;
        float z = 20.48f * Random.value-10.24f;

        loc.x += x;
        loc.z += z;

        if (loc.x < 0.0) loc.x = 0.0f;
        if (loc.z < 0.0) loc.z = 0.0f;
        if (loc.x > 81.92f) loc.x = 81.92f;
        if (loc.z > 81.92f) loc.z = 81.92f;

        loc.y = 5.0f + Random.value * 10.0f;

        m_target[index] = loc;
        // Pauses 0.5 to 2.5 seconds. The non-zero 0.2 keeps AtTarget false until MoveToTarget
        // marks arrival.
        m_idle[index] =  0.5f + Random.value * 2f;
        m_distance[index] = 0.2f;
    }
    private bool AtTarget(int index)
    {
        // zero distance marks arrival
        return (0.0f == m_distance[index]);
    }
}
