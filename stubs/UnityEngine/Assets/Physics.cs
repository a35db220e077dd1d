// Stand-in for the Unity engine: colliders with world bounds, ray casts against them, trigger contacts, and layers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Behaviour
	{
		public bool isTrigger;

		public Bounds bounds
		{
			get
			{
				Vector3 min;
				Vector3 max;
				LocalBox(out min, out max);
				return WorldSpace.Box(transform, min, max);
			}
		}

		internal virtual void LocalBox(out Vector3 min, out Vector3 max)
		{
			min = new Vector3(0f, 0f, 0f);
			max = min;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = new Vector3(0f, 0f, 0f);
		public Vector3 size = new Vector3(1f, 1f, 1f);

		internal override void LocalBox(out Vector3 min, out Vector3 max)
		{
			min = new Vector3(center.x - size.x * 0.5f, center.y - size.y * 0.5f, center.z - size.z * 0.5f);
			max = new Vector3(center.x + size.x * 0.5f, center.y + size.y * 0.5f, center.z + size.z * 0.5f);
		}
	}

	/// <summary>
	/// Bodies are never simulated here. A Rigidbody only makes its own colliders, and those of its
	/// children, count for trigger contacts. Unity moves the body under gravity and forces.
	/// </summary>
	public class Rigidbody : Component
	{
		public bool freezeRotation;
	}

	/// <summary>
	/// Agents do nothing in this stub. Unity's NavMeshAgent steers its GameObject along the
	/// navigation mesh.
	/// </summary>
	public class NavMeshAgent : Behaviour
	{
	}

	public struct LayerMask
	{
		private static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "", "", "", "", "Player", "NPC" };

		/// <summary>
		/// Layer names come from a fixed list in this stub, not from the project's layer settings
		/// as in Unity. Unknown names give -1 in both.
		/// </summary>
		public static int NameToLayer(string layerName)
		{
			return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(names, layerName);
		}
	}

	public static class Physics
	{
		private static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			return Raycast(ray, out hitInfo, distance, -5);
		}

		/// <summary>
		/// Hits are tested against each collider's world-aligned bounds box rather than its real
		/// shape. A rotated BoxCollider is therefore hit over a larger area than in Unity.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			Vector3 direction = WorldSpace.Normalize(ray.direction);
			foreach (Collider collider in LiveColliders())
			{
				if ((layerMask & (1 << collider.gameObject.layer)) == 0)
				{
					continue;
				}
				Bounds box = collider.bounds;
				float enter;
				Vector3 normal;
				if (HitBox(ray.origin, direction, box.min, box.max, out enter, out normal) && enter <= distance && (!found || enter < hitInfo.distance))
				{
					found = true;
					hitInfo.distance = enter;
					hitInfo.point = ray.origin + direction * enter;
					hitInfo.normal = normal;
					hitInfo.collider = collider;
					hitInfo.transform = collider.transform;
				}
			}
			return found;
		}

		/// <summary>
		/// Only OnTriggerEnter is sent here, to both colliders, when a pair first overlaps, and
		/// overlap is judged by world bounds boxes. Unity also sends OnTriggerStay and
		/// OnTriggerExit and uses the colliders' true shapes.
		/// </summary>
		public static void HostStep()
		{
			List<Collider> colliders = LiveColliders();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < colliders.Count; i++)
			{
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider a = colliders[i];
					Collider b = colliders[j];
					if (!(a.isTrigger || b.isTrigger) || !(HasBody(a) || HasBody(b)) || a.gameObject == b.gameObject)
					{
						continue;
					}
					Bounds ba = a.bounds;
					Bounds bb = b.bounds;
					if (Overlap(ba.min, ba.max, bb.min, bb.max))
					{
						now.Add((a, b));
					}
				}
			}
			HashSet<(Collider, Collider)> before = touching;
			touching = now;
			foreach ((Collider a, Collider b) in now)
			{
				if (!before.Contains((a, b)))
				{
					if (a != null && b != null)
					{
						a.gameObject.SendMessage("OnTriggerEnter", b, SendMessageOptions.DontRequireReceiver);
					}
					if (a != null && b != null)
					{
						b.gameObject.SendMessage("OnTriggerEnter", a, SendMessageOptions.DontRequireReceiver);
					}
				}
			}
		}

		private static List<Collider> LiveColliders()
		{
			List<Collider> result = new List<Collider>();
			foreach (Object found in Object.FindObjectsOfType(typeof(Collider)))
			{
				Collider collider = (Collider)found;
				if (collider.enabled && collider.gameObject.activeInHierarchy)
				{
					result.Add(collider);
				}
			}
			return result;
		}

		private static bool HasBody(Collider collider)
		{
			for (Transform t = collider.transform; t != null; t = t.parent)
			{
				if (t.GetComponent<Rigidbody>() != null)
				{
					return true;
				}
			}
			return false;
		}

		private static bool Overlap(Vector3 minA, Vector3 maxA, Vector3 minB, Vector3 maxB)
		{
			return minA.x <= maxB.x && maxA.x >= minB.x && minA.y <= maxB.y && maxA.y >= minB.y && minA.z <= maxB.z && maxA.z >= minB.z;
		}

		private static bool HitBox(Vector3 origin, Vector3 direction, Vector3 min, Vector3 max, out float enter, out Vector3 normal)
		{
			float[] o = { origin.x, origin.y, origin.z };
			float[] d = { direction.x, direction.y, direction.z };
			float[] lo = { min.x, min.y, min.z };
			float[] hi = { max.x, max.y, max.z };
			float near = float.NegativeInfinity;
			float far = float.PositiveInfinity;
			int axis = -1;
			float sign = 0f;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-9f)
				{
					if (o[i] < lo[i] || o[i] > hi[i])
					{
						enter = 0f;
						normal = new Vector3(0f, 0f, 0f);
						return false;
					}
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i];
				float t2 = (hi[i] - o[i]) / d[i];
				float s = -1f;
				if (t1 > t2)
				{
					float swap = t1;
					t1 = t2;
					t2 = swap;
					s = 1f;
				}
				if (t1 > near)
				{
					near = t1;
					axis = i;
					sign = s;
				}
				far = Math.Min(far, t2);
			}
			enter = near;
			normal = new Vector3(axis == 0 ? sign : 0f, axis == 1 ? sign : 0f, axis == 2 ? sign : 0f);
			return axis >= 0 && near <= far && near >= 0f;
		}
	}

	internal static class WorldSpace
	{
		public static Vector3 Rotate(Quaternion q, Vector3 v)
		{
			float tx = 2f * (q.y * v.z - q.z * v.y);
			float ty = 2f * (q.z * v.x - q.x * v.z);
			float tz = 2f * (q.x * v.y - q.y * v.x);
			return new Vector3(
				v.x + q.w * tx + (q.y * tz - q.z * ty),
				v.y + q.w * ty + (q.z * tx - q.x * tz),
				v.z + q.w * tz + (q.x * ty - q.y * tx));
		}

		public static Vector3 InverseRotate(Quaternion q, Vector3 v)
		{
			return Rotate(new Quaternion(-q.x, -q.y, -q.z, q.w), v);
		}

		public static Vector3 Normalize(Vector3 v)
		{
			float length = (float)Math.Sqrt(v.x * v.x + v.y * v.y + v.z * v.z);
			return length > 1e-9f ? new Vector3(v.x / length, v.y / length, v.z / length) : new Vector3(0f, 0f, 0f);
		}

		public static Vector3 Point(Transform transform, Vector3 local)
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				local = new Vector3(local.x * t.localScale.x, local.y * t.localScale.y, local.z * t.localScale.z);
				local = Rotate(t.localRotation, local) + t.localPosition;
			}
			return local;
		}

		public static Bounds Box(Transform transform, Vector3 min, Vector3 max)
		{
			Vector3 low = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
			Vector3 high = new Vector3(float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity);
			for (int i = 0; i < 8; i++)
			{
				Vector3 corner = new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z);
				Vector3 p = Point(transform, corner);
				low = new Vector3(Math.Min(low.x, p.x), Math.Min(low.y, p.y), Math.Min(low.z, p.z));
				high = new Vector3(Math.Max(high.x, p.x), Math.Max(high.y, p.y), Math.Max(high.z, p.z));
			}
			return new Bounds((low + high) * 0.5f, high - low);
		}
	}
}
