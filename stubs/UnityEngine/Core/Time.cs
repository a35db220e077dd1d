// Stand-in for the Unity engine: Time, where game time follows wall time frame by frame.
using System.Diagnostics;

namespace UnityEngine
{
	public static class Time
	{
		static Stopwatch clock = Stopwatch.StartNew();
		static double lastFrameWall;
		static float delta = 1f / 60f;
		static float smoothDelta = 1f / 60f;
		internal static float time;
		internal static int frameCount;

		public static float deltaTime
		{
			get { return delta; }
		}

		public static float smoothDeltaTime
		{
			get { return smoothDelta; }
		}

		public static float realtimeSinceStartup
		{
			get { return (float)clock.Elapsed.TotalSeconds; }
		}

		internal static double Wall
		{
			get { return clock.Elapsed.TotalSeconds; }
		}

		internal static void Advance()
		{
			double now = clock.Elapsed.TotalSeconds;
			float elapsed = (float)(now - lastFrameWall);
			lastFrameWall = now;
			// Delta never drops below 1/60 here, so fast frames speed game time; Unity reports the
			// measured frame time.
			delta = elapsed < 1f / 60f ? 1f / 60f : elapsed;
			smoothDelta = frameCount == 0 ? delta : smoothDelta + (delta - smoothDelta) * 0.2f;
			time += delta;
			frameCount++;
		}

		internal static void Reset()
		{
			clock.Restart();
			lastFrameWall = 0;
			delta = 1f / 60f;
			smoothDelta = 1f / 60f;
			time = 0f;
			frameCount = 0;
		}
	}
}
