/*
 * Produces the logical inverse of a bool input through Toggle, and Out always returns true.
 */
using Melnoro;



[NodePathAttribute("Actions/Toggle")]
[FriendlyNameAttribute("Toggle Bool", "Toggles a boolean variable.")]
public class PosScriptAct_ToggleBool : PosScriptLogic
{
	#region Input and Output
    
    [AlwaysReturnTrue]
    public bool Out { get { return true; } }

    [FriendlyNameAttribute("Toggle")]
    public void Toggle([FriendlyNameAttribute("Input", "The boolean to invert.")] bool Target, [FriendlyNameAttribute("Output", "The toggled result.")] out bool Result)
    {
        // The input itself is left untouched: Target true gives Result false, and Target false
        // gives Result true.
        Result = !Target;
    }

	#endregion
}
