/*
 * Joins two strings, A then B, into Output, and Out always returns true.
 */
using System;
using Melnoro;

[NodePathAttribute("Actions/String Manip")]
[FriendlyNameAttribute("Concat 2 Strings")]
public class PosScriptAct_Concat2Strings : PosScriptLogic
{
    #region Input and Output
    [AlwaysReturnTrue]
    public bool Out { get { return true; } }

    [FriendlyNameAttribute("Set")]
    public void Set(string A, string B, [FriendlyNameAttribute("Output", "The destination.")] out string Output)
    {
        // C# concatenation treats a null operand as empty, so null + "x" gives "x".
        Output = A + B;
    }
    #endregion
}
