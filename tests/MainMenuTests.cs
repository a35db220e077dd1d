/*
 * Runs the start menu, the in-game menu, the save and load screens and the settings end to end by
 * clicking at fixed GUI points. Each test then asserts on the described screen, the loaded level,
 * the save files on disk or the stored preferences. Every test gets its own temporary
 * persistent-data folder, set before the game restarts, so saved games and settings never carry
 * from one test into another. Small helpers wrap the click sequences that recur: a new game, the
 * save-name prompt and clearing the name field. SaveFiles reads the folder back so a test can
 * check what saving and deleting did on disk.
 */
using System;
using System.IO;
using System.Linq;
using Melnoro;
using Player;
using UnityEngine;
using Xunit;

namespace Tests
{
	// The start menu, the in-game menu, settings and save games, driven by clicks at the menu's GUI points (1920x1080).
	public class MainMenuTests
	{
		/// <summary>
		/// xUnit builds a new instance for every test, so the Guid gives each test a fresh, empty
		/// folder.
		/// </summary>
		private readonly string dataPath;

		public MainMenuTests()
		{
			dataPath = Path.Combine(Path.GetTempPath(), "mainmenu-tests-" + Guid.NewGuid().ToString("N"));
			// This must be set before Restart so the game reads settings from this folder and
			// writes save files into it.
			EngineHost.PersistentDataPath = dataPath;
			Restart();
		}

		private static void Restart()
		{
			Scenes.Start();
			// Half a second lets the start menu appear before the first click.
			EngineHost.Run(0.5f);
		}

		private static void StartNewGame()
		{
			EngineHost.Click(425, 460);
			// The 3.5 seconds cover the fade and the level load. The first test shows the start
			// scene is still loaded after only one second.
			EngineHost.Run(3.5f);
		}

		// In a level: opens the save screen with F5, clicks Save and, with no row selected, the name prompt appears.
		private static void OpenNamePrompt()
		{
			EngineHost.Key("F5");
			EngineHost.Click(980, 349);
		}

		private static void ClearName()
		{
			EngineHost.Click(960, 503);
			// The default name "First Level" has 11 characters, so twelve Backspaces are enough to
			// empty the field.
			for (int i = 0; i < 12; i++)
			{
				EngineHost.Key("Backspace");
			}
		}

		/// <summary>
		/// Returns the .sav names without extension, sorted, for example "001_First Level", so
		/// tests can compare them with a plain array.
		/// </summary>
		private string[] SaveFiles()
		{
			string[] names = Directory.GetFiles(dataPath, "*.sav");
			for (int i = 0; i < names.Length; i++)
			{
				names[i] = Path.GetFileNameWithoutExtension(names[i]);
			}
			Array.Sort(names);
			return names;
		}

		[Fact]
		public void StartMenuNewGameFadesThenLoadsFirstLevelWithoutDuplicatingLayers()
		{
			// The children of the Gameplay object are counted before the load. An equal count
			// afterwards shows that loading the level added no second set of layers.
			int layers = Enumerable.Count(Enumerable.Cast<Transform>(GameObject.Find("Gameplay").transform));

			EngineHost.Click(425, 460);
			EngineHost.Run(1f);
			// One second into the fade the start scene is still the loaded level.
			Assert.Equal(Scenes.StartScene, Application.loadedLevelName);
			EngineHost.Run(2.5f);

			Assert.Equal(Scenes.FirstLevel, Application.loadedLevelName);
			Assert.Equal(Scenes.StartScene, PosScript.GlobalContext.Get<string>("PreviousScene"));
			Assert.Equal(Scenes.FirstLevel, PosScript.GlobalContext.Get<string>("CurrentScene"));
			Assert.Equal(layers, Enumerable.Count(Enumerable.Cast<Transform>(GameObject.Find("Gameplay").transform)));
			Assert.DoesNotContain("\"New Game\"", EngineHost.DescribeScreen());
		}

		[Fact]
		public void StartMenuOpensLoadAndSettingsAndQuitAsksFirst()
		{
			EngineHost.Click(425, 518);
			Assert.Contains("\"Load\"", EngineHost.DescribeScreen());
			// Each menu screen is closed again by a click on its close point before the next
			// button is tried.
			EngineHost.Click(1567, 197);
			EngineHost.Click(425, 577);
			Assert.Contains("\"Gameplay\"", EngineHost.DescribeScreen());
			EngineHost.Click(1047, 197);

			EngineHost.Click(425, 635);
			Assert.Contains("\"Quit the game?\"", EngineHost.DescribeScreen());
			// This button dismisses the prompt without quitting. The one at 873 confirms, and only
			// that sets QuitRequested.
			EngineHost.Click(1047, 577);
			Assert.False(EngineHost.QuitRequested);
			Assert.DoesNotContain("\"Quit the game?\"", EngineHost.DescribeScreen());
			EngineHost.Click(425, 635);
			EngineHost.Click(873, 577);
			Assert.True(EngineHost.QuitRequested);
		}

