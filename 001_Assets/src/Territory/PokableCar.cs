/*
 * Drives car objects along the road network and lets a click or touch destroy them. Setup waits
 * for a valid map, seeds each car on a random intersection, clones CarObject once per car and
 * fills a pool of inactive explosion clones. Each Update first advances every car toward a
 * neighbouring intersection and copies the positions onto the car objects. It then ages active
 * explosions and, on a new press, projects the press onto the ground and hides nearby cars,
 * showing a pooled explosion for each.
 */
using UnityEngine;
using System.Collections.Generic;

public class PokableCar : MonoBehaviour
{
    /// <summary>
    /// Height at which cars are placed and at which their targets are measured.
    /// </summary>
    private const float Y = 0.1f;
    public GameObject GlobalScripts = null;

    public GameObject CarObject = null;
    public GameObject ExplodeObject = null;

    public int m_numParticles = 1000;
    public int m_numExploders = 3;
    public float import_scale = 0.01f;

    private List<Vector3> m_positions = new List<Vector3>();
    private List<float> m_velocity = new List<float>();
    private List<int> m_target = new List<int>();
    private List<int> m_prevTarget = new List<int>();

    private List<GameObject> CarObjects = new List<GameObject>();

    /// <summary>
    /// Explosion pool. A clone moves from SleepingExploders to ActiveExploders on a hit and back
    /// when its time runs out. ActiveTime holds the seconds left for the active entry at the same
    /// index.
    /// </summary>
    private List<GameObject> SleepingExploders = new List<GameObject>();
    private List<GameObject> ActiveExploders = new List<GameObject>();
    private List<float> ActiveTime = new List<float>();

    private bool m_init = false;
    private TerritoryMap m_map = null;

    private List<List<ushort>> m_intersections = new List<List<ushort>>();
    private List<Vector2> m_roadVerts = new List<Vector2>();

    /// <summary>
    /// Horizontal plane through the origin. Presses are projected onto it, just below the cars at
    /// height Y.
    /// </summary>
    Plane m_groundPlane = new Plane(Vector3.up, Vector3.zero);
    private Camera _camera;


    void Start()
    {
        // If the map is not ready yet, Update keeps calling CheckStart until it is.
        CheckStart();
        _camera = Camera.main; // main camera tags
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
            m_map = catalog.m_map;
            m_intersections = m_map.GetIntersections();
            m_roadVerts = m_map.GetRoadVerts();

            for (int i = 0; i < m_numParticles; i++)
            {
                // add random starts and targets
                m_target.Add((int)Mathf.Floor(Random.value * (m_intersections.Count - 1)));
                m_prevTarget.Add(-1);
                // add fixed velocities
                m_velocity.Add(0.01f + Random.value * 0.04f);
                // best position
                Vector2 loc = m_roadVerts[m_target[i]] * import_scale;
                m_positions.Add(new Vector3(loc.x, Y, loc.y));
            }
            m_init = true;
        }

        // Cars and explosions are created only after the lists are seeded, so the objects are made
        // once, on the call that succeeds.
        if (!m_init) return;

        // create cars
        if (CarObject != null)
        {
            // One clone per particle, parented next to the template, so car i follows
            // m_positions[i].
            for (int i = 0; i < m_numParticles; i++)
            {
                GameObject car = (GameObject)Instantiate(CarObject);
                car.SetActiveRecursively(true);
                car.transform.SetParent(CarObject.transform.parent);
                CarObjects.Add(car);
            }
        }

