/*
 * In compares two strings for an exact match and stores the result, and the True and False outputs
 * expose it as opposites.
 */
using System;
using Melnoro;

[FriendlyNameAttribute("Compare Strings")]
[NodePathAttribute("Conditions/Comparison")]
public class PosScriptCon_CompareStrings : PosScriptLogic
{
	#region Input and Output

	private bool m_CompareValue;

	public bool True { get { return this.m_CompareValue; } }

	public bool False { get { return !this.m_CompareValue; } }

	public void In([FriendlyNameAttribute("String A")] string StringA, [FriendlyNameAttribute("String B")] string StringB)
	{
		// A null input is replaced with an empty string, so null and "" compare as equal, and no
		// null reference reaches Equals.
		if (StringA == null)
		{
			StringA = string.Empty;
		}
		if (StringB == null)
		{
			StringB = string.Empty;
		}

		// string.Equals compares ordinally and is case-sensitive, so "Key" and "key" give false.
		this.m_CompareValue = StringA.Equals(StringB);
	}
	#endregion
}
