// Stand-in for the Unity standard-asset MeshCombineUtility: merges the vertices and the chosen submesh triangles of several meshes into one mesh.
using UnityEngine;

public class MeshCombineUtility
{
	public struct MeshInstance
	{
		public Mesh mesh;
		public int subMeshIndex;
		public Matrix4x4 transform;
	}

	/// <summary>
	/// Unlike the standard asset, this stub ignores generateStrips and copies only vertices and
	/// triangles, not normals, UVs, colors or tangents.
	/// </summary>
	public static Mesh Combine(MeshInstance[] combines, bool generateStrips)
	{
		int vertexCount = 0;
		int indexCount = 0;
		foreach (MeshInstance combine in combines)
		{
			if (combine.mesh == null)
				continue;
			vertexCount += combine.mesh.vertices.Length;
			indexCount += combine.mesh.GetTriangles(combine.subMeshIndex).Length;
		}
		Vector3[] vertices = new Vector3[vertexCount];
		int[] triangles = new int[indexCount];
		int vertexOffset = 0;
		int indexOffset = 0;
		foreach (MeshInstance combine in combines)
		{
			if (combine.mesh == null)
				continue;
			Vector3[] sourceVertices = combine.mesh.vertices;
			int[] sourceTriangles = combine.mesh.GetTriangles(combine.subMeshIndex);
			for (int i = 0; i < sourceVertices.Length; i++)
				vertices[vertexOffset + i] = combine.transform.MultiplyPoint(sourceVertices[i]);
			for (int i = 0; i < sourceTriangles.Length; i++)
				triangles[indexOffset + i] = sourceTriangles[i] + vertexOffset;
			vertexOffset += sourceVertices.Length;
			indexOffset += sourceTriangles.Length;
		}
		Mesh combined = new Mesh();
		combined.vertices = vertices;
		combined.triangles = triangles;
		return combined;
	}
}
