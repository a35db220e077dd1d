// Stand-in for the Unity engine: EngineHost, the console host's handle on the engine (scenes, prefabs, frames, input).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;
using System.Threading;

namespace UnityEngine
{
	public static class EngineHost
	{
		static List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
		static bool inFrame;
		static int pendingLevel = -1;

		public static bool QuitRequested { get; set; }

		public static string PersistentDataPath
		{
			get { return Application.persistentDataPath; }
			set
			{
				Application.SetPersistentDataPath(value);
				PlayerPrefs.ForgetLoaded();
			}
		}

		public static void Reset()
		{
			World.Clear();
			ReloadScripts();
			Scheduler.Clear();
			scenes.Clear();
			prefabs.Clear();
			pendingLevel = -1;
			inFrame = false;
			Time.Reset();
			Application.levelName = "";
			Application.levelIndex = 0;
			Application.loading = false;
			QuitRequested = false;
			PlayerPrefs.ForgetLoaded();
			Input.HostReset();
			GUI.HostReset();
		}

		// A new start reloads the scripts as the engine does: their static fields start over.
		static void ReloadScripts()
		{
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (assembly == typeof(EngineHost).Assembly || !Array.Exists(assembly.GetReferencedAssemblies(), a => a.Name == "UnityEngine"))
				{
					continue;
				}
				foreach (Type type in assembly.GetTypes())
				{
					if (type.ContainsGenericParameters)
					{
						continue;
					}
					foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (!field.IsLiteral && !field.IsInitOnly)
						{
							field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
						}
					}
					if (type.TypeInitializer != null)
					{
						// The runtime runs a type initializer once; a call from IL runs it again.
						DynamicMethod initializer = new DynamicMethod("Reload", null, System.Type.EmptyTypes, type.Module, true);
						ILGenerator il = initializer.GetILGenerator();
						il.Emit(OpCodes.Call, type.TypeInitializer);
						il.Emit(OpCodes.Ret);
						initializer.Invoke(null, null);
					}
				}
			}
		}

		public static void RegisterScene(string name, Action build)
		{
			scenes.Add(new KeyValuePair<string, Action>(name, build));
		}

		internal static int SceneIndex(string name)
		{
			return scenes.FindIndex(s => s.Key == name);
		}

		static string NormalizePath(string path)
		{
			return path.Replace('\\', '/').Trim('/');
		}

		public static void RegisterPrefab(string resourcePath, GameObject prefab)
		{
			foreach (GameObject member in World.Hierarchy(prefab))
			{
				World.Remove(member);
			}
			prefabs[NormalizePath(resourcePath)] = prefab;
		}

		public static GameObject FindPrefab(string path)
		{
			GameObject prefab;
			return prefabs.TryGetValue(NormalizePath(path), out prefab) ? prefab : null;
		}

		public static GameObject[] FindPrefabs(string folder)
		{
			string prefix = NormalizePath(folder) + "/";
			List<GameObject> found = new List<GameObject>();
			foreach (KeyValuePair<string, GameObject> pair in prefabs)
			{
				if (prefix == "/" || pair.Key.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
				{
					found.Add(pair.Value);
				}
			}
			return found.ToArray();
		}

		public static void LoadLevel(string name)
		{
			int index = SceneIndex(name);
			if (index < 0)
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			LoadLevel(index);
		}

		public static void LoadLevel(int index)
		{
			if (index < 0 || index >= scenes.Count)
			{
				Debug.LogError("Level " + index + " couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			if (inFrame)
			{
				pendingLevel = index;
				Application.loading = true;
				return;
			}
			Application.loading = true;
			World.DestroyAll(true);
			Application.levelName = scenes[index].Key;
			Application.levelIndex = index;
			try
			{
				scenes[index].Value();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			Application.loading = false;
		}

		public static void Frame()
		{
			if (inFrame)
			{
				Debug.LogError("EngineHost.Frame called from inside a frame.");
				return;
			}
			inFrame = true;
			try
			{
				Time.Advance();
				Input.HostBeginFrame();
				RunStarts();
				foreach (MonoBehaviour behaviour in World.Behaviours())
				{
					if (behaviour.started && Messages.Runnable(behaviour))
					{
						Messages.Call(behaviour, "Update");
					}
				}
				Scheduler.RunCoroutines();
				Scheduler.RunInvokes();
				Physics.HostStep();
				foreach (MonoBehaviour behaviour in World.Behaviours())
				{
					if (behaviour.started && Messages.Runnable(behaviour))
					{
						Messages.Call(behaviour, "LateUpdate");
					}
				}
				World.ProcessDestroys();
				GUI.HostRunFrame(Messages.GuiCallbacks());
				Scheduler.RunEndOfFrame();
				World.ProcessDestroys();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			inFrame = false;
			if (pendingLevel >= 0)
			{
				int level = pendingLevel;
				pendingLevel = -1;
				LoadLevel(level);
			}
			Input.HostEndFrame();
		}

		static void RunStarts()
		{
			bool any = true;
			while (any)
			{
				any = false;
				foreach (MonoBehaviour behaviour in World.Behaviours())
				{
					if (!behaviour.started && Messages.Runnable(behaviour))
					{
						behaviour.started = true;
						any = true;
						Messages.Call(behaviour, "Start");
					}
				}
			}
		}

		public static void Run(float seconds)
		{
			float end = Time.time + seconds;
			while (Time.time < end && !QuitRequested)
			{
				double frameStart = Time.Wall;
				Frame();
				double wait = frameStart + 1.0 / 30.0 - Time.Wall;
				if (wait > 0)
				{
					Thread.Sleep(TimeSpan.FromSeconds(wait));
				}
			}
		}

		public static void Click(float x, float y)
		{
			Input.HostMouseMove(new Vector2(x, y));
			Input.HostMouseButton(0, true);
			Frame();
			Input.HostMouseButton(0, false);
			Frame();
			Frame();
		}

		public static void Press(float x, float y)
		{
			Input.HostMouseMove(new Vector2(x, y));
			Input.HostMouseButton(0, true);
			Frame();
		}

		public static void Release()
		{
			Input.HostMouseButton(0, false);
			Frame();
		}

		public static void Key(string keyCodeName)
		{
			KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), keyCodeName, true);
			Input.HostKey(key, true);
			Frame();
			Input.HostKey(key, false);
			Frame();
		}

		public static void Type(string text)
		{
			Input.HostType(text);
			Frame();
		}

		public static string DescribeScreen()
		{
			return GUI.HostDescribeLastRepaint();
		}
	}
}
