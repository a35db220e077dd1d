// Base of the compiled visual scripts: a context whose variables are declared by name, type, persistence and default value.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Melnoro.Script.Generated
{
	public abstract class GeneratedContext : Context
	{
		/// <summary>
		/// One declared variable: Default keeps the declared value so Reset and Load can start from
		/// it again, while Value is the live one.
		/// </summary>
		private class Variable
		{
			public string Name;
			public Type Type;
			public bool Persistent;
			public object Default;
			public object Value;
		}

		/// <summary>
		/// The list keeps declaration order for Load, Save and Reset; the dictionary gives lookup
		/// by name for Get and Set.
		/// </summary>
		private readonly List<Variable> variables = new List<Variable>();
		private readonly Dictionary<string, Variable> variablesByName = new Dictionary<string, Variable>();

		protected Context GlobalVariables { get; private set; }

		/// <summary>
		/// Type is typeof(T), not the default's runtime type, so a null default still has a type;
		/// declaring a name twice throws ArgumentException from Dictionary.Add.
		/// </summary>
		protected void Declare<T>(string name, T defaultValue, bool persistent)
		{
			Variable v = new Variable();
			v.Name = name;
			v.Type = typeof(T);
			v.Persistent = persistent;
			v.Default = defaultValue;
			v.Value = Fresh(defaultValue);
			variables.Add(v);
			variablesByName.Add(name, v);
		}

		// Mutable defaults (inventory items) are cloned, so a reset never hands out an instance that was changed.
		private static object Fresh(object value)
		{
			ICloneable cloneable = value as ICloneable;
			// Strings are left out since their Clone returns the same instance anyway; null and
			// value types pass through unchanged.
			return cloneable != null && !(value is string) ? cloneable.Clone() : value;
		}

		private Variable Find(string name)
		{
			Variable v = null;
			// The null check comes first because TryGetValue throws ArgumentNullException on a
			// null key.
			if (name == null || !variablesByName.TryGetValue(name, out v))
			{
				VariableNotFound(name);
			}
			return v;
		}

		public override void Init(GameObject go)
		{
		}

		public override void Load(IContextLoader loader)
		{
			foreach (Variable v in variables)
			{
				// The loader gets a fresh copy of the default as its fallback. A null result is
				// stored only for reference types, so a bool variable keeps its value instead of
				// becoming null and failing the unboxing in Get.
				object val = loader.Load(v.Type, v.Name, v.Persistent, Fresh(v.Default));
				if (val != null || !v.Type.IsValueType)
				{
					v.Value = val;
				}
			}
		}

		public override void Save(IContextSaver saver)
		{
			foreach (Variable v in variables)
			{
				// Every variable is passed, persistent or not; the flag is left to the saver.
				saver.Save(v.Type, v.Name, v.Persistent, v.Value);
			}
		}

		public override void Reset()
		{
			foreach (Variable v in variables)
			{
				v.Value = Fresh(v.Default);
			}
		}

		public override T Get<T>(string name)
		{
			Variable v = Find(name);
			// Get and Set check opposite directions: reading asks that the stored type fit T,
			// writing that T fit the stored type, so an InventoryItem variable can be read as
			// object but not written from one.
			if (!typeof(T).IsAssignableFrom(v.Type))
			{
				VariableTypeMismatch(name, v.Type, typeof(T));
			}
			return (T)v.Value;
		}

		public override void Set<T>(string name, T val)
		{
			Variable v = Find(name);
			if (!v.Type.IsAssignableFrom(typeof(T)))
			{
				VariableTypeMismatch(name, v.Type, typeof(T));
			}
			v.Value = val;
		}

		public override void SetGlobalVariables(Context context)
		{
			GlobalVariables = context;
		}
	}
}
