/*
 * In decides whether Target lies inside the inclusive range from Min to Max and stores the answer,
 * and the True and False outputs expose it as exact opposites.
 */
using System;
using Melnoro;

[NodePathAttribute("Conditions/Comparison")]
[FriendlyNameAttribute("Between Floats", "Checks to see if the Target float is between a minimum and maximum range.")]
public class PosScriptCon_BetweenFloats : PosScriptLogic
{
	#region Input and Output

	private bool m_Between;

	public bool True { get { return this.m_Between; } }

	public bool False { get { return !this.m_Between; } }

	public void In([FriendlyNameAttribute("Target", "The target float variable to compare against the range.")] float Target, [FriendlyNameAttribute("Min", "The minimum value of the range. This value is inclusive.")] float Min, [FriendlyNameAttribute("Max", "The maximum value of the range. This value is inclusive.")] float Max)
	{
		// A range that is empty or reversed rejects every target: Min 5 and Max 5 give false even
		// for Target 5.
		if (Min > Max || Min == Max)
		{
			this.m_Between = false;
		}
		else if (Target >= Min && Target <= Max)
		{
			this.m_Between = true;
		}
		else
		{
			this.m_Between = false;
		}
	}

	#endregion
}
