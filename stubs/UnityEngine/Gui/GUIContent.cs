// Stand-in for the Unity engine: GUIContent, the text and image a control shows.
namespace UnityEngine
{
	public class GUIContent
	{
		public string text;
		public Texture image;

		public GUIContent()
		{
			text = string.Empty;
		}

		public GUIContent(string text)
		{
			this.text = text;
		}

		public GUIContent(Texture image)
		{
			text = string.Empty;
			this.image = image;
		}
	}
}
