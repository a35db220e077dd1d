using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

using Melnoro.Gameplay;
using Melnoro.LogicManager;
using Melnoro.Ui;
using Melnoro.Utilities;

using UnityEngine;

/// <summary>
/// This window shows the items that the user has collected.
/// </summary>
public class PosUiInventoryWindow : MonoBehaviour, IInventoryWindow, IDisposable
{
    //************************************************************************
    // Static Methods/Members...
    //************************************************************************
    /// <summary>
    /// The single inventory window instance.
    /// </summary>
    private static PosUiInventoryWindow invWindow;

    /// <summary>
    /// Returns the one shared window, creating its GUI layer on the first call.
    /// </summary>
    public static PosUiInventoryWindow Create()
    {
        if (invWindow == null)
        {
            invWindow = PosGuiLayers.CreateGUILayer<PosUiInventoryWindow>("Melnoro Studios Inventory Window");
        }
        return invWindow;
    }

    //************************************************************************
    // Member Variables...
    //************************************************************************
    /// <summary>
    /// Manages the show/hide transitions for the window.
    /// </summary>
    protected Fader fader = new Fader(0.25f);

    /// <summary>
    /// The various objects that the user has collected.
    /// </summary>
    protected IList<string> objects;
    protected IList<GUIContent> objectsContent;

    /// <summary>
    /// GUI Info for the the inventory window box.
    /// </summary>
    public GUIStyle background;
    public Rect backgroundArea;

    /// <summary>
    /// GUI Info for the Close button.
    /// </summary>
    public GUIStyle close;
    public Rect closeArea;

    public GUIStyle scroll;
    public Rect scrollArea;
    public Vector2 scrollPosition;
    public Rect scrollSize;
    public int columnCount;
    public int rowCount;
    /// <summary>
    /// This is either the same as rowCount or larger if there are more items that can fit in rowCount.
    /// </summary>
    protected int realRowCount;
    protected int itemCount;
    protected Vector2 itemSize;

    /// <summary>
    /// GUI Info for the item inspector box.
    /// </summary>
    public GUIStyle inspector;
    public Rect inspectorArea;

    public GUIStyle itemButton;

    private bool refresh;

    //************************************************************************
    // Interface Implementations...
    //************************************************************************

    public void LoadInterface()
    {
        // Assumes the asset exists; if it is missing, the bytes access throws.
        TextAsset xmlDocument = (TextAsset)Resources.Load("Interfaces/InventoryWindow", typeof(TextAsset));

        XmlDocument xmlDoc = new XmlDocument();
        MemoryStream inputStream = new MemoryStream(xmlDocument.bytes);

        xmlDoc.Load(inputStream);

        // Background...

        XmlElement element = PosXml.FindParameter(xmlDoc.DocumentElement, "background");
        this.background = PosXml.ReadStyle(element, "style", string.Empty, new GUIStyle(GUI.skin.box));
        this.backgroundArea = PosXml.ReadRect(element, "area", new Rect(0, 0, 320, 200));

        // Close Button...

        element = PosXml.FindParameter(xmlDoc.DocumentElement, "close");
        this.close = PosXml.ReadStyle(element, "style", string.Empty, new GUIStyle(GUI.skin.button));
        // Fallback areas are built from values read earlier, so the order of these reads matters.
        this.closeArea = PosXml.ReadRect(element, "area", new Rect(backgroundArea.x + backgroundArea.width - 30, 10, 20, 20));

        // Scroll Area...

        element = PosXml.FindParameter(xmlDoc.DocumentElement, "scroll");
        this.scroll = PosXml.ReadStyle(element, "style", string.Empty, new GUIStyle(GUI.skin.scrollView));
        this.scrollArea = PosXml.ReadRect(element, "area", new Rect(10, 10, (backgroundArea.width - 30) / 2, backgroundArea.height - 20));
        this.columnCount = PosXml.ReadInt(element, "columnCount", 4);
        this.rowCount = PosXml.ReadInt(element, "rowCount", 5);

        // Inspector Area...

        element = PosXml.FindParameter(xmlDoc.DocumentElement, "inspector");
        this.inspector = PosXml.ReadStyle(element, "style", string.Empty, new GUIStyle(GUI.skin.box));
        this.inspectorArea = PosXml.ReadRect(element, "area", new Rect(scrollArea.xMax + 10, scrollArea.y, backgroundArea.xMax - scrollArea.xMax - 20, scrollArea.height));

        // Item Button...

        element = PosXml.FindParameter(xmlDoc.DocumentElement, "itemButton");
        this.itemButton = PosXml.ReadStyle(element, "style", string.Empty, new GUIStyle(GUI.skin.button));

        // Calculate the item size

        this.itemSize = new Vector2(scrollArea.width / columnCount, scrollArea.height / rowCount);

        this.itemSize = PosXml.ReadSize(xmlDoc.DocumentElement, "itemSize", this.itemSize);
    }

