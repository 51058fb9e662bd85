/*
 * Wraps Physics.RaycastAll and drops each hit whose object ExclusiveObjectManager blocks, and
 * Raycast picks the nearest of the hits that remain. A blocked collider does not stop the ray, so
 * a collider behind it can still be hit.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DalvovioUtility
{
    /////////////////////////////////////////////////////////////////////////// class : ExclusivePhysics
    // Physics ray casts that see only the colliders the tutorial's input lock lets through.
    // The length of direction is the distance cast.
    public static class ExclusivePhysics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, ref RaycastHit hitInfo)
        {
            RaycastHit[] hits = RaycastAll(origin, direction);
            if (0 == hits.Length)
            {
                return false;
            }
            // The hits are found by scanning their distances rather than relying on the order
            // returned, so distances 5, 2 and 3 give index 1.
            int nearest = 0;
            for (int i = 1; i < hits.Length; i++)
            {
                if (hits[i].distance < hits[nearest].distance)
                {
                    nearest = i;
                }
            }
            hitInfo = hits[nearest];
            return true;
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction)
        {
            List<RaycastHit> allowed = new List<RaycastHit>();
            // A zero direction gives a cast of zero length and so no hits.
            foreach (RaycastHit hit in Physics.RaycastAll(origin, direction.normalized, direction.magnitude))
            {
                if (!ExclusiveObjectManager.IsBlocked(hit.collider.gameObject))
                {
                    allowed.Add(hit);
                }
            }
            return allowed.ToArray();
        }
    }
}
