/*
 * Log writes an int value to the Unity console, and Out always returns true.
 */
using Melnoro;
using UnityEngine;

[NodePathAttribute("Debug")]
[FriendlyNameAttribute("Log Debug Integer")]
public class PosScript_DebugLogInt : PosScriptLogic
{
    [AlwaysReturnTrue]
    public bool Out { get { return true; } }

    public void Log(int Value)
    {
        // Passed as an object, so Unity prints the int's own text form.
        Debug.Log(Value);
    }
}
