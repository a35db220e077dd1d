/*
 * Joins four strings in the order A, B, C, D into Output, and Out always returns true.
 */
using System;
using Melnoro;

[NodePathAttribute("Actions/String Manip")]
[FriendlyNameAttribute("Concat 4 Strings")]
public class PosScriptAct_Concat4Strings : PosScriptLogic
{
    #region Input and Output
    [AlwaysReturnTrue]
    public bool Out { get { return true; } }

    [FriendlyNameAttribute("Set")]
    public void Set(string A, string B, string C, string D, [FriendlyNameAttribute("Output", "The destination.")] out string Output)
    {
        // A null operand counts as empty, so "a" + null + "c" + "d" gives "acd".
        Output = A + B + C + D;
    }
    #endregion
}
