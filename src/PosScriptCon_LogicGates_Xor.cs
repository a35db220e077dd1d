/*
 * Acts as a two-input XOR gate driven by separate calls for each input's state. Once both A and B
 * have arrived, Compare raises T when they differ and F when they match, then forgets that the
 * inputs arrived. The inputs may come in either order, and each result needs both again.
 */
using System;
using Melnoro;

[NodePathAttribute("Conditions/Logic Gates")]
[FriendlyNameAttribute("XOR Logic Gate")]
public class PosScriptCon_LogicGates_Xor : PosScriptLogic
{
    public event EventHandler T;
    public event EventHandler F;

    /// <summary>
    /// These flags record whether each input has arrived since the last evaluation, and Compare
    /// runs only when both are set.
    /// </summary>
    private bool isASet = false;
    private bool isBSet = false;

    private bool A;
    private bool B;

    private void Compare()
    {
        // Resetting first lets a handler that feeds new inputs start a separate round.
        this.isASet = false;
        this.isBSet = false;

        // A true with B false raises T, and both true raises F.
        if (this.A != this.B)
        {
            if (T != null)
            {
                T(this, null);
            }
        }
        else
        {
            if (F != null)
            {
                F(this, null);
            }
        }
    }

    [FriendlyNameAttribute("A Is T")]
    public void ATrue()
    {
        this.A = true;
        this.isASet = true;

        if (this.isBSet)
        {
            this.Compare();
        }
    }

    [FriendlyNameAttribute("A Is F")]
    public void AFalse()
    {
        this.A = false;
        this.isASet = true;

        if (this.isBSet)
        {
            this.Compare();
        }
    }

    [FriendlyNameAttribute("B Is T")]
    public void BTrue()
    {
        this.B = true;
        this.isBSet = true;

        if (this.isASet)
        {
            this.Compare();
        }
    }

    [FriendlyNameAttribute("B Is F")]
    public void BFalse()
    {
        this.B = false;
        this.isBSet = true;

        if (this.isASet)
        {
            this.Compare();
        }
    }
}
