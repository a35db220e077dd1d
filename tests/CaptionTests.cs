using Melnoro.LogicManager;
using Melnoro.Ui;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class CaptionTests
	{
		private static Rect? TextRect(string text)
		{
			foreach (string line in EngineHost.DescribeScreen().Split('\n'))
			{
				if (line.StartsWith("Label") && line.Contains("\"" + text + "\""))
				{
					string[] n = line.Substring(line.IndexOf('(') + 1, line.IndexOf(')') - line.IndexOf('(') - 1).Split(',');
					return new Rect(float.Parse(n[0]), float.Parse(n[1]), float.Parse(n[2]), float.Parse(n[3]));
				}
			}
			return null;
		}

		[Fact]
		public void DisplaySlidesTheBoxInAndHideSlidesItOut()
		{
			ScriptNodeTests.StartLevel();
			ICaption caption = LogicManager.InterfaceManager.Caption;
			caption.Display("line-1", "  Erica: Hello there  ", Color.black, false);
			// The box starts below the screen's bottom and slides up until the text is on screen.
			EngineHost.Run(0.1f);
			Assert.Null(TextRect("Erica: Hello there"));
			EngineHost.Run(1.5f);
			Rect shown = TextRect("Erica: Hello there").Value;
			Assert.True(shown.yMax <= Screen.height);
			// The style file's 18 px at 1080 with 5 px padding and the Rue caption's 200 px left margin.
			Assert.True(shown.height >= 18 + 10);
			Assert.True(shown.x > 200);

			caption.Hide("another-line");
			EngineHost.Run(0.5f);
			Assert.Equal(shown, TextRect("Erica: Hello there").Value);
			caption.Hide();
			EngineHost.Run(1.5f);
			Assert.Null(TextRect("Erica: Hello there"));

			// Lines with audio show only while subtitles are on.
			PosPrefsManager.SetGameplaySubtitles(false);
			caption.Display("line-2", "Spoken", Color.black, true);
			EngineHost.Run(0.5f);
			Assert.Null(TextRect("Spoken"));
			PosPrefsManager.SetGameplaySubtitles(true);
			EngineHost.Run(0.1f);
			Assert.NotNull(TextRect("Spoken"));
			caption.InstantHide();
			EngineHost.Run(0.1f);
			Assert.Null(TextRect("Spoken"));
		}
	}
}
