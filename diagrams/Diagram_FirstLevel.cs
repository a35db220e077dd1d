// Compiled visual script of the first level "FirstLevel": its Loading Script node sets the game up again, then fades in from the start menu's fade-out
// and counts the visits in the persistent scene variable Visits.
// It also registers the phone's subroutines: each logs its name and returns, Phone_Hints_Opened after it fills the hint book,
// Phone_WaitForHint after a wait, and Phone_Call_Mom unlocks the calendar and the people search, then Mom's text message opens on the phone.
using System;
using Melnoro.Ui;
using Melnoro.Ui.Rue;
using UnityEngine;

namespace Melnoro.Script.Generated
{
	public partial class Diagram_7c2e4a9f1b3d4c5e8f6a0b1c2d3e4f51 : GeneratedContext
	{
		public Diagram_7c2e4a9f1b3d4c5e8f6a0b1c2d3e4f51()
		{
			Declare("Visits", 0, true);
		}

		public override void Init(GameObject go)
		{
			PosScriptEvent_Loaded loadingScript = new PosScriptEvent_Loaded();
			loadingScript.Out += LoadingScript_Out;
			loadingScript.Loaded();
			SetUpInterfaces(go);
		}

		private void LoadingScript_Out(object sender, EventArgs e)
		{
			Melnoro.LogicManager.LogicManager.InterfaceManager.ScreenFader.FadeIn(Color.black, 1.0f);
			Set("Visits", Get<int>("Visits") + 1);
			new PosScript_DebugLog().Log("FirstLevel visits: " + Get<int>("Visits"));
			AddPhoneSubroutines();
		}

		private static readonly string[] phoneSubroutines =
		{
			"Phone_Exit", "Phone_Calendar_Opened", "Phone_Calendar_Locked", "Phone_Look_Mom", "Phone_Call_Dad", "Phone_Look_Dad",
			"Phone_NoSearchOptions", "Phone_NoSearchResults", "Phone_Search_People", "Phone_Search_Found", "Phone_Search_Result_Teacher",
			"Phone_Ringtone_LowTide", "Phone_Ringtone_Default", "Phone_TSL_Clicked", "Phone_TSL_Cancel"
		};

		private void AddPhoneSubroutines()
		{
			IInterfaceManager interfaceManager = Melnoro.LogicManager.LogicManager.InterfaceManager;
			foreach (string name in phoneSubroutines)
			{
				interfaceManager.AddSubroutine(name, new ScriptAction(name, () => LogAndReturn(name)));
			}
			interfaceManager.AddSubroutine("Phone_Hints_Opened", new ScriptAction("Phone_Hints_Opened", HintsOpened));
			interfaceManager.AddSubroutine("Phone_WaitForHint", new ScriptAction("Phone_WaitForHint", WaitForHint));
			interfaceManager.AddSubroutine("Phone_Call_Mom", new ScriptAction("Phone_Call_Mom", CallMom));
		}

		private static void Log(string name)
		{
			new PosScript_DebugLog().Log("Subroutine " + name);
		}

		private void LogAndReturn(string name)
		{
			Log(name);
			Melnoro.LogicManager.LogicManager.InterfaceManager.ReturnFromSubroutine(name);
		}

		private void HintsOpened()
		{
			PosScript.AddHintPage("FirstLevel_Door", 2, 0);
			LogAndReturn("Phone_Hints_Opened");
		}

		private void WaitForHint()
		{
			Log("Phone_WaitForHint");
			PosScript_DebugLog waitNode = new PosScript_DebugLog();
			new PosWaiter(waitNode, HintArrived, 2.0f).Wait();
		}

		private void HintArrived(object sender, EventArgs e)
		{
			Melnoro.LogicManager.LogicManager.InterfaceManager.ReturnFromSubroutine("Phone_WaitForHint");
		}

		private void CallMom()
		{
			Log("Phone_Call_Mom");
			GlobalVariables.Set("Phone_Calendar_Unlocked", true);
			GlobalVariables.Set("Phone_Search_People_Unlocked", true);
			IInterfaceManager interfaceManager = Melnoro.LogicManager.LogicManager.InterfaceManager;
			interfaceManager.ReturnFromSubroutine("Phone_Call_Mom");
			(interfaceManager as IRueInterfaceManager).Cellphone.NewMessage("Phone_Message_Mom");
		}
	}
}
