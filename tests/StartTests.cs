using Player;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	public class StartTests
	{
		[Fact]
		public void StartSceneShowsStartMenu()
		{
			FreshStart.Start();
			EngineHost.Run(1f);

			string screen = EngineHost.DescribeScreen();
			Assert.Contains("New Game", screen);
			Assert.Contains("Load Game", screen);
			Assert.Contains("Settings", screen);
			Assert.Contains("Quit", screen);
		}
	}
}
