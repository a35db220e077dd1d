/*
 * In compares two floats and records five relations as flags; the six outputs read them, with
 * NotEqualTo derived as the negation of EqualTo.
 */
using System;
using Melnoro;

[FriendlyNameAttribute("Compare Float", "Fires the appropriate output link(s) depending on the comparison of the attached float variables.")]
[NodePathAttribute("Conditions/Comparison")]
public class PosScriptCon_CompareFloat : PosScriptLogic
{
	#region Input and Output
    /// <summary>
    /// Each flag holds one relation of A to B from the last In call, and more than one can be true
    /// at once.
    /// </summary>
    private bool m_GreaterThan;
    private bool m_GreaterThanOrEqualTo;
    private bool m_EqualTo;
    private bool m_LessThanOrEqualTo;
    private bool m_LessThan;

    [FriendlyNameAttribute("(Greater Than)   >")]
    public bool GreaterThan { get { return this.m_GreaterThan; } }

    [FriendlyNameAttribute("(Greater Than or Equal To) >=")]
    public bool GreaterThanOrEqualTo { get { return this.m_GreaterThanOrEqualTo; } }

    [FriendlyNameAttribute("(Equal To)   =")]
    public bool EqualTo { get { return this.m_EqualTo; } }

    /// <summary>
    /// It is not stored separately, so it is always the opposite of EqualTo, including after a NaN
    /// comparison.
    /// </summary>
    [FriendlyNameAttribute("(Not Equal To)  !=")]
    public bool NotEqualTo { get { return !this.m_EqualTo; } }

    [FriendlyNameAttribute("(Less Than or Equal To) <=")]
    public bool LessThanOrEqualTo { get { return this.m_LessThanOrEqualTo; } }

    [FriendlyNameAttribute("(Less Than)   <")]
    public bool LessThan { get { return this.m_LessThan; } }

	public void In([FriendlyNameAttribute("A", "First value to compare.")] float A, [FriendlyNameAttribute("B", "Second value to compare.")] float B)
	{
        // Clearing every flag first means a relation that held on an earlier call does not carry
        // over when it no longer holds.
        this.m_GreaterThan = false;
        this.m_GreaterThanOrEqualTo = false;
        this.m_EqualTo = false;
        this.m_LessThanOrEqualTo = false;
        this.m_LessThan = false;

        // The tests are independent: A 2 and B 3 set LessThan and LessThanOrEqualTo, and
        // NotEqualTo then reads true.
        if (A > B)
        {
            this.m_GreaterThan = true;
        }
        if (A >= B)
        {
            this.m_GreaterThanOrEqualTo = true;
        }
        // If either value is NaN, every comparison is false, so only NotEqualTo reads true; with A
        // 4 and B 4, the flags >=, = and <= are set.
        if (A == B)
        {
            this.m_EqualTo = true;
        }
        if (A <= B)
        {
            this.m_LessThanOrEqualTo = true;
        }
        if (A < B)
        {
            this.m_LessThan = true;
        }
    }
	#endregion
}
