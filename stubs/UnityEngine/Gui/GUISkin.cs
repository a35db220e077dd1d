// Stand-in for the Unity engine: GUISkin (the styles of the built-in controls) and GUISettings.
namespace UnityEngine
{
	public class GUISettings
	{
		public Color selectionColor = new Color(0.24f, 0.49f, 0.91f, 1f);
	}

	/// <summary>
	/// Unity's GUISkin derives from ScriptableObject; here it is a plain class, so it carries no
	/// object name or asset behaviour.
	/// </summary>
	public class GUISkin
	{
		public GUIStyle box;
		public GUIStyle button;
		public GUIStyle label;
		public GUIStyle textField;
		public GUIStyle textArea;
		public GUIStyle horizontalSlider;
		public GUIStyle horizontalSliderThumb;
		public GUIStyle horizontalScrollbar;
		public GUIStyle horizontalScrollbarThumb;
		public GUIStyle verticalScrollbar;
		public GUIStyle verticalScrollbarThumb;
		public GUIStyle scrollView;
		readonly GUISettings guiSettings = new GUISettings();

		public GUISettings settings
		{
			get { return guiSettings; }
		}

		internal static GUISkin CreateDefault()
		{
			GUISkin s = new GUISkin();
			Color text = new Color(0.9f, 0.9f, 0.9f, 1f);
			s.box = Make("box", text, TextAnchor.UpperCenter, false, 4, 4, 4, 4);
			s.button = Make("button", text, TextAnchor.MiddleCenter, false, 6, 6, 3, 3);
			s.label = Make("label", text, TextAnchor.UpperLeft, true, 2, 2, 1, 2);
			s.textField = Make("textfield", text, TextAnchor.UpperLeft, false, 3, 3, 3, 3);
			s.textArea = Make("textarea", text, TextAnchor.UpperLeft, true, 3, 3, 3, 3);
			s.horizontalSlider = Make("horizontalslider", text, TextAnchor.UpperLeft, false, 0, 0, 0, 0);
			s.horizontalSlider.fixedHeight = 12f;
			s.horizontalSliderThumb = Make("horizontalsliderthumb", text, TextAnchor.UpperLeft, false, 0, 0, 0, 0);
			s.horizontalSliderThumb.fixedWidth = 10f;
			s.horizontalSliderThumb.fixedHeight = 12f;
			s.horizontalScrollbar = Make("horizontalscrollbar", text, TextAnchor.UpperLeft, false, 0, 0, 0, 0);
			s.horizontalScrollbar.fixedHeight = 15f;
			s.horizontalScrollbarThumb = Make("horizontalscrollbarthumb", text, TextAnchor.UpperLeft, false, 0, 0, 0, 0);
			s.horizontalScrollbarThumb.fixedHeight = 13f;
			s.verticalScrollbar = Make("verticalscrollbar", text, TextAnchor.UpperLeft, false, 0, 0, 0, 0);
			s.verticalScrollbar.fixedWidth = 15f;
			s.verticalScrollbarThumb = Make("verticalscrollbarthumb", text, TextAnchor.UpperLeft, false, 0, 0, 0, 0);
			s.verticalScrollbarThumb.fixedWidth = 15f;
			s.scrollView = Make("scrollview", text, TextAnchor.UpperLeft, false, 0, 0, 0, 0);
			return s;
		}

		static GUIStyle Make(string name, Color text, TextAnchor alignment, bool wordWrap, int left, int right, int top, int bottom)
		{
			// Every state background stays null here, while Unity's built-in skin gives controls
			// such as button and box background textures; GUI.RecordControl's alpha rule therefore
			// always applies text colour alpha to non-empty text.
			GUIStyle st = new GUIStyle();
			st.styleName = name;
			st.normal.textColor = text;
			st.hover.textColor = Color.white;
			st.active.textColor = Color.white;
			st.focused.textColor = Color.white;
			st.alignment = alignment;
			st.wordWrap = wordWrap;
			st.padding = new RectOffset(left, right, top, bottom);
			return st;
		}
	}
}
