// Stand-in for the Unity engine: GUI, the immediate-mode controls; runs OnGUI per event and records what the repaint pass draws.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static class GUI
	{
		sealed class Owner
		{
			public int depth;
			public int idBase;
			public readonly Dictionary<string, int> names = new Dictionary<string, int>();
		}

		sealed class Clip
		{
			public Vector2 offset;
			public Rect rect;
			public float layoutY;
			public float layoutWidth;
		}

		static ConditionalWeakTable<object, Owner> owners = new ConditionalWeakTable<object, Owner>();
		static int ownerCount;
		static Owner currentOwner;
		static int controlCounter;
		static string nextControlName;
		static readonly List<Clip> clips = new List<Clip>();
		static GUISkin defaultSkin = GUISkin.CreateDefault();
		static GUISkin currentSkin;
		static Color guiColor = Color.white;
		static bool guiEnabled = true;
		static Matrix4x4 guiMatrix = Matrix4x4.identity;
		static float dragOffset;
		static readonly List<Event> queue = new List<Event>();
		static List<string> drawn;
		static List<string> lastRepaint = new List<string>();

		public static int depth
		{
			get { return currentOwner == null ? 0 : currentOwner.depth; }
			set
			{
				if (currentOwner != null)
				{
					currentOwner.depth = value;
				}
			}
		}

		public static bool enabled
		{
			get { return guiEnabled; }
			set { guiEnabled = value; }
		}

		public static Color color
		{
			get { return guiColor; }
			set { guiColor = value; }
		}

		public static Matrix4x4 matrix
		{
			get { return guiMatrix; }
			// Any matrix is stored here, even one that cannot be inverted, whereas Unity ignores
			// such an assignment and logs an error; with a singular matrix, MatrixInverse here
			// leaves mouse points unchanged.
			set { guiMatrix = value; }
		}

		public static GUISkin skin
		{
			get { return currentSkin ?? defaultSkin; }
			set { currentSkin = value; }
		}

		public static void SetNextControlName(string name)
		{
			nextControlName = name;
		}

		public static void FocusControl(string name)
		{
			int id;
			GUIUtility.keyboardControl = currentOwner != null && name != null && currentOwner.names.TryGetValue(name, out id) ? id : 0;
		}

		public static void Label(Rect position, string text)
		{
			Label(position, new GUIContent(text), skin.label);
		}

		public static void Label(Rect position, GUIContent content)
		{
			Label(position, content, skin.label);
		}

		public static void Label(Rect position, string text, GUIStyle style)
		{
			Label(position, new GUIContent(text), style);
		}

		public static void Label(Rect position, GUIContent content, GUIStyle style)
		{
			// Called outside OnGUI, when Event.current is null, this draws nothing and raises no
			// error, while Unity throws an ArgumentException for GUI calls made outside OnGUI.
			if (Event.current != null && Event.current.type == EventType.Repaint)
			{
				RecordControl("Label", position, content, style, 0);
			}
		}

		public static void Box(Rect position, string text)
		{
			Box(position, text, skin.box);
		}

		public static void Box(Rect position, string text, GUIStyle style)
		{
			if (Event.current != null && Event.current.type == EventType.Repaint)
			{
				RecordControl("Box", position, new GUIContent(text), style, 0);
			}
		}

		public static bool Button(Rect position, string text)
		{
			return Button(position, new GUIContent(text), skin.button);
		}

		public static bool Button(Rect position, GUIContent content)
		{
			return Button(position, content, skin.button);
		}

		public static bool Button(Rect position, string text, GUIStyle style)
		{
			return Button(position, new GUIContent(text), style);
		}

		public static bool Button(Rect position, GUIContent content, GUIStyle style)
		{
			int id = TakeId();
			Event e = Event.current;
			// Outside OnGUI this simply returns false, unlike Unity, which throws an
			// ArgumentException; DoText, HorizontalSlider and Scrollbar fall back the same quiet
			// way, returning their clamped input.
			if (e == null)
			{
				return false;
			}
			switch (e.type)
			{
				case EventType.MouseDown:
					if (guiEnabled && Hit(position))
					{
						GUIUtility.hotControl = id;
						e.Use();
					}
					break;
				case EventType.MouseDrag:
					if (GUIUtility.hotControl == id)
					{
						e.Use();
					}
					break;
				case EventType.MouseUp:
					if (GUIUtility.hotControl == id)
					{
						GUIUtility.hotControl = 0;
						e.Use();
						return Hit(position);
					}
					break;
				case EventType.Repaint:
					RecordControl("Button", position, content, style, id);
					break;
			}
			return false;
		}

		public static string TextField(Rect position, string text, int maxLength, GUIStyle style)
		{
			return DoText("TextField", position, text, maxLength, style, false);
		}

		public static string TextArea(Rect position, string text, GUIStyle style)
		{
			return DoText("TextArea", position, text, -1, style, true);
		}

		static string DoText(string kind, Rect position, string text, int maxLength, GUIStyle style, bool multiline)
		{
			int id = TakeId();
			text = text ?? string.Empty;
			Event e = Event.current;
			if (e == null)
			{
				return text;
			}
			TextEditor editor = null;
			if (GUIUtility.keyboardControl == id)
			{
				editor = (TextEditor)GUIUtility.GetStateObject(typeof(TextEditor), id);
				if (editor.text != text)
				{
					editor.text = text;
					editor.cursorIndex = text.Length;
				}
			}
			switch (e.type)
			{
				case EventType.MouseDown:
					if (guiEnabled && Hit(position))
					{
						GUIUtility.keyboardControl = id;
						GUIUtility.hotControl = id;
						editor = (TextEditor)GUIUtility.GetStateObject(typeof(TextEditor), id);
						editor.text = text;
						// A click always puts the caret at the end of the text, whereas Unity's
						// text fields move it to the clicked character.
						editor.cursorIndex = text.Length;
						e.Use();
					}
					break;
				case EventType.MouseDrag:
					if (GUIUtility.hotControl == id)
					{
						e.Use();
					}
					break;
				case EventType.MouseUp:
					if (GUIUtility.hotControl == id)
					{
						GUIUtility.hotControl = 0;
						e.Use();
					}
					break;
				case EventType.KeyDown:
					if (guiEnabled && editor != null && EditText(e, editor, maxLength, multiline))
					{
						text = editor.text;
						e.Use();
					}
					break;
				case EventType.Repaint:
					RecordControl(kind, position, new GUIContent(text), style, id);
					break;
			}
			if (editor != null)
			{
				editor.text = text;
				editor.cursorIndex = Math.Max(0, Math.Min(editor.cursorIndex, text.Length));
				editor.graphicalCursorPos = style.CaretPosition(position, text, editor.cursorIndex);
			}
			return text;
		}

		/// <summary>
		/// Only one-character inserts, Backspace, Delete, Left, Right, Home, End and Return are
		/// handled, and the event's shift flag is never read, so unlike Unity there is no
		/// selection, no clipboard keys and no Up or Down caret moves.
		/// </summary>
		static bool EditText(Event e, TextEditor editor, int maxLength, bool multiline)
		{
			string t = editor.text;
			int i = Math.Max(0, Math.Min(editor.cursorIndex, t.Length));
			char c = e.character;
			if (e.keyCode == KeyCode.Backspace || c == '\b')
			{
				if (i > 0)
				{
					t = t.Remove(i - 1, 1);
					i--;
				}
			}
			else if (e.keyCode == KeyCode.Delete || c == (char)127)
			{
				if (i < t.Length)
				{
					t = t.Remove(i, 1);
				}
			}
			else if (e.keyCode == KeyCode.LeftArrow)
			{
				i = Math.Max(0, i - 1);
			}
			else if (e.keyCode == KeyCode.RightArrow)
			{
				i = Math.Min(t.Length, i + 1);
			}
			else if (e.keyCode == KeyCode.Home)
			{
				i = 0;
			}
			else if (e.keyCode == KeyCode.End)
			{
				i = t.Length;
			}
			else if (e.keyCode == KeyCode.Return || e.keyCode == KeyCode.KeypadEnter || c == '\n' || c == '\r')
			{
				if (!multiline)
				{
					return false;
				}
				t = t.Insert(i, "\n");
				i++;
			}
			else if (c >= ' ')
			{
				if (maxLength < 0 || t.Length < maxLength)
				{
					t = t.Insert(i, c.ToString());
					i++;
				}
			}
			else
			{
				return false;
			}
			editor.text = t;
			editor.cursorIndex = i;
			return true;
		}

		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
		{
			int id = TakeId();
			float min = Math.Min(leftValue, rightValue);
			float max = Math.Max(leftValue, rightValue);
			value = Math.Max(min, Math.Min(max, value));
			Event e = Event.current;
			if (e == null)
			{
				return value;
			}
			GUIStyle thumb = skin.horizontalSliderThumb;
			float thumbWidth = thumb.fixedWidth > 0f ? thumb.fixedWidth : 10f;
			float track = Math.Max(0f, position.width - thumbWidth);
			float range = rightValue - leftValue;
			float thumbX = position.x + (range == 0f ? 0f : (value - leftValue) / range * track);
			float mouseX = e.mousePosition.x;
			switch (e.type)
			{
				case EventType.MouseDown:
					if (guiEnabled && Hit(position))
					{
						GUIUtility.hotControl = id;
						if (mouseX < thumbX || mouseX > thumbX + thumbWidth)
						{
							thumbX = mouseX - thumbWidth / 2f;
						}
						dragOffset = mouseX - thumbX;
						value = SliderValue(thumbX, position.x, track, leftValue, rightValue, min, max);
						e.Use();
					}
					break;
				case EventType.MouseDrag:
					if (GUIUtility.hotControl == id)
					{
						value = SliderValue(mouseX - dragOffset, position.x, track, leftValue, rightValue, min, max);
						e.Use();
					}
					break;
				case EventType.MouseUp:
					if (GUIUtility.hotControl == id)
					{
						GUIUtility.hotControl = 0;
						e.Use();
					}
					break;
				case EventType.Repaint:
					Record("HorizontalSlider", position, null, skin.horizontalSlider.normal.background,
						"value=" + Num(value), guiColor.a);
					break;
			}
			return value;
		}

		static float SliderValue(float thumbX, float start, float track, float leftValue, float rightValue, float min, float max)
		{
			float t = track <= 0f ? 0f : (thumbX - start) / track;
			float v = leftValue + t * (rightValue - leftValue);
			return Math.Max(min, Math.Min(max, v));
		}

		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
		{
			GUISkin s = skin;
			float barWidth = s.verticalScrollbar.fixedWidth > 0f ? s.verticalScrollbar.fixedWidth : 15f;
			float barHeight = s.horizontalScrollbar.fixedHeight > 0f ? s.horizontalScrollbar.fixedHeight : 15f;
			bool needV = viewRect.height > position.height;
			bool needH = viewRect.width > position.width;
			if (needV && !needH)
			{
				needH = viewRect.width > position.width - barWidth;
			}
			if (needH && !needV)
			{
				needV = viewRect.height > position.height - barHeight;
			}
			Rect clipRect = new Rect(position.x, position.y, position.width - (needV ? barWidth : 0f), position.height - (needH ? barHeight : 0f));
			if (Event.current != null && Event.current.type == EventType.Repaint)
			{
				Record("ScrollView", position, null, s.scrollView.normal.background,
					"scroll=(" + Num(scrollPosition.x) + "," + Num(scrollPosition.y) + ")", guiColor.a);
			}
			if (needH)
			{
				Rect bar = new Rect(position.x, clipRect.y + clipRect.height, clipRect.width, barHeight);
				scrollPosition.x = Scrollbar(TakeId(), bar, scrollPosition.x, clipRect.width, viewRect.width, false, s.horizontalScrollbar, s.horizontalScrollbarThumb);
			}
			else
			{
				scrollPosition.x = 0f;
			}
			if (needV)
			{
				Rect bar = new Rect(clipRect.x + clipRect.width, position.y, barWidth, clipRect.height);
				scrollPosition.y = Scrollbar(TakeId(), bar, scrollPosition.y, clipRect.height, viewRect.height, true, s.verticalScrollbar, s.verticalScrollbarThumb);
			}
			else
			{
				scrollPosition.y = 0f;
			}
			Clip parent = Top;
			Clip clip = new Clip();
			clip.offset = new Vector2(parent.offset.x + clipRect.x - scrollPosition.x - viewRect.x, parent.offset.y + clipRect.y - scrollPosition.y - viewRect.y);
			clip.rect = Intersect(parent.rect, new Rect(parent.offset.x + clipRect.x, parent.offset.y + clipRect.y, clipRect.width, clipRect.height));
			clip.layoutWidth = viewRect.width;
			clips.Add(clip);
			return scrollPosition;
		}

		/// <summary>
		/// Unity's scroll view scrolls on ScrollWheel events over it when it ends; this stub only
		/// pops the clip and never reacts to the wheel.
		/// </summary>
		public static void EndScrollView()
		{
			if (clips.Count > 1)
			{
				clips.RemoveAt(clips.Count - 1);
			}
		}

		static float Scrollbar(int id, Rect bar, float value, float visible, float total, bool vertical, GUIStyle barStyle, GUIStyle thumbStyle)
		{
			float maxValue = Math.Max(0f, total - visible);
			value = Math.Max(0f, Math.Min(maxValue, value));
			float barStart = vertical ? bar.y : bar.x;
			float barLength = vertical ? bar.height : bar.width;
			float minThumb = vertical ? thumbStyle.fixedHeight : thumbStyle.fixedWidth;
			float thumbLength = Math.Min(barLength, Math.Max(minThumb > 0f ? minThumb : 10f, total <= 0f ? barLength : barLength * visible / total));
			float travel = barLength - thumbLength;
			float thumbPos = barStart + (maxValue <= 0f ? 0f : value / maxValue * travel);
			Event e = Event.current;
			if (e == null)
			{
				return value;
			}
			Vector2 m = e.mousePosition;
			float mouse = vertical ? m.y : m.x;
			switch (e.type)
			{
				case EventType.MouseDown:
					if (guiEnabled && Hit(bar))
					{
						GUIUtility.hotControl = id;
						if (mouse >= thumbPos && mouse <= thumbPos + thumbLength)
						{
							dragOffset = mouse - thumbPos;
						}
						else
						{
							value += mouse < thumbPos ? -visible : visible;
							dragOffset = float.NaN;
						}
						e.Use();
					}
					break;
				case EventType.MouseDrag:
					if (GUIUtility.hotControl == id)
					{
						if (!float.IsNaN(dragOffset) && travel > 0f)
						{
							value = (mouse - dragOffset - barStart) / travel * maxValue;
						}
						e.Use();
					}
					break;
				case EventType.MouseUp:
					if (GUIUtility.hotControl == id)
					{
						GUIUtility.hotControl = 0;
						e.Use();
					}
					break;
				case EventType.Repaint:
					Record(vertical ? "VerticalScrollbar" : "HorizontalScrollbar", bar, null, barStyle.normal.background,
						"value=" + Num(value) + "/" + Num(maxValue), guiColor.a);
					break;
			}
			return Math.Max(0f, Math.Min(maxValue, value));
		}

		public static void DrawTexture(Rect position, Texture image)
		{
			DrawTexture(position, image, ScaleMode.StretchToFill);
		}

		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode)
		{
			if (Event.current == null || Event.current.type != EventType.Repaint)
			{
				return;
			}
			Rect r = position;
			if (image != null && scaleMode == ScaleMode.ScaleToFit && image.width > 0 && image.height > 0)
			{
				float aspect = (float)image.width / image.height;
				if (position.width / position.height > aspect)
				{
					float w = position.height * aspect;
					r = new Rect(position.x + (position.width - w) / 2f, position.y, w, position.height);
				}
				else
				{
					float h = position.width / aspect;
					r = new Rect(position.x, position.y + (position.height - h) / 2f, position.width, h);
				}
			}
			Record("Texture", r, null, image, image == null ? "null" : null, guiColor.a);
		}

		internal static Rect LayoutRect(GUIContent content, GUIStyle style)
		{
			Clip c = Top;
			float width = c.layoutWidth;
			float height = style.fixedHeight > 0f ? style.fixedHeight : style.CalcHeight(content, width);
			Rect r = new Rect(0f, c.layoutY, width, height);
			c.layoutY += height;
			return r;
		}

		static Clip Top
		{
			get
			{
				if (clips.Count == 0)
				{
					clips.Add(RootClip());
				}
				return clips[clips.Count - 1];
			}
		}

		static Clip RootClip()
		{
			Clip c = new Clip();
			c.offset = new Vector2(0f, 0f);
			c.rect = new Rect(-1e7f, -1e7f, 2e7f, 2e7f);
			c.layoutWidth = Screen.width;
			return c;
		}

		static int TakeId()
		{
			if (currentOwner == null)
			{
				return 0;
			}
			int id = currentOwner.idBase + ++controlCounter;
			if (nextControlName != null)
			{
				currentOwner.names[nextControlName] = id;
				nextControlName = null;
			}
			return id;
		}

		static Vector2 MatrixApply(Matrix4x4 m, Vector2 p)
		{
			return new Vector2(m.m00 * p.x + m.m01 * p.y + m.m03, m.m10 * p.x + m.m11 * p.y + m.m13);
		}

		static Vector2 MatrixInverse(Matrix4x4 m, Vector2 p)
		{
			float det = m.m00 * m.m11 - m.m01 * m.m10;
			if (det == 0f)
			{
				return p;
			}
			float x = p.x - m.m03;
			float y = p.y - m.m13;
			return new Vector2((m.m11 * x - m.m01 * y) / det, (m.m00 * y - m.m10 * x) / det);
		}

		internal static Vector2 ToLocal(Vector2 screenPoint)
		{
			Vector2 g = MatrixInverse(guiMatrix, screenPoint);
			Clip c = Top;
			return new Vector2(g.x - c.offset.x, g.y - c.offset.y);
		}

		static bool Hit(Rect rect)
		{
			Event e = Event.current;
			Vector2 g = MatrixInverse(guiMatrix, e.screenMousePosition);
			Clip c = Top;
			return c.rect.Contains(g) && rect.Contains(new Vector2(g.x - c.offset.x, g.y - c.offset.y));
		}

		static Rect Intersect(Rect a, Rect b)
		{
			float x0 = Math.Max(a.x, b.x);
			float y0 = Math.Max(a.y, b.y);
			float x1 = Math.Min(a.x + a.width, b.x + b.width);
			float y1 = Math.Min(a.y + a.height, b.y + b.height);
			return new Rect(x0, y0, Math.Max(0f, x1 - x0), Math.Max(0f, y1 - y0));
		}

		static void RecordControl(string kind, Rect position, GUIContent content, GUIStyle style, int id)
		{
			if (content == null)
			{
				content = new GUIContent();
			}
			GUIStyleState state = style.normal;
			bool over = Hit(position);
			if (id != 0 && GUIUtility.hotControl == id && over)
			{
				state = style.active;
			}
			else if (id != 0 && GUIUtility.keyboardControl == id)
			{
				state = style.focused;
			}
			else if (over && guiEnabled)
			{
				state = style.hover;
			}
			string extra = id != 0 && GUIUtility.keyboardControl == id ? "focused" : null;
			if (content.image != null)
			{
				extra = Join(extra, "image=" + TextureName(content.image));
			}
			if (!guiEnabled)
			{
				extra = Join(extra, "disabled");
			}
			float alpha = guiColor.a;
			if (state.background == null && string.IsNullOrEmpty(content.text) == false)
			{
				alpha *= state.textColor.a;
			}
			Record(kind, position, content.text, state.background, extra, alpha);
		}

		static string Join(string a, string b)
		{
			return a == null ? b : a + " " + b;
		}

		/// <summary>
		/// Nothing is rendered: each draw still visible after the clip and the GUI matrix becomes
		/// one text line in drawn, which HostDescribeLastRepaint later returns; outside a Repaint
		/// dispatch drawn is null and the draw is dropped.
		/// </summary>
		static void Record(string kind, Rect position, string text, Texture texture, string extra, float alpha)
		{
			if (drawn == null)
			{
				return;
			}
			Clip c = Top;
			Rect g = new Rect(position.x + c.offset.x, position.y + c.offset.y, position.width, position.height);
			Rect visible = Intersect(c.rect, g);
			if (g.width > 0f && g.height > 0f && (visible.width <= 0f || visible.height <= 0f))
			{
				return;
			}
			Vector2 p0 = MatrixApply(guiMatrix, new Vector2(g.x, g.y));
			Vector2 p1 = MatrixApply(guiMatrix, new Vector2(g.x + g.width, g.y));
			Vector2 p2 = MatrixApply(guiMatrix, new Vector2(g.x, g.y + g.height));
			Vector2 p3 = MatrixApply(guiMatrix, new Vector2(g.x + g.width, g.y + g.height));
			float x0 = Math.Min(Math.Min(p0.x, p1.x), Math.Min(p2.x, p3.x));
			float y0 = Math.Min(Math.Min(p0.y, p1.y), Math.Min(p2.y, p3.y));
			float x1 = Math.Max(Math.Max(p0.x, p1.x), Math.Max(p2.x, p3.x));
			float y1 = Math.Max(Math.Max(p0.y, p1.y), Math.Max(p2.y, p3.y));
			if (x1 < 0f || y1 < 0f || x0 > Screen.width || y0 > Screen.height)
			{
				return;
			}
			drawn.Add(Describe(kind, new Rect(x0, y0, x1 - x0, y1 - y0), text, texture, extra, alpha));
		}

		internal static string Describe(string kind, Rect r, string text, Texture texture, string extra, float alpha)
		{
			string line = kind + " (" + Num(r.x) + "," + Num(r.y) + "," + Num(r.width) + "," + Num(r.height) + ")";
			if (!string.IsNullOrEmpty(text))
			{
				line += " \"" + text.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n") + "\"";
			}
			if (texture != null)
			{
				line += " " + TextureName(texture);
			}
			if (extra != null)
			{
				line += " " + extra;
			}
			if (alpha != 1f)
			{
				line += " alpha=" + alpha.ToString("0.##", CultureInfo.InvariantCulture);
			}
			return line;
		}

		static string TextureName(Texture t)
		{
			return string.IsNullOrEmpty(t.name) ? "<" + t.width + "x" + t.height + ">" : t.name;
		}

		static string Num(float v)
		{
			return ((float)Math.Round(v, 1)).ToString(CultureInfo.InvariantCulture);
		}

		internal static void QueueEvent(Event e)
		{
			queue.Add(e);
		}

		/// <summary>
		/// Unity has no such member; it puts every static GUI value, GUIUtility's state and the
		/// cursor flag back to their start values.
		/// </summary>
		public static void HostReset()
		{
			queue.Clear();
			owners = new ConditionalWeakTable<object, Owner>();
			ownerCount = 0;
			currentOwner = null;
			clips.Clear();
			defaultSkin = GUISkin.CreateDefault();
			currentSkin = null;
			guiColor = Color.white;
			guiEnabled = true;
			guiMatrix = Matrix4x4.identity;
			drawn = null;
			lastRepaint = new List<string>();
			Event.current = null;
			GUIUtility.Reset();
			Screen.showCursor = true;
		}

		/// <summary>
		/// Unity has no such member; each call plays one frame of OnGUI, sending a Layout event,
		/// every event queued since the last call, then Repaint, and clearing hotControl after each
		/// mouse up.
		/// </summary>
		public static void HostRunFrame(IList<KeyValuePair<object, Action>> callbacks)
		{
			List<Event> events = new List<Event>();
			events.Add(new Event(EventType.Layout, Input.GuiMouse));
			events.AddRange(queue);
			queue.Clear();
			events.Add(new Event(EventType.Repaint, Input.GuiMouse));
			foreach (Event e in events)
			{
				Dispatch(e, callbacks);
				if (e.rawType == EventType.MouseUp)
				{
					if (e.type != EventType.Used && e.button == 1)
					{
						Event context = new Event(EventType.ContextClick, e.screenMousePosition);
						context.button = 1;
						context.clickCount = e.clickCount;
						Dispatch(context, callbacks);
					}
					GUIUtility.hotControl = 0;
				}
			}
			Event.current = null;
		}

		static void Dispatch(Event e, IList<KeyValuePair<object, Action>> callbacks)
		{
			bool input = e.type != EventType.Layout && e.type != EventType.Repaint;
			List<KeyValuePair<Owner, Action>> order = new List<KeyValuePair<Owner, Action>>();
			foreach (KeyValuePair<object, Action> cb in callbacks)
			{
				order.Add(new KeyValuePair<Owner, Action>(OwnerOf(cb.Key), cb.Value));
			}
			order = input ? order.OrderBy(o => o.Key.depth).ToList() : order.OrderByDescending(o => o.Key.depth).ToList();
			if (e.type == EventType.Repaint)
			{
				drawn = new List<string>();
				GUIElement.DrawAll(drawn);
			}
			foreach (KeyValuePair<Owner, Action> o in order)
			{
				if (input && e.type == EventType.Used)
				{
					break;
				}
				Event.current = e;
				currentOwner = o.Key;
				controlCounter = 0;
				nextControlName = null;
				clips.Clear();
				currentSkin = null;
				guiColor = Color.white;
				guiEnabled = true;
				guiMatrix = Matrix4x4.identity;
				try
				{
					o.Value();
				}
				catch (Exception ex)
				{
					Debug.LogException(ex);
				}
				currentOwner = null;
				clips.Clear();
			}
			if (e.type == EventType.Repaint)
			{
				lastRepaint = drawn;
				drawn = null;
			}
		}

		static Owner OwnerOf(object key)
		{
			Owner owner;
			if (!owners.TryGetValue(key, out owner))
			{
				owner = new Owner();
				ownerCount++;
				owner.idBase = ownerCount * 100000;
				owners.Add(key, owner);
			}
			return owner;
		}

		public static string HostDescribeLastRepaint()
		{
			return string.Join("\n", lastRepaint);
		}
	}
}
