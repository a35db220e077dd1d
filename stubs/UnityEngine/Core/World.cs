// Stand-in for the Unity engine: the live world of GameObjects (activation, destruction, cloning).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class World
	{
		static List<GameObject> objects = new List<GameObject>();
		static List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();

		internal static void Add(GameObject go)
		{
			go.inWorld = true;
			objects.Add(go);
		}

		internal static void Remove(GameObject go)
		{
			go.inWorld = false;
			objects.Remove(go);
		}

		internal static List<GameObject> All
		{
			get { return objects; }
		}

		internal static List<GameObject> Snapshot()
		{
			return new List<GameObject>(objects);
		}

		internal static List<GameObject> Hierarchy(GameObject root)
		{
			List<GameObject> result = new List<GameObject>();
			AddHierarchy(root.transformComponent, result);
			return result;
		}

		static void AddHierarchy(Transform t, List<GameObject> result)
		{
			result.Add(t.gameObject);
			foreach (Transform child in t.children)
			{
				AddHierarchy(child, result);
			}
		}

		internal static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> result = new List<MonoBehaviour>();
			foreach (GameObject go in objects)
			{
				foreach (Component c in go.components)
				{
					MonoBehaviour behaviour = c as MonoBehaviour;
					if (!ReferenceEquals(behaviour, null))
					{
						result.Add(behaviour);
					}
				}
			}
			return result;
		}

		internal static void ApplyActivation(List<GameObject> hierarchy, bool[] before)
		{
			for (int i = 0; i < hierarchy.Count; i++)
			{
				GameObject go = hierarchy[i];
				if (go.destroyed || !go.inWorld)
				{
					continue;
				}
				bool now = go.activeInHierarchy;
				if (now == before[i])
				{
					continue;
				}
				foreach (Component c in new List<Component>(go.components))
				{
					MonoBehaviour behaviour = c as MonoBehaviour;
					if (ReferenceEquals(behaviour, null) || behaviour.destroyed)
					{
						continue;
					}
					if (now)
					{
						Messages.AwakeAndEnable(behaviour);
					}
					else
					{
						Messages.Disable(behaviour);
						Scheduler.StopAll(behaviour);
					}
				}
			}
		}

		internal static void QueueDestroy(Object obj, float delay)
		{
			pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		internal static void ProcessDestroys()
		{
			List<KeyValuePair<Object, float>> due = new List<KeyValuePair<Object, float>>();
			for (int i = 0; i < pendingDestroys.Count; i++)
			{
				if (pendingDestroys[i].Value <= Time.time)
				{
					due.Add(pendingDestroys[i]);
					pendingDestroys.RemoveAt(i);
					i--;
				}
			}
			foreach (KeyValuePair<Object, float> entry in due)
			{
				if (!entry.Key.destroyed)
				{
					DestroyNow(entry.Key);
				}
			}
		}

		internal static void DestroyNow(Object obj)
		{
			GameObject go = obj as GameObject;
			Component component = obj as Component;
			if (!ReferenceEquals(go, null))
			{
				DestroyGameObject(go);
			}
			else if (component is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			}
			else if (!ReferenceEquals(component, null))
			{
				DestroyComponent(component);
			}
			else
			{
				obj.destroyed = true;
			}
		}

		static void DestroyComponent(Component component)
		{
			MonoBehaviour behaviour = component as MonoBehaviour;
			if (!ReferenceEquals(behaviour, null))
			{
				Messages.Disable(behaviour);
				Scheduler.StopAll(behaviour);
				if (behaviour.awoken)
				{
					Messages.Call(behaviour, "OnDestroy");
				}
			}
			component.destroyed = true;
			if (!ReferenceEquals(component.owner, null))
			{
				component.owner.components.Remove(component);
			}
		}

		static void DestroyGameObject(GameObject go)
		{
			if (go.destroyed)
			{
				return;
			}
			List<GameObject> hierarchy = Hierarchy(go);
			foreach (GameObject member in hierarchy)
			{
				foreach (Component c in new List<Component>(member.components))
				{
					MonoBehaviour behaviour = c as MonoBehaviour;
					if (!ReferenceEquals(behaviour, null) && !behaviour.destroyed)
					{
						Messages.Disable(behaviour);
						Scheduler.StopAll(behaviour);
					}
				}
			}
			foreach (GameObject member in hierarchy)
			{
				foreach (Component c in new List<Component>(member.components))
				{
					MonoBehaviour behaviour = c as MonoBehaviour;
					if (!ReferenceEquals(behaviour, null) && !behaviour.destroyed && behaviour.awoken)
					{
						Messages.Call(behaviour, "OnDestroy");
					}
				}
			}
			Transform parent = go.transformComponent.parentTransform;
			if (parent != null)
			{
				parent.children.Remove(go.transformComponent);
				go.transformComponent.parentTransform = null;
			}
			foreach (GameObject member in hierarchy)
			{
				foreach (Component c in member.components)
				{
					c.destroyed = true;
				}
				member.destroyed = true;
				Remove(member);
			}
		}

		internal static void DestroyAll(bool keepMarked)
		{
			foreach (GameObject go in Snapshot())
			{
				if (go.destroyed || !go.inWorld || go.transformComponent.parentTransform != null)
				{
					continue;
				}
				if (keepMarked)
				{
					if (go.dontDestroyOnLoad)
					{
						continue;
					}
					foreach (GameObject member in Hierarchy(go))
					{
						if (member != go && member.dontDestroyOnLoad)
						{
							// A marked child is detached and kept here; Unity honours
							// DontDestroyOnLoad only on root objects, so such a child would be
							// destroyed along with its root.
							member.transformComponent.parent = null;
						}
					}
				}
				DestroyGameObject(go);
			}
		}

		internal static void Clear()
		{
			DestroyAll(false);
			objects.Clear();
			pendingDestroys.Clear();
		}

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (ReferenceEquals(original, null) || original.destroyed)
			{
				Debug.LogError("The Object you want to instantiate is null.");
				return null;
			}
			GameObject sourceRoot = original as GameObject;
			Component sourceComponent = original as Component;
			if (!ReferenceEquals(sourceComponent, null))
			{
				sourceRoot = sourceComponent.gameObject;
			}
			if (ReferenceEquals(sourceRoot, null))
			{
				return CloneAsset(original);
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<GameObject> sources = Hierarchy(sourceRoot);
			List<GameObject> clones = new List<GameObject>();
			foreach (GameObject source in sources)
			{
				GameObject clone = new GameObject(source.name);
				clone.tag = source.tag;
				clone.layer = source.layer;
				clone.activeSelfFlag = source.activeSelfFlag;
				map[source] = clone;
				map[source.transformComponent] = clone.transformComponent;
				clones.Add(clone);
			}
			for (int i = 0; i < sources.Count; i++)
			{
				GameObject source = sources[i];
				GameObject clone = clones[i];
				Transform st = source.transformComponent;
				Transform ct = clone.transformComponent;
				if (i > 0)
				{
					Transform parent = (Transform)map[st.parentTransform];
					ct.parentTransform = parent;
					parent.children.Add(ct);
				}
				ct.localPosition = st.localPosition;
				ct.localRotation = st.localRotation;
				ct.localScale = st.localScale;
				foreach (Component c in source.components)
				{
					if (c is Transform || c.destroyed)
					{
						continue;
					}
					Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
					copy.owner = clone;
					clone.components.Add(copy);
					map[c] = copy;
				}
			}
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				Component source = pair.Key as Component;
				if (!ReferenceEquals(source, null) && !(source is Transform))
				{
					CopyFields(source, pair.Value, map);
				}
			}
			GameObject rootClone = clones[0];
			rootClone.name = sourceRoot.name + "(Clone)";
			// The root clone is always active here; Unity keeps the original's active state, so
			// cloning an inactive object gives an inactive clone there.
			rootClone.activeSelfFlag = true;
			if (position.HasValue)
			{
				rootClone.transformComponent.position = position.Value;
				rootClone.transformComponent.rotation = rotation.Value;
			}
			foreach (GameObject clone in clones)
			{
				if (!clone.activeInHierarchy)
				{
					continue;
				}
				foreach (Component c in new List<Component>(clone.components))
				{
					MonoBehaviour behaviour = c as MonoBehaviour;
					if (!ReferenceEquals(behaviour, null) && !behaviour.destroyed)
					{
						Messages.AwakeAndEnable(behaviour);
					}
				}
			}
			return ReferenceEquals(sourceComponent, null) ? rootClone : map[sourceComponent];
		}

		static Object CloneAsset(Object original)
		{
			Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
			for (Type t = original.GetType(); t != null && t != typeof(Object); t = t.BaseType)
			{
				foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Every field is copied by reference, non-serialized ones too, so the copy
					// shares lists, arrays and nested objects with the original; Unity's
					// Instantiate serializes the asset and gives the copy its own collections,
					// resetting fields it does not serialize.
					field.SetValue(copy, field.GetValue(original));
				}
			}
			copy.name = original.name + "(Clone)";
			return copy;
		}

		static void CopyFields(Component source, Object target, Dictionary<Object, Object> map)
		{
			Behaviour sourceBehaviour = source as Behaviour;
			if (!ReferenceEquals(sourceBehaviour, null))
			{
				((Behaviour)target).enabledFlag = sourceBehaviour.enabledFlag;
			}
			CopyFields(source.GetType(), source, target, map, 0);
		}

		static void CopyFields(Type type, object source, object target, Dictionary<Object, Object> map, int depth)
		{
			for (Type t = type; !IsCoreType(t); t = t.BaseType)
			{
				bool engineType = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (engineType || Serialized(field))
					{
						object value;
						if (CopyValue(field.GetValue(source), map, depth, out value) || engineType)
						{
							// The engine serializes a null string as an empty one.
							field.SetValue(target, value == null && field.FieldType == typeof(string) && !engineType ? "" : value);
						}
					}
				}
			}
		}

		static bool Serialized(FieldInfo field)
		{
			return (field.IsPublic || field.IsDefined(typeof(SerializeField), true)) && !field.IsDefined(typeof(NonSerializedAttribute), false) && !field.IsInitOnly;
		}

		static bool IsCoreType(Type t)
		{
			return t == null || t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform);
		}

		static bool CopyValue(object value, Dictionary<Object, Object> map, int depth, out object copy)
		{
			copy = value;
			// Value types are copied whole, so a custom struct that Unity would not serialize (no
			// [Serializable], or private fields without [SerializeField]) reaches the clone intact
			// here. A null field of a [Serializable] class type also stays null, where Unity's
			// serializer would give the clone a fresh instance.
			if (value == null || value is string || value.GetType().IsValueType)
			{
				return true;
			}
			Object obj = value as Object;
			if (!ReferenceEquals(obj, null))
			{
				Object mapped;
				if (map.TryGetValue(obj, out mapped))
				{
					copy = mapped;
				}
				return true;
			}
			if (depth > 7)
			{
				return false;
			}
			Type type = value.GetType();
			// A list or array of a class that is not [Serializable] is not serialized: the clone keeps its own initial value.
			Type elementType = type.IsArray ? type.GetElementType() : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
			if (elementType != null && elementType.IsClass && elementType != typeof(string) && !typeof(Object).IsAssignableFrom(elementType) && !elementType.IsDefined(typeof(SerializableAttribute), false))
			{
				return false;
			}
			Array array = value as Array;
			if (array != null)
			{
				Array newArray = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					object element;
					CopyValue(array.GetValue(i), map, depth + 1, out element);
					newArray.SetValue(element, i);
				}
				copy = newArray;
				return true;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)value;
				IList newList = (IList)Activator.CreateInstance(type);
				foreach (object item in list)
				{
					object element;
					CopyValue(item, map, depth + 1, out element);
					newList.Add(element);
				}
				copy = newList;
				return true;
			}
			if (type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(type))
			{
				object newObject = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(type, true)
					: System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
				CopyFields(type, value, newObject, map, depth + 1);
				copy = newObject;
				return true;
			}
			return false;
		}
	}
}
