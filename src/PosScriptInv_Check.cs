using System;
using Melnoro;
using Melnoro.LogicManager;
using UnityEngine;

[NodePathAttribute("Interfaces/Inventory")]
[FriendlyNameAttribute("Check Inventory Bag")]
public class PosScriptInv_Check : PosScriptLogic
{
    public event EventHandler True, False;

    public void In(int Index)
    {
        // The bag index must match exactly; any other value fires False.
        if (PosScript.GetCurrentInventoryBag() == Index)
        {
            this.True(this, null);
        }
        else
        {
            this.False(this, null);
        }
    }
}
