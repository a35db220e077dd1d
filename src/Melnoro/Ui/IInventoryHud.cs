using Melnoro.Gameplay;

namespace Melnoro.Ui
{
	// An IInventoryHud allows manipulation of the image
	// shown for current inventory items
	public interface IInventoryHud
	{
		/// <summary>
		/// Only visibility is exposed through this interface.
		/// </summary>
		void Show();
		void Hide();
	}
}
