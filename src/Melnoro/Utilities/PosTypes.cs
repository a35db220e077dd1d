using System;
using System.Reflection;
using UnityEngine;

namespace Melnoro.Utilities
{
	public class PosTypes
    {
		private static bool posScriptAssemblyLoaded = false;

		/// <summary>
		/// The flag is set only after a successful load, so a missing asset is tried again on the
		/// next call.
		/// </summary>
		public static void EnsurePosScriptAssemblyLoaded()
		{
			if (!posScriptAssemblyLoaded)
			{
				TextAsset asset = Resources.Load("Generated/PosScriptCompiled") as TextAsset;
				if (asset != null)
				{
					Assembly.Load(asset.bytes);
					Debug.Log("Loaded POS Script assembly.");
					posScriptAssemblyLoaded = true;
				}
				else
				{
					Debug.Log("Couldn't find POS Script assembly!");
				}
			}
		}

		/// <summary>Resolves a type name to an instance of Type</summary>
		public static Type Resolve(string typeName)
		{
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type result = assembly.GetType(typeName);
				if (result != null)
				{
					return result;
				}
			}
			return null;
		}

		public static GameObject Find(string name)
		{
			return GameObject.Find(name);
		}

		/// <summary>
		/// Returns true if the specified type (child) inherits from the parent specified.
		/// </summary>
		/// <returns><c>true</c>, if instance of the type is, <c>false</c> otherwise.</returns>
		/// <param name="child">Child Type.</param>
		/// <param name="parent">Parent Type.</param>
		public static bool IsInstanceOf(Type child, Type parent)
		{
			// A type is not counted as an instance of itself.
			return child != parent && parent.IsAssignableFrom(child);
		}
	}
}
