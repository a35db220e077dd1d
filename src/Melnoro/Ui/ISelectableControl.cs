/*
 * A single settable Selected flag; it does not extend IControl.
 */
namespace Melnoro.Ui
{
	public interface ISelectableControl
	{
		bool Selected
		{
			get;
			set;
		}
	}
}
