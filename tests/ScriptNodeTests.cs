/*
 * Tests the visual-script node classes directly: each test calls a node's input method and checks
 * its out parameters, its result flags or the events it fires. The string, number, comparison and
 * gate nodes need no engine. The inventory, cursor, waiter and cognition nodes first call
 * StartLevel so that the global context and the interface exist. FreshStart, StartLevel and
 * NewGameFromMenu are shared with the other test classes, which expect the first level to be
 * loaded when these return.
 */
using System;
using System.IO;
using Melnoro.Gameplay;
using Melnoro.LogicManager;
using Player;
using UnityEngine;
using Xunit;

namespace Tests
{
	// The script nodes as the compiled diagrams use them: create the node, set its inputs, run its method, read outputs or events.
	public class ScriptNodeTests
	{
		[Fact]
		public void StringAndNumberNodes()
		{
			string s;
			// "x" is put in front of "ab", giving "xab", and is cut to the given length of 2 from
			// the left, giving "xa".
			new PosScriptAct_AppendCharacterToLeft().In("ab", "x", 2, out s);
			Assert.Equal("xa", s);
			// "abc" plus "d" gives "abcd", cut to length 3 from the right, which leaves "bcd". A
			// length of 16 is longer than the result, so "abc" stays whole.
			new PosScriptAct_AppendCharacterToRight().In("abc", "d", 3, out s);
			Assert.Equal("bcd", s);
			new PosScriptAct_AppendCharacterToRight().In("ab", "c", 16, out s);
			Assert.Equal("abc", s);
			// A null part counts as empty.
			new PosScriptAct_Concat3Strings().Set("a", null, "c", out s);
			Assert.Equal("ac", s);
			new PosScriptAct_IntToString().Set(-42, out s);
			Assert.Equal("-42", s);
			new PosScriptAct_BoolToString().Set(true, out s);
			Assert.Equal("True", s);
			bool b;
			new PosScriptAct_ToggleBool().Toggle(true, out b);
			Assert.False(b);

			int i;
			float f;
			// An int division by zero gives int.MaxValue instead of throwing, while the modulo
			// node throws DivideByZeroException.
			new PosScriptAct_DivInts().Divide(7, 0, out i);
			Assert.Equal(int.MaxValue, i);
			new PosScriptAct_DivFloats().Divide(1f, 4f, out f);
			Assert.Equal(0.25f, f);
			// The remainder keeps the sign of the dividend: -7 % 3 is -1.
			new PosScriptAct_ModInts().Mod(-7, 3, out i);
			Assert.Equal(-1, i);
			Assert.Throws<DivideByZeroException>(() => new PosScriptAct_ModInts().Mod(1, 0, out i));
			// The increment is unchecked, so int.MaxValue wraps to int.MinValue.
			new PosScriptAct_IncrementInt().IncrementInt(int.MaxValue, out i);
			Assert.Equal(int.MinValue, i);
			new PosScriptAct_SubFloats().Subtract(1f, 3f, out f);
			Assert.Equal(-2f, f);
		}

		[Fact]
		public void ComparisonNodes()
		{
			PosScriptCon_CompareInt ints = new PosScriptCon_CompareInt();
			// One call sets all six result flags at once.
			ints.In(2, 5);
			Assert.True(ints.LessThan && ints.LessThanOrEqualTo && ints.NotEqualTo);
			Assert.False(ints.GreaterThan || ints.GreaterThanOrEqualTo || ints.EqualTo);
			ints.In(5, 5);
			Assert.True(ints.EqualTo && ints.GreaterThanOrEqualTo && ints.LessThanOrEqualTo && !ints.LessThan);

			PosScriptCon_CompareFloat floats = new PosScriptCon_CompareFloat();
			// Every ordered comparison with NaN is false, so of the flags checked here only
			// NotEqualTo is set.
			floats.In(float.NaN, 1f);
			Assert.True(floats.NotEqualTo);
			Assert.False(floats.GreaterThan || floats.LessThan || floats.EqualTo);

			PosScriptCon_CompareStrings strings = new PosScriptCon_CompareStrings();
			// Null and the empty string count as equal. The comparison is case-sensitive, so "Key"
			// and "key" differ.
			strings.In(null, "");
			Assert.True(strings.True);
			strings.In("Key", "key");
			Assert.True(strings.False);

			PosScriptCon_BetweenInts between = new PosScriptCon_BetweenInts();
			between.In(3, 1, 3);
			Assert.True(between.True);
			between.In(3, 3, 3);
			Assert.True(between.False);
			PosScriptCon_BetweenFloats betweenFloats = new PosScriptCon_BetweenFloats();
			betweenFloats.In(0.5f, 1f, 2f);
			Assert.True(betweenFloats.False);

			PosScriptCon_AndBools and = new PosScriptCon_AndBools();
			and.In(true, false);
			Assert.True(and.False);
			PosScriptCon_OrBools or = new PosScriptCon_OrBools();
			or.In(true, false);
			Assert.True(or.True);
			PosScriptCon_EquivalentBools equivalent = new PosScriptCon_EquivalentBools();
			equivalent.In(false, false);
			Assert.True(equivalent.True);
			PosScriptCon_CompareBool compare = new PosScriptCon_CompareBool();
			compare.In(false);
			Assert.True(compare.False);
		}

