/*
 * Log writes a bool value to the Unity console, and Out always returns true.
 */
using Melnoro;
using UnityEngine;

[NodePathAttribute("Debug")]
[FriendlyNameAttribute("Log Debug Bool")]
public class PosScript_DebugLogBool : PosScriptLogic
{
    [AlwaysReturnTrue]
    public bool Out { get { return true; } }

    public void Log(bool Value)
    {
        // Passed as an object, so it prints as True or False.
        Debug.Log(Value);
    }
}
