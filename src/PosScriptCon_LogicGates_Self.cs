/*
 * Routes the flow by a single bool: In raises True when the value is true and False otherwise,
 * keeping no state.
 */
using System;
using Melnoro;

[FriendlyNameAttribute("SELF Logic Gate")]
[NodePathAttribute("Conditions/Logic Gates")]
public class PosScriptCon_LogicGates_Self : PosScriptLogic
{
    public event EventHandler True;
    public event EventHandler False;

    /// <summary>
    /// The result is not stored; each call fires exactly one event, and only if a handler is
    /// attached.
    /// </summary>
    public void In(bool Boolean)
    {
        if (Boolean)
        {
            if (True != null)
            {
                True(this, null);
            }
        }
        else
        {
            if (False != null)
            {
                False(this, null);
            }
        }
    
    }
}
