// Stand-in for the Unity engine (UnityEngine.UI.ScrollRect): a scroll view; its position is kept as the normalized value (no layout here).
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ScrollRect : UIBehaviour
	{
		public class ScrollRectEvent : UnityEvent<Vector2>
		{
		}

		Vector2 m_NormalizedPosition = new Vector2(0f, 1f);
		ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

		public RectTransform content { get; set; }
		public Vector2 velocity { get; set; }

		public ScrollRectEvent onValueChanged
		{
			get { return m_OnValueChanged; }
			set { m_OnValueChanged = value; }
		}

		public Vector2 normalizedPosition
		{
			get { return m_NormalizedPosition; }
			set
			{
				if (m_NormalizedPosition == value)
				{
					return;
				}
				m_NormalizedPosition = value;
				// The event fires at once, inside the setter, whereas Unity raises onValueChanged
				// later, from LateUpdate, once the content has moved.
				m_OnValueChanged.Invoke(m_NormalizedPosition);
			}
		}

		public float verticalNormalizedPosition
		{
			get { return m_NormalizedPosition.y; }
			set { normalizedPosition = new Vector2(m_NormalizedPosition.x, value); }
		}

		public void StopMovement()
		{
			velocity = Vector2.zero;
		}
	}
}
