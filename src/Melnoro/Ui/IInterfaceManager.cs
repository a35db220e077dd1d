using Melnoro.Gameplay;

namespace Melnoro.Ui
{
	/// <summary>
	/// Single access point for every UI part. Each property is get-only, so the implementation
	/// decides which instances are handed out.
	/// </summary>
	public interface IInterfaceManager
	{
		IMainMenu MainMenu
		{
			get;
		}
		
		IMenuBar MenuBar
		{
			get;
		}
		
		ICursorManager CursorManager
		{
			get;
		}
		
		ICaption Caption
		{
			get;
		}
		
		IInventoryWindow InventoryWindow
		{
			get;
		}
		
		ITopicWindow TopicWindow
		{
			get;
		}
		
		IScreenFader ScreenFader
		{
			get;
		}
		
		/* This is the name of the Level save with saving the game data,
		   such as current level and objective.
		*/
		ICustomSaveElements CustomSaveElements
		{
			get;
		}
		
		/* This is the screen that allows the player to enter a serial key
		   to unlock the game.
		*/
		ISerialKeyReader SerialKeyReader
		{
			get;
		}
		
		// The Interface Manager keeps track of the available 
		// subroutines
		void AddSubroutine(string subroutineName, IAction subroutine);
		
		/* The game engine calls ReturnFromSubroutine() to signify
		   that a subroutine is complete and to follow without the
		   default return action. Useful for victory actions that
		   don't follow any other sequence of actions.
		*/
		void ReturnFromSubroutine(string subroutineName);
		
		/* The scripting language calls CallSubroutine() to signify
		   that a subroutine should be called and should Trigger()
		   the default return when done.
		*/
		void CallSubroutine(string subroutineName, IAction returnAction);
		
		/// <summary>
		/// Subroutine names are the keys shared by AddSubroutine, CallSubroutine and
		/// ReturnFromSubroutine.
		/// </summary>
		void ClearSubroutines();
	}
}
