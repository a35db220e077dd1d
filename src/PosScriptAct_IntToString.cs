/*
 * Converts an int input into text through Set, and Out always returns true.
 */
using System;
using Melnoro;

[NodePathAttribute("Actions/String Manip")]
[FriendlyNameAttribute("Int To String")]
public class PosScriptAct_IntToString : PosScriptLogic
{
    #region Input and Output

    public bool Out { get { return true; } }

    [FriendlyNameAttribute("Set")]
    public void Set([FriendlyNameAttribute("Input", "The input value.")] int Input, [FriendlyNameAttribute("Output", "The destination.")] out string Output)
    {
        // Formats as a decimal number with the current culture; for example, 42 gives "42".
        Output = Input.ToString();
    }
    #endregion

}
