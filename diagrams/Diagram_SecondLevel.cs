// Compiled visual script of the second level "SecondLevel": its Loading Script node sets the game up.
using UnityEngine;

namespace Melnoro.Script.Generated
{
	public class Diagram_9e3b5d7f1a2c4b6d8e0f2a4c6e8b1d73 : GeneratedContext
	{
		public override void Init(GameObject go)
		{
			new PosScriptEvent_Loaded().Loaded();
		}
	}
}
