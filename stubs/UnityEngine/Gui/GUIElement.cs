// Stand-in for the Unity engine: GUIElement, GUITexture and GUIText, screen-space components placed by their transform (viewport x/y, scale as screen fraction).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class GUIElement : Behaviour
	{
		public virtual Rect GetScreenRect()
		{
			return new Rect(0f, 0f, 0f, 0f);
		}

		internal virtual string Describe()
		{
			return null;
		}

		internal static void DrawAll(List<string> drawn)
		{
			IEnumerable<GUIElement> elements = Object.FindObjectsOfType(typeof(GUIElement)).OfType<GUIElement>()
				.Where(g => g.enabled && g.gameObject.activeInHierarchy)
				.OrderBy(g => g.transform.position.z);
			foreach (GUIElement element in elements)
			{
				string line = element.Describe();
				if (line != null)
				{
					drawn.Add(line);
				}
			}
		}

		internal static Rect ToGui(Rect screenRect)
		{
			return new Rect(screenRect.x, Screen.height - screenRect.y - screenRect.height, screenRect.width, screenRect.height);
		}
	}

	public class GUITexture : GUIElement
	{
		public Texture texture;
		public Rect pixelInset;

		public override Rect GetScreenRect()
		{
			Vector3 p = transform.position;
			Vector3 s = transform.localScale;
			float w = s.x * Screen.width;
			float h = s.y * Screen.height;
			return new Rect(p.x * Screen.width - w / 2f + pixelInset.x, p.y * Screen.height - h / 2f + pixelInset.y, w + pixelInset.width, h + pixelInset.height);
		}

		internal override string Describe()
		{
			return GUI.Describe("GUITexture", ToGui(GetScreenRect()), null, texture, texture == null ? "null" : null, 1f);
		}
	}

	public class GUIText : GUIElement
	{
		public string text = string.Empty;
		Material textMaterial;

		public Material material
		{
			get
			{
				// With no material set, this returns a new Material with no shader, whereas
				// Unity's GUIText falls back to the material of its font.
				if (textMaterial == null)
				{
					textMaterial = new Material((Shader)null);
				}
				return textMaterial;
			}
			set { textMaterial = value; }
		}

		public override Rect GetScreenRect()
		{
			GUIStyle style = new GUIStyle();
			float minWidth;
			float maxWidth;
			GUIContent content = new GUIContent(text);
			style.CalcMinMaxWidth(content, out minWidth, out maxWidth);
			float height = style.CalcHeight(content, maxWidth);
			Vector3 p = transform.position;
			return new Rect(p.x * Screen.width, p.y * Screen.height - height, maxWidth, height);
		}

		internal override string Describe()
		{
			return GUI.Describe("GUIText", ToGui(GetScreenRect()), text, null, null, 1f);
		}
	}
}
