// Stand-in for the Unity engine: TextEditor, the caret state of the focused text field or area.
namespace UnityEngine
{
	public class TextEditor
	{
		public Vector2 graphicalCursorPos;
		internal string text;
		internal int cursorIndex;
	}
}
