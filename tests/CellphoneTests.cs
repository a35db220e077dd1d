/*
 * Drives the phone through screen clicks and checks three kinds of evidence: labels and textures
 * in the text of EngineHost.DescribeScreen, the subroutine names the game prints to the console,
 * and globals or save data read back directly. Each test gets a fresh instance, so the constructor
 * starts the scenes, enters the first level and turns on console capture before any test body
 * runs, and Dispose puts the old writer back. OpenPhoneAt is the usual first step, and most later
 * clicks assume the phone stays open between them. Save tests write a save named phone, change
 * state, then Load it and compare.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Melnoro;
using Melnoro.LogicManager;
using Player;
using UnityEngine;
using Xunit;

namespace Tests
{
	// The phone and the menu bar in the first level, clicked at the GUI points that `screen` shows at 1920x1080.
	public class CellphoneTests : IDisposable
	{
		/// <summary>
		/// X positions of the three buttons on the phone's bottom bar, and the bar's y; passing
		/// Exit to OpenPhoneAt opens the phone and closes it in one call.
		/// </summary>
		private const float Exit = 805, Home = 960, Back = 1115, BarY = 898;

		/// <summary>
		/// Collects everything written to Console during a test, start-up output included, since it
		/// is installed before Scenes.Start; LastSubroutine reads it.
		/// </summary>
		private readonly StringWriter log = new StringWriter();
		private readonly TextWriter console = Console.Out;

		public CellphoneTests()
		{
			// Points saves at a folder under the temp path, created up front so the folder exists
			// before any save is written there.
			EngineHost.PersistentDataPath = Path.Combine(Path.GetTempPath(), "cellphone-tests");
			Directory.CreateDirectory(EngineHost.PersistentDataPath);
			Console.SetOut(log);
			Scenes.Start();
			EngineHost.Run(2f);
			EngineHost.Click(420, 460);
			EngineHost.Run(3f);
		}

		public void Dispose()
		{
			Console.SetOut(console);
		}

		private static string Screen
		{
			get { return EngineHost.DescribeScreen(); }
		}

		private string LastSubroutine
		{
			get
			{
				// The log is never cleared, so this gives the last subroutine logged in the whole
				// test, which may come from an earlier click if the latest ran none; a line
				// "Subroutine Phone_Exit" gives Phone_Exit, and no match at all gives null.
				MatchCollection calls = Regex.Matches(log.ToString(), "Subroutine (\\w+)");
				return calls.Count == 0 ? null : calls[calls.Count - 1].Groups[1].Value;
			}
		}

		private string ClickRuns(float x, float y)
		{
			EngineHost.Click(x, y);
			return LastSubroutine;
		}

		private static void OpenPhoneAt(float x, float y)
		{
			// (180,40) is the menu bar's phone button; the second click lands on an app of the
			// phone's main screen.
			EngineHost.Click(180, 40);
			EngineHost.Click(x, y);
		}

		private static PosRueSaveElementsObject SaveElements
		{
			// The cast throws InvalidCastException if the interface manager holds save elements of
			// another type.
			get { return ((PosRueSaveElements)LogicManager.InterfaceManager.CustomSaveElements).SaveElements; }
		}

		private static void Load()
		{
			LogicManager.InterfaceManager.MainMenu.Load("phone");
			// Three seconds let the load finish before the test reads state or clicks again.
			EngineHost.Run(3f);
		}

		[Fact]
		public void MenuBarOpensPhoneAndHotspotsShowWhileHeld()
		{
			EngineHost.Move(300, 40);
			// Hotspot labels show only while the mouse is held on the menu bar, so the checks sit
			// between Press and Release.
			EngineHost.Press("Mouse0");
			Assert.Contains("\"Front door\"", Screen);
			EngineHost.Release("Mouse0");
			Assert.DoesNotContain("\"Front door\"", Screen);

			EngineHost.Click(180, 40);
			Assert.Contains("Phone_Interface-Main_ContactsButton", Screen);
		}

		[Fact]
		public void HomeBackExitAndClickOutsideRunPhoneExit()
		{
			OpenPhoneAt(787, 363);
			Assert.Contains("\"Mom\"", Screen);
			EngineHost.Click(Back, BarY);
			Assert.Contains("\"Message Dad\"", Screen);
			// Opens another app so that Home is checked from inside an app, not only from the main
			// screen.
			EngineHost.Click(1132, 536);
			EngineHost.Click(Home, BarY);
			Assert.Contains("\"Message Dad\"", Screen);

			// A click outside the phone closes it and runs the same Phone_Exit subroutine as the
			// Exit button.
			EngineHost.Click(300, 600);
			Assert.DoesNotContain("Phone_Interface-Skin", Screen);
			Assert.Equal("Phone_Exit", LastSubroutine);

			OpenPhoneAt(Exit, BarY);
			Assert.DoesNotContain("Phone_Interface-Skin", Screen);
		}

		[Fact]
		public void CalendarRunsItsFalseSubroutineUntilItsVariableIsOn()
		{
			OpenPhoneAt(1132, 363);
			Assert.Equal("Phone_Calendar_Locked", LastSubroutine);
			Assert.DoesNotContain("\"Sun\"", Screen);

			// Setting the global is enough; the same click on the still open phone now runs the
			// other subroutine.
			PosScript.GlobalContext.Set("Phone_Calendar_Unlocked", true);
			Assert.Equal("Phone_Calendar_Opened", ClickRuns(1132, 363));
			Assert.Contains("\"Sun\"", Screen);
		}

		[Fact]
		public void ContactIconLooksAndNameCalls()
		{
			OpenPhoneAt(787, 363);
			Assert.Equal("Phone_Look_Dad", ClickRuns(760, 322));
			Assert.Equal("Phone_Call_Dad", ClickRuns(827, 322));
		}

		[Fact]
		public void CallingMomOpensHerNewMessage()
		{
			OpenPhoneAt(787, 363);
			Assert.Equal("Phone_Call_Mom", ClickRuns(827, 232));
			Assert.Contains("\"New Message\"", Screen);
			Assert.Contains("Look up your new teacher!", Screen);
			// Calling this contact unlocks the people search as a side effect, the flag the
			// browser test sets by hand.
			Assert.True(PosScript.GetGlobalBool("Phone_Search_People_Unlocked"));
		}

		[Fact]
		public void BrowserSearchesAndKeepsItsStateInASave()
		{
			OpenPhoneAt(960, 363);
			Assert.Equal("Phone_NoSearchOptions", LastSubroutine);

			PosScript.GlobalContext.Set("Phone_Search_People_Unlocked", true);
			EngineHost.Click(960, 363);
			EngineHost.Click(760, 547);
			Assert.Equal("Phone_Search_People", ClickRuns(1190, 177));
			EngineHost.Click(766, 598);
			EngineHost.Click(1013, 598);
			Assert.Equal("Phone_NoSearchResults", ClickRuns(1190, 177));
			Assert.Contains("\"No results found.\"", Screen);

			// Back leaves the empty result so that a second pair of options can be chosen.
			EngineHost.Click(Back, BarY);
			EngineHost.Click(756, 632);
			EngineHost.Click(1018, 632);
			Assert.Equal("Phone_Search_Found", ClickRuns(1190, 177));
			Assert.Equal("Phone_Search_Result_Teacher", ClickRuns(840, 567));
			Assert.Contains("Phone_Interface-Browser_Result_Teacher", Screen);

			SaveGame.Save("phone");
			EngineHost.Click(Back, BarY);
			// Three Backs empty browserSearchIndices in the live save elements; the later Load
			// must bring [1, 1] back from the save written before them.
			EngineHost.Click(Back, BarY);
			EngineHost.Click(Back, BarY);
			Assert.Empty(SaveElements.browserSearchIndices);
			EngineHost.Click(Exit, BarY);
			Load();
			Assert.Equal(new[] { 1, 1 }, SaveElements.browserSearchIndices);
			OpenPhoneAt(960, 363);
			Assert.Contains("\"Ms. Lane, Hill School\"", Screen);
		}

		[Fact]
		public void NotesKeepTheirTextInTheGlobal()
		{
			OpenPhoneAt(787, 536);
			EngineHost.Type("Door code 42");
			Assert.Equal("Door code 42", PosScript.GetGlobalString("Inventory_Phone_Notes_Content", null));
		}

		[Fact]
		public void HintSentTwiceRevealsBothAnswersAfterTheWait()
		{
			OpenPhoneAt(960, 536);
			Assert.Contains("\"Dad's messages give hints. Show them?\"", Screen);
			EngineHost.Click(870, 579);
			EngineHost.Click(900, 217);
			EngineHost.Click(850, 277);

			Assert.Equal("Phone_WaitForHint", ClickRuns(1140, 401));
			// Home leaves the app while the hint is being sent; the sending text still shows, and
			// 2.5 s of run time deliver the answer.
			EngineHost.Click(Home, BarY);
			Assert.Contains("\"Sending...\"", Screen);
			EngineHost.Run(2.5f);
			Assert.Contains("Look around for a key.", Screen);

			EngineHost.Click(1140, 475);
			EngineHost.Run(2.5f);
			Assert.Contains("Check under the mat.", Screen);
			// After the second answer no Send button is left.
			Assert.DoesNotContain("\"Send\"", Screen);
		}

		[Fact]
		public void RingtoneRunsItsSubroutineAndIsKeptInASave()
		{
			OpenPhoneAt(1132, 536);
			Assert.Equal("Phone_Ringtone_Default", ClickRuns(819, 420));
			Assert.Equal("Phone_Ringtone_LowTide", ClickRuns(819, 329));

			SaveGame.Save("phone");
			// Selecting another song updates selectedSong at once, so the value read after Load
			// can only come from the save.
			EngineHost.Click(819, 420);
			Assert.Equal("Harbor Band_Lighthouse", SaveElements.selectedSong);
			Load();
			Assert.Equal("Harbor Band_Low Tide", SaveElements.selectedSong);
		}

		[Fact]
		public void ExternalLinkWarnsThenOpensTheUrl()
		{
			OpenPhoneAt(787, 708);
			Assert.Equal("Phone_TSL_Clicked", LastSubroutine);
			Assert.Contains("\"This opens a website outside the game.\"", Screen);
			Assert.Equal("Phone_TSL_Cancel", ClickRuns(1050, 609));

			// The phone stays open after Cancel, so the link is clicked again without OpenPhoneAt.
			EngineHost.Click(787, 708);
			EngineHost.Click(870, 609);
			// Opening the link is seen only as an OpenURL line in the captured console output.
			Assert.Contains("OpenURL: http://www.game-site.example/", log.ToString());
		}
	}
}
