/*
 * Flies helicopter objects in circles over the map and lets pokes shoot them down. Once the map is
 * valid, CheckStart subscribes to PerspTouchCamera.PokeEvent. It gives each chopper a random
 * centre, speed and angular rate, plus an orbit radius that keeps the circle inside the map, and
 * clones a body and a glow. Each Update computes the current point on each orbit, moves the
 * chopper toward it and counts down respawn timers. The poke handler only claims the poke and
 * attaches a callback. When run, that callback hides the chopper, starts its respawn timer,
 * records the kill and asks the ExploderPool for an explosion.
 */
using UnityEngine;
using System.Collections.Generic;

public class PokableChopper : MonoBehaviour
{
    private bool m_init = false;
    public QuestSystem.AttachPointType m_vehicleType;

    public GameObject GlobalScripts = null;
    private ExploderPool m_exploder = null;

    public GameObject ChopperObject = null;
    public GameObject ChopperGlow = null;

    public int m_numChoppers = 100;
    public float import_scale = 0.01f;
    public float respawn_time = 15f;

    private List<Vector3> m_center = new List<Vector3>();
    private List<float> m_velocity = new List<float>();
    private List<float> m_respawn = new List<float>();
    private List<float> m_rate = new List<float>();
    private List<float> m_radius = new List<float>();
    private List<GameObject> ChopperObjects = new List<GameObject>();
    private List<GameObject> ChopperGlows = new List<GameObject>();

    private TerritoryMap m_map = null;

    Plane m_chopperPlane = new Plane(Vector3.up, new Vector3(0, 0, 0));
    private Camera _camera;


