// Stand-in for the Unity engine (UnityEngine.Object): names, null/bool semantics of destroyed objects, Instantiate, Destroy, Find.
using System;

namespace UnityEngine
{
	public class Object
	{
		static int s_nextInstanceId = 1;

		readonly int m_instanceId;
		string m_name = "";
		internal bool m_destroyed;

		public Object()
		{
			m_instanceId = System.Threading.Interlocked.Increment(ref s_nextInstanceId);
		}

		public virtual string name
		{
			get { return m_name; }
			set { m_name = value ?? ""; }
		}

		public int GetInstanceID()
		{
			return m_instanceId;
		}

		public override string ToString()
		{
			if (m_destroyed)
			{
				return "null";
			}
			return name + " (" + GetType().FullName + ")";
		}

		public override bool Equals(object other)
		{
			Object o = other as Object;
			if (o == null && other != null && !(other is Object))
			{
				return false;
			}
			return CompareBaseObjects(this, o);
		}

		public override int GetHashCode()
		{
			return m_instanceId;
		}

		static bool CompareBaseObjects(Object a, Object b)
		{
			bool aNull = (object)a == null;
			bool bNull = (object)b == null;
			if (aNull && bNull)
			{
				return true;
			}
			if (bNull)
			{
				return a.m_destroyed;
			}
			if (aNull)
			{
				return b.m_destroyed;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator ==(Object x, Object y)
		{
			return CompareBaseObjects(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !CompareBaseObjects(x, y);
		}

		public static implicit operator bool(Object exists)
		{
			return (object)exists != null && !exists.m_destroyed;
		}

		// ---- Instantiate ----

		public static Object Instantiate(Object original)
		{
			return Cloner.Clone(original, null, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Clone(original, position, rotation);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Cloner.Clone(original, null, null);
		}

		// ---- Destroy ----

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (!obj)
			{
				return;
			}
			PlayerLoop.ScheduleDestroy(obj, t);
		}

		public static void DestroyObject(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void DestroyImmediate(Object obj)
		{
			DestroyNow(obj);
		}

		internal static void DestroyNow(Object obj)
		{
			if (!obj)
			{
				return;
			}
			obj.OnDestroyRequested();
		}

		// What destroying means for this kind of object (GameObject: the tree, Component: itself).
		internal virtual void OnDestroyRequested()
		{
			m_destroyed = true;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			Component c = target as Component;
			if (c != null)
			{
				go = c.gameObject;
			}
			// This stub marks the root of the object's tree as kept and nothing more, whereas
			// Unity accepts only root objects (warning for others) and moves them into a separate
			// scene.
			if (go)
			{
				go.transform.root.gameObject.m_dontDestroyOnLoad = true;
			}
		}

		// ---- Find ----

		// The first active object of the scene that is (or has) a T, as Unity does.
		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (GameObject go in SceneRegistry.AllGameObjects())
			{
				if (!go.activeInHierarchy)
				{
					continue;
				}
				T found = go as T ?? go.GetComponent<T>();
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}
	}
}
