/*
 * In branches on PosScript.LoadedFromSave, raising True when it is set and False otherwise, and
 * keeps no state of its own.
 */
using System;
using Melnoro;

[NodePathAttribute("Events")]
[FriendlyNameAttribute("Loaded From Save")]
public class PosScriptEvent_LoadCheck : PosScriptLogic
{
    public event EventHandler False, True;

    public void In()
    {
        // The flag is read anew on each call, so the branch follows its value at that moment.
        if (PosScript.LoadedFromSave)
        {
            if (this.True != null)
            {
                this.True(this, null);
            }
        }
        else
        {
            if (this.False != null)
            {
                this.False(this, null);
            }
        }
    }
}
