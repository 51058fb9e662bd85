// Stand-in for the Unity engine (UnityEngine.RectTransform): anchors, pivot and the rect of a UI object, relative to its parent's rect.
namespace UnityEngine
{
	public sealed class RectTransform : Transform
	{
		Vector2 m_anchorMin = new Vector2(0.5f, 0.5f);
		Vector2 m_anchorMax = new Vector2(0.5f, 0.5f);
		Vector2 m_pivot = new Vector2(0.5f, 0.5f);
		Vector2 m_anchoredPosition = Vector2.zero;
		Vector2 m_sizeDelta = new Vector2(100f, 100f);
		float m_z;

		internal override void CopyPoseFrom(Transform other)
		{
			base.CopyPoseFrom(other);
			RectTransform rt = other as RectTransform;
			if (rt != null)
			{
				m_anchorMin = rt.m_anchorMin;
				m_anchorMax = rt.m_anchorMax;
				m_pivot = rt.m_pivot;
				m_anchoredPosition = rt.m_anchoredPosition;
				m_sizeDelta = rt.m_sizeDelta;
				m_z = rt.m_z;
			}
		}

		// The parent's rect, when the parent is a RectTransform; otherwise a zero rect.
		Rect ParentRect()
		{
			RectTransform p = parent as RectTransform;
			return p != null ? p.rect : new Rect(0f, 0f, 0f, 0f);
		}

		Vector2 AnchorReference()
		{
			Rect pr = ParentRect();
			Vector2 a = m_anchorMin + Vector2.Scale(m_anchorMax - m_anchorMin, m_pivot);
			return new Vector2(pr.x + pr.width * a.x, pr.y + pr.height * a.y);
		}

		internal override Vector3 GetLocalPosition()
		{
			Vector2 p = AnchorReference() + m_anchoredPosition;
			return new Vector3(p.x, p.y, m_z);
		}

		internal override void SetLocalPosition(Vector3 value)
		{
			m_anchoredPosition = new Vector2(value.x, value.y) - AnchorReference();
			m_z = value.z;
		}

		/// <summary>
		/// Unity's SetSizeWithCurrentAnchors, SetInsetAndSizeFromParentEdge and anchoredPosition3D
		/// have no counterpart in this stub.
		/// </summary>
		public Rect rect
		{
			get
			{
				Rect pr = ParentRect();
				Vector2 size = new Vector2(pr.width * (m_anchorMax.x - m_anchorMin.x), pr.height * (m_anchorMax.y - m_anchorMin.y)) + m_sizeDelta;
				return new Rect(-m_pivot.x * size.x, -m_pivot.y * size.y, size.x, size.y);
			}
		}

		/// <summary>
		/// In Unity, a change of rect sends OnRectTransformDimensionsChange to the components;
		/// these setters only store the value and send no message.
		/// </summary>
		public Vector2 anchorMin
		{
			get { return m_anchorMin; }
			set { m_anchorMin = value; }
		}

		public Vector2 anchorMax
		{
			get { return m_anchorMax; }
			set { m_anchorMax = value; }
		}

		public Vector2 pivot
		{
			get { return m_pivot; }
			set { m_pivot = value; }
		}

		public Vector2 anchoredPosition
		{
			get { return m_anchoredPosition; }
			set { m_anchoredPosition = value; }
		}

		public Vector2 sizeDelta
		{
			get { return m_sizeDelta; }
			set { m_sizeDelta = value; }
		}

		public Vector2 offsetMin
		{
			get { return m_anchoredPosition - Vector2.Scale(m_sizeDelta, m_pivot); }
			set
			{
				Vector2 offset = value - offsetMin;
				m_sizeDelta -= offset;
				m_anchoredPosition += Vector2.Scale(offset, Vector2.one - m_pivot);
			}
		}

		public Vector2 offsetMax
		{
			get { return m_anchoredPosition + Vector2.Scale(m_sizeDelta, Vector2.one - m_pivot); }
			set
			{
				Vector2 offset = value - offsetMax;
				m_sizeDelta += offset;
				m_anchoredPosition += Vector2.Scale(offset, m_pivot);
			}
		}

		// Corners in order bottom-left, top-left, top-right, bottom-right.
		public void GetLocalCorners(Vector3[] fourCornersArray)
		{
			// A null array or one shorter than four throws here; Unity logs an error and returns
			// instead.
			Rect r = rect;
			fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0f);
			fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0f);
			fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0f);
			fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0f);
		}

		public void GetWorldCorners(Vector3[] fourCornersArray)
		{
			GetLocalCorners(fourCornersArray);
			for (int i = 0; i < 4; i++)
			{
				fourCornersArray[i] = TransformPoint(fourCornersArray[i]);
			}
		}
	}
}
