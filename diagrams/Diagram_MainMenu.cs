// Compiled visual script of the start scene "MainMenu": its Loading Script node sets the game up, then shows the start menu, whose New Game loads "FirstLevel".
using System;
using UnityEngine;

namespace Melnoro.Script.Generated
{
	public class Diagram_5a1f0c3e7b2d4e6f9a8b1c2d3e4f5a60 : GeneratedContext
	{
		public override void Init(GameObject go)
		{
			PosScriptEvent_Loaded loadingScript = new PosScriptEvent_Loaded();
			loadingScript.Out += LoadingScript_Out;
			loadingScript.Loaded();
		}

		private void LoadingScript_Out(object sender, EventArgs e)
		{
			Melnoro.LogicManager.LogicManager.InterfaceManager.MainMenu.Show(true, "FirstLevel");
		}
	}
}
