using System.Collections.Generic;
using UnityEngine;

namespace DalvovioUtility
{
    /////////////////////////////////////////////////////////////////////////// class : ExclusiveObjectManager
    // The tutorial's input lock: while objects are exclusive only they (and their children) take input, excluded
    // objects (and their children) take none, and BlockAll lets nothing but the exclusive objects through.
    public static class ExclusiveObjectManager
    {
        static List<GameObject> s_exclusiveObjects = new List<GameObject>();
        static List<GameObject> s_excludedObjects = new List<GameObject>();

        public static bool BlockAll { get; set; }

        public static void ClearObjects()
        {
            s_exclusiveObjects.Clear();
            s_excludedObjects.Clear();
            BlockAll = false;
        }

        public static void AddExclusiveObject(GameObject go)
        {
            if (!s_exclusiveObjects.Contains(go))
            {
                s_exclusiveObjects.Add(go);
            }
        }

        public static void AddExcludedObject(GameObject go)
        {
            if (!s_excludedObjects.Contains(go))
            {
                s_excludedObjects.Add(go);
            }
        }

        // true while any input is locked
        public static bool HasBlockedObject()
        {
            return BlockAll || 0 < s_exclusiveObjects.Count || 0 < s_excludedObjects.Count;
        }

        // true when the object may not take input now
        public static bool IsBlocked(GameObject go)
        {
            if (IsUnder(go, s_exclusiveObjects))
            {
                return false;
            }
            if (BlockAll || 0 < s_exclusiveObjects.Count)
            {
                return true;
            }
            return IsUnder(go, s_excludedObjects);
        }

        static bool IsUnder(GameObject go, List<GameObject> objects)
        {
            for (Transform t = null == go ? null : go.transform; null != t; t = t.parent)
            {
                if (objects.Contains(t.gameObject))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
