// Stand-in for the Unity engine: Screen, the size of the window (set by the host, default 1920x1080).
namespace UnityEngine
{
	public static class Screen
	{
		static int w = 1920;
		static int h = 1080;

		public static int width
		{
			get { return w; }
		}

		public static int height
		{
			get { return h; }
		}

		public static bool showCursor { get; set; } = true;

		public static void HostSetSize(int width, int height)
		{
			w = width;
			h = height;
		}
	}
}
