/*
 * In closes the inventory window through the interface manager, and Out always returns true.
 */
using Melnoro;
using UnityEngine;
using Melnoro.Ui;
using Melnoro.LogicManager;
using Melnoro.Gameplay;

[NodePathAttribute("Interfaces/Inventory")]
[FriendlyNameAttribute("Dismiss Inventory")]
public class PosScriptInv_Dismiss : PosScriptLogic
{
    [AlwaysReturnTrue]
    public bool Out { get { return true; } }

    public void In()
    {
        IInterfaceManager im = LogicManager.InterfaceManager;
        // With no interface manager, the call does nothing and the flow still continues.
        if (im != null)
        {
            im.InventoryWindow.Dismiss();
        }
    }
}
