using System;
using UnityEngine;

namespace Melnoro.Ui
{
	/// <summary>
	/// A cursor with normal, hover and active images. Images given by name are loaded from
	/// Resources "Cursors/&lt;name&gt;" on first use; Dispose releases them and the next use loads
	/// them again. Images given as textures are kept. Sizes are authored for 1080 rows and scaled
	/// by the screen height.
	/// </summary>
	public class Cursor : ICursor
	{
		private string name;
		private string type;
		private string normalName;
		private string hoverName;
		private string activeName;
		private Texture2D normal;
		private Texture2D hover;
		private Texture2D active;
		private Texture2D rotatingOverlay;
		private Vector2 hotSpot;
		private bool loaded;

		public Cursor(string name, string type, Texture2D normal, Texture2D hover, Texture2D active, Vector2 hotSpot)
		{
			this.name = name;
			this.type = type;
			this.normal = normal;
			this.hover = hover;
			this.active = active;
			this.hotSpot = hotSpot;
			loaded = true;
		}

		public Cursor(string name, string type, string normalName, string hoverName, string activeName, Vector2 hotSpot)
		{
			this.name = name;
			this.type = type;
			this.normalName = normalName;
			this.hoverName = hoverName;
			this.activeName = activeName;
			this.hotSpot = hotSpot;
		}

		public string Name
		{
			get { return name; }
		}

		public string Type
		{
			get { return type; }
		}

		public Texture2D Normal
		{
			get
			{
				Load();
				return normal;
			}
		}

		public Texture2D Hover
		{
			get
			{
				Load();
				return hover;
			}
		}

		public Texture2D Active
		{
			get
			{
				Load();
				return active;
			}
		}

		/// <summary>
		/// A hotspot of (MinValue, MinValue) was not given and means the middle of the normal image.
		/// </summary>
		public Vector2 HotSpot
		{
			get
			{
				if (hotSpot.x == Single.MinValue && hotSpot.y == Single.MinValue)
				{
					Texture2D texture = Normal;
					if (texture == null)
					{
						return new Vector2(0, 0);
					}
					return new Vector2(texture.width / 2f, texture.height / 2f);
				}
				return hotSpot;
			}
		}

		/// <summary>
		/// An image that circles the centre given by RotatingOverlayCoords (x, y in the cursor image,
		/// z the radius) at RotatingOverlaySpeed degrees a second.
		/// </summary>
		public string RotatingOverlayName { get; set; }

		public Vector3 RotatingOverlayCoords { get; set; }

		public float RotatingOverlaySpeed { get; set; }

		private void Load()
		{
			if (loaded)
			{
				return;
			}
			loaded = true;
			normal = LoadTexture(normalName);
			hover = LoadTexture(hoverName);
			active = LoadTexture(activeName);
			rotatingOverlay = LoadTexture(RotatingOverlayName);
		}

		private static Texture2D LoadTexture(string textureName)
		{
			if (textureName == null)
			{
				return null;
			}
			Texture2D texture = (Texture2D)Resources.Load("Cursors/" + textureName, typeof(Texture2D));
			if (texture == null)
			{
				Debug.LogWarning("Missing cursor image Cursors/" + textureName);
			}
			return texture;
		}

		private static void UnloadTexture(ref Texture2D texture)
		{
			if (texture != null)
			{
				Resources.UnloadAsset(texture);
			}
			texture = null;
		}

		/// <summary>
		/// Only images loaded by name are released.
		/// </summary>
		public void Dispose()
		{
			if (normalName == null && hoverName == null && activeName == null && RotatingOverlayName == null)
			{
				return;
			}
			UnloadTexture(ref normal);
			UnloadTexture(ref hover);
			UnloadTexture(ref active);
			UnloadTexture(ref rotatingOverlay);
			loaded = false;
		}

		/// <summary>
		/// mp is in GUI coordinates (origin top left); the image is placed so that its hotspot is
		/// on mp.
		/// </summary>
		public Rect DrawRectForPosition(Vector2 mp)
		{
			Texture2D texture = Normal;
			if (texture == null)
			{
				return new Rect(mp.x, mp.y, 0, 0);
			}
			float scale = (float)Screen.height / 1080f;
			Vector2 spot = HotSpot;
			return new Rect(mp.x - spot.x * scale, mp.y - spot.y * scale, texture.width * scale, texture.height * scale);
		}

		/// <summary>
		/// inputMousePos is Input.mousePosition (origin bottom left). Active wins over hover, and a
		/// missing image falls back to the normal one. Hover text shows below the cursor.
		/// </summary>
		public void Draw(Vector3 inputMousePos, bool isHover, bool isActive, string hoverText)
		{
			Vector2 mp = new Vector2(inputMousePos.x, Screen.height - inputMousePos.y);
			Rect rect = DrawRectForPosition(mp);

			Texture2D texture = Normal;
			if (isActive && Active != null)
			{
				texture = Active;
			}
			else if (isHover && Hover != null)
			{
				texture = Hover;
			}

			if (texture != null)
			{
				GUI.DrawTexture(rect, texture);

				if (rotatingOverlay != null)
				{
					float scale = (float)Screen.height / 1080f;
					double angle = Time.realtimeSinceStartup * RotatingOverlaySpeed * Math.PI / 180.0;
					float cx = rect.x + (RotatingOverlayCoords.x + RotatingOverlayCoords.z * (float)Math.Cos(angle)) * scale;
					float cy = rect.y + (RotatingOverlayCoords.y + RotatingOverlayCoords.z * (float)Math.Sin(angle)) * scale;
					float width = rotatingOverlay.width * scale;
					float height = rotatingOverlay.height * scale;
					GUI.DrawTexture(new Rect(cx - width / 2, cy - height / 2, width, height), rotatingOverlay);
				}
			}

			if (hoverText != null)
			{
				PosUiHotspots.DrawHotspot(hoverText, new Vector3(mp.x, rect.height > 0 ? rect.yMax : mp.y, 0), TextAnchor.UpperCenter);
			}
		}
	}
}
