/*
 * Log writes the given text to the Unity console, and Out always returns true.
 */
using System;
using Melnoro;
using UnityEngine;

[NodePathAttribute("Debug")]
[FriendlyNameAttribute("Log Debug String")]
public class PosScript_DebugLog : PosScriptLogic
{
    [AlwaysReturnTrue]
    public bool Out { get { return true; } }

    public void Log([FriendlyNameAttribute("Information")] string info)
    {
        // Goes to the console at Unity's normal log level.
        Debug.Log(info);
    }
}
