// Stand-in for the Unity engine: text/byte assets and fonts loaded from the resources folder.
using System.IO;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		private readonly byte[] data;

		internal TextAsset(string name, byte[] data)
		{
			this.name = name;
			this.data = data;
		}

		public byte[] bytes
		{
			get { return (byte[])data.Clone(); }
		}

		public string text
		{
			get { return new StreamReader(new MemoryStream(data), System.Text.Encoding.UTF8, true).ReadToEnd(); }
		}
	}

	public sealed class Font : Object
	{
		internal Font(string name)
		{
			this.name = name;
		}
	}
}
