using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace DalvovioUtility
{
    /////////////////////////////////////////////////////////////////////////// class : ExclusiveGraphicRaycaster
    // The UI's raycasts as the tutorial's input lock lets them through: the canvas's raycaster drops the hits on blocked
    // objects, so the event system gives them no pointer events (ExclusivePhysics does the same for the map).
    public class ExclusiveGraphicRaycaster : GraphicRaycaster
    {
        List<RaycastResult> m_hits = new List<RaycastResult>();

        // the canvas raycasts through the lock instead of its own GraphicRaycaster
        public static void AddTo(GameObject canvas)
        {
            canvas.GetComponent<GraphicRaycaster>().enabled = false;
            canvas.AddComponent<ExclusiveGraphicRaycaster>();
        }

        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            m_hits.Clear();
            base.Raycast(eventData, m_hits);
            foreach (RaycastResult hit in m_hits)
            {
                if (!ExclusiveObjectManager.IsBlocked(hit.gameObject))
                {
                    RaycastResult result = hit;
                    result.index = resultAppendList.Count;
                    resultAppendList.Add(result);
                }
            }
        }
    }
}
