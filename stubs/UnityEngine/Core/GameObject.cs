// Stand-in for the Unity engine (UnityEngine.GameObject): components, active state, tags/layers and scene lookups.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal Transform m_transform;
		internal bool m_activeSelf = true;
		// Active in the running scene: the state whose changes send Awake/OnEnable/OnDisable.
		internal bool m_activeCached;
		// False for templates loaded from Resources (assets): they get no messages and are not found.
		internal bool m_inScene;
		internal bool m_dontDestroyOnLoad;
		string m_tag = "Untagged";

		public GameObject()
			: this("New Game Object", true, null)
		{
		}

		public GameObject(string name)
			: this(name, true, null)
		{
		}

		public GameObject(string name, params Type[] components)
			: this(name, true, components)
		{
		}

		internal GameObject(string name, bool inScene, Type[] components)
		{
			this.name = name;
			bool rect = false;
			if (components != null)
			{
				foreach (Type t in components)
				{
					if (t == typeof(RectTransform))
					{
						rect = true;
					}
				}
			}
			m_transform = CreateComponent(rect ? typeof(RectTransform) : typeof(Transform)) as Transform;
			m_components.Add(m_transform);
			m_inScene = inScene;
			if (inScene)
			{
				SceneRegistry.AddRoot(this);
				m_activeCached = true;
			}
			if (components != null)
			{
				foreach (Type t in components)
				{
					AddComponent(t);
				}
			}
		}

		public Transform transform
		{
			get { return m_transform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return m_activeSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				if (m_destroyed || !m_activeSelf)
				{
					return false;
				}
				Transform p = m_transform.parent;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}

		public bool isStatic { get; set; }

		/// <summary>
		/// This stub keeps any int. Unity only accepts layers 0 to 31 and reports an error for any
		/// other value.
		/// </summary>
		public int layer { get; set; }

		/// <summary>
		/// This stub accepts any string and turns null into "Untagged". Unity throws for a tag that
		/// is not defined in its tag manager.
		/// </summary>
		public string tag
		{
			get { return m_tag; }
			set { m_tag = value ?? "Untagged"; }
		}

		public void SetActive(bool value)
		{
			if (m_activeSelf == value)
			{
				return;
			}
			m_activeSelf = value;
			Lifecycle.RefreshTree(this);
		}

		public void SetActiveRecursively(bool state)
		{
			SetActiveSelfDeep(this, state);
			Lifecycle.RefreshTree(this);
		}

		static void SetActiveSelfDeep(GameObject go, bool state)
		{
			go.m_activeSelf = state;
			foreach (Transform child in go.m_transform.m_children)
			{
				SetActiveSelfDeep(child.gameObject, state);
			}
		}

		// ---- components ----

		Component CreateComponent(Type type)
		{
			GameObject prev = Component.s_pendingOwner;
			Component.s_pendingOwner = this;
			try
			{
				Component c = (Component)Activator.CreateInstance(type, true);
				c.m_gameObject = this;
				return c;
			}
			finally
			{
				Component.s_pendingOwner = prev;
			}
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			if (typeof(Transform).IsAssignableFrom(componentType))
			{
				if (componentType == typeof(RectTransform) && !(m_transform is RectTransform))
				{
					ReplaceTransform((RectTransform)CreateComponent(typeof(RectTransform)));
				}
				return m_transform;
			}
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type t in new Type[] { req.m_Type0, req.m_Type1, req.m_Type2 })
				{
					if (t != null && GetComponent(t) == null)
					{
						AddComponent(t);
					}
				}
			}
			Component c = CreateComponent(componentType);
			m_components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && m_activeCached)
			{
				Lifecycle.Activate(mb);
			}
			return c;
		}

		void ReplaceTransform(RectTransform rt)
		{
			Transform old = m_transform;
			rt.m_parent = old.m_parent;
			rt.CopyPoseFrom(old);
			if (old.m_parent != null)
			{
				int i = old.m_parent.m_children.IndexOf(old);
				old.m_parent.m_children[i] = rt;
			}
			rt.m_children.AddRange(old.m_children);
			foreach (Transform child in rt.m_children)
			{
				child.m_parent = rt;
			}
			old.m_children.Clear();
			m_components[m_components.IndexOf(old)] = rt;
			m_transform = rt;
			old.m_destroyed = true;
		}

		// A new component of this object, not yet attached (Instantiate attaches it without messages).
		internal Component NewComponentInstance(Type type)
		{
			return CreateComponent(type);
		}

		internal void RemoveComponent(Component c)
		{
			if (c is Transform)
			{
				Debug.LogError("Can't destroy Transform component of '" + name + "'.");
				return;
			}
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				Lifecycle.Deactivate(mb);
				Lifecycle.SendDestroy(mb);
			}
			m_components.Remove(c);
			c.m_destroyed = true;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_components)
			{
				if (c is T && !c.m_destroyed)
				{
					return (T)(object)c;
				}
			}
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components)
			{
				if (type.IsInstanceOfType(c) && !c.m_destroyed)
				{
					return c;
				}
			}
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in m_components)
			{
				for (Type t = c.GetType(); t != null; t = t.BaseType)
				{
					if (t.Name == type || t.FullName == type)
					{
						return c;
					}
				}
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> result = new List<T>();
			foreach (Component c in m_components)
			{
				if (c is T && !c.m_destroyed)
				{
					result.Add((T)(object)c);
				}
			}
			return result.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> result = new List<T>();
			if (includeInactive || activeInHierarchy)
			{
				CollectInChildren(this, includeInactive, result);
			}
			return result.ToArray();
		}

		static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> result)
		{
			foreach (Component c in go.m_components)
			{
				if (c is T && !c.m_destroyed)
				{
					result.Add((T)(object)c);
				}
			}
			foreach (Transform child in go.m_transform.m_children)
			{
				if (includeInactive || child.gameObject.m_activeSelf)
				{
					CollectInChildren(child.gameObject, includeInactive, result);
				}
			}
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = m_transform; t != null; t = t.parent)
			{
				T c = t.gameObject.GetComponent<T>();
				if (c != null)
				{
					return c;
				}
			}
			return default(T);
		}

		public T[] GetComponentsInParent<T>(bool includeInactive)
		{
			List<T> result = new List<T>();
			for (Transform t = m_transform; t != null; t = t.parent)
			{
				if (includeInactive || t.gameObject.activeInHierarchy)
				{
					result.AddRange(t.gameObject.GetComponents<T>());
				}
			}
			return result.ToArray();
		}

		// ---- scene lookups ----

		// A name, or a path "A/B/C" of names from a root ("/A/B" from a root only). Active objects only.
		public static GameObject Find(string name)
		{
			if (name.IndexOf('/') < 0)
			{
				foreach (GameObject go in SceneRegistry.AllGameObjects())
				{
					if (go.name == name && go.activeInHierarchy)
					{
						return go;
					}
				}
				return null;
			}
			bool fromRoot = name.StartsWith("/");
			string path = (fromRoot ? name.Substring(1) : name) + "/";
			int slash = path.IndexOf('/');
			string first = path.Substring(0, slash);
			string rest = path.Substring(slash + 1);
			foreach (GameObject go in SceneRegistry.AllGameObjects())
			{
				if (go.name != first || (fromRoot && go.transform.parent != null))
				{
					continue;
				}
				Transform found = go.transform.Find(rest);
				if (found != null && found.gameObject.activeInHierarchy)
				{
					return found.gameObject;
				}
			}
			return null;
		}

		/// <summary>
		/// In this stub a tag that is not defined gives an empty array, unlike Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> result = new List<GameObject>();
			foreach (GameObject go in SceneRegistry.AllGameObjects())
			{
				if (go.m_tag == tag && go.activeInHierarchy)
				{
					result.Add(go);
				}
			}
			return result.ToArray();
		}

		/// <summary>
		/// In this stub every primitive gets a MeshCollider and no mesh. Unity gives each shape its
		/// own mesh and a matching collider, such as a BoxCollider for a cube or a SphereCollider
		/// for a sphere.
		/// </summary>
		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			GameObject go = new GameObject(type.ToString());
			go.AddComponent<MeshFilter>();
			go.AddComponent<MeshRenderer>();
			go.AddComponent<MeshCollider>();
			return go;
		}

		// ---- destruction ----

		internal override void OnDestroyRequested()
		{
			DestroyTree(this);
			Transform p = m_transform.m_parent;
			if (p != null)
			{
				p.m_children.Remove(m_transform);
				m_transform.m_parent = null;
			}
			SceneRegistry.RemoveRoot(this);
		}

		static void DestroyTree(GameObject go)
		{
			if (go.m_destroyed)
			{
				return;
			}
			foreach (Component c in go.m_components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null)
				{
					Lifecycle.Deactivate(mb);
				}
			}
			foreach (Component c in go.m_components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null)
				{
					Lifecycle.SendDestroy(mb);
				}
			}
			foreach (Transform child in go.m_transform.m_children.ToArray())
			{
				DestroyTree(child.gameObject);
			}
			foreach (Component c in go.m_components)
			{
				c.m_destroyed = true;
			}
			go.m_activeCached = false;
			go.m_destroyed = true;
		}
	}
}
