/*
 * A phone that is shown, dismissed and cleared, and receives new messages by line ID.
 */
namespace Melnoro.Ui.Rue
{
	public interface ICellphone
	{
		void Show();
		void Dismiss();
		void NewMessage(string lineID);
		void Clear();
	}
}