    public virtual void OnGUI()
    {
        // A lower depth draws in front, so this window sits above depth-0 GUI but below the screen
        // fader at -4.
        GUI.depth = -1;

        // A null background means the interface is unloaded, either never loaded or cleared by
        // Dispose, so it is loaded lazily here inside OnGUI, where GUI.skin is available.
        if (background == null)
        {
            this.LoadInterface();
        }

        // Recreate is deferred to the GUI pass so that Refresh can be called from outside
        // OnGUI.
        if (this.refresh) {
            this.Recreate();

            this.refresh = false;
        }

        if (this.objects != null && fader.SetupAlpha())
        {

            // A negative value marks the grid as needing layout after Recreate or Dispose. The
            // grid has at least rowCount rows and grows to fit every item. For example, 4 columns,
            // 5 rows and 23 items gives (22/4)+1 = 6 rows and 24 cells.
            if (this.realRowCount < 0)
            {
                this.realRowCount = this.rowCount;
                if (this.objects.Count > this.realRowCount * this.columnCount)
                {
                    this.realRowCount = (this.objects.Count - 1) / this.columnCount + 1;
                    if (this.realRowCount <= 0)
                    {
                        this.realRowCount = 1;
                    }
                }
                this.itemCount = this.realRowCount * this.columnCount;
                this.scrollSize = new Rect(0, 0, this.columnCount * this.itemSize.x, this.realRowCount * this.itemSize.y);
            }

            // Background...

            GUI.Box(backgroundArea, string.Empty, background);

            // Close Button...

            if (GUI.Button(closeArea, string.Empty, close))
            {
                this.Dismiss();
            }

            // Scroll area...

            this.scrollPosition = GUI.BeginScrollView(this.scrollArea, this.scrollPosition, this.scrollSize);

            GUIContent errorContent = new GUIContent();

            float xpos = 0;
            float ypos = 0;
            // Every cell is drawn, including empty ones after the last item, so the grid keeps its
            // full shape. Empty cells are disabled and blank.
            for (int index = 0; index < this.itemCount; ++index)
            {
                // This value is the column within the row. Each new row resets x and moves y down
                // one item height.
                int columnIndex = index % this.columnCount;
                if (columnIndex == 0)
                {
                    xpos = 0;
                    if (index > 0)
                    {
                        ypos += this.itemSize.y;
                    }
                }
                else
                {
                    xpos += this.itemSize.x;
                }

                GUIContent content;
                if (index < this.objects.Count)
                {
                    GUI.enabled = true;
                    content = this.objectsContent[index];
                }
                else
                {
                    GUI.enabled = false;
                    content = errorContent;
                }

                if (content == null)
                {
                    content = errorContent;
                }

                GUI.Button(new Rect(xpos, ypos, this.itemSize.x, this.itemSize.y), content, this.itemButton);
            }

            GUI.EndScrollView();

            // Inspector Area...

            GUI.Box(inspectorArea, string.Empty, inspector);

            // Called only inside the fader block, so the alpha set up above is reset before this
            // pass ends.
            fader.ResetAlpha();
        }
    }

    /// <summary>
    /// Gets all items from the LogicManager and recreates visible items.
    /// </summary>
    private void Recreate()
    {
        // Both lists are rebuilt in the same order, so content index i always matches item i.
        IList<string> ownedInventoryItems = PosScript.OwnedInventoryItems;

        this.objects = new List<string>();
        this.objectsContent = new List<GUIContent>();
        Melnoro.Ui.ICursorManager cursorManager = LogicManager.InterfaceManager.CursorManager;
        foreach (string item in ownedInventoryItems)
        {
            this.objects.Add(item);

            // The icon is looked up by the cursor named "Inventory" plus the item. Without one,
            // the item name is shown as text.
            Melnoro.Ui.ICursor cursor = cursorManager.FindCursor("Inventory" + item);
            if (cursor == null)
            {
                Debug.LogWarning(string.Format("Was not able to locate an icon for " + item + "."));
                this.objectsContent.Add(new GUIContent(item));
            }
            else
            {
                this.objectsContent.Add(new GUIContent(cursor.Normal));
            }
        }

        // The grid is marked for relayout and the window is shown after every rebuild.
        this.realRowCount = -1;
        this.fader.Show();
    }

    /// <summary>
    /// Rebuilds the inventory on the next GUI pass.
    /// </summary>
    public void Refresh()
    {
        this.refresh = true;
    }

    /// <summary>
    /// Closes the inventory window.
    /// </summary>
    public void SlowDismiss()
    {
        this.Dismiss();
    }

    /// <summary>
    /// Fades the inventory window out.
    /// </summary>
    public void Dismiss()
    {
        // We're already fading or we're already hidden...

        if (this.fader.Hiding)
        {
            return;
        }

        this.fader.Hide();
    }

    /// <summary>
    /// Clearing the background makes the next OnGUI reload the interface. The objects list is also
    /// cleared, so nothing is drawn until Refresh rebuilds the grid.
    /// </summary>
    public void Dispose()
    {
        this.background = null;
        this.objects = null;
        this.close = null;
        this.scroll = null;
        this.inspector = null;
        this.itemButton = null;
        this.realRowCount = -1;
    }

    public void SetItemActions(InventoryItem invItem, IAction lookAction, IAction handAction)
    {
    }

    public void SetCombineAction(InventoryItem oldItem1, InventoryItem oldItem2, InventoryItem newItem, IAction combineAction)
    {
    }

    public void Clear()
    {
    }
}
