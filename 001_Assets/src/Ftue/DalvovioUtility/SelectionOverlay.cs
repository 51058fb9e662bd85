/*
 * Moves a 2D object under the overlay's own transform as its last child so it draws above the dark
 * layer. Its old parent and sibling index are remembered so Remove can put it back. 3D objects
 * stay where they are; only their input is handled.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DalvovioUtility
{
    /////////////////////////////////////////////////////////////////////////// class : SelectionOverlay
    // The tutorial's dark overlay: objects set to front are moved above it (2D) and may be given the input.
    public class SelectionOverlay : MonoBehaviour
    {
        public enum MaskOptions
        {
            None,
        }

        class FrontObject
        {
            public Transform parent;
            public int siblingIndex;
        }

        /// <summary>
        /// Keyed by the object. SetToFront ignores an object that is already here, so the first
        /// saved place is kept.
        /// </summary>
        Dictionary<GameObject, FrontObject> m_frontObjects = new Dictionary<GameObject, FrontObject>();

        public void SetToFront(GameObject go, bool consumesInput, bool is3D, MaskOptions maskOptions)
        {
            if (null == go || m_frontObjects.ContainsKey(go))
            {
                return;
            }
            FrontObject front = new FrontObject();
            front.parent = go.transform.parent;
            front.siblingIndex = go.transform.GetSiblingIndex();
            m_frontObjects.Add(go, front);
            if (!is3D)
            {
                // worldPositionStays is true, so the object keeps its place on screen while its
                // parent changes.
                go.transform.SetParent(transform, true);
                go.transform.SetAsLastSibling();
            }
            if (consumesInput)
            {
                // Makes the object exclusive in the shared input lock, so every other object stops
                // taking input until the lock is cleared.
                ExclusiveObjectManager.AddExclusiveObject(go);
            }
        }

        public void Remove(GameObject go)
        {
            FrontObject front;
            if (null == go || !m_frontObjects.TryGetValue(go, out front))
            {
                return;
            }
            m_frontObjects.Remove(go);
            // Only an object still under the overlay is moved back; a 3D object, or one moved to
            // another parent since, keeps its current place.
            if (go.transform.parent == transform)
            {
                go.transform.SetParent(front.parent, true);
                // The saved index number is restored as it was, so if siblings changed in between,
                // the object lands at that number rather than next to its old neighbours.
                go.transform.SetSiblingIndex(front.siblingIndex);
            }
        }
    }
}
