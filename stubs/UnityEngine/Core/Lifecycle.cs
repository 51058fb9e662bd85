// Stand-in for the Unity engine: the MonoBehaviour messages (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy),
// found by reflection (private and inherited methods too), and the list of scene root objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Only these seven messages are looked up, so other Unity messages such as FixedUpdate, OnGUI
	/// or OnApplicationQuit are never called by this stub.
	/// </summary>
	internal sealed class MessageSet
	{
		public MethodInfo Awake;
		public MethodInfo OnEnable;
		public MethodInfo Start;
		public MethodInfo Update;
		public MethodInfo LateUpdate;
		public MethodInfo OnDisable;
		public MethodInfo OnDestroy;
	}

	internal static class Lifecycle
	{
		static readonly Dictionary<Type, MessageSet> s_messages = new Dictionary<Type, MessageSet>();

		// Behaviours that have had Awake, in order; the PlayerLoop runs Start/Update/LateUpdate over them.
		internal static readonly List<MonoBehaviour> s_live = new List<MonoBehaviour>();

		internal static MessageSet Messages(Type type)
		{
			MessageSet set;
			lock (s_messages)
			{
				if (s_messages.TryGetValue(type, out set))
				{
					return set;
				}
			}
			set = new MessageSet();
			set.Awake = Find(type, "Awake");
			set.OnEnable = Find(type, "OnEnable");
			set.Start = Find(type, "Start");
			set.Update = Find(type, "Update");
			set.LateUpdate = Find(type, "LateUpdate");
			set.OnDisable = Find(type, "OnDisable");
			set.OnDestroy = Find(type, "OnDestroy");
			lock (s_messages)
			{
				s_messages[type] = set;
			}
			return set;
		}

		static MethodInfo Find(Type type, string name)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && m.GetParameters().Length == 0 && !m.IsAbstract)
					{
						return m;
					}
				}
			}
			return null;
		}

		// Calls a message; an exception is logged and the frame goes on, as in Unity.
		internal static object Send(MonoBehaviour mb, MethodInfo method)
		{
			if (method == null)
			{
				return null;
			}
			try
			{
				return method.Invoke(mb, null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			return null;
		}

		// The owner became active in the scene (or the behaviour was added to an active owner).
		internal static void Activate(MonoBehaviour mb)
		{
			if (mb.m_destroyed)
			{
				return;
			}
			MessageSet set = Messages(mb.GetType());
			if (!mb.m_awoken)
			{
				mb.m_awoken = true;
				s_live.Add(mb);
				Send(mb, set.Awake);
				if (mb.m_destroyed || !mb.gameObject.m_activeCached)
				{
					return;
				}
			}
			if (mb.m_enabled && !mb.m_enableDone)
			{
				mb.m_enableDone = true;
				Send(mb, set.OnEnable);
			}
		}

		internal static void Deactivate(MonoBehaviour mb)
		{
			if (mb.m_enableDone)
			{
				mb.m_enableDone = false;
				Send(mb, Messages(mb.GetType()).OnDisable);
			}
			PlayerLoop.StopCoroutine(mb, null);
		}

		internal static void SendDestroy(MonoBehaviour mb)
		{
			if (mb.m_awoken)
			{
				mb.m_awoken = false;
				s_live.Remove(mb);
				Send(mb, Messages(mb.GetType()).OnDestroy);
			}
		}

		internal static void EnabledChanged(MonoBehaviour mb)
		{
			if (mb.m_destroyed || mb.gameObject == null || !mb.gameObject.m_activeCached || !mb.m_awoken)
			{
				return;
			}
			if (mb.m_enabled && !mb.m_enableDone)
			{
				mb.m_enableDone = true;
				Send(mb, Messages(mb.GetType()).OnEnable);
			}
			else if (!mb.m_enabled && mb.m_enableDone)
			{
				mb.m_enableDone = false;
				Send(mb, Messages(mb.GetType()).OnDisable);
			}
		}

		// Recomputes "active in the scene" for a tree and sends Awake/OnEnable or OnDisable where it changed.
		internal static void RefreshTree(GameObject go)
		{
			if (go.m_destroyed)
			{
				return;
			}
			Transform p = go.m_transform.m_parent;
			bool now = go.m_inScene && go.m_activeSelf && (p == null || p.gameObject.m_activeCached);
			if (now != go.m_activeCached)
			{
				go.m_activeCached = now;
				foreach (Component c in go.m_components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null)
					{
						continue;
					}
					if (now)
					{
						if (!go.m_activeCached)
						{
							break;
						}
						Activate(mb);
					}
					else
					{
						Deactivate(mb);
					}
				}
			}
			foreach (Transform child in go.m_transform.m_children.ToArray())
			{
				if (child.m_parent == go.m_transform)
				{
					RefreshTree(child.gameObject);
				}
			}
		}
	}

	// The roots of the running scene, in order.
	internal static class SceneRegistry
	{
		static readonly List<GameObject> s_roots = new List<GameObject>();

		internal static void AddRoot(GameObject go)
		{
			if (!s_roots.Contains(go))
			{
				s_roots.Add(go);
			}
		}

		internal static void RemoveRoot(GameObject go)
		{
			s_roots.Remove(go);
		}

		internal static int RootIndex(GameObject go)
		{
			return s_roots.IndexOf(go);
		}

		internal static void SetRootIndex(GameObject go, int index)
		{
			if (!s_roots.Remove(go))
			{
				return;
			}
			s_roots.Insert(Math.Max(0, Math.Min(index, s_roots.Count)), go);
		}

		internal static GameObject[] Roots()
		{
			return s_roots.ToArray();
		}

		internal static List<GameObject> AllGameObjects()
		{
			List<GameObject> result = new List<GameObject>();
			foreach (GameObject root in s_roots)
			{
				Collect(root.transform, result);
			}
			return result;
		}

		static void Collect(Transform t, List<GameObject> result)
		{
			result.Add(t.gameObject);
			foreach (Transform c in t.m_children)
			{
				Collect(c, result);
			}
		}

		internal static void Clear()
		{
			s_roots.Clear();
		}
	}
}
