/*
 * A clickable-object node that raises Out whenever ClickAction runs, and it ignores the
 * availability check from its base class.
 */
using System;
using Melnoro;
using UnityEngine;

[NodeBindAsComponentAttribute]
[NodePathAttribute("Events")]
[FriendlyNameAttribute("Mouse Hovering", "Fires the appropriate event when the user is hovering over a GameObject.")]
public class PosScriptEvent_HoverGameObject : PosClickableObject, PosScriptEvent
{
    #region Parse/Check Events

    /// <summary>
    /// Left empty, so the reported availability never changes anything here.
    /// </summary>
    protected override void ParseIsAvailableCheck(bool isAvailable)
    {
    }

    #endregion
    public event EventHandler Out;

    /// <summary>
    /// ClickAction raises Out with this node as sender, and does nothing when no handler is
    /// attached.
    /// </summary>
    protected override void ClickAction()
    {
        if (this.Out != null)
        {
            this.Out(this, null);
        }
    }
}
