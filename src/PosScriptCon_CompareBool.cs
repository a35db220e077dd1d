/*
 * In stores the given bool, and the True and False outputs read it back as exact opposites,
 * branching the flow on a single value.
 */
using System;
using Melnoro;

[FriendlyNameAttribute("Compare Bool", "Fires the appropriate output link depending on the comparison of the attached bool variable.")]
[NodePathAttribute("Conditions/Comparison")]
public class PosScriptCon_CompareBool : PosScriptLogic
{
	#region Input and Output

	private bool m_CompareValue;

	public bool True { get { return this.m_CompareValue; } }

	public bool False { get { return !this.m_CompareValue; } }

	public void In([FriendlyNameAttribute("Bool", "The boolean value to compare.")] bool Bool)
	{
		// The value stays until the next In call, and before any call True reads false.
		this.m_CompareValue = Bool;
	}

	#endregion
}
