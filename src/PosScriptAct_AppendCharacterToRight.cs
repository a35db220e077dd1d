using System;
using Melnoro;

[NodePathAttribute("Actions/String Manip")]
[FriendlyNameAttribute("Append Character To Right")]
public class PosScriptAct_AppendCharacterToRight : PosScriptLogic
{
    #region Input and Output
    [AlwaysReturnTrue]
    public bool Out { get { return true; } }

    public void In([FriendlyNameAttribute("String")] string Value, string Character, int SizeLimit, out string Output)
    {
        Output = Value + Character;

        if (Output.Length > SizeLimit)
        {
            // The leading characters are dropped down to SizeLimit, so the appended Character
            // survives: "abc" + "d" with limit 3 gives "bcd".
            Output = Output.Substring(Output.Length - SizeLimit);
        }
    }
    #endregion
}
