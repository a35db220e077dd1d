/*
 * Handles low memory: collects garbage, raises MemoryManager's event, unloads unused assets,
 * collects again.
 */
using UnityEngine;
using Melnoro.Utilities;

public class PosMemoryManager : MonoBehaviour
{
	public void OnMemoryLow()
	{
		System.GC.Collect();
		MemoryManager.SendMemoryLow();
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
		System.GC.WaitForPendingFinalizers();
	}
}
