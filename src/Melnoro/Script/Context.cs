/*
 * Abstract base for script variable stores: subclasses implement typed Get and Set, Load and Save
 * through loader and saver interfaces, Reset, Init and copying of global variables. The base
 * builds ToString, Variables and VariablesWithType by running Save into a collecting saver, and
 * adds scene and asset lookups that log a warning when they fail.
 */
using UnityEngine;
using System;

namespace Melnoro.Script
{
	public abstract class Context {
		public abstract void	Init(GameObject go);
		public abstract void	Load(IContextLoader loader);
		public abstract void	Save(IContextSaver saver);
		public abstract void	Reset();
		public abstract T		Get<T>(string name);
		public abstract void	Set<T>(string name, T val);
		public abstract void	SetGlobalVariables(Context context);

		public GameObject FindSceneObject(string name) {
			GameObject go = GameObject.Find(name);
			if(go == null) {
				Debug.LogWarning(string.Format("Melnoro Script: Could not find scene object named '{0}'", name));
			}
			return go;
		}
		public T FindSceneBehaviorObject<T>(string name) where T : Component
		{
			GameObject go = GameObject.Find(name);
			if (go != null) {
				T res = go.GetComponent<T>();
				if (res != null) {
					return res;
				}
			}
			
			// A missing sequence target asked as a type that can hold a proxy gets a proxy created
			// for the name instead of null, so sequence calls still have a receiver.
			if(typeof(T) != typeof(GameObject)) {
				if(typeof(Melnoro.Sequence.ISequence).IsAssignableFrom(typeof(T)) && typeof(T).IsAssignableFrom(typeof(SequenceProxy))) {
					return SequenceProxy.CreateSequenceProxy(name).GetComponent<SequenceProxy>() as T;
				} else {
					Debug.LogWarning(string.Format("Melnoro Script: Could not find scene object named '{0}' containing a {1}", name, typeof(T)));
				}
			}
			// Reached on every miss except the proxy case, so a type without a proxy logs two
			// warnings.
			Debug.LogWarning(string.Format("Melnoro Script: Could not find scene object named '{0}'", name));

			return null;
		}

		public UnityEngine.Object FindAssetObject(string path)
		{
			// Only paths under Assets/Resources/ load this way; others return null without a
			// warning. The 17-character prefix and the extension are stripped:
			// "Assets/Resources/Anim/Walk.fbx" loads "Anim/Walk".
			if(path.StartsWith("Assets/Resources/")) {
				string loadPath = path.Substring(17);
				int i = loadPath.LastIndexOf('.');
				if(i >= 0) {
					loadPath = loadPath.Substring(0, i);
				}

				UnityEngine.Object result = Resources.Load(loadPath);
				if(result == null) {
					Debug.LogWarning(string.Format("Melnoro Script: Can't find resource '{0}' ({1})", loadPath, path));
				}
				return result;
			}
			return null;
		}

		public override string ToString ()
		{
			ContextToString saver = new ContextToString();
			Save(saver);
			return saver.builder.ToString();
		}

		protected T AddComponent<T>(GameObject referenceObject, GameObject linkObject) where T : Component
		{
			// Without a link object the component goes on referenceObject instead, after a
			// warning.
			if (linkObject == null) {
				UnityEngine.Debug.LogWarning(string.Format("Melnoro Script: A '{0}' node could not be instanciated correctly. Game might not run correctly.", typeof(T)));
				return referenceObject.AddComponent<T>();
			}
			return linkObject.AddComponent<T>();
		}

		public ContextVariable[] Variables
		{
			get
			{
				// Each read runs a full Save into a fresh collector, so the array is rebuilt on
				// every access.
				VariableVector vector = new VariableVector(this);
				Save(vector);			
				return vector.variables.ToArray();
			}
		}
		
		public ContextVariable[] VariablesWithType(System.Type type)
		{
			VariableWithTypes varWithTypes = new VariableWithTypes(this, type);
			Save(varWithTypes);		
			return varWithTypes.variables.ToArray();
		}
		
		/// <summary>
		/// Both helpers always throw, with the variable's name in the message.
		/// </summary>
		protected void VariableNotFound(string name)
		{
			throw new Exception(string.Format("Variable \"{0}\" doesn't exist", name));	
		}		
		
		protected void VariableTypeMismatch(string name, System.Type got, System.Type expected)
		{
			throw new Exception(string.Format("Variable \"{0}\" ({1}) isn't compatible with type {2}", name, got, expected));	
		}
	}
}
