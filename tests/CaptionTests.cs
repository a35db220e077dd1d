using System.Linq;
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
			// The box image's 10-pixel side strips, its right half then its left half in drawing order,
			// go on the text's right and on its left.
			string[] strips = EngineHost.DescribeScreen().Split('\n').Where(line => line.StartsWith("Texture") && line.EndsWith("<10x1>")).ToArray();
			Assert.Equal(2, strips.Length);
			Assert.True(float.Parse(strips[0].Split('(', ',')[1]) >= shown.xMax - 1);
			Assert.True(float.Parse(strips[1].Split('(', ',')[1]) < shown.x);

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
