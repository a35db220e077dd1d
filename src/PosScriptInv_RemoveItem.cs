using Melnoro;
using UnityEngine;
using Melnoro.Ui;
using Melnoro.LogicManager;
using Melnoro.Gameplay;

[NodePathAttribute("Interfaces/Inventory")]
[FriendlyNameAttribute("Remove Item")]
public class PosScriptInv_RemoveItem : PosScriptLogic
{
    [AlwaysReturnTrue]
    public bool Out { get { return true; } }

    public void In([FriendlyNameAttribute("Item")] InventoryItem item)
    {
        // We don't want to clobber the InventoryItemStatus.Unknown
        // status if this item has never been owned.
        if (item.Status == InventoryItemStatus.Own)
        {
            // Set the inventory item status to "Ever Own", since the player
            // technically owned it at one point during the game.
            item.SetStatus(InventoryItemStatus.EverOwned);
        }

        // Deselect this item if it's currently selected.
        if (PosScript.CurrentItem != null && item.Name == PosScript.CurrentItem)
        {
            // Deselect the item.
            PosScript.CurrentItem = null;
        }

        // Refresh the inventory, since UI items using
        // this logic don't have any input logic.
        IInterfaceManager im = LogicManager.InterfaceManager;
        // Ownership and the selection are updated first, so the refresh shows the item as removed
        // and deselected.
        if (im != null)
        {
            im.InventoryWindow.Refresh();
        }
    }
}
