/*
 * Holds a count of busy sequences; nothing shown here changes it.
 */
using UnityEngine;

[AddComponentMenu("Northwind Interactive/Common/Busy Sequence Counter")]
public class BusySequenceCounter : MonoBehaviour 
{
	public int currentBusySequences;
	
}
