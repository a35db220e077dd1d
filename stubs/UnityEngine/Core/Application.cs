// Stand-in for the Unity engine: Application (levels, data path, quit) backed by EngineHost.
using System;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class Application
	{
		static string dataPathOverride;
		internal static string levelName = "";
		internal static int levelIndex;
		internal static bool loading;

		public static string loadedLevelName
		{
			get { return levelName; }
		}

		public static int loadedLevel
		{
			get { return levelIndex; }
		}

		public static bool isLoadingLevel
		{
			get { return loading; }
		}

		public static string persistentDataPath
		{
			get
			{
				string path = dataPathOverride;
				if (string.IsNullOrEmpty(path))
				{
					path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
				}
				if (string.IsNullOrEmpty(path))
				{
					string baseDir = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
					if (string.IsNullOrEmpty(baseDir))
					{
						baseDir = Path.GetTempPath();
					}
					Assembly entry = Assembly.GetEntryAssembly();
					path = Path.Combine(baseDir, "UnityStandIn", entry == null ? "Game" : entry.GetName().Name);
				}
				Directory.CreateDirectory(path);
				return path.Replace('\\', '/');
			}
		}

		internal static void SetPersistentDataPath(string path)
		{
			dataPathOverride = path;
		}

		public static void LoadLevel(string name)
		{
			EngineHost.LoadLevel(name);
		}

		public static void LoadLevel(int index)
		{
			EngineHost.LoadLevel(index);
		}

		public static bool CanStreamedLevelBeLoaded(string levelName)
		{
			return EngineHost.SceneIndex(levelName) >= 0;
		}

		public static float GetStreamProgressForLevel(string levelName)
		{
			return EngineHost.SceneIndex(levelName) >= 0 ? 1f : 0f;
		}

		public static void Quit()
		{
			// Quit only sets EngineHost.QuitRequested, which ends the loop in EngineHost.Run.
			// Unlike Unity, the process keeps running.
			EngineHost.QuitRequested = true;
		}

		public static void OpenURL(string url)
		{
			// OpenURL only logs the address, unlike Unity, which opens it with the system's
			// default handler.
			Debug.Log("OpenURL: " + url);
		}
	}
}
