/*
 * In compares the current inventory bag from PosScript with the given Index and raises True on a
 * match or False otherwise.
 */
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
        // The bag is read at call time; for example, Index 2 with current bag 2 raises True, and
        // bag 0 raises False.
        if (PosScript.GetCurrentInventoryBag() == Index)
        {
            if (this.True != null)
            {
                this.True(this, null);
            }
        }
        else
        {
            if (this.False != null)
            {
                this.False(this, null);
            }
        }
    }
}
