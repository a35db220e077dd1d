/*
 * In stores A OR B, and the True and False outputs read that stored value as opposites, reflecting
 * the latest call.
 */
using System;
using Melnoro;

[NodePathAttribute("Conditions/Comparison")]
[FriendlyNameAttribute("A OR B", "If A is true or B is true, output True, else output False.")]
public class PosScriptCon_OrBools : PosScriptLogic
{
    #region Input and Output

    private bool orValue;

    public bool True { get { return this.orValue; } }

    public bool False { get { return !this.orValue; } }

    public void In(bool A, bool B)
    {
        this.orValue = A || B;
    }

    #endregion
}
