// Compiled visual script of the first level "FirstLevel": its Loading Script node sets the game up again, then fades in from the start menu's fade-out.
using System;
using UnityEngine;

namespace Melnoro.Script.Generated
{
	public partial class Diagram_7c2e4a9f1b3d4c5e8f6a0b1c2d3e4f51 : GeneratedContext
	{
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
		}
	}
}
