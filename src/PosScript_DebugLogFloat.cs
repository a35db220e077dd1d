/*
 * Log writes a float value to the Unity console, and Out always returns true.
 */
using Melnoro;
using UnityEngine;

[NodePathAttribute("Debug")]
[FriendlyNameAttribute("Log Debug Float")]
public class PosScript_DebugLogFloat : PosScriptLogic
{
    [AlwaysReturnTrue]
    public bool Out { get { return true; } }
    
    public void Log(float Value)
    {
        // Passed as an object, so Unity prints the float's own text form.
        Debug.Log(Value);
    }
}
