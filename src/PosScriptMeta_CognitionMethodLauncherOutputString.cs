using System;

using UnityEngine;

using Melnoro;


/// <summary>
/// Variant of the method launcher that returns a string result through its Output port.
/// </summary>
[NodePath("Meta"), FriendlyName("Cognition Method Launcher Output String"), Serializable]
public class PosScriptMeta_CognitionMethodLauncherOutputString : PosScriptLogic
{
	
	public GameObject obj1;
	public GameObject obj2;
	public GameObject obj3;
	public GameObject obj4;
	public GameObject obj5;
	public GameObject obj6;
	public GameObject obj7;
	
	public bool Out
	{
		get { return true; }
	}
	
	public void In([FriendlyName("Method Name")] string methodName, [FriendlyName("Argument 1")] string arg1, [FriendlyName("Argument 2")] string arg2, [FriendlyName("Argument 3")] string arg3, [FriendlyName("Argument 4")] string arg4, [FriendlyName("Output")] out string Output)
			
	{
		Output = LaunchMethod(methodName, arg1, arg2, arg3, arg4);
	}
	
	
	private string LaunchMethod (string methodName, string arg1, string arg2, string arg3, string arg4)
	{
		switch (methodName) {
		case "HatKillerMoveRandom":
			return(HatKillerMoveRandom(arg1));
		case "TargetRandom":  // return the random number as a string
			return(TargetRandom(arg1, arg2, arg3));
			
		// Unknown names yield an empty string rather than null, so downstream string checks still
		// work.
		default:
			Debug.LogError("Can't find method with name: " + methodName);
			return String.Empty;
		}
	}
	
	/// <summary>
	/// Picks a pulpit marker from 1 to 4 that differs from arg1 and moves HatKiller onto it.
	/// </summary>
	private string HatKillerMoveRandom (string arg1)
	{
		// The integer Range excludes its upper bound, so the result is 1, 2, 3 or 4.
		string randomResult = UnityEngine.Random.Range(1,5).ToString();
		
		// The loop ends because arg1 can match at most one of the four values.
		while(randomResult.Equals(arg1))
		{
			randomResult 		= UnityEngine.Random.Range(1,5).ToString();
		}
		obj1				= GameObject.Find("HatKiller");
		obj2 				= GameObject.Find("EventMarker_HatKillerPulpit" + randomResult);
		
		// Both position and rotation are copied so HatKiller faces the way the marker does.
		obj1.transform.position	= obj2.transform.position;
		obj1.transform.rotation	= obj2.transform.rotation;
		
		
		Debug.LogError("Setting " + obj1.name + " to match " + obj2.name + " at marker " + randomResult);
		return randomResult;
	}
	/// <summary>
	/// Returns a target number from 1 to storedNumber - 1 that matches neither arg2 nor arg3, where
	/// such a number exists.
	/// </summary>
	private string TargetRandom (string arg1, string arg2, string arg3)
	{
		string randomResult;
		int targetNumber;
		int storedNumber;
		
		// int.Parse throws on a non-numeric or null arg1. For example, with a stored number of 5,
		// the results are 1 to 4.
		storedNumber = int.Parse(arg1);
		
		// Generate a random number from 1 up to (but not including) the stored number
		targetNumber = UnityEngine.Random.Range(1, storedNumber);
		
		// Convert the int to a string
		randomResult = targetNumber.ToString();
		
		// Looks for a value from 1 to storedNumber - 1 that is neither arg2 nor arg3. With none (a
		// stored number of 3 with arg2 "1" and arg3 "2", or a stored number of 1 or less, where
		// Range always returns 1), the first pick stands.
		bool anyFree = false;
		for (int i = 1; i < storedNumber && !anyFree; i++)
		{
			anyFree = !(i.ToString().Equals(arg2) || i.ToString().Equals(arg3));
		}
		
		// While the generated value matches either of the two last stored numbers, keep generating new numbers while not storing them
		while(anyFree && (randomResult.Equals(arg2) || randomResult.Equals(arg3)))
		{
			targetNumber = UnityEngine.Random.Range(1, storedNumber);
			randomResult = targetNumber.ToString();
		}
		 
		Debug.LogError("Target Number is " + randomResult);
		return randomResult;
	}
}
