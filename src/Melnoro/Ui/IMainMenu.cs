/*
 * A menu shown either as a start menu or not, which loads saves by name, sets the start and splash
 * levels, and restarts the game.
 */
namespace Melnoro.Ui
{
	public interface IMainMenu
	{
		void Show(bool isStartMenu);
		void Show(bool isStartMenu, string startLevelName);
		void Dismiss();
		void Load(string saveName);
		
		void SetStartLevel(string startLevelName);
		void SetSplashLevel(string splashLevelName);
		
		void RestartGame();
	}
}
