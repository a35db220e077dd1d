/// Combine all children meshes with the same material into one object.
/// Silly that this doesn't actually boost the fps, but it does avoid
/// draw calls.

using UnityEngine;
using System.Collections;

[AddComponentMenu("Mesh/Combine Children")]
public class CombineChildren : MonoBehaviour {
	/// This option has a high effect on performance.
	/// If combined mesh is going to be triangle optimized its better
	/// to combine triangles, as this allows the receiver to optimize them.
	/// Combining strips is faster and require less memory, but might lead to
	/// an unoptimized mesh on the reciving end.
	
	public bool generateTriangleStrips = true;
	void  Start (){
		
		// Grab all mesh filters, that are in the child objects.	
		// Operates recursively.
		
		Component[] filters =  GetComponentsInChildren(typeof(MeshFilter));
		// Captured once so every child's vertices can be moved into this object's local space
		// before combining.
		Matrix4x4 myTransform = transform.worldToLocalMatrix;
		
		// Put all meshes into their own bucket depending on their attached material
		
		Hashtable combines = new Hashtable();
		
		// Includes this object's own MeshFilter, since GetComponentsInChildren also returns
		// components on the calling object.
		for (int i=0;i<filters.Length;i++)
		{
			MeshFilter meshFilter = (MeshFilter)filters[i];
			Renderer curRenderer = filters[i].renderer;
			
			MeshCombineUtility.MeshInstance instance = new MeshCombineUtility.MeshInstance ();
			instance.mesh = meshFilter.sharedMesh;
			
			// Filters with no renderer, a disabled renderer or no mesh are skipped and left as
			// they are.
			if (curRenderer != null && curRenderer.enabled && instance.mesh != null) {	
				// Child local-to-world, then this object's world-to-local, puts the child's
				// vertices in this object's local space.
				instance.transform = myTransform * meshFilter.transform.localToWorldMatrix;
		
				Material[] materials = curRenderer.sharedMaterials;
				for (int m=0;m<materials.Length;m++) {
		
					// Extra materials reuse the last submesh. For example, with 3 materials and 2
					// submeshes, m = 2 maps to index 1.
					instance.subMeshIndex = System.Math.Min(m, instance.mesh.subMeshCount - 1);
		
					// Buckets are keyed by material reference. A missing key reads as null, which
					// starts a new list.
					ArrayList objects = (ArrayList)combines[materials[m]];
		
					if (objects != null) {
						objects.Add (instance);						
					} else {
						objects = new ArrayList ();
						objects.Add (instance);			
								
						combines.Add(materials[m], objects);
					}
				}
		
		
				// The source renderer is switched off so its geometry is not drawn twice. Filters
				// and renderers stay on their objects.
				curRenderer.enabled = false;
			}
		}
		
		
		// For each material, combine the meshes and create
		// new combined mesh objects
		
		foreach ( DictionaryEntry combine in combines) {
			ArrayList objects = (ArrayList)combine.Value;
			
			MeshCombineUtility.MeshInstance[] combineMeshes= (MeshCombineUtility.MeshInstance[])objects.ToArray(typeof(MeshCombineUtility.MeshInstance));
			
			
			// One bucket means one material overall. The combined mesh then replaces this object's
			// own mesh, and its renderer is re-enabled below.
			if (combines.Count == 1) {
				// If there's only one material, use this object instead (speed optimization)
				// This can happen if e.g. all submeshes had the same material attached
				
				if (GetComponent(typeof(MeshFilter)) == null)
					gameObject.AddComponent(typeof(MeshFilter));
				
				if (!GetComponent("MeshRenderer"))
					gameObject.AddComponent("MeshRenderer");
				
				MeshFilter filter =  (MeshFilter)GetComponent(typeof(MeshFilter));
				filter.mesh = MeshCombineUtility.Combine( combineMeshes, generateTriangleStrips );

				renderer.material = (Material)combine.Key;
				renderer.enabled = true;
				
			} else {
				// We need to create a new child object n attach a new mesh renderer and a meshfilter
				// to it since we have multiple materials. (Can happen due to meshes with multiple materials itself)
				
				GameObject go = new GameObject("Combined mesh");
				// An identity local transform keeps the vertices, already in this object's space,
				// where they were.
				go.transform.parent = transform;
				go.transform.localScale = Vector3.one;
				go.transform.localRotation = Quaternion.identity;
				go.transform.localPosition = Vector3.zero;
				go.AddComponent(typeof(MeshFilter));
				go.AddComponent("MeshRenderer");
				go.renderer.material = (Material)combine.Key;
				
				MeshFilter filter = (MeshFilter)go.GetComponent(typeof(MeshFilter));
				filter.mesh = MeshCombineUtility.Combine( combineMeshes, generateTriangleStrips );
			}
		}
		
		
	}
	
}
