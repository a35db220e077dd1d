/*
 * An action with a display name and a script name, which runs through Trigger.
 */
namespace Melnoro.Gameplay
{
	public interface IAction
	{
		string Name
		{
			get;
		}
		
		string ScriptName
		{
			get;
		}
		
		void Trigger();
	}
}
