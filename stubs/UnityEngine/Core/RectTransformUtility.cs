// Stand-in for the Unity engine (UnityEngine.RectTransformUtility): screen points to and from a RectTransform's plane.
namespace UnityEngine
{
	public static class RectTransformUtility
	{
		// Without a camera (a screen-space overlay canvas) world x/y are screen pixels.
		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
		{
			if (cam == null)
			{
				return new Vector2(worldPoint.x, worldPoint.y);
			}
			return cam.WorldToScreenPoint(worldPoint);
		}

		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			localPoint = Vector2.zero;
			Ray ray;
			if (cam != null)
			{
				ray = cam.ScreenPointToRay(screenPoint);
			}
			else
			{
				ray = new Ray(new Vector3(screenPoint.x, screenPoint.y, -100f), Vector3.forward);
			}
			Plane plane = new Plane(rect.rotation * new Vector3(0f, 0f, -1f), rect.position);
			float enter;
			if (!plane.Raycast(ray, out enter))
			{
				return false;
			}
			localPoint = rect.InverseTransformPoint(ray.GetPoint(enter));
			return true;
		}
	}
}
