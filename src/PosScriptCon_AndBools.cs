/*
 * In stores A AND B, and the True and False outputs read that stored value, so they are always
 * opposite and reflect the latest In call.
 */
using System;
using Melnoro;


[NodePathAttribute("Conditions/Comparison")]
[FriendlyNameAttribute("A AND B", "If A is true and B is true, output True, else output False.")]
public class PosScriptCon_AndBools : PosScriptLogic
{
    #region Input and Output

    private bool andValue;

    public bool True { get { return this.andValue; } }

    public bool False { get { return !this.andValue; } }

    public void In(bool A, bool B)
    {
        this.andValue = A && B;
    }

    #endregion
}
