// Stand-in for the Unity engine: RaycastHit, filled in by Physics.Raycast.
namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;
		public Transform transform;
	}
}
