/*
 * When the node's Loaded override runs, it calls GameSetup.Create and then raises Out.
 */
using System;
using Melnoro;
using Melnoro.Config;
using UnityEngine;

[NodePathAttribute("Events")]
[FriendlyNameAttribute("Loading Script", "Fires a event when this script is loaded.")]
public class PosScriptEvent_Loaded : PosScriptLogic
{
    public event EventHandler Out;

    public override void Loaded()
    {
        // This runs before Out fires, so any handler attached to Out runs after the setup call
        // returns.
        GameSetup.Create();

        // Fire events that have us attached to them.
        if (this.Out != null)
        {
            this.Out(this, null);
        }
    }
}
