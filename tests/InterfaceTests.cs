/*
 * Plays the first level's interfaces from the player's side: cursor, hover labels, hotspot
 * display, inventory, action wheel, cognition bar and topic window. Each test starts a fresh game
 * from the main menu with SaveGame.IsNewGame set. It then checks what EngineHost.DescribeScreen
 * reports as drawn, the lines the game writes to the captured console, and state on the interface
 * manager and in the PosScript globals. Helpers hold the click sequences several tests share:
 * OpenInventory; UnlockPostCognition, which must come before EnterPower unless a test sets another
 * unlock flag; and EnterPower, whose button also confirms a selection when pressed again.
 */
using System;
using System.IO;
using Melnoro;
using Melnoro.Gameplay;
using Melnoro.LogicManager;
using Melnoro.Ui.Rue;
using Player;
using UnityEngine;
using Xunit;

namespace Tests
{
	// The first level's interfaces as the player meets them: hotspots Door (680,540), Painting (1240,540) and
	// Footprints (960,727); the inventory tab (1830,100); the cognition bar's button (92,1020), exit (173,1029)
	// and help (41,953).
	public class InterfaceTests : IDisposable
	{
		readonly StringWriter log = new StringWriter();
		readonly TextWriter console = Console.Out;

		public InterfaceTests()
		{
			EngineHost.PersistentDataPath = Path.Combine(Path.GetTempPath(), "interface-tests");
			Console.SetOut(log);
			Scenes.Start();
			EngineHost.Run(2f);
			// Set after the scenes start and before the click that enters the level, so the level
			// begins as a new game.
			SaveGame.IsNewGame = true;
			EngineHost.Click(420, 460);
			EngineHost.Run(3f);
		}

		public void Dispose()
		{
			Console.SetOut(console);
		}

		/// <summary>
		/// A minimal IAction whose Trigger only logs "Triggered " and its name, so a test can see
		/// from the console which wheel slot fired.
		/// </summary>
		class Named : IAction
		{
			public Named(string name)
			{
				Name = name;
			}

			public string Name { get; private set; }

			public string ScriptName
			{
				get { return Name; }
			}

			public void Trigger()
			{
				Debug.Log("Triggered " + Name);
			}
		}

		static string Screen()
		{
			return EngineHost.DescribeScreen();
		}

		static IRueInterfaceManager Interfaces
		{
			get { return (IRueInterfaceManager)LogicManager.InterfaceManager; }
		}

		static InventoryItem Item(string name)
		{
			// Reads the item stored in the PosScript globals under that name; its Status shows
			// whether it is owned.
			return PosScript.GlobalContext.Get<InventoryItem>(name);
		}

		static void OpenInventory()
		{
			EngineHost.Click(1830, 100);
			// One second lets the inventory finish opening before its slots are clicked.
			EngineHost.Run(1f);
		}

		void UnlockPostCognition()
		{
			// Opens the Painting's topic window and picks the topic at (1300,560), the row above
			// Goodbye at (1300,600); the cognition tests rely on this choice to unlock
			// post-cognition.
			EngineHost.Click(1240, 540);
			EngineHost.Click(1300, 560);
			EngineHost.Run(0.2f);
		}

		void EnterPower()
		{
			EngineHost.Click(92, 1020);
			// The same button enters the power and, pressed again while in it, confirms the
			// selection.
			EngineHost.Run(3f);
		}

		[Fact]
		public void CursorFollowsTheGameState()
		{
			EngineHost.Move(300, 700);
			// The plain pointer is drawn at the mouse position itself, 32x32.
			Assert.Contains("Texture (300,700,32,32) Pointer", Screen());
			PosGuiLayers.IncrementBusySequenceCounter();
			EngineHost.Run(0.1f);
			// The wait pointer is centred instead: 300 - 16 = 284 and 700 - 16 = 684; the busy
			// state reaches the cursor only after a frame, hence the 0.1 s run.
			Assert.Contains("Texture (284,684,32,32) PointerWait", Screen());
			PosGuiLayers.DecrementBusySequenceCounter();
			// Each target is moved to twice, one pixel apart, and the checks are made at the
			// second position.
			EngineHost.Move(1830, 100);
			EngineHost.Move(1831, 100);
			// Over the inventory tab the GUI counts as open and the plain pointer is kept.
			Assert.True(Interfaces.CursorManager.IsGUIOpen());
			Assert.Contains("Texture (1831,100,32,32) Pointer", Screen());
			EngineHost.Move(680, 540);
			EngineHost.Move(681, 540);
			// Over the door the hover cursor is 64x64, drawn from the mouse position.
			Assert.Contains("Texture (681,540,64,64) PointerHover", Screen());
			Assert.Contains("\"Door\"", Screen());
			// Assert.Throws matches the exact type, so an unknown cursor name must throw Exception
			// itself, not a subclass.
			Assert.Throws<Exception>(() => Interfaces.CursorManager.SetCursor("NoSuchCursor"));
		}

