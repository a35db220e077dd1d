// Compiled visual scripts: the global variables, which the game's code reads and writes by name.
namespace Melnoro.Script.Generated
{
	public class GlobalVariableContext : GeneratedContext
	{
		public GlobalVariableContext()
		{
			for (int i = 1; i <= 15; i++)
			{
				Declare("EventArg" + i, "", true);
			}
			Declare("AutoWalkMarker", "", true);
			Declare("ColorChangeGradual", false, true);
			Declare("PreviousScene", "", true);
			Declare("CurrentScene", "", true);
			Declare<string>(PosScript.CURRENT_ITEM_VARIABLE_NAME, null, true);
			Declare("Inventory_Phone_Notes_Content", "", true);
			Declare("Unlocked_Post_Cognition", false, true);
			Declare("Unlocked_Projection", false, true);
			Declare("Unlocked_Regression", false, true);
			Declare("Unlocked_Synergy", false, true);
			Declare("Unlocked_Pre_Cognition", false, true);
			Declare("Exit_Door_Used", false, true);
			Declare("Cheat_Door_Open", false, true);
			Declare("Inventory_Key", new Melnoro.Gameplay.InventoryItem("Inventory_Key"), true);
		}
	}
}
