/*
 * In stores an inventory item, and two outputs report whether it is the currently selected item by
 * comparing its Name with PosScript.CurrentItem. Both outputs are recomputed on every read, so
 * they follow selection changes made after In ran.
 */
using System;
using Melnoro;
using UnityEngine;
using Melnoro.Ui;
using Melnoro.LogicManager;
using Melnoro.Gameplay;

[NodePathAttribute("Interfaces/Inventory")]
[FriendlyNameAttribute("Is Active")]
public class PosScriptInv_IsActive : PosScriptLogic
{
    #region Data Members
    /// <summary>
    /// Null until In runs, and while it stays null IsActive reads false and IsNotActive reads true.
    /// </summary>
    private InventoryItem invItem = null;
    #endregion

    #region Properties
    [FriendlyNameAttribute("True")]
    public bool IsActive
    {
        get
        {
            string currentItemName = PosScript.CurrentItem;
            // The null checks come before Equals so that no call is made on a missing name or
            // item; the comparison is ordinal and case-sensitive.
            if (currentItemName != null && invItem != null && currentItemName.Equals(invItem.Name))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    [FriendlyNameAttribute("False")]
    public bool IsNotActive
    {
        get
        {
            string currentItemName = PosScript.CurrentItem;
            // This mirrors IsActive exactly, so the two outputs are always opposite.
            if (currentItemName == null || invItem == null || !currentItemName.Equals(invItem.Name))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
    #endregion

    #region Input and Output
    public void In([FriendlyNameAttribute("Item")] InventoryItem item)
    {
        // A null item is stored as given, which makes the item count as not active.
        this.invItem = item;
    }
    #endregion
}
