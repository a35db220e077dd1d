/*
 * Describes an inventory item by name and ownership status. Each item that becomes owned gets a
 * slot number from a shared counter. The constructors and SetStatus give an owned item a fresh
 * index when it has none and take the index away from an item that stops being owned. Clone and
 * Restore copy values between items.
 */
using Melnoro.Ui;
using System;

namespace Melnoro.Gameplay
{
	[Serializable]
	public class InventoryItem : ICloneable
	{
		/// <summary>
		/// Shared counter, the last index handed out. Each item that becomes owned advances it and takes it, so
		/// Index records acquisition order. Index -1 marks an item with no slot.
		/// </summary>
		public static int GlobalIndex = -1;
		
		public InventoryItem ()                                     { Name = "Blank Object"; Status = InventoryItemStatus.NotOwned; Index = -1; }
		public InventoryItem (string name)                          { Name = name; Status = InventoryItemStatus.NotOwned; Index = -1; }
		public InventoryItem (string name, InventoryItemStatus status, int index) {
			Name = name; Status = status; Index = index;
			if (Index == -1 && Status == InventoryItemStatus.Own)
				Index = ++GlobalIndex;
		}
		/// <summary>
		/// Parses text fields. An unknown status name or a non-numeric index throws, and an empty
		/// index means no slot.
		/// </summary>
		public InventoryItem (string name, string status, string index) {
			Name = name;
			Status = (InventoryItemStatus)Enum.Parse (typeof (InventoryItemStatus), status);
			
			if (index == string.Empty)
				Index = -1;
			else
				Index = int.Parse (index);
			if (Index == -1 && Status == InventoryItemStatus.Own)
				Index = ++GlobalIndex;
		}

		public string Name { get; set; }
		public InventoryItemStatus Status { get; set; }
		public int Index { get; set; }
		
		/// <summary>
		/// With GlobalIndex at 4, turning an unowned item to Own gives it Index 5; Own to Own keeps
		/// the current index.
		/// </summary>
		public void SetStatus (InventoryItemStatus status) {
			if (Status == InventoryItemStatus.Own && status != InventoryItemStatus.Own)
				Index = -1;
			if (Status != InventoryItemStatus.Own && status == InventoryItemStatus.Own)
				Index = ++GlobalIndex;
			Status = status;
		}
		
		public override string ToString () { return Status.ToString (); }
		
		/// <summary>
		/// Goes through the constructor, so cloning an owned item whose Index is -1 takes a new
		/// index.
		/// </summary>
		public object Clone () { return new InventoryItem (Name, Status, Index); }
		/// <summary>
		/// Overwrites an existing item in place, so other references see the new values, and leaves
		/// GlobalIndex unchanged. A null source clears the reference.
		/// </summary>
		public static void Restore (ref InventoryItem item, InventoryItem newValue) {
			if (newValue == null)
				item = null;
			else {
				if (item == null)
					item = new InventoryItem (newValue.Name, newValue.Status, newValue.Index);
				else {
					item.Name = newValue.Name;
					item.Status = newValue.Status;
					item.Index = newValue.Index;
				}
			}
		}
	}
}
