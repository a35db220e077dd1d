// Stand-in for the Unity engine: Bounds (axis-aligned box as center and extents).
using System;

namespace UnityEngine
{
	public struct Bounds
	{
		Vector3 m_Center;
		Vector3 m_Extents;

		public Bounds(Vector3 center, Vector3 size)
		{
			m_Center = center;
			m_Extents = size * 0.5f;
		}

		public Vector3 center
		{
			get { return m_Center; }
			set { m_Center = value; }
		}

		public Vector3 extents
		{
			get { return m_Extents; }
			set { m_Extents = value; }
		}

		public Vector3 size
		{
			get { return m_Extents * 2f; }
			set { m_Extents = value * 0.5f; }
		}

		public Vector3 min
		{
			get { return m_Center - m_Extents; }
		}

		public Vector3 max
		{
			get { return m_Center + m_Extents; }
		}

		public bool Contains(Vector3 point)
		{
			Vector3 lo = min;
			Vector3 hi = max;
			return point.x >= lo.x && point.x <= hi.x && point.y >= lo.y && point.y <= hi.y && point.z >= lo.z && point.z <= hi.z;
		}

		public bool IntersectRay(Ray ray)
		{
			float distance;
			return IntersectRay(ray, out distance);
		}

		public bool IntersectRay(Ray ray, out float distance)
		{
			Vector3 o = ray.origin;
			Vector3 d = ray.direction;
			Vector3 lo = min;
			Vector3 hi = max;
			float tMin = float.NegativeInfinity;
			float tMax = float.PositiveInfinity;
			distance = 0f;
			if (!Slab(o.x, d.x, lo.x, hi.x, ref tMin, ref tMax))
				return false;
			if (!Slab(o.y, d.y, lo.y, hi.y, ref tMin, ref tMax))
				return false;
			if (!Slab(o.z, d.z, lo.z, hi.z, ref tMin, ref tMax))
				return false;
			if (tMax < 0f)
				return false;
			distance = tMin;
			return true;
		}

		static bool Slab(float origin, float dir, float lo, float hi, ref float tMin, ref float tMax)
		{
			if (MathF.Abs(dir) < 1E-12f)
				return origin >= lo && origin <= hi;
			float t1 = (lo - origin) / dir;
			float t2 = (hi - origin) / dir;
			if (t1 > t2)
			{
				float t = t1;
				t1 = t2;
				t2 = t;
			}
			if (t1 > tMin)
				tMin = t1;
			if (t2 < tMax)
				tMax = t2;
			return tMin <= tMax;
		}
	}
}