        // create explosion map
        if (ExplodeObject != null)
        {
            for (int i = 0; i < m_numExploders; i++)
            {
                GameObject explode = (GameObject)Instantiate(ExplodeObject);
                explode.transform.SetParent(ExplodeObject.transform.parent);
                // Pool entries start inactive and are shown only when a car is hit.
                explode.SetActiveRecursively(false);
                SleepingExploders.Add(explode);
            }
        }
    }

    void Update()
    {
        if (m_init)
        {
            for (int i = 0; i < m_positions.Count; i++)
            {
                if (AtTarget(i)) ChooseNewTarget(i);
                else MoveToTarget(i);
            }

            SetPoints(m_positions.ToArray());

            CheckInput();
        }
        else
        {
            CheckStart();
        }
    }

    private void CheckInput()
    {
        float dt = Time.deltaTime;
        // Counts each active explosion down by the frame time. An expired entry is removed from
        // both parallel lists and returned to the pool. i is decremented so the entry that slides
        // into the freed slot is not skipped.
        for (int i = 0; i < ActiveTime.Count; i++)
        {
            float temp = ActiveTime[i];
            temp -= dt;
            ActiveTime[i] = temp;
            if (temp < 0)
            {
                ActiveTime.RemoveAt(i);
                GameObject ex = ActiveExploders[i];
                ActiveExploders.RemoveAt(i);
                ex.SetActiveRecursively(false);
                SleepingExploders.Add(ex);
                i--;
            }
        }

        Vector3 input = new Vector3();
        bool haveInput = false;
        // Only the frame in which a press starts counts: a mouse click first, otherwise the first
        // touch in its Began phase.
        if (Input.GetMouseButtonDown(0))
        {
            haveInput = true;
            input = Input.mousePosition;
        }
        else if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Began)
            {
                input = touch.position;
                haveInput = true;
            }
        }

        if (haveInput)
        {
            Ray groundHit = _camera.ScreenPointToRay(input);

            float rayDistance;
            if (m_groundPlane.Raycast(groundHit, out rayDistance))
            {
                Vector3 raypos = groundHit.GetPoint(rayDistance);
                // Every car within 1 unit of the ground hit is affected, not just the nearest, and
                // each one takes its own explosion while the pool lasts.
                for (int i = 0; i < m_positions.Count; i++)
                {
                    Vector3 clickPos = m_positions[i];
                    if (Vector3.Distance(raypos, clickPos) < 1.0f)
                    {// close enough
                        GameObject killMe = CarObjects[i];
                        // Cars already hidden are skipped, so they cannot use up another
                        // explosion.
                        if (killMe.activeSelf == true)
                        {
                            killMe.SetActiveRecursively(false);
                            // With the pool empty the car is still hidden, but no explosion is
                            // shown.
                            if (SleepingExploders.Count > 0)
                            {
                                //get object from pool
                                GameObject explode = SleepingExploders[0];
                                SleepingExploders.RemoveAt(0);
                                //reset transform
                                explode.transform.position = clickPos;
                                explode.SetActiveRecursively(true);
                                //add to active queue
                                ActiveExploders.Add(explode);
                                // The explosion stays visible for 1.1 seconds before CheckInput
                                // returns it to the pool.
                                ActiveTime.Add(1.1f);
                            }
                        }
                    }
                }
            }
        }
    }

    private void SetPoints(Vector3[] positions)
    {
        for (int i = 0; i < positions.Length; i++)
        {
            // Relies on one car object per position. Hidden cars keep being moved too.
            CarObjects[i].transform.position = positions[i];
        }
    }

    // particle move methods
    private bool AtTarget(int idx)
    {
        Vector2 loc = m_roadVerts[m_target[idx]] * import_scale;
        Vector3 target = new Vector3(loc.x, Y, loc.y);
        Vector3 diff = target - m_positions[idx];
        float vel = m_velocity[idx];
        // Arrival means being within one step, so MoveToTarget never passes the target.
        if (Vector3.Magnitude(diff) < vel) return true;
        return false;
    }
    private void ChooseNewTarget(int idx)
    {
        int before = m_prevTarget[idx];
        m_prevTarget[idx] = m_target[idx];

        List<ushort> neighbors = m_intersections[m_target[idx]];

        for (int i = 0; i < 16; i++)
        {
            // Rounding over 0..Count-1 can pick any neighbour, and up to 16 tries avoid going
            // back. If the previous intersection is the only neighbour, the target is kept. On the
            // next frame the previous target equals the current one, so the lone neighbour is
            // taken and the car turns back.
            int pick = (int)Mathf.Round(Random.value * (neighbors.Count - 1));
            if (neighbors[pick] != before)
            {
                m_target[idx] = neighbors[pick];
                break;
            }
        }
    }
    private void MoveToTarget(int idx)
    {
        Vector2 loc = m_roadVerts[m_target[idx]] * import_scale;
        Vector3 target = new Vector3(loc.x, Y, loc.y);
        Vector3 diff = target - m_positions[idx];
        float vel = m_velocity[idx];
        // The step is a fixed distance per frame, so speed on screen depends on frame rate.
        m_positions[idx] += diff.normalized * vel;
    }
}
