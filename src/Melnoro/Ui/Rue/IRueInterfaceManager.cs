/*
 * Extends IInterfaceManager with an action wheel, a cognition bar and a cellphone.
 */
namespace Melnoro.Ui.Rue
{
	public interface IRueInterfaceManager : IInterfaceManager
	{
		IActionWheel ActionWheel
		{
			get;
		}
		
		ICognitionBar CognitionBar
		{
			get;
		}
		
		ICellphone Cellphone
		{
			get;
		}
	}
}