		[Fact]
		public void InGameMenuOpensWithEscapeOrMenuBarAndReturnsToGame()
		{
			StartNewGame();
			EngineHost.Key("Escape");
			Assert.Contains("\"Return to Game\"", EngineHost.DescribeScreen());
			EngineHost.Click(425, 458);
			Assert.DoesNotContain("\"Return to Game\"", EngineHost.DescribeScreen());

			EngineHost.Click(60, 40);
			Assert.Contains("\"Return to Game\"", EngineHost.DescribeScreen());
			EngineHost.Key("Escape");
			Assert.DoesNotContain("\"Return to Game\"", EngineHost.DescribeScreen());
		}

		[Fact]
		public void SavesUnderTwoNamesListsNewestFirstWithoutAutosavesAndDeletesAfterPrompt()
		{
			StartNewGame();
			EngineHost.Key("Escape");
			EngineHost.Click(425, 516);
			EngineHost.Click(980, 349);
			Assert.Contains("TextField (699.5,482.5,521,42.4) \"First Level\"", EngineHost.DescribeScreen());
			// The first save keeps the suggested name and gets the number 001. The second, named
			// "Pier", gets 002 and writes a .png next to its .sav.
			EngineHost.Click(960, 577);
			EngineHost.Run(0.5f);
			OpenNamePrompt();
			ClearName();
			EngineHost.Type("Pier");
			EngineHost.Click(960, 577);
			EngineHost.Run(0.5f);
			Assert.Equal(new[] { "001_First Level", "002_Pier" }, SaveFiles());
			Assert.True(File.Exists(Path.Combine(dataPath, "002_Pier.png")));
			// A copy named like an autosave checks that the load list hides such files while they
			// stay on disk.
			File.Copy(Path.Combine(dataPath, "001_First Level.sav"), Path.Combine(dataPath, "AutoSave_FirstLevel.sav"));

			EngineHost.Key("F7");
			string screen = EngineHost.DescribeScreen();
			Assert.Contains("\"Load Game\"", screen);
			// The newer save, #002, must come before #001 in the list.
			Assert.True(screen.IndexOf("\"#002\"") < screen.IndexOf("\"#001\""));
			Assert.DoesNotContain("AutoSave", screen);

			EngineHost.Click(950, 537);
			Assert.Contains("<480x270>", EngineHost.DescribeScreen());
			EngineHost.Click(980, 419);
			Assert.Contains("\"Delete this saved game?\"", EngineHost.DescribeScreen());
			// Confirming the delete removes both the .sav and its .png and leaves the other files
			// alone.
			EngineHost.Click(873, 577);
			Assert.Equal(new[] { "002_Pier", "AutoSave_FirstLevel" }, SaveFiles());
			Assert.False(File.Exists(Path.Combine(dataPath, "001_First Level.png")));
		}

		[Fact]
		public void SavingOverAnExistingSaveAsksFirstAndKeepsItsNumber()
		{
			StartNewGame();
			OpenNamePrompt();
			EngineHost.Click(960, 577);
			EngineHost.Run(0.5f);

			EngineHost.Key("F5");
			EngineHost.Click(950, 495);
			EngineHost.Click(980, 349);
			Assert.Contains("\"Overwrite this saved game?\"", EngineHost.DescribeScreen());
			// Declining the overwrite closes the prompt without opening the name field.
			EngineHost.Click(1047, 577);
			Assert.DoesNotContain("TextField", EngineHost.DescribeScreen());

			EngineHost.Click(980, 349);
			EngineHost.Click(873, 577);
			// After the overwrite is confirmed, the name prompt offers the existing save's name.
			// Saving with it keeps the single 001 file instead of adding 002.
			Assert.Contains("\"First Level\"", EngineHost.DescribeScreen());
			EngineHost.Click(960, 577);
			EngineHost.Run(0.5f);
			Assert.Equal(new[] { "001_First Level" }, SaveFiles());
		}

		[Fact]
		public void EmptySaveNameSavesNothingAndKeepsThePromptOpen()
		{
			StartNewGame();
			OpenNamePrompt();
			ClearName();
			EngineHost.Click(960, 577);

			// With an empty name no file is written, and the focused text field shows the prompt
			// is still waiting.
			Assert.Empty(SaveFiles());
			Assert.Contains("TextField (699.5,482.5,521,42.4) focused", EngineHost.DescribeScreen());
		}

