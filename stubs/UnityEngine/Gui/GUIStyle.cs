// Stand-in for the Unity engine: GUIStyle and GUIStyleState; text is measured with a fixed advance per character.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor = new Color(0f, 0f, 0f, 1f);

		internal GUIStyleState Copy()
		{
			GUIStyleState s = new GUIStyleState();
			s.background = background;
			s.textColor = textColor;
			return s;
		}
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
		public GUIStyleState hover = new GUIStyleState();
		public GUIStyleState active = new GUIStyleState();
		public GUIStyleState focused = new GUIStyleState();
		public Font font;
		public int fontSize;
		public TextAnchor alignment;
		public bool wordWrap;
		public RectOffset padding = new RectOffset();
		public float fixedWidth;
		public float fixedHeight;
		internal string styleName = string.Empty;

		public GUIStyle()
		{
		}

		public GUIStyle(GUIStyle other)
		{
			normal = other.normal.Copy();
			hover = other.hover.Copy();
			active = other.active.Copy();
			focused = other.focused.Copy();
			font = other.font;
			fontSize = other.fontSize;
			alignment = other.alignment;
			wordWrap = other.wordWrap;
			padding = other.padding.Copy();
			fixedWidth = other.fixedWidth;
			fixedHeight = other.fixedHeight;
			styleName = other.styleName;
		}

		internal float Size
		{
			// The font field plays no part in measuring; only fontSize counts, with 0 taken as 13,
			// whereas Unity measures text with the style's font and its actual glyph sizes.
			get { return fontSize > 0 ? fontSize : 13f; }
		}

		internal float CharWidth
		{
			get { return 0.5f * Size; }
		}

		internal float LineHeight
		{
			get { return 1.2f * Size; }
		}

		public float CalcHeight(GUIContent content, float width)
		{
			string text = content == null || content.text == null ? string.Empty : content.text;
			float textWidth = width - padding.left - padding.right;
			float h = WrapLines(text, textWidth).Count * LineHeight;
			if (content != null && content.image != null)
			{
				h = Math.Max(h, content.image.height);
			}
			return h + padding.top + padding.bottom;
		}

		public void CalcMinMaxWidth(GUIContent content, out float minWidth, out float maxWidth)
		{
			string text = content == null || content.text == null ? string.Empty : content.text;
			int longestLine = 0;
			int longestWord = 0;
			foreach (string line in text.Split('\n'))
			{
				longestLine = Math.Max(longestLine, line.Length);
				foreach (string word in line.Split(' '))
				{
					longestWord = Math.Max(longestWord, word.Length);
				}
			}
			float image = content != null && content.image != null ? content.image.width : 0f;
			maxWidth = longestLine * CharWidth + image + padding.left + padding.right;
			minWidth = wordWrap ? longestWord * CharWidth + image + padding.left + padding.right : maxWidth;
		}

		internal List<int[]> WrapLines(string text, float width)
		{
			List<int[]> lines = new List<int[]>();
			int maxChars = Math.Max(1, (int)Math.Floor(width / CharWidth + 0.001f));
			int start = 0;
			while (true)
			{
				int end = text.IndexOf('\n', start);
				if (end < 0)
				{
					end = text.Length;
				}
				int pos = start;
				if (wordWrap)
				{
					while (end - pos > maxChars)
					{
						int space = text.LastIndexOf(' ', pos + maxChars, maxChars + 1);
						if (space > pos)
						{
							lines.Add(new int[] { pos, space - pos });
							pos = space + 1;
						}
						else
						{
							lines.Add(new int[] { pos, maxChars });
							pos += maxChars;
						}
					}
				}
				lines.Add(new int[] { pos, end - pos });
				if (end >= text.Length)
				{
					break;
				}
				start = end + 1;
			}
			return lines;
		}

		internal Vector2 CaretPosition(Rect rect, string text, int index)
		{
			List<int[]> lines = WrapLines(text, rect.width - padding.left - padding.right);
			int line = lines.Count - 1;
			for (int i = 0; i < lines.Count; i++)
			{
				if (index <= lines[i][0] + lines[i][1])
				{
					line = i;
					break;
				}
			}
			int column = Math.Max(0, Math.Min(index - lines[line][0], lines[line][1]));
			return new Vector2(rect.x + padding.left + column * CharWidth, rect.y + padding.top + line * LineHeight);
		}
	}
}
