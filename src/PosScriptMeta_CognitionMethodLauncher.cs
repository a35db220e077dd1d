/*
 * Script node that maps a method name to a routine that looks up digit objects of a scene panel by
 * name and blends a named animation clip onto each. In passes the name and four string arguments
 * to LaunchMethod, and Out always reports true. The obj fields serve as scratch slots that each
 * routine overwrites with the objects it needs, so they keep whatever the last call found.
 */
using System;

using UnityEngine;

using Melnoro;


[NodePath("Meta"), FriendlyName("Cognition Method Launcher"), Serializable]
public class PosScriptMeta_CognitionMethodLauncher : PosScriptLogic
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

	/// <summary>
	/// Unused argument slots are ignored: TimeSetPeriod reads only the first, and the flashing
	/// routines read none.
	/// </summary>
	public void In([FriendlyName("Method Name")] string methodName, [FriendlyName("Argument 1")] string arg1, [FriendlyName("Argument 2")] string arg2, [FriendlyName("Argument 3")] string arg3, [FriendlyName("Argument 4")] string arg4)
	{
			LaunchMethod(methodName, arg1, arg2, arg3, arg4);
	}

	private void LaunchMethod (string methodName, string arg1, string arg2, string arg3, string arg4)
	{
		// An unknown name only logs an error and changes nothing in the scene.
		switch (methodName) {
		case "DateFlashing":	// Flash the Month/Date
			DateFlashing();
			break;			
		case "TimeFlashing":	// Flash the Hours/Minutes
			TimeFlashing();
			break;			
		case "TimeSetDigits":	// Set the Hours/Minutes digits
			TimeSetDigits(arg1, arg2, arg3, arg4);
			break;			
		case "TimeSetPeriod":	// Set AM/PM
			TimeSetPeriod(arg1);
			break;			
		case "InitRobertRegression":
			InitRobertRegression();
			break;

		default:
			Debug.LogError("Can't find method with name: " + methodName);
			break;
		}
	}
	private void DateFlashing()
	{
		// Each named object must exist and be active, since Find returns null otherwise and the
		// Blend call below would throw.
		obj1 = GameObject.Find("Geo_RobertRemembers_Panel2_Digit_Date1");
		obj2 = GameObject.Find("Geo_RobertRemembers_Panel2_Digit_Date2");
		obj3 = GameObject.Find("Geo_RobertRemembers_Panel2_Digit_Date3");
		obj4 = GameObject.Find("Geo_RobertRemembers_Panel2_Digit_Date4");
		obj5 = GameObject.Find("Geo_RobertRemembers_Panel2_Digit_Date5");
		obj6 = GameObject.Find("Geo_RobertRemembers_Panel2_Digit_Date6");
		obj7 = GameObject.Find("Geo_RobertRemembers_Panel2_Month");
		
		// Target weight 1 with a 0.001-second fade brings each clip to full weight almost at once.
		obj1.animation.Blend("TimeDigitFlash", 1.0f, 0.001f);
		obj2.animation.Blend("TimeDigitFlash", 1.0f, 0.001f);
		obj3.animation.Blend("TimeDigitFlash", 1.0f, 0.001f);
		obj4.animation.Blend("TimeDigitFlash", 1.0f, 0.001f);
		obj5.animation.Blend("TimeDigitFlash", 1.0f, 0.001f);
		obj6.animation.Blend("TimeDigitFlash", 1.0f, 0.001f);
		obj7.animation.Blend("DateMonthFlash", 1.0f, 0.001f);
	}
	private void TimeSetDigits(string arg1, string arg2, string arg3, string arg4)
	{
		obj1 	= GameObject.Find("Geo_RobertRemembers_Panel2_Digit_Time1");
		obj2 	= GameObject.Find("Geo_RobertRemembers_Panel2_Digit_Time2");
		obj3 	= GameObject.Find("Geo_RobertRemembers_Panel2_Digit_Time3");
		obj4 	= GameObject.Find("Geo_RobertRemembers_Panel2_Digit_Time4");
		
		// Each clip name is "TimeDigit" plus the argument, so an argument of "7" needs a clip
		// named "TimeDigit7" on that digit object.
		obj1.animation.Blend("TimeDigit" + arg1, 1.0f, 0.001f);
		obj2.animation.Blend("TimeDigit" + arg2, 1.0f, 0.001f);
		obj3.animation.Blend("TimeDigit" + arg3, 1.0f, 0.001f);
		obj4.animation.Blend("TimeDigit" + arg4, 1.0f, 0.001f);
	}

	
	private void TimeSetPeriod(string arg1)
	{
		 obj1 		= GameObject.Find("Geo_RobertRemembers_Panel2_Digit_TimeAP");
		
		// The argument is appended to "TimeDigitAMPM", so a clip with exactly that combined name
		// must exist.
		obj1.animation.Blend("TimeDigitAMPM" + arg1, 1.0f, 0.001f);
		Debug.Log("AMPM TIme is " + arg1);
	}

	
	private void TimeFlashing()
	{
		obj1 	= GameObject.Find("Geo_RobertRemembers_Panel2_Digit_Time1");
		obj2 	= GameObject.Find("Geo_RobertRemembers_Panel2_Digit_Time2");
		obj3 	= GameObject.Find("Geo_RobertRemembers_Panel2_Digit_Time3");
		obj4 	= GameObject.Find("Geo_RobertRemembers_Panel2_Digit_Time4");
		
		obj1.animation.Blend("TimeDigitFlash", 1.0f, 0.001f);
		obj2.animation.Blend("TimeDigitFlash", 1.0f, 0.001f);
		obj3.animation.Blend("TimeDigitFlash", 1.0f, 0.001f);
		obj4.animation.Blend("TimeDigitFlash", 1.0f, 0.001f);
	}

	/// <summary>
	/// Only logs an error-level message and touches no scene objects.
	/// </summary>
	private void InitRobertRegression()
	{
		Debug.LogError("Playing this sequence now bitches 123");
	}
}
