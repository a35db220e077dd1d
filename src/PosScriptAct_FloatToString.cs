/*
 * Converts a float input into text through Set, and Out always returns true so the flow carries
 * on.
 */
using System;
using Melnoro;

[NodePathAttribute("Actions/String Manip")]
[FriendlyNameAttribute("Float To String")]
public class PosScriptAct_FloatToString : PosScriptLogic
{
    #region Input and Output

    [AlwaysReturnTrue]
    public bool Out { get { return true; } }

    [FriendlyNameAttribute("Set")]
    public void Set([FriendlyNameAttribute("Input", "The input value.")] float Input, [FriendlyNameAttribute("Output", "The destination.")] out string Output)
    {
        // Formats with the current culture, so under a culture that uses a comma 1.5 becomes
        // "1,5".
        Output = Input.ToString();
    }
    #endregion

}