    void Start()
    {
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
            // Removing first keeps the handler from being registered twice if this block runs
            // again.
            PerspTouchCamera.PokeEvent.RemoveListener(PokeEventHandler);
            PerspTouchCamera.PokeEvent.AddListener(PokeEventHandler);
            m_map = catalog.m_map;
            // Centre of the map square, which spans 0 to 81.92 on x and z.
            Vector3 mapCenter = new Vector3(40.96f, 0.0f, 40.96f);

            // create choppers
            if (ChopperObject != null)
            {
                for (int i = 0; i < m_numChoppers; i++)
                {
                    m_velocity.Add(0.005f + Random.value * 0.04f);
                    // Magnitude between 10 and 60, with a random sign for direction.
                    // ChooseNewTarget divides time by it, so a larger magnitude means a slower
                    // orbit.
                    float rate = 10f + Random.value * 50f;
                    if (Random.value < 0.5f) rate *= -1f;
                    m_rate.Add(rate);
                    // -1 means no respawn is pending.
                    m_respawn.Add(-1f );

                    Vector3 src;
                    src = new Vector3();
                    // Centres fall between 20.48 and 51.2 on x and z, at heights from 5 to 15.
                    src.x = 20.48f + Random.value * 30.72f;
                    src.z = 20.48f + Random.value * 30.72f;
                    src.y = 5.0f + Random.value * 10f;
                    m_center.Add(src);

                    // Radius is the gap from the centre to the nearest map edge. Example: a centre
                    // at x 30, z 45 gives offsets 10.96 and 4.04. The larger is 10.96, so the
                    // radius is 40.96 - 10.96 = 30, which just reaches x 0, and the circle stays
                    // within 0..81.92.
                    Vector3 diff = src - mapCenter;
                    float radius = Mathf.Abs(diff.x);
                    float freddie = Mathf.Abs(diff.z);
                    float max = radius;
                    if (freddie > radius) max = freddie;
                    max = 40.96f - max;
                    m_radius.Add(max);

                    GameObject chopper = (GameObject)Instantiate(ChopperObject);
                    chopper.SetActiveRecursively(true);
                    chopper.transform.SetParent(ChopperObject.transform.parent);
                    chopper.transform.position = src;
                    ChopperObjects.Add(chopper);

                    // The glow is a separate clone kept at the same index and moved with the body.
                    chopper = (GameObject)Instantiate(ChopperGlow);
                    chopper.SetActiveRecursively(true);
                    chopper.transform.SetParent(ChopperObject.transform.parent);
                    chopper.transform.position = src;
                    ChopperGlows.Add(chopper);

                }
                m_exploder = catalog.GetComponent<ExploderPool>();
                // m_init is set only inside this branch, so with no ChopperObject, Update retries
                // setup every frame.
                m_init = true;
            }
        }
    }

    // delta time
    void Update()
    {
        if (m_init)
        {
            float dt = Time.deltaTime;
            for (int i = 0; i < ChopperObjects.Count; i++)
            {
                Vector3 target = ChooseNewTarget(i);
                MoveToTarget(i, target);

                float temp;
                temp = m_respawn[i];
                // A non-negative value is a running countdown. Crossing below zero reactivates the
                // chopper once and leaves the value negative, which stops the countdown.
                if (temp >= 0)
                {
                    temp -= dt;
                    m_respawn[i] = temp;
                    if (temp < 0)
                    {// respawn
                        ChopperObjects[i].SetActiveRecursively(true);
                        ChopperGlows[i].SetActiveRecursively(true);
                    }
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
        // The z component of the poke position carries the height of the best claim made so far,
        // possibly by another handler on the same event.
        Vector3 input = pokeEvent.position;

        Ray cameraHit = _camera.ScreenPointToRay(input);

        float rayDistance = 0f;
        for (int i = 0; i < ChopperObjects.Count;i++)
        {
            // Each chopper is tested against a horizontal plane at its orbit centre height. Its
            // target has that same height, so the chopper stays in that plane.
            Plane chopperPlane = new Plane(Vector3.up, m_center[i]);
            if (chopperPlane.Raycast(cameraHit,out rayDistance))
            {
                Vector3 raypos = cameraHit.GetPoint(rayDistance);

                GameObject chopper = ChopperObjects[i];
                Vector3 chopPos = chopper.transform.position;

                // A hit must be within 1 unit, active, and higher than any earlier claim, so among
                // overlapping hits the highest wins.
                if (Vector3.Distance(raypos, chopPos) < 1.0f && chopper.activeSelf == true && chopPos.y > input.z)
                {// close enough.do something with this
                    input.z = chopPos.y;
                    pokeEvent.position = input;

                    // The index is boxed into obj and unboxed by the callback, which runs later
                    // only if this claim is chosen.
                    pokeEvent.obj = i;
                    pokeEvent.callback = delegate(object obj)
                    {
                        int which = (int)obj;
                        GameObject killMe = ChopperObjects[which];
                        GameObject glow = ChopperGlows[which];
                        m_respawn[which] = respawn_time;
                        killMe.SetActiveRecursively(false);
                        glow.SetActiveRecursively(false);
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
    private void MoveToTarget(int index, Vector3 target)
    {
        GameObject chop = ChopperObjects[index];
        Vector3 chopperPos = chop.transform.position;
        Vector3 diff = target - chopperPos;
        float vel = m_velocity[index];
        chopperPos += diff.normalized * vel;

        // snap if we are close to avoid search/cross
        if (Vector3.SqrMagnitude(diff) < 0.01f)
        {
            chopperPos = target;
        }

        chop.transform.position = chopperPos;
        ChopperGlows[index].transform.position = chopperPos;

        Vector3 angles = chop.transform.rotation.eulerAngles;
        // Yaw faces away from the direction of travel, turned 180 degrees from atan2 of the x and
        // z offsets.
        angles.y = Mathf.Rad2Deg * Mathf.Atan2(diff.x, diff.z) + 180f;
        chop.transform.rotation = Quaternion.Euler(angles);
    }
    private Vector3 ChooseNewTarget(int index)
    {
        // The angle is in radians for Cos and Sin. Its sign follows m_rate, so half the choppers
        // orbit the other way.
        float angle = Time.time / m_rate[index] % 360f;

        float x = Mathf.Cos(angle) * m_radius[index];
        float z = Mathf.Sin(angle) * m_radius[index];

        // Sin is placed on x and cos on z, giving a point on the orbit circle at the centre's
        // height.
        return new Vector3(z, 0f, x) + m_center[index];

    }
}
