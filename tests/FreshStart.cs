using System.Reflection;
using Melnoro.Config;
using Melnoro.LogicManager;
using Player;

namespace Tests
{
	// Test helper: starts the game as a new process does. The world is static, so the interface manager that an earlier
	// test set up (and EngineHost.Reset destroyed) is dropped from the game's caches first.
	internal static class FreshStart
	{
		public static void Start()
		{
			typeof(LogicManager).GetField("ui", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			typeof(GameSetup).GetField("interfaceManager", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(GameSetup.Instance, null);
			Scenes.Start();
		}
	}
}
