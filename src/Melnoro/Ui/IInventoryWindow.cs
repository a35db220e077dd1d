using Melnoro.Gameplay;

namespace Melnoro.Ui
{
	// An IInventoryWindow is really an InventoryWindow
	// that is fully scriptable to the implementation
	// of this game.
	public interface IInventoryWindow
	{
		void Refresh();
		void Dismiss();
		void SlowDismiss();
		/// <summary>
		/// Binds the look and hand actions to one inventory item.
		/// </summary>
		void SetItemActions(InventoryItem invItem, IAction lookAction, IAction handAction);
		/// <summary>
		/// Pairs two items with the resulting item and the action to trigger.
		/// </summary>
		void SetCombineAction(InventoryItem oldItem1, InventoryItem oldItem2, InventoryItem newItem, IAction combineAction);
		void Clear();
	}
}
