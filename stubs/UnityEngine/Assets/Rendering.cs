// Stand-in for the Unity engine: materials, shaders, meshes, renderers, lights, particles, movies and quality settings (state only, nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
	}

	public class Material : Object
	{
		private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

		public Material(Shader shader)
		{
			this.shader = shader;
			name = "";
			colors["_Color"] = new Color(1f, 1f, 1f, 1f);
		}

		internal Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			colors = new Dictionary<string, Color>(source.colors);
		}

		public Shader shader { get; set; }

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public void SetColor(string propertyName, Color color)
		{
			colors[propertyName] = color;
		}

		public Color GetColor(string propertyName)
		{
			Color color;
			return colors.TryGetValue(propertyName, out color) ? color : new Color(0f, 0f, 0f, 0f);
		}
	}

	public sealed class Mesh : Object
	{
		private Vector3[] meshVertices = new Vector3[0];
		private readonly List<int[]> subMeshes = new List<int[]> { new int[0] };

		public Mesh()
		{
			name = "";
		}

		public Vector3[] vertices
		{
			get { return (Vector3[])meshVertices.Clone(); }
			set { meshVertices = (Vector3[])value.Clone(); }
		}

		public int[] triangles
		{
			get
			{
				List<int> all = new List<int>();
				foreach (int[] subMesh in subMeshes)
				{
					all.AddRange(subMesh);
				}
				return all.ToArray();
			}
			set
			{
				subMeshes.Clear();
				subMeshes.Add((int[])value.Clone());
			}
		}

		public int subMeshCount
		{
			get { return subMeshes.Count; }
		}

		public int[] GetTriangles(int submesh)
		{
			if (submesh < 0 || submesh >= subMeshes.Count)
			{
				throw new IndexOutOfRangeException("Failed getting triangles. Submesh index is out of bounds.");
			}
			return (int[])subMeshes[submesh].Clone();
		}

		internal bool LocalBounds(out Vector3 min, out Vector3 max)
		{
			min = new Vector3(0f, 0f, 0f);
			max = min;
			if (meshVertices.Length == 0)
			{
				return false;
			}
			min = meshVertices[0];
			max = meshVertices[0];
			foreach (Vector3 v in meshVertices)
			{
				min = new Vector3(Math.Min(min.x, v.x), Math.Min(min.y, v.y), Math.Min(min.z, v.z));
				max = new Vector3(Math.Max(max.x, v.x), Math.Max(max.y, v.y), Math.Max(max.z, v.z));
			}
			return true;
		}
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }

		/// <summary>
		/// The getter hands back the shared mesh itself, so edits reach every filter sharing it.
		/// Unity's mesh getter gives this filter its own copy on first use.
		/// </summary>
		public Mesh mesh
		{
			get { return sharedMesh; }
			set { sharedMesh = value; }
		}
	}

	public class Renderer : Behaviour
	{
		private Material[] shared = new Material[0];
		private bool instanced;

		public Material[] sharedMaterials
		{
			get { return (Material[])shared.Clone(); }
			set
			{
				shared = (Material[])value.Clone();
				instanced = false;
			}
		}

		public Material material
		{
			get
			{
				if (shared.Length == 0 || shared[0] == null)
				{
					return null;
				}
				if (!instanced)
				{
					Material copy = new Material(shared[0]);
					copy.name = shared[0].name + " (Instance)";
					shared[0] = copy;
					instanced = true;
				}
				return shared[0];
			}
			set
			{
				if (shared.Length == 0)
				{
					shared = new Material[1];
				}
				shared[0] = value;
				instanced = true;
			}
		}

		public Bounds bounds
		{
			get
			{
				Vector3 min;
				Vector3 max;
				MeshFilter filter = GetComponent<MeshFilter>();
				if (filter == null || filter.sharedMesh == null || !filter.sharedMesh.LocalBounds(out min, out max))
				{
					return new Bounds(transform.position, new Vector3(0f, 0f, 0f));
				}
				return WorldSpace.Box(transform, min, max);
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class Light : Behaviour
	{
	}

	public class ParticleSystem : Component
	{
		public Color startColor = new Color(1f, 1f, 1f, 1f);
	}

	public sealed class MovieTexture : Texture
	{
	}

	public static class QualitySettings
	{
		private static int aa;

		public static int antiAliasing
		{
			get { return aa; }
			set { aa = value >= 8 ? 8 : value >= 4 ? 4 : value >= 2 ? 2 : 0; }
		}

		public static int vSyncCount { get; set; } = 1;
	}
}
