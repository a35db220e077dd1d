/*
 * Checks how scene script state, global variables, triggers, inventory bags and the hint book
 * survive scene changes, New Game, and saving and reading script data as XML. A hand-written
 * diagram for a test scene counts its entries in two counters, one saved as persistent and one
 * not. EnterTestScene registers and loads that scene, and SceneContext reads the current scene's
 * diagram through a private field. Comparing the two counters after leaving and re-entering the
 * scene shows which values are kept when a scene unloads.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using Melnoro.Gameplay;
using Melnoro.Script;
using Player;
using UnityEngine;
using Xunit;

namespace Melnoro.Script.Generated
{
	// A compiled diagram of a test scene, as the generator writes one: Init counts the visits in a persistent variable.
	public class Diagram_0b5e6a1c2d3f4e5a6b7c8d9e0f1a2b3c : Context
	{
		/// <summary>
		/// Visits is saved with the persistent flag and read back, so it keeps counting across
		/// entries. Temporary is saved without the flag, so after the second entry it reads 1 while
		/// Visits reads 2.
		/// </summary>
		public int Visits;
		public int Temporary;

		public override void Init(GameObject go)
		{
			Visits++;
			Temporary++;
		}

		public override void Load(IContextLoader loader)
		{
			// The third argument is the persistent flag and the fourth the value used when nothing
			// was stored.
			Visits = (int)loader.Load(typeof(int), "Visits", true, 0);
			Temporary = (int)loader.Load(typeof(int), "Temporary", false, 0);
		}

		public override void Save(IContextSaver saver)
		{
			saver.Save(typeof(int), "Visits", true, Visits);
			saver.Save(typeof(int), "Temporary", false, Temporary);
		}

		public override void Reset()
		{
			Visits = 0;
			Temporary = 0;
		}

		public override T Get<T>(string name)
		{
			// Any name other than "Visits" returns Temporary.
			return (T)(object)(name == "Visits" ? Visits : Temporary);
		}

		public override void Set<T>(string name, T val)
		{
		}

		public override void SetGlobalVariables(Context context)
		{
		}
	}
}

namespace Tests
{
	public class ScriptTests
	{
		private const string TestScene = "ScriptTestScene";

		private static Melnoro.Script.Generated.Diagram_0b5e6a1c2d3f4e5a6b7c8d9e0f1a2b3c EnterTestScene()
		{
			EngineHost.RegisterScene(TestScene, () =>
			{
				GameObject o = new GameObject("PosScript");
				// The object is inactive while PosScript is added, so the component's Awake does
				// not run until the object is activated. By then VisualScriptUuid is already set.
				o.SetActive(false);
				o.AddComponent<PosScript>().VisualScriptUuid = "0b5e6a1c2d3f4e5a6b7c8d9e0f1a2b3c";
				o.SetActive(true);
			});
			EngineHost.LoadLevel(TestScene);
			EngineHost.Run(0.1f);
			return (Melnoro.Script.Generated.Diagram_0b5e6a1c2d3f4e5a6b7c8d9e0f1a2b3c)SceneContext();
		}

		// The diagram of the current scene, with its scene variables.
		private static Context SceneContext()
		{
			// If the private field localDiagramContext is renamed, this lookup returns null and
			// the next call throws.
			return (Context)typeof(PosScript)
				.GetField("localDiagramContext", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
				.GetValue(PosScript.CurrentSceneScript);
		}

		[Fact]
		public void SceneStateIsStoredOnUnloadAndNewGameResetsAll()
		{
			ScriptNodeTests.StartLevel();

			PosScript.GlobalContext.Set("EventArg1", "kept");
			PosScript.Trigger("node-1");
			PosScript.AddHintPage("hint-1", 2, 0);
			Assert.Equal(1, EnterTestScene().Visits);
			EngineHost.LoadLevel(Scenes.FirstLevel);
			EngineHost.Run(0.1f);
			// The first level's own diagram reads 2 here, for the start of the level and this
			// second entry.
			Assert.Equal(2, SceneContext().Get<int>("Visits"));
			Melnoro.Script.Generated.Diagram_0b5e6a1c2d3f4e5a6b7c8d9e0f1a2b3c diagram = EnterTestScene();
			Assert.Equal(2, diagram.Visits);
			// Visits 2 shows the value stored at unload was restored, while Temporary started
			// again from 0.
			Assert.Equal(1, diagram.Temporary);
			Assert.Equal("kept", PosScript.GlobalContext.Get<string>("EventArg1"));
			Assert.True(PosScript.IsTriggered("node-1"));

			// New Game from the in-game menu wipes globals, triggers, hints and the stored scene state.
			EngineHost.LoadLevel(Scenes.FirstLevel);
			EngineHost.Run(0.1f);
			ScriptNodeTests.NewGameFromMenu();
			// After New Game the first level's counter is back to 1 and the test scene starts
			// again from 1, so the stored scene state was cleared.
			Assert.Equal(1, SceneContext().Get<int>("Visits"));
			Assert.Equal("", PosScript.GlobalContext.Get<string>("EventArg1"));
			Assert.False(PosScript.IsTriggered("node-1"));
			Assert.Empty(PosScript.GetHintBook());
			Assert.Equal(1, EnterTestScene().Visits);
		}

		[Fact]
		public void InventoryBagsHintBookAndHoverText()
		{
			ScriptNodeTests.StartLevel();
			PosScript.AddItem("Matches");
			PosScript.AddItem("Candle");
			// An unknown item name throws instead of being added.
			Assert.Throws<System.Exception>(() => PosScript.AddItem("NoSuchItem"));
			Assert.Equal(new[] { "Coin", "String", "Matches", "Candle" }, PosScript.OwnedInventoryItems);
			PosScript.CurrentItem = "Candle";
			Assert.Equal("Candle", PosScript.CurrentItem);

			// A new bag starts empty and the selection of an item not owned there is dropped; the old bag comes back whole.
			PosScript.SwitchInventoryBag(2);
			Assert.Empty(PosScript.OwnedInventoryItems);
			Assert.Null(PosScript.CurrentItem);
			PosScript.AddItem("LitCandle");
			PosScript.SwitchInventoryBag(1);
			Assert.Equal(new[] { "Coin", "String", "Matches", "Candle" }, PosScript.OwnedInventoryItems);
			Assert.Equal(1, PosScript.GetCurrentInventoryBag());

			PosScript.AddHintPage("a", 3, 1);
			PosScript.AddHintPage("b", 1, 0);
			// A second page with id "a" leaves the first in place, so there are still 3 answers.
			// The reveal raises its revealed count from 1 to 2, and the unknown id "missing" is
			// ignored.
			PosScript.AddHintPage("a", 9, 9);
			PosScript.RevealAnswer("a");
			PosScript.RevealAnswer("missing");
			PosScript.RemoveHintPage("b");
			HintPage page = Assert.Single(PosScript.GetHintBook());
			Assert.Equal(3, page.totalAnswers);
			Assert.Equal(2, page.GetTotalRevealedAnswers());

			Assert.Equal("Quit", PosScript.GetHoverText("GUI_MainMenu_Quit"));
			// An unknown hotspot name and an empty name both give null.
			Assert.Null(PosScript.GetHoverText("NoSuchHotspot"));
			Assert.Null(PosScript.GetHoverText(""));
		}

		[Fact]
		public void SaveAndLoadScriptData()
		{
			ScriptNodeTests.StartLevel();
			PosScript.AddItem("Candle");
			PosScript.GlobalContext.Set("Unlocked_Projection", true);
			PosScript.Trigger("node-2");
			PosScript.AddHintPage("h", 2, 1);
			PosScript.ScriptData saved = PosScript.CurrentSceneScript.SaveScriptData();
			XmlElement xml = new XmlDocument().CreateElement("ScriptData");
			// Writing to XML and reading into a new ScriptData checks the round trip, not only the
			// object in memory.
			saved.Serialize(xml);
			PosScript.ScriptData read = new PosScript.ScriptData();
			read.Deserialize(xml);

			ScriptNodeTests.StartLevel();
			// The new start shows only the starting items, so the later assertions prove that
			// LoadScriptData brought back the candle, the global bool, the trigger and the hint
			// page.
			Assert.Equal(new[] { "Coin", "String" }, PosScript.OwnedInventoryItems);
			PosScript.CurrentSceneScript.LoadScriptData(read);
			Assert.True(PosScript.LoadedFromSave);
			Assert.Equal(2, SceneContext().Get<int>("Visits"));
			Assert.Equal(new[] { "Coin", "String", "Candle" }, PosScript.OwnedInventoryItems);
			Assert.True(PosScript.GetGlobalBool("Unlocked_Projection"));
			Assert.True(PosScript.IsTriggered("node-2"));
			Assert.Equal(1, Assert.Single(PosScript.GetHintBook()).GetTotalRevealedAnswers());

			// A New Game after a load is no longer "loaded from save".
			ScriptNodeTests.NewGameFromMenu();
			Assert.False(PosScript.LoadedFromSave);
		}

		[Fact]
		public void ScriptDataReadsNestedCollectionsAndFloatsSavedUnderAnotherCulture()
		{
			PosScript.ScriptData saved = new PosScript.ScriptData();
			saved.currentSceneScriptValues = new Dictionary<string, object>();
			saved.currentSceneScriptValues["Volume"] = 0.25f;
			saved.currentSceneScriptValues["Pairs"] = new List<object> { new List<object> { 1, 2 }, new Dictionary<string, object> { { "a", "b" } } };
			XmlElement xml = new XmlDocument().CreateElement("ScriptData");
			PosScript.ScriptData read = new PosScript.ScriptData();
			CultureInfo culture = CultureInfo.CurrentCulture;
			try
			{
				// Writing under en-US and reading under de-DE, where the decimal separator is a
				// comma, checks that floats are written and read the same way in any culture.
				CultureInfo.CurrentCulture = new CultureInfo("en-US");
				saved.Serialize(xml);
				CultureInfo.CurrentCulture = new CultureInfo("de-DE");
				read.Deserialize(xml);
			}
			finally
			{
				CultureInfo.CurrentCulture = culture;
			}

			Assert.Equal(0.25f, read.currentSceneScriptValues["Volume"]);
			// A nested list comes back as List<object>, and a dictionary as IDictionary<object,
			// object>.
			List<object> pairs = Assert.IsType<List<object>>(read.currentSceneScriptValues["Pairs"]);
			Assert.Equal(new List<object> { 1, 2 }, pairs[0]);
			Assert.Equal("b", Assert.IsAssignableFrom<IDictionary<object, object>>(pairs[1])["a"]);
		}
	}
}
