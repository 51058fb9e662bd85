// Stand-in for the Unity engine (UnityEngine.EventSystems.StandaloneInputModule): turns Input's touches / mouse into
// pointer down, up, click and drag events on the UI object under the pointer.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public class StandaloneInputModule : UIBehaviour
	{
		readonly Dictionary<int, PointerEventData> m_Pointers = new Dictionary<int, PointerEventData>();
		readonly List<RaycastResult> m_RaycastResults = new List<RaycastResult>();

		internal bool IsPointerOverGameObject(int pointerId)
		{
			PointerEventData pointer;
			return m_Pointers.TryGetValue(pointerId, out pointer) && pointer.pointerEnter != null;
		}

		// Called by the EventSystem once a frame: touches when there are any, the left mouse button otherwise.
		internal void Process()
		{
			if (Input.touchCount > 0)
			{
				for (int i = 0; i < Input.touchCount; i++)
				{
					Touch touch = Input.GetTouch(i);
					bool released = touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled;
					ProcessPointer(touch.fingerId, touch.position, touch.phase == TouchPhase.Began, released);
					if (released)
					{
						m_Pointers.Remove(touch.fingerId);
					}
				}
				return;
			}
			Vector3 mouse = Input.mousePosition;
			// Only the left button is handled. Unity's module also sends events for the right and
			// middle buttons.
			ProcessPointer(-1, new Vector2(mouse.x, mouse.y), Input.GetMouseButtonDown(0), Input.GetMouseButtonUp(0));
		}

		void ProcessPointer(int id, Vector2 position, bool pressed, bool released)
		{
			PointerEventData pointer;
			if (!m_Pointers.TryGetValue(id, out pointer))
			{
				pointer = new PointerEventData(EventSystem.current);
				pointer.pointerId = id;
				pointer.position = position;
				m_Pointers[id] = pointer;
			}
			pointer.delta = position - pointer.position;
			pointer.position = position;
			EventSystem.current.RaycastAll(pointer, m_RaycastResults);
			RaycastResult hit = m_RaycastResults.Count > 0 ? m_RaycastResults[0] : new RaycastResult();
			m_RaycastResults.Clear();
			GameObject current = hit.gameObject;
			// No enter or exit events are sent when this changes, unlike Unity.
			pointer.pointerEnter = current;

			if (pressed)
			{
				pointer.eligibleForClick = true;
				pointer.delta = Vector2.zero;
				pointer.dragging = false;
				GameObject press = ExecuteEvents.ExecuteHierarchy(current, pointer, ExecuteEvents.pointerDownHandler);
				if (press == null)
				{
					press = ExecuteEvents.GetEventHandler<IPointerClickHandler>(current);
				}
				pointer.pointerPress = press;
				pointer.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(current);
			}

			// A drag starts on any movement while pressed. Unity waits until the movement passes
			// the event system's drag threshold in pixels.
			if (!pressed && !released && pointer.pointerDrag != null && pointer.delta != Vector2.zero)
			{
				if (!pointer.dragging)
				{
					pointer.dragging = true;
					pointer.eligibleForClick = false;
					ExecuteEvents.Execute(pointer.pointerDrag, pointer, ExecuteEvents.beginDragHandler);
				}
				ExecuteEvents.Execute(pointer.pointerDrag, pointer, ExecuteEvents.dragHandler);
			}

			if (released)
			{
				ExecuteEvents.Execute(pointer.pointerPress, pointer, ExecuteEvents.pointerUpHandler);
				GameObject clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(current);
				if (pointer.pointerPress != null && pointer.pointerPress == clickHandler && pointer.eligibleForClick)
				{
					ExecuteEvents.Execute(pointer.pointerPress, pointer, ExecuteEvents.pointerClickHandler);
				}
				else if (pointer.dragging)
				{
					ExecuteEvents.ExecuteHierarchy(current, pointer, ExecuteEvents.dropHandler);
				}
				if (pointer.dragging)
				{
					ExecuteEvents.Execute(pointer.pointerDrag, pointer, ExecuteEvents.endDragHandler);
				}
				pointer.eligibleForClick = false;
				pointer.pointerPress = null;
				pointer.pointerDrag = null;
				pointer.dragging = false;
			}
		}
	}
}
