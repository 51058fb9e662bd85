// Stand-in for the Unity engine (UnityEngine.Physics, Collider, MeshCollider, Rigidbody, RaycastHit): ray casts against the colliders' world boxes; no simulation.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct RaycastHit
    {
        internal Collider m_collider;
        internal Vector3 m_point;
        internal float m_distance;

        public Collider collider { get { return m_collider; } }
        public Vector3 point { get { return m_point; } }
        public float distance { get { return m_distance; } }
        public Transform transform { get { return m_collider != null ? m_collider.transform : null; } }
    }

    public class Collider : Component
    {
        public bool enabled = true;

        // The box in the object's own space; a collider without a shape of its own takes the mesh of its object.
        internal virtual Bounds LocalBounds()
        {
            MeshFilter filter = GetComponent<MeshFilter>();
            if (filter != null && filter.sharedMesh != null) return filter.sharedMesh.bounds;
            return new Bounds(Vector3.zero, Vector3.one);
        }

        public Bounds bounds
        {
            get { return Physics.ToWorld(transform, LocalBounds()); }
        }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            float distance;
            // The ray is tested against the collider's axis-aligned world box rather than its real
            // shape as in Unity, so a rotated, round or mesh collider is hit anywhere in the box
            // that encloses it.
            if (!bounds.IntersectRay(ray, out distance) || distance > maxDistance) return false;
            hitInfo.m_collider = this;
            hitInfo.m_distance = distance;
            hitInfo.m_point = ray.GetPoint(distance);
            return true;
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;

        internal override Bounds LocalBounds()
        {
            if (sharedMesh != null) return sharedMesh.bounds;
            return base.LocalBounds();
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;

        // Nothing is simulated: a sleeping body is one at rest.
        public void Sleep()
        {
            velocity = Vector3.zero;
        }
    }

    public static class Physics
    {
        // Every layer but "Ignore Raycast" (2).
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, DefaultRaycastLayers);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers);
        }

        // The nearest hit.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask);
            hitInfo = new RaycastHit();
            if (hits.Length == 0) return false;
            hitInfo = hits[0];
            for (int i = 1; i < hits.Length; i++)
            {
                if (hits[i].distance < hitInfo.distance) hitInfo = hits[i];
            }
            return true;
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance)
        {
            return RaycastAll(new Ray(origin, direction), maxDistance, DefaultRaycastLayers);
        }

        // Every enabled collider of an active object on a layer of the mask, in no particular order (as Unity).
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (GameObject go in SceneRegistry.AllGameObjects())
            {
                if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
                foreach (Collider collider in go.GetComponents<Collider>())
                {
                    RaycastHit hit;
                    if (collider.enabled && collider.Raycast(ray, out hit, maxDistance)) hits.Add(hit);
                }
            }
            return hits.ToArray();
        }

        // The world box around a local box carried by a transform.
        internal static Bounds ToWorld(Transform transform, Bounds local)
        {
            if (transform == null) return local;
            Vector3 min = local.min;
            Vector3 max = local.max;
            Bounds world = new Bounds(transform.TransformPoint(min), Vector3.zero);
            for (int i = 1; i < 8; i++)
            {
                Vector3 corner = new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z);
                world.Encapsulate(transform.TransformPoint(corner));
            }
            return world;
        }
    }
}
