using Player;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class TranslationTests
	{
		[Fact]
		public void TranslatedTextAndFallbacks()
		{
			ScriptNodeTests.StartLevel();
			Assert.Equal(new[] { "eng" }, PosTranslator.GetLanguageKeys());
			Assert.Equal("English", PosTranslator.GetLanguage("eng"));
			Assert.Equal("Quit", PosTranslator.GetValue("gui_mainmenu_quit"));
			Assert.Equal("No_Such_Key", PosTranslator.GetValue("No_Such_Key"));
			Assert.Null(PosTranslator.GetValue("No_Such_Key", null));

			GameObject text = new GameObject("New_Game");
			text.transform.position = new Vector3(0.5f, 0.5f, 0f);
			text.AddComponent<GUIText>();
			text.AddComponent<GUITextSetter>().TranslationPrefix = "GUI_MainMenu_";
			GameObject missing = new GameObject("Not_Translated");
			missing.AddComponent<GUIText>();
			missing.AddComponent<GUITextSetter>().TranslationPrefix = "GUI_";
			GameObject area = new GameObject("Settings");
			area.transform.position = new Vector3(0.5f, 0.5f, 0f);
			area.transform.localScale = new Vector3(0.4f, 0.2f, 1f);
			area.AddComponent<GUITexture>();
			area.AddComponent<GUITextAreaSetter>().TranslationPrefix = "GUI_MainMenu_";
			EngineHost.Run(0.1f);
			Assert.Equal("New Game", text.guiText.text);
			Assert.Equal("GUI_Not_Translated", missing.guiText.text);
			Assert.Contains("\"Settings\"", EngineHost.DescribeScreen());

			// A language with no dictionary shows every key as it is.
			PosPrefsManager.SetGameplayLanguage("xyz");
			PosTranslator.Refresh();
			EngineHost.Run(0.1f);
			Assert.Equal("GUI_MainMenu_New_Game", text.guiText.text);
			PosPrefsManager.SetGameplayLanguage("eng");
			PosTranslator.Refresh();
		}
	}
}
