// Stand-in for the Unity engine: Resources loads registered prefabs and files from the Resources folder next to the program.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		private static string root;

		public static string RootFolder
		{
			get { return root ?? Path.Combine(AppContext.BaseDirectory, "Resources"); }
			set { root = value; }
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		/// <summary>
		/// Every file load reads the file again and returns a new object, so repeated calls give
		/// different instances. Unity returns the same loaded asset each time.
		/// </summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			GameObject prefab = EngineHost.FindPrefab(path);
			if (prefab != null && systemTypeInstance.IsInstanceOfType(prefab))
			{
				return prefab;
			}
			string relative = path.Replace('\\', '/').Trim('/');
			int slash = relative.LastIndexOf('/');
			string folder = Folder(slash >= 0 ? relative.Substring(0, slash) : "");
			string baseName = slash >= 0 ? relative.Substring(slash + 1) : relative;
			if (folder == null)
			{
				return null;
			}
			List<string> candidates = new List<string>();
			foreach (string file in Directory.GetFiles(folder))
			{
				if (Path.GetExtension(file) != ".meta" && string.Equals(Path.GetFileNameWithoutExtension(file), baseName, StringComparison.OrdinalIgnoreCase))
				{
					candidates.Add(file);
				}
			}
			candidates.Sort((a, b) =>
			{
				int exact = (Path.GetFileNameWithoutExtension(a) == baseName ? 0 : 1) - (Path.GetFileNameWithoutExtension(b) == baseName ? 0 : 1);
				return exact != 0 ? exact : string.CompareOrdinal(a, b);
			});
			foreach (string file in candidates)
			{
				if (systemTypeInstance.IsAssignableFrom(AssetType(file)))
				{
					return LoadFile(file);
				}
			}
			return null;
		}

		public static Object[] LoadAll(string path)
		{
			return LoadAll(path, typeof(Object));
		}

		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			List<Object> result = new List<Object>();
			foreach (GameObject prefab in EngineHost.FindPrefabs(path))
			{
				if (systemTypeInstance.IsInstanceOfType(prefab))
				{
					result.Add(prefab);
				}
			}
			string folder = Folder(path.Replace('\\', '/').Trim('/'));
			if (folder != null)
			{
				string[] files = Directory.GetFiles(folder, "*", SearchOption.AllDirectories);
				Array.Sort(files, StringComparer.Ordinal);
				foreach (string file in files)
				{
					if (Path.GetExtension(file) != ".meta" && systemTypeInstance.IsAssignableFrom(AssetType(file)))
					{
						result.Add(LoadFile(file));
					}
				}
			}
			return result.ToArray();
		}

		/// <summary>
		/// Both unload calls do nothing here. Unity releases assets from memory.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload)
		{
		}

		public static void UnloadUnusedAssets()
		{
		}

		private static string Folder(string relative)
		{
			string folder = RootFolder;
			if (!Directory.Exists(folder))
			{
				return null;
			}
			foreach (string part in relative.Split('/', StringSplitOptions.RemoveEmptyEntries))
			{
				string next = Path.Combine(folder, part);
				if (!Directory.Exists(next))
				{
					next = Array.Find(Directory.GetDirectories(folder), d => string.Equals(Path.GetFileName(d), part, StringComparison.OrdinalIgnoreCase));
					if (next == null)
					{
						return null;
					}
				}
				folder = next;
			}
			return folder;
		}

		private static Type AssetType(string file)
		{
			switch (Path.GetExtension(file).ToLowerInvariant())
			{
				case ".png":
				case ".jpg":
				case ".jpeg":
					return typeof(Texture2D);
				case ".wav":
					return typeof(AudioClip);
				case ".ttf":
				case ".otf":
				case ".fontsettings":
					return typeof(Font);
				// Any other extension loads as a TextAsset here. Unity imports only certain text
				// and binary extensions as TextAsset.
				default:
					return typeof(TextAsset);
			}
		}

		private static Object LoadFile(string file)
		{
			string name = Path.GetFileNameWithoutExtension(file);
			Type type = AssetType(file);
			if (type == typeof(Font))
			{
				return new Font(name);
			}
			byte[] data = File.ReadAllBytes(file);
			if (type == typeof(Texture2D))
			{
				return Texture2D.FromFile(name, data);
			}
			if (type == typeof(AudioClip))
			{
				return AudioClip.FromWav(name, data);
			}
			return new TextAsset(name, data);
		}
	}
}
