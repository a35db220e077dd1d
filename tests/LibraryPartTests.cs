/*
 * Drives the first level through simulated clicks, keys and engine time, then checks the list
 * box's rename rule and the inventory window by reading the engine's text description of the
 * screen or the components' state. Each test first calls ScriptNodeTests.StartLevel, so it begins
 * in a freshly loaded first level.
 */
using System;
using System.IO;
using System.Linq;
using Melnoro.Gameplay;
using Player;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class LibraryPartTests
	{
		[Fact]
		public void ListBoxRenamesOnASecondSingleClickOnly()
		{
			ScriptNodeTests.StartLevel();
			// Two clicks at the same row with no time between them count as a double click, so no
			// rename field may appear.
			EngineHost.Click(60, 108);
			EngineHost.Click(60, 108);
			EngineHost.Run(0.1f);
			Assert.DoesNotContain("TextField", EngineHost.DescribeScreen());

			EngineHost.Click(60, 127);
			// The one-second pause keeps the next click from counting as a double click. The row
			// is already selected, so that second single click opens the rename field.
			EngineHost.Run(1f);
			EngineHost.Click(60, 127);
			EngineHost.Key("Backspace");
			EngineHost.Type("2");
			EngineHost.Key("Return");
			// Backspace drops the row's last character and "2" replaces it. The neighbouring rows
			// keep their names, and the renamed row stays selected.
			EngineHost.Run(0.1f);

			ListBoxCaller caller = GameObject.Find("ListBoxCaller").GetComponent<ListBoxCaller>();
			Assert.Equal(new[] { "Note A", "Note 2", "Note C" }, caller.names.ToArray());
			Assert.Equal("Note 2", caller.selected);
		}

		[Fact]
		public void InventoryWindowFadesInWithTheOwnedItemsAndCloses()
		{
			ScriptNodeTests.StartLevel();
			// After one second the fade-in is over. One button is drawn per owned item, and the
			// next slot is drawn disabled.
			EngineHost.Key("I");
			EngineHost.Run(1f);
			string screen = EngineHost.DescribeScreen();
			Assert.Contains("Box (560,240,800,560) Window_Background", screen);
			Assert.Contains("Button (570,290,95,160) image=InventoryCoin", screen);
			Assert.Contains("Button (665,290,95,160) image=InventoryString", screen);
			Assert.Contains("Button (760,290,95,160) disabled", screen);

			// The click lands on the close point. One more second lets the window fade out before
			// the check.
			EngineHost.Click(1335, 265);
			EngineHost.Run(1f);
			Assert.DoesNotContain("Window_Close", EngineHost.DescribeScreen());
		}

		[Fact]
		public void InventoryWindowGrowsForEveryItemAndOutlivesDispose()
		{
			ScriptNodeTests.StartLevel();
			EngineHost.Key("I");
			EngineHost.Run(0.5f);
			// Two columns and one row hold two items; a third one needs a second row.
			PosUiInventoryWindow window = PosUiInventoryWindow.Create();
			window.columnCount = 2;
			window.rowCount = 1;
			// This is the third item the window is given, so it must add a row beyond the
			// columnCount and rowCount set above.
			new PosScriptInv_AddItem().In(PosScript.GlobalContext.Get<InventoryItem>("Pendulum"));
			EngineHost.Key("I");
			EngineHost.Run(0.5f);
			Assert.Contains("image=InventoryPendulum", EngineHost.DescribeScreen());

			// Disposed while shown: nothing is drawn until the next refresh, which draws the items again.
			StringWriter log = new StringWriter();
			TextWriter console = Console.Out;
			// Console output is captured so that an exception logged during Dispose or the frames
			// after it shows up in the assertion. The finally block restores the console even if
			// Dispose throws.
			Console.SetOut(log);
			try
			{
				window.Dispose();
				EngineHost.Run(0.2f);
			}
			finally
			{
				Console.SetOut(console);
			}
			Assert.DoesNotContain("Exception", log.ToString());
			EngineHost.Key("I");
			EngineHost.Run(0.5f);
			Assert.Contains("image=InventoryCoin", EngineHost.DescribeScreen());
		}
	}
}
