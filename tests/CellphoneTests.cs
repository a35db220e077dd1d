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
		private const float Exit = 805, Home = 960, Back = 1115, BarY = 898;

		private readonly StringWriter log = new StringWriter();
		private readonly TextWriter console = Console.Out;

		public CellphoneTests()
		{
			EngineHost.PersistentDataPath = Path.Combine(Path.GetTempPath(), "cellphone-tests");
			Directory.CreateDirectory(EngineHost.PersistentDataPath);
			Console.SetOut(log);
			FreshStart.Start();
			EngineHost.Run(2f);
			// The game's own reset of the script state and the save elements, which an earlier test changed.
			SaveGame.IsNewGame = true;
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
				MatchCollection calls = Regex.Matches(log.ToString(), "Subroutine (\\w+)");
				return calls.Count == 0 ? null : calls[calls.Count - 1].Groups[1].Value;
			}
		}

		private static void OpenPhoneAt(float x, float y)
		{
			EngineHost.Click(180, 40);
			EngineHost.Click(x, y);
		}

		private static PosRueSaveElementsObject SaveElements
		{
			get { return ((PosRueSaveElements)LogicManager.InterfaceManager.CustomSaveElements).SaveElements; }
		}

		private static void Load()
		{
			LogicManager.InterfaceManager.MainMenu.Load("phone");
			EngineHost.Run(3f);
		}

		[Fact]
		public void MenuBarOpensPhoneAndHotspotsShowWhileHeld()
		{
			EngineHost.Press(300, 40);
			Assert.Contains("\"Front door\"", Screen);
			EngineHost.Release();
			Assert.DoesNotContain("\"Front door\"", Screen);

			EngineHost.Click(180, 40);
			Assert.Contains("Phone_Interface-Main_ContactsButton", Screen);
		}

		[Fact]
		public void HomeBackExitAndClickOutsideRunPhoneExit()
		{
			OpenPhoneAt(787, 363);
			Assert.Contains("ContactsScreen_Header", Screen);
			EngineHost.Click(Back, BarY);
			Assert.Contains("MainScreen_Contacts", Screen);
			EngineHost.Click(1132, 536);
			EngineHost.Click(Home, BarY);
			Assert.Contains("MainScreen_Contacts", Screen);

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
			Assert.DoesNotContain("CalendarScreen_Sunday", Screen);

			PosScript.GlobalContext.Set("Phone_Calendar_Unlocked", true);
			EngineHost.Click(1132, 363);
			Assert.Equal("Phone_Calendar_Opened", LastSubroutine);
			Assert.Contains("CalendarScreen_Sunday", Screen);
		}

		[Fact]
		public void ContactIconLooksAndNameCalls()
		{
			OpenPhoneAt(787, 363);
			EngineHost.Click(760, 322);
			Assert.Equal("Phone_Look_Dad", LastSubroutine);
			EngineHost.Click(827, 322);
			Assert.Equal("Phone_Call_Dad", LastSubroutine);
		}

		[Fact]
		public void CallingMomOpensHerNewMessage()
		{
			OpenPhoneAt(787, 363);
			EngineHost.Click(827, 232);
			Assert.Equal("Phone_Call_Mom", LastSubroutine);
			Assert.Contains("NewMessageScreen_Header", Screen);
			Assert.Contains("Look up your new teacher!", Screen);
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
			EngineHost.Click(1190, 177);
			Assert.Equal("Phone_Search_People", LastSubroutine);
			EngineHost.Click(766, 598);
			EngineHost.Click(1013, 598);
			EngineHost.Click(1190, 177);
			Assert.Equal("Phone_NoSearchResults", LastSubroutine);
			Assert.Contains("BrowserScreen_NoSearchResults", Screen);

			EngineHost.Click(Back, BarY);
			EngineHost.Click(756, 632);
			EngineHost.Click(1018, 632);
			EngineHost.Click(1190, 177);
			Assert.Equal("Phone_Search_Found", LastSubroutine);
			EngineHost.Click(840, 567);
			Assert.Equal("Phone_Search_Result_Teacher", LastSubroutine);
			Assert.Contains("Phone_Interface-Browser_Result_Teacher", Screen);

			SaveGame.Save("phone");
			EngineHost.Click(Back, BarY);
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
			Assert.Contains("Hints_Warning_Body", Screen);
			EngineHost.Click(870, 579);
			EngineHost.Click(900, 217);
			EngineHost.Click(850, 277);

			EngineHost.Click(1140, 401);
			Assert.Equal("Phone_WaitForHint", LastSubroutine);
			EngineHost.Click(Home, BarY);
			Assert.Contains("HintsScreen_Sending", Screen);
			EngineHost.Run(2.5f);
			Assert.Contains("Look around for a key.", Screen);

			EngineHost.Click(1140, 475);
			EngineHost.Run(2.5f);
			Assert.Contains("Check under the mat.", Screen);
			Assert.DoesNotContain("HintsScreen_Send\"", Screen);
		}

		[Fact]
		public void RingtoneRunsItsSubroutineAndIsKeptInASave()
		{
			OpenPhoneAt(1132, 536);
			EngineHost.Click(819, 420);
			Assert.Equal("Phone_Ringtone_Default", LastSubroutine);
			EngineHost.Click(819, 329);
			Assert.Equal("Phone_Ringtone_LowTide", LastSubroutine);

			SaveGame.Save("phone");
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
			Assert.Contains("External_Warning_Body", Screen);
			EngineHost.Click(1050, 609);
			Assert.Equal("Phone_TSL_Cancel", LastSubroutine);

			EngineHost.Click(787, 708);
			EngineHost.Click(870, 609);
			Assert.Contains("OpenURL: http://www.game-site.example/", log.ToString());
		}
	}
}
