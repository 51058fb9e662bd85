// Stand-in for the Unity engine (UnityEngine.EventSystems): event data passed to the handlers, and raycast results.
namespace UnityEngine.EventSystems
{
	public class BaseEventData
	{
		bool m_Used;

		/// <summary>
		/// The event system is dropped here. Unity keeps it for currentInputModule and
		/// selectedObject, which this stub lacks.
		/// </summary>
		public BaseEventData(EventSystem eventSystem)
		{
		}

		public bool used
		{
			get { return m_Used; }
		}

		public void Use()
		{
			m_Used = true;
		}
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton
		{
			Left = 0,
			Right = 1,
			Middle = 2
		}

		public PointerEventData(EventSystem eventSystem) : base(eventSystem)
		{
			eligibleForClick = false;
			pointerId = -1;
			position = Vector2.zero;
			delta = Vector2.zero;
			button = InputButton.Left;
		}

		public GameObject pointerEnter { get; set; }
		public GameObject pointerPress { get; set; }
		public GameObject pointerDrag { get; set; }
		public bool eligibleForClick { get; set; }
		public int pointerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public bool dragging { get; set; }
		public InputButton button { get; set; }
	}

	public struct RaycastResult
	{
		GameObject m_GameObject;

		public BaseRaycaster module;
		public int index;
		public int depth;
		public int sortingOrder;

		public GameObject gameObject
		{
			get { return m_GameObject; }
			set { m_GameObject = value; }
		}
	}
}