		[Fact]
		public void HoverObjectsShowTheirCursorAndRunTheirClick()
		{
			EngineHost.Move(1240, 540);
			EngineHost.Move(1241, 540);
			Assert.Contains("\"Painting\"", Screen());
			// The painting shows its label but not the hover cursor the door uses.
			Assert.DoesNotContain("PointerHover", Screen());
			EngineHost.Click(680, 540);
			Assert.Contains("ActionWheelLook", Screen());
			// Dismiss closes the wheel so the next click reaches the painting.
			Interfaces.ActionWheel.Dismiss();
			EngineHost.Click(1240, 540);
			Assert.Contains("\"Who painted it?\"", Screen());
		}

		[Fact]
		public void UnavailableHoverObjectIgnoresTheClick()
		{
			// The counter stays raised for the rest of this test.
			PosGuiLayers.IncrementBusySequenceCounter();
			EngineHost.Click(680, 540);
			Assert.False(Interfaces.ActionWheel.Visible);
			Assert.DoesNotContain("\"Door\"", Screen());
		}

		[Fact]
		public void SpaceOrTheHeldHotspotsButtonShowsTheHotspots()
		{
			EngineHost.Move(300, 700);
			EngineHost.Press("Space");
			// The screen is captured while Space is still down; after Release the labels are gone.
			string screen = Screen();
			EngineHost.Release("Space");
			Assert.Contains("\"Door\"", screen);
			Assert.Contains("\"Painting\"", screen);
			Assert.Contains("\"Window\"", screen);
			Assert.DoesNotContain("\"Door\"", Screen());
			EngineHost.Move(300, 40);
			EngineHost.Press("Mouse0");
			// Unlike Space, the held menu-bar button needs a frame before the hotspots are drawn,
			// along with the Hotspots_Opaque texture.
			EngineHost.Run(0.1f);
			screen = Screen();
			EngineHost.Release("Mouse0");
			Assert.Contains("Hotspots_Opaque", screen);
			Assert.Contains("\"Painting\"", screen);
		}

		[Fact]
		public void InventoryListsOwnedItemsAndSelectsOne()
		{
			Assert.DoesNotContain("InventoryCoin", Screen());
			OpenInventory();
			string screen = Screen();
			// Coin is drawn before String; later tests click the coin at (1766,95) and the string
			// at (1766,238).
			Assert.True(screen.IndexOf("InventoryCoin") < screen.IndexOf("InventoryString"));
			Assert.Contains("\"Tutorial: Click an item to hold it.\"", screen);
			EngineHost.Click(1766, 238);
			Assert.Equal("String", PosScript.CurrentItem);
			// After an item is taken the inventory closes within a second.
			EngineHost.Run(1f);
			Assert.DoesNotContain("InventoryCoin", Screen());
		}

		[Fact]
		public void CarriedItemWithoutAnIconLeavesTheInventoryDrawn()
		{
			// Candle is given and carried without going through the inventory; opening the
			// inventory must still draw the other items and log no NullReferenceException.
			new PosScriptInv_AddItem().In(Item("Candle"));
			PosScript.CurrentItem = "Candle";
			OpenInventory();
			Assert.DoesNotContain("NullReferenceException", log.ToString());
			Assert.Contains("InventoryCoin", Screen());
		}

		[Fact]
		public void InventoryLookAndHandModesTriggerTheItemsActions()
		{
			OpenInventory();
			// The mode buttons lie in a column at x 1670: look at y 240, hand at 314 and combine
			// at 388.
			EngineHost.Click(1670, 240);
			Assert.Contains("InventoryCursorLookHover", Screen());
			Assert.Contains("\"Tutorial: Click an item to look at it.\"", Screen());
			EngineHost.Click(1766, 95);
			Assert.Contains("Coin_Look: An old coin with a hole.", log.ToString());
			EngineHost.Click(1670, 314);
			Assert.Contains("\"Tutorial: Click an item to use it.\"", Screen());
			EngineHost.Click(1766, 238);
			Assert.Contains("InventoryCursorHandHover", Screen());
			// In hand mode the coin's hand action runs and no item is left held.
			EngineHost.Click(1766, 95);
			Assert.Contains("Coin_Hand: You flip the coin.", log.ToString());
			Assert.Null(PosScript.CurrentItem);
		}

