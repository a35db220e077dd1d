// Stand-in for the Unity engine: message calls by reflection (Awake, Start, Update, SendMessage...).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static Dictionary<(Type, string), MethodInfo> parameterless = new Dictionary<(Type, string), MethodInfo>();
		static Dictionary<string, Type> componentTypes = new Dictionary<string, Type>();

		internal static MethodInfo Find(Type type, string name)
		{
			(Type, string) key = (type, name);
			MethodInfo method;
			if (parameterless.TryGetValue(key, out method))
			{
				return method;
			}
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				method = t.GetMethod(name, Flags, null, Type.EmptyTypes, null);
				if (method != null)
				{
					break;
				}
			}
			parameterless[key] = method;
			return method;
		}

		static MethodInfo FindWithArgument(Type type, string name, object value)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo method in t.GetMethods(Flags))
				{
					if (method.Name != name)
					{
						continue;
					}
					ParameterInfo[] parameters = method.GetParameters();
					if (parameters.Length == 1 && (value == null ? !parameters[0].ParameterType.IsValueType : parameters[0].ParameterType.IsInstanceOfType(value)))
					{
						return method;
					}
				}
			}
			return null;
		}

		static object Invoke(MethodInfo method, MonoBehaviour target, object[] args)
		{
			return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
		}

		internal static bool Call(MonoBehaviour behaviour, string name)
		{
			MethodInfo method = Find(behaviour.GetType(), name);
			if (method == null)
			{
				return false;
			}
			CallMethod(behaviour, method, null);
			return true;
		}

		internal static bool Call(MonoBehaviour behaviour, string name, object argument)
		{
			MethodInfo method = FindWithArgument(behaviour.GetType(), name, argument);
			if (method == null)
			{
				return false;
			}
			CallMethod(behaviour, method, new object[] { argument });
			return true;
		}

		static void CallMethod(MonoBehaviour behaviour, MethodInfo method, object[] args)
		{
			try
			{
				IEnumerator routine = Invoke(method, behaviour, args) as IEnumerator;
				if (routine != null)
				{
					Scheduler.Start(behaviour, routine, method.Name);
				}
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		internal static IEnumerator CallForRoutine(MonoBehaviour behaviour, string name, object value)
		{
			MethodInfo method = value == null ? Find(behaviour.GetType(), name) : null;
			object[] args = null;
			if (method == null)
			{
				method = FindWithArgument(behaviour.GetType(), name, value);
				args = new object[] { value };
			}
			if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
			{
				return null;
			}
			return (IEnumerator)Invoke(method, behaviour, args);
		}

		internal static void AwakeAndEnable(MonoBehaviour behaviour)
		{
			// Awake runs here even when the GameObject is inactive, unlike Unity, which holds
			// Awake back until the GameObject becomes active; only the OnEnable call below waits
			// for an active object.
			if (!behaviour.awoken)
			{
				behaviour.awoken = true;
				Call(behaviour, "Awake");
			}
			if (!behaviour.destroyed && behaviour.enabled && !behaviour.enableCalled && behaviour.gameObject.activeInHierarchy)
			{
				behaviour.enableCalled = true;
				Call(behaviour, "OnEnable");
			}
		}

		internal static void Disable(MonoBehaviour behaviour)
		{
			if (behaviour.enableCalled)
			{
				behaviour.enableCalled = false;
				Call(behaviour, "OnDisable");
			}
		}

		internal static void EnabledChanged(MonoBehaviour behaviour)
		{
			GameObject go = behaviour.gameObject;
			if (!behaviour.awoken || behaviour.destroyed || ReferenceEquals(go, null) || !go.inWorld || !go.activeInHierarchy)
			{
				return;
			}
			if (behaviour.enabled)
			{
				AwakeAndEnable(behaviour);
			}
			else
			{
				Disable(behaviour);
			}
		}

		internal static bool Runnable(MonoBehaviour behaviour)
		{
			GameObject go = behaviour.gameObject;
			return !behaviour.destroyed && behaviour.awoken && behaviour.enabled && !ReferenceEquals(go, null) && go.inWorld && go.activeInHierarchy;
		}

		internal static bool Send(GameObject go, string name, object value)
		{
			if (!go.activeInHierarchy)
			{
				return false;
			}
			bool received = false;
			foreach (Component c in new List<Component>(go.components))
			{
				MonoBehaviour behaviour = c as MonoBehaviour;
				if (ReferenceEquals(behaviour, null) || behaviour.destroyed)
				{
					continue;
				}
				if (value == null && Call(behaviour, name))
				{
					received = true;
				}
				else if (Call(behaviour, name, value))
				{
					received = true;
				}
				else if (value != null && Call(behaviour, name))
				{
					received = true;
				}
			}
			return received;
		}

		internal static void CheckReceiver(bool received, string name, SendMessageOptions options)
		{
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + name + " has no receiver!");
			}
		}

		internal static Type FindComponentType(string name)
		{
			Type found;
			if (componentTypes.TryGetValue(name, out found))
			{
				return found;
			}
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try
				{
					types = assembly.GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					types = e.Types;
				}
				foreach (Type type in types)
				{
					if (type != null && (type.Name == name || type.FullName == name) && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
					{
						found = type;
						break;
					}
				}
				if (found != null)
				{
					break;
				}
			}
			if (found != null)
			{
				componentTypes[name] = found;
			}
			return found;
		}

		internal static List<KeyValuePair<object, Action>> GuiCallbacks()
		{
			List<KeyValuePair<object, Action>> callbacks = new List<KeyValuePair<object, Action>>();
			foreach (MonoBehaviour behaviour in World.Behaviours())
			{
				if (!Runnable(behaviour))
				{
					continue;
				}
				MethodInfo method = Find(behaviour.GetType(), "OnGUI");
				if (method != null)
				{
					MonoBehaviour target = behaviour;
					callbacks.Add(new KeyValuePair<object, Action>(target, () =>
					{
						if (Runnable(target))
						{
							Invoke(method, target, null);
						}
					}));
				}
			}
			return callbacks;
		}
	}
}