		// Fires each two-input gate for the four input pairs and returns its outputs as "TFFF" (T = T fired).
		private static string Gate(dynamic gate)
		{
			string fired = "";
			gate.T += (EventHandler)((o, e) => fired += "T");
			gate.F += (EventHandler)((o, e) => fired += "F");
			gate.ATrue(); gate.BTrue();
			gate.BFalse(); gate.ATrue();
			gate.AFalse(); gate.BTrue();
			gate.AFalse(); gate.BFalse();
			return fired;
		}

		[Fact]
		public void LogicGates()
		{
			Assert.Equal("TFFF", Gate(new PosScriptCon_LogicGates_And()));
			Assert.Equal("FTTT", Gate(new PosScriptCon_LogicGates_Nand()));
			Assert.Equal("TTTF", Gate(new PosScriptCon_LogicGates_Or()));
			Assert.Equal("FFFT", Gate(new PosScriptCon_LogicGates_Nor()));
			Assert.Equal("FTTF", Gate(new PosScriptCon_LogicGates_Xor()));
			Assert.Equal("TFFT", Gate(new PosScriptCon_LogicGates_Xnor()));

			// A single input fires nothing until the other one arrives; a repeated A only replaces the first.
			PosScriptCon_LogicGates_And pending = new PosScriptCon_LogicGates_And();
			string fired = "";
			pending.T += (o, e) => fired += "T";
			pending.F += (o, e) => fired += "F";
			pending.AFalse();
			pending.ATrue();
			Assert.Equal("", fired);
			pending.BTrue();
			Assert.Equal("T", fired);

			PosScriptCon_LogicGates_Not not = new PosScriptCon_LogicGates_Not();
			// This continues the same string: the Not gate fires F for a true input and T for a
			// false one, and Self fires False for false.
			not.T += (o, e) => fired += "t";
			not.F += (o, e) => fired += "f";
			not.ATrue();
			not.AFalse();
			PosScriptCon_LogicGates_Self self = new PosScriptCon_LogicGates_Self();
			self.True += (o, e) => fired += "1";
			self.False += (o, e) => fired += "0";
			self.In(false);
			Assert.Equal("Tft0", fired);
		}

		[Fact]
		public void LogicGatesWithOneOutputUnwired()
		{
			// A graph may wire only one output; the other result then fires nothing.
			foreach (dynamic gate in new object[] { new PosScriptCon_LogicGates_And(), new PosScriptCon_LogicGates_Nand(), new PosScriptCon_LogicGates_Or(), new PosScriptCon_LogicGates_Nor(), new PosScriptCon_LogicGates_Xor(), new PosScriptCon_LogicGates_Xnor() })
			{
				string fired = "";
				gate.T += (EventHandler)((o, e) => fired += "T");
				gate.ATrue(); gate.BTrue();
				gate.BFalse(); gate.ATrue();
				gate.AFalse(); gate.BTrue();
				gate.AFalse(); gate.BFalse();
				Assert.Equal(Gate(Activator.CreateInstance(gate.GetType())).Replace("F", ""), fired);
			}

			string notFired = "";
			PosScriptCon_LogicGates_Not not = new PosScriptCon_LogicGates_Not();
			// With only F wired, AFalse fires nothing and ATrue gives "f". Self fires only for
			// true.
			not.F += (o, e) => notFired += "f";
			not.AFalse();
			not.ATrue();
			PosScriptCon_LogicGates_Self self = new PosScriptCon_LogicGates_Self();
			self.True += (o, e) => notFired += "1";
			self.In(false);
			self.In(true);
			Assert.Equal("f1", notFired);
		}

