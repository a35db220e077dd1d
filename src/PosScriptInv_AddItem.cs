using Melnoro;
using UnityEngine;
using Melnoro.Ui;
using Melnoro.LogicManager;
using Melnoro.Gameplay;

[NodePathAttribute("Interfaces/Inventory")]
[FriendlyNameAttribute("Add Item")]
public class PosScriptInv_AddItem : PosScriptLogic
{
    [AlwaysReturnTrue]
    public bool Out { get { return true; } }

    public void In([FriendlyNameAttribute("Item")] InventoryItem item)
    {
        // Marks the item as owned; the inventory window is refreshed afterwards so the change
        // shows.
        item.SetStatus(InventoryItemStatus.Own);

        // Force-refresh the inventory, since UI elements that use this don't have input logic.
        IInterfaceManager im = LogicManager.InterfaceManager;
        if (im != null)
        {
            im.InventoryWindow.Refresh();
        }

    }
}
