/*
 * Prefixes Character to Value and trims the result to at most SizeLimit characters, handing it
 * back through Output while Out always reports true.
 */
using System;
using Melnoro;

[NodePathAttribute("Actions/String Manip")]
[FriendlyNameAttribute("Append Character To Left")]
public class PosScriptAct_AppendCharacterToLeft : PosScriptLogic
{
    #region Input and Output
    [AlwaysReturnTrue]
    public bool Out { get { return true; } }


    public void In([FriendlyNameAttribute("String")] string Value, string Character, int SizeLimit, out string Output)
    {
        Output = Character + Value;

        if (Output.Length > SizeLimit)
        {
            // Keeps the first SizeLimit characters, so the prefix survives and Value loses its
            // tail: "d" + "abc" with limit 3 gives "dab".
            Output = Output.Substring(0, SizeLimit);
        }
    }

    #endregion
}
