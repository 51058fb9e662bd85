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
			UIBehaviour[] behaviours = GetComponentsInChildren<UIBehaviour>();
			// Later in the hierarchy is drawn on top: depth grows in draw order. A control with no Graphic shown under it (its
			// art left out of the view) is hit on its own rect, as its target graphic would be.
			for (int i = 0; i < behaviours.Length; i++)
			{
				Graphic graphic = behaviours[i] as Graphic;
				Selectable control = behaviours[i] as Selectable;
				bool hit = graphic != null ? graphic.Raycast(eventData.position, cam)
					: control != null && control.IsActive() && control.GetComponentInChildren<Graphic>() == null && Graphic.HitsRect(control.gameObject, eventData.position, cam);
				if (!hit || behaviours[i].GetComponentInParent<Canvas>() != canvas)
				{
					continue;
				}
				RaycastResult result = new RaycastResult();
				result.gameObject = behaviours[i].gameObject;
				result.module = this;
				result.depth = i;
				result.sortingOrder = canvas.sortingOrder;
				result.index = resultAppendList.Count;
				resultAppendList.Add(result);
			}
		}
	}
}
