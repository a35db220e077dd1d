// Stand-in for the Unity engine: GUIUtility, keyboard focus and per-control state objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUIUtility
	{
		static readonly Dictionary<KeyValuePair<Type, int>, object> states = new Dictionary<KeyValuePair<Type, int>, object>();

		public static int keyboardControl { get; set; }

		/// <summary>
		/// Internal in this stub, while Unity's GUIUtility.hotControl is public.
		/// </summary>
		internal static int hotControl { get; set; }

		public static object GetStateObject(Type t, int controlID)
		{
			KeyValuePair<Type, int> key = new KeyValuePair<Type, int>(t, controlID);
			object state;
			if (!states.TryGetValue(key, out state))
			{
				state = Activator.CreateInstance(t);
				states[key] = state;
			}
			return state;
		}

		internal static void Reset()
		{
			states.Clear();
			keyboardControl = 0;
			hotControl = 0;
		}
	}
}
