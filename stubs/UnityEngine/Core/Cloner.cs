// Stand-in for the Unity engine: what Object.Instantiate does. A GameObject (or a component's GameObject) is copied
// with its whole tree and components; references that point inside the copied tree are remapped to the copies.
// Fields copied: of the project's classes, the serialized ones (public or [SerializeField], not [NonSerialized],
// not readonly) as Unity does; of stand-in classes (engine-native state), all of them. Arrays, lists and
// [Serializable] classes are copied deeply; UnityEvents, delegates (runtime listeners) and other objects
// (dictionaries, caches, ...) are not copied: the copy keeps what its constructor made.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		static readonly Assembly s_engine = typeof(Object).Assembly;

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (!original)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject srcGo = original as GameObject;
			Component srcComp = original as Component;
			if (srcGo == null && srcComp == null)
			{
				Object asset = (Object)NewInstance(original.GetType());
				CopyFields(original, asset, new Dictionary<Object, Object>(), 0);
				asset.name = original.name + "(Clone)";
				return asset;
			}
			GameObject root = srcGo ?? srcComp.gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<Component> sources = new List<Component>();
			GameObject copy = CopyTree(root, null, map, sources);
			copy.name = root.name + "(Clone)";
			CopyPoses(root.transform, copy.transform);
			foreach (Component src in sources)
			{
				Component dst = (Component)map[src];
				CopyFields(src, dst, map, 0);
				Behaviour b = src as Behaviour;
				if (b != null)
				{
					((Behaviour)dst).m_enabled = b.m_enabled;
				}
			}
			// The copy is a root of the scene, where the original is (or where asked).
			copy.transform.position = position.HasValue ? position.Value : root.transform.position;
			copy.transform.rotation = rotation.HasValue ? rotation.Value : root.transform.rotation;
			Transform.SetInScene(copy.transform, true);
			SceneRegistry.AddRoot(copy);
			Lifecycle.RefreshTree(copy);
			return srcComp != null ? map[srcComp] : copy;
		}

		static GameObject CopyTree(GameObject src, Transform parentCopy, Dictionary<Object, Object> map, List<Component> sources)
		{
			GameObject go = new GameObject(src.name, false, src.transform is RectTransform ? new Type[] { typeof(RectTransform) } : null);
			go.m_activeSelf = src.m_activeSelf;
			go.tag = src.tag;
			go.layer = src.layer;
			go.isStatic = src.isStatic;
			map[src] = go;
			map[src.transform] = go.transform;
			if (parentCopy != null)
			{
				go.transform.m_parent = parentCopy;
				parentCopy.m_children.Add(go.transform);
			}
			foreach (Component c in src.m_components)
			{
				if (c is Transform || c.m_destroyed)
				{
					continue;
				}
				Component dst = go.NewComponentInstance(c.GetType());
				go.m_components.Add(dst);
				map[c] = dst;
				sources.Add(c);
			}
			foreach (Transform child in src.transform.m_children)
			{
				CopyTree(child.gameObject, go.transform, map, sources);
			}
			return go;
		}

		static void CopyPoses(Transform src, Transform dst)
		{
			dst.CopyPoseFrom(src);
			for (int i = 0; i < src.m_children.Count; i++)
			{
				CopyPoses(src.m_children[i], dst.m_children[i]);
			}
		}

		internal static object NewInstance(Type type)
		{
			if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
			{
				return Activator.CreateInstance(type, true);
			}
			return RuntimeHelpers.GetUninitializedObject(type);
		}

		static bool IsEngineBase(Type t)
		{
			return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
				|| t == typeof(Transform) || t == typeof(object);
		}

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
		{
			for (Type t = src.GetType(); t != null && !IsEngineBase(t); t = t.BaseType)
			{
				bool standIn = t.Assembly == s_engine;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!standIn && !IsSerialized(f))
					{
						continue;
					}
					object value = f.GetValue(src);
					bool copied;
					object v = CopyValue(value, map, depth, out copied);
					if (copied)
					{
						f.SetValue(dst, v);
					}
				}
			}
		}

		internal static bool IsSerialized(FieldInfo f)
		{
			if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false))
			{
				return false;
			}
			return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
		}

		// The copy of a field value; copied is false when the field keeps the new object's own value.
		static object CopyValue(object value, Dictionary<Object, Object> map, int depth, out bool copied)
		{
			copied = true;
			if (value == null)
			{
				return null;
			}
			Object o = value as Object;
			if (o != null)
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Type type = value.GetType();
			if (type.IsValueType || value is string || value is Type)
			{
				return value;
			}
			if (value is Delegate || IsUnityEvent(type) || depth > 8)
			{
				copied = false;
				return null;
			}
			Array array = value as Array;
			if (array != null)
			{
				Array a = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length && copied; i++)
				{
					a.SetValue(CopyValue(array.GetValue(i), map, depth + 1, out copied), i);
				}
				return a;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
				{
					list.Add(CopyValue(item, map, depth + 1, out copied));
					if (!copied)
					{
						break;
					}
				}
				return list;
			}
			if (type.IsSerializable)
			{
				object copy = NewInstance(type);
				CopyFields(value, copy, map, depth + 1);
				return copy;
			}
			copied = false;
			return null;
		}

		static bool IsUnityEvent(Type type)
		{
			for (Type t = type; t != null; t = t.BaseType)
			{
				if (t.FullName == "UnityEngine.Events.UnityEventBase")
				{
					return true;
				}
			}
			return false;
		}
	}
}
