/*
 * In decides whether an int Target lies inside the inclusive range from Min to Max and stores the
 * answer, and the True and False outputs expose it as exact opposites.
 */
using System;
using Melnoro;

[NodePathAttribute("Conditions/Comparison")]
[FriendlyNameAttribute("Between Ints", "Checks to see if the Target int is between a minimum and maximum range.")]
public class PosScriptCon_BetweenInts : PosScriptLogic
{
    #region Input and Output

    /// <summary>
    /// Holds the result of the last In call, and it stays false until In has run.
    /// </summary>
    private bool m_Between;

    public bool True { get { return this.m_Between; } }

    public bool False { get { return !this.m_Between; } }

    public void In([FriendlyNameAttribute("Target", "The target float variable to compare against the range.")] int Target, [FriendlyNameAttribute("Min", "The minimum value of the range. This value is inclusive.")] int Min, [FriendlyNameAttribute("Max", "The maximum value of the range. This value is inclusive.")] int Max)
    {
        // Min equal to Max counts as no range, so Min 4, Max 4 with Target 4 gives false; Min 7,
        // Max 2 also gives false.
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
