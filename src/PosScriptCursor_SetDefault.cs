/*
 * In asks the interface manager's cursor manager to switch to the named cursor, and Out always
 * returns true.
 */
using Melnoro;
using Melnoro.LogicManager;

[NodePathAttribute("Interfaces/Cursor")]
[FriendlyNameAttribute("Set Default Cursor")]
public class PosScriptCursor_SetDefault : PosScriptLogic
{
    [AlwaysReturnTrue]
    public bool Out { get { return true; } }

    public void In(string CursorName)
    {
        Melnoro.Ui.IInterfaceManager im = LogicManager.InterfaceManager;
        // Without an interface manager the request is skipped silently, and the flow still
        // continues through Out.
        if (im != null)
        {
            im.CursorManager.SetCursor(CursorName);
        }
    }
}
