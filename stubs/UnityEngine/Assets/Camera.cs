// Stand-in for the Unity engine: cameras with a viewport rect and real perspective projection math.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		private Matrix4x4 customProjection;
		private bool hasCustomProjection;

		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public bool isOrthoGraphic;
		public int cullingMask = -1;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);

		public static Camera main
		{
			get
			{
				foreach (Object found in FindObjectsOfType(typeof(Camera)))
				{
					Camera camera = (Camera)found;
					if (camera.enabled && camera.gameObject.activeInHierarchy && camera.gameObject.tag == "MainCamera")
					{
						return camera;
					}
				}
				return null;
			}
		}

		private Rect PixelRect
		{
			get
			{
				float x0 = Math.Clamp(rect.x, 0f, 1f);
				float y0 = Math.Clamp(rect.y, 0f, 1f);
				float x1 = Math.Clamp(rect.x + rect.width, 0f, 1f);
				float y1 = Math.Clamp(rect.y + rect.height, 0f, 1f);
				return new Rect(x0 * Screen.width, y0 * Screen.height, (x1 - x0) * Screen.width, (y1 - y0) * Screen.height);
			}
		}

		public float pixelWidth
		{
			get { return PixelRect.width; }
		}

		public float pixelHeight
		{
			get { return PixelRect.height; }
		}

		public Matrix4x4 projectionMatrix
		{
			get
			{
				if (hasCustomProjection)
				{
					return customProjection;
				}
				float aspect = Aspect;
				float cot = 1f / (float)Math.Tan(fieldOfView * Math.PI / 360.0);
				Matrix4x4 m = new Matrix4x4();
				m.m00 = cot / aspect;
				m.m11 = cot;
				m.m22 = -(farClipPlane + nearClipPlane) / (farClipPlane - nearClipPlane);
				m.m23 = -2f * farClipPlane * nearClipPlane / (farClipPlane - nearClipPlane);
				m.m32 = -1f;
				return m;
			}
			// Once set, the custom matrix is used for the rest of the camera's life, and later
			// changes to fieldOfView or the clip planes no longer apply. In Unity,
			// ResetProjectionMatrix brings back the computed matrix.
			set
			{
				customProjection = value;
				hasCustomProjection = true;
			}
		}

		private float Aspect
		{
			get
			{
				Rect pixels = PixelRect;
				return pixels.height > 0f ? pixels.width / pixels.height : 1f;
			}
		}

		/// <summary>
		/// Orthographic cameras always span a half-height of 5 units in this stub. Unity's
		/// orthographicSize starts at 5 but can be changed.
		/// </summary>
		private const float OrthographicSize = 5f;

		private Vector3 ViewportToLocal(float vx, float vy, float depth)
		{
			float nx = vx * 2f - 1f;
			float ny = vy * 2f - 1f;
			if (isOrthoGraphic)
			{
				return new Vector3(nx * OrthographicSize * Aspect, ny * OrthographicSize, depth);
			}
			Matrix4x4 p = projectionMatrix;
			return new Vector3((nx + p.m02) / p.m00 * depth, (ny + p.m12) / p.m11 * depth, depth);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Rect pixels = PixelRect;
			float vx = pixels.width > 0f ? (position.x - pixels.x) / pixels.width : 0.5f;
			float vy = pixels.height > 0f ? (position.y - pixels.y) / pixels.height : 0.5f;
			Vector3 near = ViewportToLocal(vx, vy, nearClipPlane);
			Vector3 direction = isOrthoGraphic ? new Vector3(0f, 0f, 1f) : near;
			Vector3 origin = WorldSpace.Rotate(transform.rotation, near) + transform.position;
			return new Ray(origin, WorldSpace.Normalize(WorldSpace.Rotate(transform.rotation, direction)));
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			return WorldSpace.Rotate(transform.rotation, ViewportToLocal(position.x, position.y, position.z)) + transform.position;
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = WorldSpace.InverseRotate(transform.rotation, position - transform.position);
			float nx;
			float ny;
			if (isOrthoGraphic)
			{
				nx = local.x / (OrthographicSize * Aspect);
				ny = local.y / OrthographicSize;
			}
			else
			{
				Matrix4x4 p = projectionMatrix;
				float depth = local.z != 0f ? local.z : 1e-6f;
				nx = p.m00 * local.x / depth - p.m02;
				ny = p.m11 * local.y / depth - p.m12;
			}
			Rect pixels = PixelRect;
			return new Vector3(pixels.x + (nx + 1f) * 0.5f * pixels.width, pixels.y + (ny + 1f) * 0.5f * pixels.height, local.z);
		}
	}
}
