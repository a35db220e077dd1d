/*
 * Converts a bool input into text through Set, and Out always returns true so the flow carries on.
 */
using System;
using Melnoro;

[NodePathAttribute("Actions/String Manip")]
[FriendlyNameAttribute("Bool To String")]
public class PosScriptAct_BoolToString : PosScriptLogic
{
    #region Input and Output

    [AlwaysReturnTrue]
    public bool Out { get { return true; } }

    [FriendlyNameAttribute("Set")]
    public void Set([FriendlyNameAttribute("Input", "The input value.")] bool Input, [FriendlyNameAttribute("Output", "The destination.")] out string Output)
    {
        // bool.ToString yields the capitalised words "True" or "False".
        Output = Input.ToString();
    }
    #endregion

}
