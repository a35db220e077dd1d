/*
 * In stores whether A and B hold the same value, and the True and False outputs read it as
 * opposites.
 */
using System;
using Melnoro;


[NodePathAttribute("Conditions/Comparison")]
[FriendlyNameAttribute("Equivalent Bools", "Checks to see if two bools are equal.")]
public class PosScriptCon_EquivalentBools : PosScriptLogic
{
    #region Input and Output

    private bool equivalent;

    public bool True { get { return this.equivalent; } }

    public bool False { get { return !this.equivalent; } }

    public void In(bool A, bool B)
    {
        // Both false counts as equivalent, as does both true; only mixed inputs give false.
        this.equivalent = A == B;
    }

    #endregion
}