		[Fact]
		public void InventoryNodes()
		{
			StartLevel();
			InventoryItem candle = PosScript.GlobalContext.Get<InventoryItem>("Candle");
			InventoryItem matches = PosScript.GlobalContext.Get<InventoryItem>("Matches");
			InventoryItem litCandle = PosScript.GlobalContext.Get<InventoryItem>("LitCandle");

			new PosScriptInv_AddItem().In(candle);
			new PosScriptInv_AddItem().In(matches);
			// The level starts with Coin and String owned, and added items follow in the order
			// they were added.
			Assert.Equal(new[] { "Coin", "String", "Candle", "Matches" }, PosScript.OwnedInventoryItems);

			PosScriptInv_IsActive isActive = new PosScriptInv_IsActive();
			isActive.In(candle);
			Assert.True(isActive.IsNotActive);
			new PosScriptInv_Select().In(candle);
			// Selecting null does not clear the candle selection.
			new PosScriptInv_Select().In(null);
			Assert.True(isActive.IsActive);

			// Removing the selected item deselects it; removing an item never owned keeps its status.
			new PosScriptInv_RemoveItem().In(candle);
			new PosScriptInv_RemoveItem().In(litCandle);
			Assert.Equal(InventoryItemStatus.EverOwned, candle.Status);
			Assert.Equal(InventoryItemStatus.NotOwned, litCandle.Status);
			Assert.Null(PosScript.CurrentItem);
			Assert.True(isActive.IsNotActive);

			string bag = "";
			PosScriptInv_Check check = new PosScriptInv_Check();
			check.True += (o, e) => bag += "1";
			check.False += (o, e) => bag += "0";
			// 1 makes the node fire True and 2 fires False. Below, a node with only True wired
			// stays silent for 2.
			check.In(1);
			check.In(2);
			Assert.Equal("10", bag);
			PosScriptInv_Check onlyTrue = new PosScriptInv_Check();
			onlyTrue.True += (o, e) => bag += "1";
			onlyTrue.In(2);
			onlyTrue.In(1);
			Assert.Equal("101", bag);

			// Only the lines that mention "inv_" are kept, so the comparison looks at the
			// inventory pane alone.
			System.Func<string> pane = () => string.Join("\n", System.Array.FindAll(EngineHost.DescribeScreen().Split('\n'), l => l.Contains("inv_")));
			string closed = pane();
			((PosRueInventoryWindow)LogicManager.InterfaceManager.InventoryWindow).Open();
			EngineHost.Run(0.5f);
			Assert.NotEqual(closed, pane());
			new PosScriptInv_Dismiss().In();
			EngineHost.Run(1f);
			Assert.Equal(closed, pane());

			// A missing item registers nothing; three items hand the window the combine action.
			PosScriptInv_SetCombineAction combine = new PosScriptInv_SetCombineAction();
			combine.In(candle, null, litCandle);
			// Neither call asserts anything: both must simply run without throwing.
			combine.In(candle, matches, litCandle);
		}

		[Fact]
		public void CursorEventDebugAndWaiterNodes()
		{
			StartLevel();
			new PosScriptCursor_SetDefault().In("PointerWait");
			EngineHost.Run(0.1f);
			Assert.Contains("PointerWait", EngineHost.DescribeScreen());
			// An unknown cursor name throws and leaves the previous cursor in place.
			Assert.Throws<Exception>(() => new PosScriptCursor_SetDefault().In("NoSuchCursor"));
			EngineHost.Run(0.1f);
			Assert.Contains("PointerWait", EngineHost.DescribeScreen());

			string fired = "";
			PosScriptEvent_LoadCheck loadCheck = new PosScriptEvent_LoadCheck();
			loadCheck.True += (o, e) => fired += "loaded";
			loadCheck.False += (o, e) => fired += "new";
			// The level was started fresh and not loaded from a save, so False fires.
			loadCheck.In();
			Assert.Equal("new", fired);

			StringWriter log = new StringWriter();
			TextWriter console = Console.Out;
			Console.SetOut(log);
			try
			{
				new PosScript_DebugLog().Log("node says hi");
				new PosScript_DebugLogInt().Log(7);
				new PosScript_DebugLogBool().Log(false);
				new PosScript_DebugLogFloat().Log(1.5f);
			}
			finally
			{
				Console.SetOut(console);
			}
			// Each node writes one line, with the value converted by its own ToString. The
			// carriage returns are removed so the check works on every platform.
			Assert.Equal("node says hi\n7\nFalse\n1.5\n", log.ToString().Replace("\r", ""));

			PosScriptLogic node = new PosScriptLogic();
			int waited = 0;
			// The callback must run once, half a second later, with the node as sender. 0.3
			// seconds is too early, and 0.7 seconds is past it. No "Wait Thread" object may be
			// left behind afterwards.
			new PosWaiter(node, (o, e) => { Assert.Same(node, o); waited++; }, 0.5f).Wait();
			EngineHost.Run(0.3f);
			Assert.Equal(0, waited);
			EngineHost.Run(0.4f);
			Assert.Equal(1, waited);
			Assert.Null(GameObject.Find("Wait Thread"));
		}

