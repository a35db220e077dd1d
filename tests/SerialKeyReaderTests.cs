using Melnoro.Gameplay;
using Melnoro.LogicManager;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class SerialKeyReaderTests
	{
		private class CountingAction : IAction
		{
			public int Triggered;
			public string Name { get { return "Counting"; } }
			public string ScriptName { get { return Name; } }
			public void Trigger() { Triggered++; }
		}

		[Fact]
		public void PromptStaysOpenForAKeyThatDoesNotVerify()
		{
			ScriptNodeTests.StartLevel();
			PosPrefsManager.SetSerial("");
			CountingAction action = new CountingAction();
			LogicManager.InterfaceManager.SerialKeyReader.Show(action);
			EngineHost.Run(0.1f);
			string screen = EngineHost.DescribeScreen();
			Assert.Contains("\"Enter Serial Key:\"", screen);
			Assert.Contains("\"OK\"", screen);

			// Click into the field, type more than 16 characters: the field keeps 16.
			EngineHost.Click(960, 540);
			EngineHost.Type("0123456789ABCDEF0123");
			EngineHost.Run(0.1f);
			Assert.Contains("\"0123456789ABCDEF\"", EngineHost.DescribeScreen());
			// OK with that key: still open, nothing stored, the action does not run.
			EngineHost.Click(1140, 600);
			EngineHost.Run(0.1f);
			Assert.Contains("\"Enter Serial Key:\"", EngineHost.DescribeScreen());
			Assert.Equal(0, action.Triggered);
			Assert.Equal("", PosPrefsManager.GetSerial());

			// A short stored key is shown again and still prompts.
			PosPrefsManager.SetSerial("BAD");
			LogicManager.InterfaceManager.SerialKeyReader.Show(action);
			EngineHost.Run(0.1f);
			Assert.Contains("\"BAD\"", EngineHost.DescribeScreen());
			Assert.Equal(0, action.Triggered);
		}
	}
}
