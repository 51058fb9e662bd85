using System.Collections.Generic;
using UnityEngine;

namespace DalvovioUtility
{
    /////////////////////////////////////////////////////////////////////////// class : OverlayCamera2D
    // The camera drawing the UI objects brought in front of the tutorial overlay: the masked objects.
    public class OverlayCamera2D : MonoBehaviour
    {
        public static OverlayCamera2D s_overlayCamera = null;

        List<GameObject> m_maskObjects = new List<GameObject>();

        void Awake()
        {
            s_overlayCamera = this;
        }

        void OnDestroy()
        {
            if (s_overlayCamera == this)
            {
                s_overlayCamera = null;
            }
        }

        public void UpdateMasks(GameObject go)
        {
            m_maskObjects.RemoveAll(mask => null == mask);
            if (null != go && !m_maskObjects.Contains(go))
            {
                m_maskObjects.Add(go);
            }
        }
    }

    /////////////////////////////////////////////////////////////////////////// class : OverlayCamera3D
    // The camera drawing the 3D objects brought in front of the tutorial overlay.
    public class OverlayCamera3D : MonoBehaviour
    {
        public static OverlayCamera3D s_overlayCamera = null;

        List<GameObject> m_maskObjects = new List<GameObject>();

        void Awake()
        {
            s_overlayCamera = this;
        }

        void OnDestroy()
        {
            if (s_overlayCamera == this)
            {
                s_overlayCamera = null;
            }
        }

        public void UpdateMasks(GameObject go)
        {
            m_maskObjects.RemoveAll(mask => null == mask);
            if (null != go && !m_maskObjects.Contains(go))
            {
                m_maskObjects.Add(go);
            }
        }
    }
}