		[Fact]
		public void CognitionMethodLaunchers()
		{
			StartLevel();
			// These are the objects the launcher looks up by name: four digit objects with the
			// clips TimeDigit6 to TimeDigit9 (i + 5 for i = 1 to 4), four markers at x = 1 to 4,
			// and the HatKiller object.
			for (int i = 1; i <= 4; i++)
			{
				GameObject digit = new GameObject("Geo_RobertRemembers_Panel2_Digit_Time" + i);
				Animation animation = digit.AddComponent<Animation>();
				animation.AddClip(new AnimationClip(), "TimeDigit" + (i + 5));
				animation.AddClip(new AnimationClip(), "TimeDigitFlash");
				new GameObject("EventMarker_HatKillerPulpit" + i).transform.position = new Vector3(i, 0, 0);
			}
			GameObject hatKiller = new GameObject("HatKiller");

			PosScriptMeta_CognitionMethodLauncher launcher = new PosScriptMeta_CognitionMethodLauncher();
			launcher.In("TimeSetDigits", "6", "7", "8", "9");
			// Digits 6, 7, 8 and 9 go to digit objects 1 to 4, so the third plays TimeDigit8.
			Assert.True(GameObject.Find("Geo_RobertRemembers_Panel2_Digit_Time3").animation.IsPlaying("TimeDigit8"));
			launcher.In("TimeFlashing", null, null, null, null);
			Assert.True(launcher.obj4.animation.IsPlaying("TimeDigitFlash"));
			// An unknown method name must run without throwing.
			launcher.In("NoSuchMethod", null, null, null, null);

			PosScriptMeta_CognitionMethodLauncherOutputString output = new PosScriptMeta_CognitionMethodLauncherOutputString();
			string result;
			// The methods pick at random, so ten rounds check their rules. The HatKiller object
			// moves to a marker other than the one given, and its new x equals the returned marker
			// number. With 5, 1 and 4, only 2 or 3 may come back.
			for (int i = 0; i < 10; i++)
			{
				output.In("HatKillerMoveRandom", "2", null, null, null, out result);
				Assert.NotEqual("2", result);
				Assert.Equal(float.Parse(result), hatKiller.transform.position.x);
				output.In("TargetRandom", "5", "1", "4", null, out result);
				Assert.Contains(result, new[] { "2", "3" });
			}
			// With no number left free of the last two, the pick may repeat one of them.
			string target = null;
			// The call runs on a task with a five-second limit, so if no free number leads to an
			// endless search the test fails instead of hanging.
			Assert.True(System.Threading.Tasks.Task.Run(() => output.In("TargetRandom", "3", "1", "2", null, out target)).Wait(5000));
			Assert.Contains(target, new[] { "1", "2" });
			Assert.True(System.Threading.Tasks.Task.Run(() => output.In("TargetRandom", "1", "1", null, null, out target)).Wait(5000));
			Assert.Equal("1", target);
			output.In("NoSuchMethod", null, null, null, null, out result);
			// An unknown method name gives an empty string.
			Assert.Equal("", result);
		}

		// Starts the game as a fresh launch would. The engine's reset destroys the GUI layers, which the game keeps
		// for the whole run, so the interface manager is built anew.
		internal static void FreshStart()
		{
			// Every caller of FreshStart shares this one folder, unlike the per-test folders of
			// MainMenuTests. IsNewGame is set so the start is not treated as a loaded game.
			EngineHost.PersistentDataPath = Path.Combine(Path.GetTempPath(), "script-tests");
			Melnoro.SaveGame.IsNewGame = true;
			Scenes.Start();
		}

		// A fresh start, then New Game on the start menu, as the player does, into the first level.
		internal static void StartLevel()
		{
			FreshStart();
			EngineHost.Run(0.5f);
			EngineHost.Click(420, 460);
			// 4.2 seconds cover the fade and the level load. The assertion makes any caller fail
			// right here if the level did not load.
			EngineHost.Run(4.2f);
			Assert.Equal(Scenes.FirstLevel, Application.loadedLevelName);
		}

		// New Game from the in-game menu: the menu bar's menu button, New Game, then Yes.
		internal static void NewGameFromMenu()
		{
			EngineHost.Click(60, 40);
			EngineHost.Run(0.5f);
			EngineHost.Click(420, 400);
			EngineHost.Run(0.3f);
			EngineHost.Click(847, 587);
			// Yes starts the new game, and the same 4.2-second wait then covers the fade and the
			// load.
			EngineHost.Run(4.2f);
			Assert.Equal(Scenes.FirstLevel, Application.loadedLevelName);
		}
	}
}
