/*
 * Joins three strings in the order A, B, C into Output, and Out always returns true.
 */
using System;
using Melnoro;

[NodePathAttribute("Actions/String Manip")]
[FriendlyNameAttribute("Concat 3 Strings")]
public class PosScriptAct_Concat3Strings : PosScriptLogic
{
    #region Input and Output
    [AlwaysReturnTrue]
    public bool Out { get { return true; } }

    [FriendlyNameAttribute("Set")]
    public void Set(string A, string B, string C, [FriendlyNameAttribute("Output", "The destination.")] out string Output)
    {
        // A null operand counts as empty, so "a" + null + "c" gives "ac".
        Output = A + B + C;
    }
    #endregion
}
