/*
 * A factory contract whose two methods supply an interface manager and a sequence handler.
 */
namespace Melnoro.Config
{
	public interface IGameSetup
	{
		Melnoro.Ui.IInterfaceManager CreateInterfaceManager();
		Melnoro.Sequence.ISequenceHandler CreateSequenceHandler();
	}
}
