// Stand-in for the Unity engine: GUILayout, controls stacked top to bottom in the current area.
namespace UnityEngine
{
	public sealed class GUILayoutOption
	{
	}

	public static class GUILayout
	{
		public static bool Button(GUIContent content, GUIStyle style, params GUILayoutOption[] options)
		{
			return GUI.Button(GUI.LayoutRect(content, style), content, style);
		}

		public static string TextField(string text, params GUILayoutOption[] options)
		{
			GUIStyle style = GUI.skin.textField;
			return GUI.TextField(GUI.LayoutRect(new GUIContent(text), style), text, -1, style);
		}
	}
}