		[Fact]
		public void LoadInTheNextStartRestoresWhatWasSavedAndANewGameIsNotLoadedFromSave()
		{
			StartNewGame();
			GameObject music = new GameObject("Music");
			UnityEngine.Object.DontDestroyOnLoad(music);
			music.AddComponent<AudioSource>();
			music.AddComponent<VolumeSetter>().FadeMultiplier = 0.25f;
			PosScript.GlobalContext.Set("Inventory_Phone_Notes_Content", "Meet Dad");
			PosScript.AddHintPage("hint-door", 3, 1);
			PosScript.SwitchInventoryBag(2);
			PosRueSaveElements.Create().SaveElements.hintsEnabled = true;
			OpenNamePrompt();
			EngineHost.Click(960, 577);
			EngineHost.Run(0.5f);

			// After the restart every value is set to something different from what was saved.
			// Only a load that restores each one can make the assertions pass. A new Music object
			// is created because the restart resets the engine.
			Restart();
			music = new GameObject("Music");
			UnityEngine.Object.DontDestroyOnLoad(music);
			music.AddComponent<AudioSource>();
			VolumeSetter volume = music.AddComponent<VolumeSetter>();
			PosScript.GlobalContext.Set("Inventory_Phone_Notes_Content", "Meet Dad at noon");
			PosScript.AddHintPage("hint-phone", 2, 0);
			PosScript.SwitchInventoryBag(1);
			PosRueSaveElements.Create().SaveElements.hintsEnabled = false;
			EngineHost.Click(425, 518);
			EngineHost.Click(950, 495);
			EngineHost.Click(980, 349);
			EngineHost.Run(2f);

			Assert.Equal(Scenes.FirstLevel, Application.loadedLevelName);
			Assert.Equal("Meet Dad", PosScript.GetGlobalString("Inventory_Phone_Notes_Content", null));
			HintPage page = Assert.Single(PosScript.GetHintBook());
			Assert.Equal("hint-door", page.uuid);
			Assert.Equal(1, page.GetTotalRevealedAnswers());
			Assert.Equal(2, PosScript.GetCurrentInventoryBag());
			Assert.True(PosRueSaveElements.Create().SaveElements.hintsEnabled);
			Assert.Equal(0.25f, volume.FadeMultiplier);
			Assert.True(PosScript.LoadedFromSave);

			// New Game from the in-game menu, confirmed with Yes, must clear the loaded-from-save
			// flag and the saved notes string.
			EngineHost.Key("Escape");
			EngineHost.Click(425, 400);
			EngineHost.Click(847, 587);
			EngineHost.Run(3.5f);
			Assert.False(PosScript.LoadedFromSave);
			Assert.Equal("", PosScript.GetGlobalString("Inventory_Phone_Notes_Content", null));
		}

		[Fact]
		public void LoadingASavePutsEricaBackWhereSheWasSaved()
		{
			StartNewGame();
			LevelComponentTests.ClickWorld(new Vector3(2f, 0f, 2f));
			EngineHost.Run(4f);
			Vector3 saved = GameObject.Find("Erica").transform.position;
			OpenNamePrompt();
			EngineHost.Click(960, 577);
			EngineHost.Run(0.5f);
			LevelComponentTests.ClickWorld(new Vector3(-3f, 0f, -1f));
			EngineHost.Run(4f);
			// The object has to move more than 3 units away so that equality after the load proves
			// the position came from the save.
			Assert.True(Vector3.Distance(saved, GameObject.Find("Erica").transform.position) > 3f);

			EngineHost.Key("F7");
			EngineHost.Click(950, 495);
			EngineHost.Click(980, 349);
			EngineHost.Run(2f);

			Assert.Equal(saved, GameObject.Find("Erica").transform.position);
		}

		[Fact]
		public void TheMusicSliderSetsTheVolumeOfTheLevelsMusic()
		{
			StartNewGame();
			AudioSource music = GameObject.Find("MainTrack").audio;
			Assert.True(music.isPlaying);
			float full = music.volume;
			EngineHost.Key("Escape");
			EngineHost.Click(425, 633);
			EngineHost.Click(600, 313);
			// The click at x 737.33 on the slider's row must give half of the volume that was
			// measured before, to three decimals.
			EngineHost.Click(737.33f, 509);
			EngineHost.Run(0.1f);

			Assert.Equal(full / 2, music.volume, 3);
		}

		[Fact]
		public void SettingsAreStoredAndAppliedWhenTheGameStartsAgain()
		{
			EngineHost.Click(425, 577);
			EngineHost.Click(578, 430);
			EngineHost.Click(642, 509);
			EngineHost.Click(642, 587);
			EngineHost.Click(600, 313);
			// These clicks switch several settings, including the language, to values that differ
			// from the defaults. The German heading confirms that the language change took effect
			// at once.
			EngineHost.Click(737, 509);
			EngineHost.Click(770, 313);
			EngineHost.Click(730, 430);
			EngineHost.Click(420, 313);
			EngineHost.Click(586, 665);
			Assert.Contains("\"Einstellungen\"", EngineHost.DescribeScreen());

			// Anti-aliasing is set to 0 before the restart, so reading 4 afterwards proves the
			// stored setting was applied at startup.
			QualitySettings.antiAliasing = 0;
			Restart();

			Assert.Equal(4, QualitySettings.antiAliasing);
			Assert.Contains("\"Neues Spiel\"", EngineHost.DescribeScreen());
			Assert.False(PosPrefsManager.GetGameplayHints());
			Assert.False(PosPrefsManager.GetGameplaySubtitles());
			Assert.False(PosPrefsManager.GetGameplayTutorials());
			Assert.InRange(PosPrefsManager.GetAudioMusic(), 0.3f, 0.7f);
			Assert.Equal(1f, PosPrefsManager.GetAudioMaster());
		}
	}
}
