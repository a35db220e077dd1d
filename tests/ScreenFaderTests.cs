using Melnoro.LogicManager;
using Melnoro.Ui;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class ScreenFaderTests
	{
		[Fact]
		public void FadesOutAndIn()
		{
			ScriptNodeTests.StartLevel();
			IScreenFader fader = LogicManager.InterfaceManager.ScreenFader;
			EngineHost.Run(1.2f);
			Assert.True(fader.IsFadedIn());

			// Each fade takes its duration, however many GUI passes a frame has.
			fader.FadeOut(0.5f);
			Assert.False(fader.IsFadedOut());
			EngineHost.Run(0.7f);
			Assert.True(fader.IsFadedOut());
			Assert.Contains("Texture (0,0,1920,1080)", EngineHost.DescribeScreen());
			fader.FadeIn(new Color(1f, 0f, 0f), 0.5f);
			EngineHost.Run(0.35f);
			Assert.False(fader.IsFadedIn());
			EngineHost.Run(0.5f);
			Assert.True(fader.IsFadedIn());
			Assert.DoesNotContain("Texture (0,0,1920,1080)", EngineHost.DescribeScreen());

			// A partial fade stops at its alpha; a zero duration jumps at once.
			fader.FadeOut(Color.white, 0.3f, 0.5f);
			EngineHost.Run(0.5f);
			Assert.True(fader.IsFadedOut());
			fader.FadeIn(Color.black, 0f);
			Assert.True(fader.IsFadedIn());
		}

		[Fact]
		public void AFadeAskedBeforeTheFirstGuiPassIsKept()
		{
			ScriptNodeTests.FreshStart();
			IScreenFader fader = LogicManager.InterfaceManager.ScreenFader;
			fader.FadeOut(Color.white, 0.5f);
			EngineHost.Run(0.7f);
			Assert.True(fader.IsFadedOut());
		}
	}
}