		[Fact]
		public void CombiningTheRegisteredPairMakesTheNewItem()
		{
			OpenInventory();
			EngineHost.Click(1670, 388);
			Assert.Contains("\"Tutorial: Click two items to combine them.\"", Screen());
			// The registered pair combines into Pendulum, which replaces the coin in the drawn
			// inventory after a frame.
			EngineHost.Click(1766, 238);
			EngineHost.Click(1766, 95);
			Assert.Contains("Combined Coin and String into Pendulum", log.ToString());
			EngineHost.Run(0.1f);
			Assert.Contains("InventoryPendulum", Screen());
			Assert.DoesNotContain("InventoryCoin", Screen());
		}

		[Fact]
		public void CombiningAnyOtherPairCallsCantUseItem()
		{
			OpenInventory();
			EngineHost.Click(1670, 388);
			// Clicking the coin twice pairs it with itself, which has no combine action, so the
			// coin stays owned.
			EngineHost.Click(1766, 95);
			EngineHost.Click(1766, 95);
			Assert.Contains("Inventory_CantUseItem", log.ToString());
			Assert.Equal(InventoryItemStatus.Own, Item("Coin").Status);
		}

		[Fact]
		public void NullCombineActionUnregistersThePair()
		{
			// A null action removes the String and Coin pair, so clicking them must fall back to
			// Inventory_CantUseItem with no exception in the log.
			Interfaces.InventoryWindow.SetCombineAction(Item("String"), Item("Coin"), Item("Pendulum"), null);
			OpenInventory();
			EngineHost.Click(1670, 388);
			EngineHost.Click(1766, 95);
			EngineHost.Click(1766, 238);
			Assert.DoesNotContain("Exception", log.ToString());
			Assert.Contains("Inventory_CantUseItem", log.ToString());
			Assert.Equal(InventoryItemStatus.Own, Item("Coin").Status);
		}

		[Fact]
		public void ActionWheelSlotsTriggerTheirActions()
		{
			EngineHost.Click(680, 540);
			// Slots of the door's wheel: look at (629,484), 51 left and 56 up of the door at
			// (680,540), and use at (730,554), 50 right and 14 down.
			EngineHost.Click(629, 484);
			Assert.Contains("Look: A locked door.", log.ToString());
			Assert.False(Interfaces.ActionWheel.Visible);
			EngineHost.Click(680, 540);
			EngineHost.Click(730, 554);
			// With nothing held the use slot runs Inventory_CantUseItem; with Coin held the door's
			// coin response runs instead.
			Assert.Contains("Inventory_CantUseItem", log.ToString());
			PosScript.CurrentItem = "Coin";
			EngineHost.Click(680, 540);
			EngineHost.Click(730, 554);
			Assert.Contains("Use Coin: The coin doesn't fit the lock.", log.ToString());
		}

		[Fact]
		public void ActionWheelSkippedActionShiftsNoSlot()
		{
			EngineHost.Move(680, 540);
			// The wheel is filled by hand: Smell is added before Look, and the click on the look
			// slot must still trigger Look, so the earlier action takes no slot from it.
			Interfaces.ActionWheel.Display(false);
			Interfaces.ActionWheel.AddAction(new Named("Smell"));
			Interfaces.ActionWheel.AddAction(new Named("Look"));
			EngineHost.Run(0.1f);
			EngineHost.Click(629, 484);
			Assert.Contains("Triggered Look", log.ToString());
			Assert.DoesNotContain("Triggered Smell", log.ToString());
		}

		[Fact]
		public void CognitionBarShowsOnlyWhenAPowerIsUnlocked()
		{
			EngineHost.Run(0.1f);
			// With no power unlocked the bar is not drawn.
			Assert.DoesNotContain("Cognition_Button", Screen());
			UnlockPostCognition();
			// Unlocked, its button fills the bottom-left corner: y 840 plus height 240 reaches the
			// bottom at 1080.
			Assert.Contains("Texture (0,840,230,240) Cognition_Button", Screen());
		}

