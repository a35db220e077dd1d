using System;
using UnityEngine;
using Melnoro;
using Melnoro.Ui;
using Melnoro.Config;
using Melnoro.Gameplay;
using Melnoro.LogicManager;

[NodePathAttribute("Interfaces/Inventory")]
[FriendlyNameAttribute("Set Combine Action")]
public class PosScriptInv_SetCombineAction : PosScriptLogic
{
    // This implements IAction and is used to fire an event on the node.
    internal class CombineAction : Melnoro.Gameplay.IAction
    {
        // This action's parent.
        protected PosScriptInv_SetCombineAction parent;

        /// <summary>
        /// Name comes from the new item and also serves as ScriptName.
        /// </summary>
        public CombineAction(PosScriptInv_SetCombineAction parent, string name)
        {
            // Cache the parent reference.
            this.parent = parent;

            // Set the item's script name.
            this.Name = name;
        }

        /// <see cref="Melnoro.Gameplay.IAction.Name"/>
        public string Name { get; protected set; }

        /// <see cref="Melnoro.Gameplay.IAction.ScriptName"/>
        public string ScriptName { get { return this.Name; } }

        /// <see cref="Melnoro.Gameplay.IAction.Trigger"/>
        public void Trigger()
        {
            // Fire the event.
            if (this.parent.Combine != null)
            {
                // The sender is the parent node, not this action, so handlers see the node that
                // registered the combination.
                this.parent.Combine(this.parent, null);
            }
        }
    }

    // The event to fire.
    public event System.EventHandler Combine;

    // Input method.
    public void In(
        [FriendlyNameAttribute("Old Item 1")] InventoryItem item1,
        [FriendlyNameAttribute("Old Item 2")] InventoryItem item2,
        [FriendlyNameAttribute("New Item")] InventoryItem newItem)
    {
        // Verify all the items aren't null.
        if (item1 != null && item2 != null && newItem != null)
        {
            // Grab the interface manager.
            IInterfaceManager im = LogicManager.InterfaceManager;
            // Nothing is registered unless all three items and the interface manager exist; the
            // call then returns silently.
            if (im != null)
            {
                // Create the action.
                Melnoro.Gameplay.IAction action = new CombineAction(this, newItem.Name);

                // Set the combine action.
                im.InventoryWindow.SetCombineAction(item1, item2, newItem, action);
            }
        }
    }
}
