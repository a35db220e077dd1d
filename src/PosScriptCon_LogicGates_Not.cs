/*
 * Acts as an inverter driven by two input calls: A true raises F and A false raises T, immediately
 * and with no stored state.
 */
using System;
using Melnoro;

[FriendlyNameAttribute("NOT Logic Gate")]
[NodePathAttribute("Conditions/Logic Gates")]
public class PosScriptCon_LogicGates_Not : PosScriptLogic
{
    public event EventHandler T;
    public event EventHandler F;

    [FriendlyNameAttribute("A Is T")]
    public void ATrue()
    {
        // Each call fires at once, and with no handler attached nothing happens.
        if (F != null)
        {
            F(this, null);
        }
    }

    [FriendlyNameAttribute("A Is F")]
    public void AFalse()
    {
        if (T != null)
        {
            T(this, null);
        }
    }
}
