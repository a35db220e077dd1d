/*
 * In makes the given item the current selection by name and then slowly dismisses the inventory
 * window; Out always returns true.
 */
using Melnoro;
using UnityEngine;
using Melnoro.Ui;
using Melnoro.LogicManager;
using Melnoro.Gameplay;

[NodePathAttribute("Interfaces/Inventory")]
[FriendlyNameAttribute("Select Item")]
public class PosScriptInv_Select : PosScriptLogic
{
    [AlwaysReturnTrue]
    public bool Out { get { return true; } }

    public void In([FriendlyNameAttribute("Item")] InventoryItem item)
    {
        // A null item is ignored entirely, so neither the selection nor the window changes.
        if (item != null)
        {
            PosScript.CurrentItem = item.Name;

            IInterfaceManager im = LogicManager.InterfaceManager;
            // The selection is already set by this point, so a missing interface manager only
            // skips the dismissal and logs a warning.
            if (im == null)
            {
                Debug.LogWarning("Failed to add item listener. Can't obtain the interface manager.");
            }
            else
            {
                im.InventoryWindow.SlowDismiss();
            }
        }
    }
}
