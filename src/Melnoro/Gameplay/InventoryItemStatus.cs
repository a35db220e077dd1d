/*
 * Three ownership states, with NotOwned as zero and so the default value.
 */
using UnityEngine;
using Melnoro.Utilities;

namespace Melnoro.Gameplay
{
	public enum InventoryItemStatus
	{
		NotOwned,
		Own,
		EverOwned,
	}
}