		[Fact]
		public void CognitionConfirmsASelectionWithItsAction()
		{
			UnlockPostCognition();
			EnterPower();
			Assert.Contains("Cognition_Started: PostCognition", log.ToString());
			Assert.Contains("Cognition_PostCogStateActive", Screen());
			EngineHost.Click(960, 727);
			// Clicking the footprints stores them in a static field of the post-cognition listener
			// before the confirm.
			Assert.Equal("Footprints", PosScriptCognition_PostCognitionListener.selectedGameObject.name);
			EnterPower();
			Assert.Contains("Cognition_Finished", log.ToString());
			Assert.Contains("Footprints_Seen: Someone ran to the door.", log.ToString());
			Assert.Equal(CognitionMode.None, Interfaces.CognitionBar.CurrentCognitionMode);
		}

		[Fact]
		public void CognitionConfirmWithNothingSelectedFlashesRed()
		{
			UnlockPostCognition();
			EnterPower();
			EngineHost.Click(92, 1020);
			// A 1x1 texture stretched over the whole 1920x1080 screen is the flash; after it
			// passes the power has not finished and its mode stays on.
			Assert.Contains("Texture (0,0,1920,1080) <1x1>", Screen());
			EngineHost.Run(1.5f);
			Assert.DoesNotContain("Cognition_Finished", log.ToString());
			Assert.Equal(CognitionMode.PostCognition, Interfaces.CognitionBar.CurrentCognitionMode);
		}

		[Fact]
		public void CognitionCancelAndHelp()
		{
			UnlockPostCognition();
			EnterPower();
			EngineHost.Move(41, 953);
			Assert.Contains("\"Select what you sense, then confirm.\"", Screen());
			// The exit button cancels after a delay, leaving no mode and special selection mode
			// off.
			EngineHost.Click(173, 1029);
			EngineHost.Run(1.5f);
			Assert.Contains("Cognition_Canceled", log.ToString());
			Assert.Equal(CognitionMode.None, Interfaces.CognitionBar.CurrentCognitionMode);
			Assert.False(PosGuiLayers.SpecialSelectionMode);
		}

		[Fact]
		public void CognitionEventsSwitchTheBar()
		{
			UnlockPostCognition();
			// Both events are components on one GameObject played without a sequence; each needs
			// time before the bar's mode changes.
			GameObject events = new GameObject("Cognition Events");
			EnterCognitionEvent enter = events.AddComponent<EnterCognitionEvent>();
			enter.defaultCognitionMode = CognitionMode.Regression;
			enter.Play();
			EngineHost.Run(1.5f);
			Assert.Equal(CognitionMode.Regression, Interfaces.CognitionBar.CurrentCognitionMode);
			events.AddComponent<ExitCognitionEvent>().Play();
			EngineHost.Run(1.5f);
			Assert.Equal(CognitionMode.None, Interfaces.CognitionBar.CurrentCognitionMode);
		}

		[Fact]
		public void SynergyItemsArePickedInTheInventory()
		{
			// The Synergy flag alone lets the button enter Synergy mode, without
			// UnlockPostCognition.
			PosScript.GlobalContext.Set("Unlocked_Synergy", true);
			EnterPower();
			OpenInventory();
			Assert.Equal(CognitionMode.Synergy, Interfaces.CognitionBar.CurrentCognitionMode);
			Assert.Contains("Cognition_Synergy_Blank", Screen());
			// Clicking the coin fills the first synergy slot; the string and then the confirm
			// button finish the synergy.
			EngineHost.Click(1766, 95);
			Assert.Contains("Cognition_Synergy_Clock", Screen());
			EngineHost.Click(1766, 238);
			EngineHost.Click(92, 1020);
			EngineHost.Run(1.5f);
			Assert.Contains("Synergy_Clock: A pendulum: it was about time.", log.ToString());
		}

		[Fact]
		public void TopicWindowListsTopicsAndTriggersTheChosenOne()
		{
			EngineHost.Click(1240, 540);
			string screen = Screen();
			// Topics are listed in order with Goodbye last; picking it triggers its topic and
			// closes the window.
			Assert.True(screen.IndexOf("\"Who painted it?\"") < screen.IndexOf("\"Goodbye.\""));
			EngineHost.Click(1300, 600);
			Assert.Contains("Topic_Painting_Bye: Goodbye.", log.ToString());
			Assert.DoesNotContain("\"Who painted it?\"", Screen());
		}
	}
}
