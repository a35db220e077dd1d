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
			ScriptNodeTests.FreshStart();
			EngineHost.Run(1f);

			string screen = EngineHost.DescribeScreen();
			Assert.Contains("New Game", screen);
			Assert.Contains("Load Game", screen);
			Assert.Contains("Settings", screen);
			Assert.Contains("Quit", screen);
		}

		[Fact]
		public void NewGameLoadsTheFirstLevelAndAStartAgainShowsTheStartMenu()
		{
			Scenes.Start();
			EngineHost.Run(0.5f);
			EngineHost.Click(420, 460);
			EngineHost.Run(3.5f);
			Assert.Equal(Scenes.FirstLevel, Application.loadedLevelName);

			StartSceneShowsStartMenu();
		}
	}
}
