/*
 * Moves a set of points along a road network and draws them as particles. CheckStart waits until
 * the map on GlobalScripts is valid. It then places each point on a random intersection and gives
 * it a fixed step length. Every Update either picks the next neighbouring intersection for a point
 * or steps it toward the current one. SetPoints then copies all positions into a particle array
 * that Update hands to the ParticleSystem. There is no Start, so Update keeps calling CheckStart
 * until the map is ready.
 */
using UnityEngine;
using System.Collections.Generic;

public class PointCloud : MonoBehaviour
{
    public Color m_color = new Color32(255,23,167,255);
    public int m_numParticles = 1000;
    public float import_scale = 0.01f;

    public GameObject GlobalScripts = null;

    /// <summary>
    /// Parallel lists, one entry per point: position, step length in world units per frame (not
    /// scaled by frame time), current intersection and the intersection it came from.
    /// </summary>
    private List<Vector3> m_positions = new List<Vector3>();
    private List<float> m_velocity = new List<float>();
    private List<int> m_target = new List<int>();
    private List<int> m_prevTarget = new List<int>();

	private ParticleSystem.Particle[] cloud;
	private bool bPointsUpdated = false;

    private bool m_init = false;
    private TerritoryMap m_map = null;

    /// <summary>
    /// For each intersection, the indices of its neighbours. The same index also selects that
    /// intersection's vertex in m_roadVerts.
    /// </summary>
    private List<List<ushort>> m_intersections = new List<List<ushort>>();
    private List<Vector2> m_roadVerts = new List<Vector2>();
    private void CheckStart()
    {
        GameObject temp = GlobalScripts;
        TileCatalog catalog = temp.GetComponent<TileCatalog>();
        if (null != catalog.m_map && catalog.m_map.IsValid())
        {
            m_map = catalog.m_map;
            m_intersections = m_map.GetIntersections();
            m_roadVerts = m_map.GetRoadVerts();

            for (int i = 0; i < m_numParticles; i++)
            {
                // add random starts and targets
                m_target.Add((int)Mathf.Floor( Random.value * (m_intersections.Count-1) ));
                // -1 matches no intersection, so the first choice at the start vertex may go to
                // any neighbour.
                m_prevTarget.Add(-1);
                // add fixed velocities
                m_velocity.Add(0.01f + Random.value * 0.04f);
                // best position
                Vector2 loc = m_roadVerts[m_target[i]] * import_scale;
                m_positions.Add( new Vector3( loc.x, 0.01f, loc.y));
            }
            m_init = true;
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

            if (bPointsUpdated)
            {
                GetComponent<ParticleSystem>().SetParticles(cloud, cloud.Length);
                bPointsUpdated = false;
            }
        }
        else
        {
            CheckStart();
        }
	}

    public void SetPoints(Vector3[] positions)
    {
        // The array is rebuilt every call with fixed size 0.3 and m_color. The flag tells Update
        // to push it to the ParticleSystem.
        cloud = new ParticleSystem.Particle[positions.Length];
        for (int i = 0; i < positions.Length; i++)
        {
            cloud[i].position = positions[i];
            cloud[i].color = m_color;
            cloud[i].size = 0.3f;
        }
        bPointsUpdated = true;
    }

    // particle move methods
    private bool AtTarget(int idx)
    {
        Vector2 loc = m_roadVerts[m_target[idx]] * import_scale;
        Vector3 target = new Vector3(loc.x,0.1f,loc.y);
        Vector3 diff = target - m_positions[idx];
        float vel = m_velocity[idx];
        // Arrival means being within one step, so a step of vel toward the target never passes it.
        if (Vector3.Magnitude(diff) < vel) return true;
        return false;
    }
    private void ChooseNewTarget(int idx)
    {
        int before = m_prevTarget[idx];
        m_prevTarget[idx] = m_target[idx];

        List<ushort> neighbors = m_intersections[m_target[idx]];

        // Up to 16 random picks try to avoid turning back. At a dead end whose only neighbour is
        // the previous intersection, every pick fails and the target is kept. On the next frame
        // the point is still there and its previous target equals the current one, so the lone
        // neighbour is accepted and the point reverses.
        for (int i = 0; i < 16; i++)
        {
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
        Vector3 target = new Vector3(loc.x, 0.1f, loc.y);
        Vector3 diff = target - m_positions[idx];
        float vel = m_velocity[idx];
        m_positions[idx] += diff.normalized * vel;
    }
}
