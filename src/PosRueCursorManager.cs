/// <summary>
/// Builds a cursor-manager GUI layer on the first Create call and returns that cached layer
/// afterwards; Start runs the base setup, then assigns the named cursors.
/// </summary>
public class PosRueCursorManager : PosUiCursorManager
{
    private static PosRueCursorManager cursorManager;

    public PosRueCursorManager()
    {

    }

    public static PosRueCursorManager Create()
    {
        if (cursorManager == null)
        {
            cursorManager = PosGuiLayers.CreateGUILayer<PosRueCursorManager>("Rue Cursor Manager");
        }
        return cursorManager;
    }

    public override void Start()
    {
        base.Start();
        ResetCursors();
    }

    public override void ResetCursors()
    {
        // Normal and GUI cursors both use Pointer; only the wait cursor differs.
        SetCursor("Pointer");
        SetWaitCursor("PointerWait");
        SetGUICursor("Pointer");
    }
}
