// Stand-in for the Unity engine (UnityEngine.UI.GraphicRaycaster): hits the Graphics of its Canvas under a screen point.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class GraphicRaycaster : BaseRaycaster
	{
		public Camera eventCamera
		{
			get
			{
				Canvas canvas = GetComponent<Canvas>();
				if (canvas == null || canvas.renderMode == RenderMode.ScreenSpaceOverlay)
				{
					return null;
				}
				return canvas.worldCamera;
			}
		}

		public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
		{
			Canvas canvas = GetComponent<Canvas>();
			if (canvas == null)
			{
				return;
			}
			Camera cam = eventCamera;
			Graphic[] graphics = GetComponentsInChildren<Graphic>();
			// Later in the hierarchy is drawn on top: depth grows in draw order.
			for (int i = 0; i < graphics.Length; i++)
			{
				Graphic graphic = graphics[i];
				if (graphic.canvas != canvas || !graphic.Raycast(eventData.position, cam))
				{
					continue;
				}
				RaycastResult result = new RaycastResult();
				result.gameObject = graphic.gameObject;
				result.module = this;
				result.depth = i;
				result.sortingOrder = canvas.sortingOrder;
				result.index = resultAppendList.Count;
				resultAppendList.Add(result);
			}
		}
	}
}
