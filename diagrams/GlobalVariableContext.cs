// Compiled visual scripts: the global variables, which the game's code reads and writes by name.
namespace Melnoro.Script.Generated
{
	public class GlobalVariableContext : GeneratedContext
	{
		public GlobalVariableContext()
		{
			// Declares EventArg1 to EventArg15, fifteen strings that start empty.
			for (int i = 1; i <= 15; i++)
			{
				Declare("EventArg" + i, "", true);
			}
			Declare("AutoWalkMarker", "", true);
			Declare("ColorChangeGradual", false, true);
			Declare("PreviousScene", "", true);
			Declare("CurrentScene", "", true);
			// The type is spelled out because a null default gives nothing to infer T from; the
			// variable is typed string.
			Declare<string>(PosScript.CURRENT_ITEM_VARIABLE_NAME, null, true);
			Declare("Inventory_Phone_Notes_Content", "", true);
			Declare("Unlocked_Post_Cognition", false, true);
			Declare("Unlocked_Projection", false, true);
			Declare("Unlocked_Regression", false, true);
			Declare("Unlocked_Synergy", false, true);
			Declare("Unlocked_Pre_Cognition", false, true);
			Declare("Phone_Calendar_Unlocked", false, true);
			Declare("Phone_Search_People_Unlocked", false, true);
			Declare("Phone_Hints_Unlocked", true, true);
			// Item defaults go through Fresh in GeneratedContext, so each reset or load hands out
			// a clone only if InventoryItem is ICloneable.
			Declare("Candle", new Melnoro.Gameplay.InventoryItem("Candle"), true);
			Declare("Matches", new Melnoro.Gameplay.InventoryItem("Matches"), true);
			Declare("LitCandle", new Melnoro.Gameplay.InventoryItem("LitCandle"), true);
			Declare("Coin", new Melnoro.Gameplay.InventoryItem("Coin"), true);
			Declare("String", new Melnoro.Gameplay.InventoryItem("String"), true);
			Declare("Pendulum", new Melnoro.Gameplay.InventoryItem("Pendulum"), true);
			// These three names are LevelObjects' ExitFlag, CheatFlag and CheatItem, and must stay
			// in step with them.
			Declare("Exit_Door_Used", false, true);
			Declare("Cheat_Door_Open", false, true);
			Declare("Key", new Melnoro.Gameplay.InventoryItem("Key"), true);
		}
	}
}
