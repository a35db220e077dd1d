/*
 * Keeps a name-keyed set of cursors loaded from an XML resource, tracks which single object
 * currently owns the mouse hover, and draws the chosen cursor in its own top GUI layer. GUI layers
 * claim hover with NotifyHoverGUIEntered and EnableHoverGUIFlag and release it with
 * NotifyHoverGUIExited. Scene objects use NotifyHoverEntered and NotifyHoverExited, keyed by
 * object and listener type. All of these share hoverObject as the single owner, and a GUI claim
 * can take over from a scene hover but not the reverse. OnGUI picks a cursor by priority: the wait
 * cursor while busy, then the GUI or scene hover cursor, then the base cursor.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using Melnoro.LogicManager;
using Melnoro.Utilities;
using Melnoro.Ui;

public class PosUiCursorManager : MonoBehaviour, ICursorManager
{
    // Singleton
    private static PosUiCursorManager cursorManager;

    #region Cursor properties
    /// <summary>
    /// The base cursor, plus overrides used while busy, while a scene object is hovered and while a
    /// GUI object is hovered; an override left null falls back to the base cursor.
    /// </summary>
    protected ICursor cursor;
    protected ICursor hoverCursor;
    protected ICursor waitCursor;
    protected ICursor guiCursor;
    /// <summary>
    /// All known cursors by name; a later cursor with the same name replaces the earlier one.
    /// </summary>
    protected IDictionary<string, ICursor> cursors = new Dictionary<string, ICursor>();
    #endregion

    public event CursorChanged OnCursorChanged;

    public ICursor Cursor
    {
        get { return this.cursor; }
        // Assigning the same cursor raises nothing; a change raises OnCursorChanged with the old
        // and new cursor, either of which may be null.
        set
        {
            if (this.cursor == value)
                return;

            ICursor old = this.cursor;
            this.cursor = value;
            if (this.OnCursorChanged != null)
                this.OnCursorChanged(old, value);
        }
    }

    /// <summary>
    /// Cursor chosen in the latest OnGUI pass; OnMemoryLow keeps this one and disposes the rest.
    /// </summary>
    private ICursor cursorToDraw;

    // Hover properties
    private GameObject hoverGUIObject;
    /// <summary>
    /// Set by EnableHoverGUIFlag and passed to Draw as the hover state while a GUI object owns the
    /// hover.
    /// </summary>
    private bool hoverGUIObjectFlag;
    private GameObject hoverSceneObject;
    private Type hoverSceneObjectType;
    /// <summary>
    /// The single current hover owner, GUI or scene; exit calls take effect only for this object.
    /// </summary>
    private GameObject hoverObject;
    private string hoverText;
    private string hoverGUIText;

    // Create one of these puppies!
    public static PosUiCursorManager Create()
    {
        // Only allow one instance to ever exist
        if (cursorManager == null)
        {
            cursorManager = PosGuiLayers.CreateGUILayer<PosUiCursorManager>("Cursor Manager");
        }
        return cursorManager;
    }

    public PosUiCursorManager()
    {
        // Every manager starts with a "Null" cursor that has no textures, which FindCursor and
        // SetCursor can find by that name.
        cursors["Null"] = new Melnoro.Ui.Cursor("Null", "Null", (Texture2D)null, (Texture2D)null, (Texture2D)null, new Vector2(0, 0));
    }

    // Methods
    public virtual void Start()
    {
        this.Initialize();

        // Configured cursors are loaded in Start, so before then only the "Null" cursor can be
        // found.
        MemoryManager.OnMemoryLow += OnMemoryLow;
    }

    public virtual void Destroy()
    {
        MemoryManager.OnMemoryLow -= OnMemoryLow;
    }

    /// <summary>
    /// When memory is low, unload inactive cursors
    /// </summary>
    public virtual void OnMemoryLow()
    {
        // Disposes every cursor except the one currently drawn, including the "Null" entry; the
        // entries stay in the dictionary.
        foreach (KeyValuePair<string, ICursor> kvp in this.cursors)
        {
            if (kvp.Value != this.cursorToDraw)
            {
                kvp.Value.Dispose();
            }
        }
    }       

    protected virtual void Initialize()
    {
        // Each element child of the Cursors/Cursors XML root becomes one cursor; texture names are
        // stored without their extension, and a missing hotspot defaults to (Single.MinValue,
        // Single.MinValue).
        TextAsset cursorConfig = (TextAsset)Resources.Load("Cursors/Cursors", typeof(TextAsset));

        MemoryStream ms = new MemoryStream(cursorConfig.bytes);

        XmlDocument doc = new XmlDocument();
        doc.Load(ms);

        foreach (XmlNode node in doc.DocumentElement.ChildNodes)
        {
            if (node.NodeType != XmlNodeType.Element)
                continue;
            XmlElement child = (XmlElement)node;

            // Create cursor
            Melnoro.Ui.Cursor cursor = new Melnoro.Ui.Cursor(
                PosXml.ReadParameter(child, "name"),
                PosXml.ReadParameter(child, "type"),
                GetTextureName(child, "normal"),
                GetTextureName(child, "hover"),
                GetTextureName(child, "active"),
                PosXml.ReadPoint(child, "hotspot", new Vector2(Single.MinValue, Single.MinValue)));

            // The rotating overlay is read only when the element names an overlay texture; its
            // centre and radius are packed into one Vector3 as (x, y, radius), and radius and
            // speed default to 0.
            string overlayNormalName = this.GetTextureName(child, "RotatingOverlay");
            if (overlayNormalName != null)
            {
                cursor.RotatingOverlayName = overlayNormalName;
                Vector2 center = PosXml.ReadPoint(child, "RotatingOverlayCenter");
                float radius = PosXml.ReadFloat(child, "RotatingOverlayRadius", 0);
                cursor.RotatingOverlayCoords = new Vector3(center.x, center.y, radius);
                cursor.RotatingOverlaySpeed = PosXml.ReadFloat(child, "RotatingOverlaySpeed", 0);
            }

            // Added by name, so a duplicate name in the XML replaces the earlier entry.
            this.AddCursor(cursor);
        }
    }

    public virtual void OnGUI()
    {
        // Bring layer to front
        GUI.depth = -10;

        // The last pass of the frame, after every hover query of this frame.
        if (Event.current.type == EventType.Repaint)
            PosGuiLayers.ClearMouseHoverStatus();

        // Hide default windows cursor
        Screen.showCursor = false;

        // Default
        bool isHover = false;
        // isHover and text stay false and null unless a GUI or scene object owns the hover.
        String text = null;

        // Is there a cursor? A cleared cursor draws nothing.
        this.cursorToDraw = this.cursor;

        // Is the system busy?
        if (PosGuiLayers.IsBusy)
        {
            // Busy takes priority over any hover; without a wait cursor the base cursor is drawn,
            // still with no hover state.
            if (this.waitCursor != null)
                this.cursorToDraw = this.waitCursor;
        }

        else if (this.hoverGUIObject != null)
        {
            // Is there a gui element hovered?
            if (this.guiCursor != null)
                this.cursorToDraw = this.guiCursor;
            // A GUI owner gives hover state only if it has set its flag since entering, while a
            // scene owner always counts as hover.
            isHover = this.hoverGUIObjectFlag;
            text = this.hoverGUIText;
        }

        else if (this.hoverSceneObject != null)
        {
            // Is there a hover cursor?
            if (this.hoverCursor != null)
                this.cursorToDraw = this.hoverCursor;
            isHover = true;
            text = this.hoverText;
        }
     
        // Do we have anything to draw?
        if (this.cursorToDraw != null)
        {
            // Do it!
            this.cursorToDraw.Draw(Input.mousePosition, isHover, PosGuiLayers.IsLeftMouseHeldDown(true), text);
        }
    }

    /// <summary>
    /// Reads a texture name attribute and strips a trailing .png or .jpg, four characters, so
    /// "arrow.png" becomes "arrow", as Resources.Load expects; returns null when the attribute is
    /// absent.
    /// </summary>
    private string GetTextureName(XmlElement child, string cursorState)
    {
        string textureName = PosXml.ReadParameter(child, cursorState);
        if (textureName == null)
        {
            return null;
        }

        if (textureName.EndsWith(".png") || textureName.EndsWith(".jpg"))
        {
            textureName = textureName.Substring(0, textureName.Length - 4);
        }
        return textureName;
    }

    /// <summary>
    /// Same name handling as GetTextureName, then loads the texture from the Cursors resource
    /// folder.
    /// </summary>
    private Texture2D GetTexture(XmlElement child, string cursorState)
    {
        string textureName = PosXml.ReadParameter(child, cursorState);
        if (textureName == null)
        {
            return null;
        }

        if (textureName.EndsWith(".png") || textureName.EndsWith(".jpg"))
        {
            textureName = textureName.Substring(0, textureName.Length - 4);
        }
        return (Texture2D)Resources.Load("Cursors/" + textureName, typeof(Texture2D));
    }

    //// Cursor methods ////

    public void AddCursor(ICursor cursor)
    {
        this.cursors[cursor.Name] = cursor;
    }

    public ICursor FindCursor(string cursorName)
    {
        // Null, empty and unknown names all return null rather than throwing.
        if (cursorName == null || cursorName.Length == 0)
        {
            return null;
        }

        if (this.cursors.ContainsKey(cursorName))
        {
            return this.cursors[cursorName];
        }

        return null;
    }

    public void SetCursor(string cursorName)
    {
        ICursor cursor = null;

        // A null name clears the base cursor; an unknown name throws instead of clearing it.
        if (cursorName != null)
        {
            cursor = this.FindCursor(cursorName);
            if (cursor == null)
                throw new Exception(String.Format("Non-existent cursor {0}", cursorName));
        }
        
        // Goes through the property so that OnCursorChanged fires.
        this.Cursor = cursor;
    }

    public void SetWaitCursor(string cursorName)
    {
        ICursor cursor = null;

        // Same rule as SetCursor, but no change event fires for the wait and GUI cursors.
        if (cursorName != null)
        {
            cursor = this.FindCursor(cursorName);
            if (cursor == null)
                throw new Exception(String.Format("Non-existent cursor {0}", cursorName));
        }

        this.waitCursor = cursor;
    }
    public void SetGUICursor(string cursorName)
    {
        ICursor cursor = null;

        if (cursorName != null)
        {
            cursor = this.FindCursor(cursorName);
            if (cursor == null)
                throw new Exception(String.Format("Non-existent cursor {0}", cursorName));
        }

        this.guiCursor = cursor;
    }

    //// Hover methods ////

    public bool NotifyHoverGUIEntered(GameObject gameObject)
    {
        // Hovering the same object?
        if (this.hoverGUIObject == gameObject)
        {
            // When the owner enters again, the call returns true but resets the flag and text, so
            // the caller must call EnableHoverGUIFlag after every entry to keep the hover state.
            this.hoverGUIObjectFlag = false;
            this.hoverGUIText = null;
            return true;
        }

        // No hover object?
        if (this.hoverGUIObject == null || this.hoverSceneObject != null)
        {
            // A GUI object takes over when no GUI object holds the hover or when a scene object
            // does, wiping the scene hover fields; hoverCursor itself is left as it is.
            this.hoverGUIObject = gameObject;
            this.hoverSceneObject = null;
            this.hoverSceneObjectType = null;
            this.hoverText = null;
            this.hoverGUIText = null;
            this.hoverObject = gameObject;
            this.hoverGUIObjectFlag = false;
            return true;
        }

        // Another GUI object already owns the hover.
        return false;
    }

    public void NotifyHoverGUIExited(GameObject gameObject)
    {
        // Is it me who is exiting?
        if (this.hoverObject == gameObject)
        {
            // Clears the scene fields as well; a call from a non-owner does nothing, which lets
            // callers such as the caption call this on every pass.
            this.hoverGUIObject = null;
            this.hoverSceneObject = null;
            this.hoverSceneObjectType = null;
            this.hoverObject = null;
            this.hoverText = null;
            this.hoverGUIText = null;
            this.hoverGUIObjectFlag = false;
        }
    }

    public void EnableHoverGUIFlag(GameObject gameObject)
    {
        EnableHoverGUIFlag(gameObject, null);
    }

    public void EnableHoverGUIFlag(GameObject gameObject, string hoverText)
    {
        // Only the current owner can set its flag and text.
        if (this.hoverObject == gameObject)
        {
            this.hoverGUIObjectFlag = true;
            this.hoverGUIText = hoverText;
        }
    }

    public bool NotifyHoverEntered(GameObject gameObject, Type listenerType, string cursorName, string hoverText)
    {
        // Hovering the same object?
        if (this.hoverObject == gameObject && this.hoverSceneObjectType == listenerType)
            return true;

        // No hover object?
        if (this.hoverObject == null)
        {
            // Scene objects get the hover only when nobody holds it, so they never take it from a
            // GUI layer or from another scene object; an empty or unknown cursorName leaves
            // hoverCursor null, and the base cursor is drawn.
            this.hoverSceneObject = gameObject;
            this.hoverSceneObjectType = listenerType;
            this.hoverObject = gameObject;
            this.hoverCursor = this.FindCursor(cursorName);
            this.hoverText = hoverText;
            return true;
        }
        
        return false;
    }
    
    public void NotifyHoverExited(GameObject gameObject, Type listenerType)
    {
        // Is it me who is exiting?
        if (this.hoverObject == gameObject && this.hoverSceneObjectType == listenerType)
        {
            // Needs both the same object and the same listener type, so two listener types on one
            // object don't release each other's hover.
            this.hoverSceneObject = null;
            this.hoverSceneObjectType = null;
            this.hoverObject = null;
            this.hoverCursor = null;
            this.hoverText = null;
        }
    }

    public bool IsGUIOpen()
    {
        // True while a GUI object owns the hover.
        return this.hoverGUIObject != null;
    }

    public void Reset()
    {
        // Drops every hover owner without notifying them, then lets subclasses reset their
        // cursors.
        this.hoverGUIObject = null;
        this.hoverSceneObject = null;
        this.hoverSceneObjectType = null;
        this.hoverObject = null;
        this.hoverCursor = null;
        this.hoverText = null;
        this.hoverGUIText = null;
        this.hoverGUIObjectFlag = false;
        this.ResetCursors();
    }

    public virtual void ResetCursors()
    {
    }

    /// <summary>
    /// Base answer that subclasses can override.
    /// </summary>
    public virtual bool HasWalkCursor()
    {
        return true;
    }
}
