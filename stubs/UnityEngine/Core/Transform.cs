// Stand-in for the Unity engine (UnityEngine.Transform): hierarchy and local/world pose.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space
	{
		World = 0,
		Self = 1
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();
		Vector3 m_localPosition = Vector3.zero;
		Quaternion m_localRotation = Quaternion.identity;
		Vector3 m_localScale = Vector3.one;

		internal virtual void CopyPoseFrom(Transform other)
		{
			localPosition = other.localPosition;
			m_localRotation = other.m_localRotation;
			m_localScale = other.m_localScale;
		}

		// ---- hierarchy ----

		public Transform parent
		{
			get { return m_parent; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform parent)
		{
			SetParent(parent, true);
		}

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (parent == m_parent)
			{
				return;
			}
			for (Transform t = parent; t != null; t = t.m_parent)
			{
				if (t == this)
				{
					Debug.LogError("Cannot make '" + name + "' a child of itself.");
					return;
				}
			}
			Vector3 worldPos = position;
			Quaternion worldRot = rotation;
			Vector3 worldScale = lossyScale;
			if (m_parent != null)
			{
				m_parent.m_children.Remove(this);
			}
			else
			{
				SceneRegistry.RemoveRoot(gameObject);
			}
			m_parent = parent;
			bool inScene;
			if (parent != null)
			{
				parent.m_children.Add(this);
				inScene = parent.gameObject.m_inScene;
			}
			else
			{
				inScene = gameObject.m_inScene;
				if (inScene)
				{
					SceneRegistry.AddRoot(gameObject);
				}
			}
			SetInScene(this, inScene);
			if (worldPositionStays)
			{
				position = worldPos;
				rotation = worldRot;
				Vector3 ps = parent != null ? parent.lossyScale : Vector3.one;
				m_localScale = new Vector3(Div(worldScale.x, ps.x), Div(worldScale.y, ps.y), Div(worldScale.z, ps.z));
			}
			Lifecycle.RefreshTree(gameObject);
		}

		internal static void SetInScene(Transform t, bool inScene)
		{
			t.gameObject.m_inScene = inScene;
			foreach (Transform c in t.m_children)
			{
				SetInScene(c, inScene);
			}
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.m_parent != null)
				{
					t = t.m_parent;
				}
				return t;
			}
		}

		public int childCount
		{
			get { return m_children.Count; }
		}

		public Transform GetChild(int index)
		{
			return m_children[index];
		}

		public IEnumerator GetEnumerator()
		{
			// This enumerates a snapshot of the children, so reparenting a child inside a foreach
			// does not skip or repeat the others. Unity's enumerator instead reads the live child
			// list by index.
			return new List<Transform>(m_children).GetEnumerator();
		}

		// A child name, or a path "A/B/C" of child names; inactive children are found too. As Unity's, the path
		// tries each child of a matching name in turn, going on to the next when the rest of the path is not under it.
		public Transform Find(string name)
		{
			return Find(name.Split('/'), 0);
		}

		Transform Find(string[] parts, int i)
		{
			if (i == parts.Length)
			{
				return this;
			}
			if (parts[i].Length == 0)
			{
				return Find(parts, i + 1);
			}
			foreach (Transform c in m_children)
			{
				Transform found = c.name == parts[i] ? c.Find(parts, i + 1) : null;
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}

		public Transform FindChild(string name)
		{
			return Find(name);
		}

		public int GetSiblingIndex()
		{
			return m_parent != null ? m_parent.m_children.IndexOf(this) : SceneRegistry.RootIndex(gameObject);
		}

		public void SetSiblingIndex(int index)
		{
			List<Transform> list = m_parent != null ? m_parent.m_children : null;
			if (list == null)
			{
				SceneRegistry.SetRootIndex(gameObject, index);
				return;
			}
			list.Remove(this);
			if (index < 0)
			{
				index = 0;
			}
			if (index > list.Count)
			{
				index = list.Count;
			}
			list.Insert(index, this);
		}

		public void SetAsFirstSibling()
		{
			SetSiblingIndex(0);
		}

		public void SetAsLastSibling()
		{
			SetSiblingIndex(int.MaxValue);
		}

		// ---- pose ----

		public Vector3 localPosition
		{
			get { return GetLocalPosition(); }
			set { SetLocalPosition(value); }
		}

		internal virtual Vector3 GetLocalPosition()
		{
			return m_localPosition;
		}

		internal virtual void SetLocalPosition(Vector3 value)
		{
			m_localPosition = value;
		}

		public Quaternion localRotation
		{
			get { return m_localRotation; }
			set { m_localRotation = value; }
		}

		public Vector3 localScale
		{
			get { return m_localScale; }
			set { m_localScale = value; }
		}

		public Vector3 localEulerAngles
		{
			get { return m_localRotation.eulerAngles; }
			set { m_localRotation = Quaternion.Euler(value); }
		}

		public Vector3 position
		{
			get { return m_parent == null ? localPosition : m_parent.TransformPoint(localPosition); }
			set { localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
			set { m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale
		{
			get { return m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); }
		}

		public Vector3 TransformPoint(Vector3 point)
		{
			return position + rotation * Vector3.Scale(lossyScale, point);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 local = Quaternion.Inverse(rotation) * (point - position);
			Vector3 s = lossyScale;
			return new Vector3(Div(local.x, s.x), Div(local.y, s.y), Div(local.z, s.z));
		}

		public void Translate(Vector3 translation, Space relativeTo)
		{
			position = position + (relativeTo == Space.World ? translation : rotation * translation);
		}

		public void Rotate(Vector3 eulers)
		{
			m_localRotation = m_localRotation * Quaternion.Euler(eulers);
		}

		static float Div(float a, float b)
		{
			return b == 0f ? 0f : a / b;
		}
	}
}
