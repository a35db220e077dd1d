using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using Melnoro;
using Melnoro.Utilities;
using Melnoro.Gameplay;
using Melnoro.Script;
using Melnoro.LogicManager;
using Melnoro.Ui;

/// <summary>
/// Scene component that runs the visual script diagrams of a scene and keeps the global script state.
/// </summary>
[AddComponentMenu("Lantern Games/Logic Manager/PosScript")]
public class PosScript : MonoBehaviour
{
    #region Protected Variables

    protected static Context globalContext = null;

    #endregion Protected Variables

    #region Public Variables

    public const string CURRENT_ITEM_VARIABLE_NAME = "Current Inventory Item Name";
    [HideInInspector] public string VisualScriptName;
    [HideInInspector] public string VisualScriptUuid;
    [HideInInspector] public static bool LoadedFromSave = false;
    /// <summary>
    /// Information saved to custom save games.
    /// </summary>
    public class ScriptData : IXmlSerializable
    {
        /// <summary>
        /// The state of the global script variables, used to restore the state of a script.
        /// </summary>
        public IDictionary<string, object> globalScriptValues;

        /// <summary>
        /// The state of the global diagrams, a state we can restore to if the player enters a scene more than once.
        /// </summary>
        public IDictionary<string, object> globalDiagramScriptValues;

        /// <summary>
        /// The state of the diagram of the current scene.
        /// </summary>
        public IDictionary<string, object> currentSceneScriptValues;

        /// <summary>
        /// Any script values that were abandoned in an unloaded scene are still saved,
        /// with the keys based on the uuid of the diagram.
        /// </summary>
        public IDictionary<string, IDictionary<string, object>> unloadedScriptValues;

        /// <summary>
        /// A list of which nodes have already been triggered.
        /// The list uses the nodes uuid's as keys.
        /// </summary>
        public IList<string> triggeredNodes;

        /// <summary>
        /// The book containing the hint pages
        /// </summary>
        public IList<HintPage> hintBook;

        /// <summary>
        /// Info about the player's inventory
        /// </summary>
        public IDictionary<int, IList<InventoryItem>> inventoryBags;
        public int currentInventoryBag;
        public int inventoryItemIndex;

        public ScriptData()
        {
        }

        public void Serialize(XmlElement e)
        {
            PosXml.WriteObject(e, "globalScriptValues", globalScriptValues);
            PosXml.WriteObject(e, "globalDiagramScriptValues", globalDiagramScriptValues);
            PosXml.WriteObject(e, "currentSceneScriptValues", currentSceneScriptValues);
            PosXml.WriteObject(e, "unloadedScriptValues", unloadedScriptValues);
            PosXml.WriteObject(e, "triggeredNodes", triggeredNodes);
            PosXml.WriteObject(e, "hintBook", hintBook);
            PosXml.WriteObject(e, "inventoryBags", inventoryBags);
            PosXml.WriteObject(e, "currentInventoryBag", currentInventoryBag);
            PosXml.WriteObject(e, "inventoryItemIndex", inventoryItemIndex);
        }

        public void Deserialize(XmlElement e)
        {
            PosXml.ReadObject(e, "globalScriptValues", globalScriptValues = new Dictionary<string, object>());
            PosXml.ReadObject(e, "globalDiagramScriptValues", globalDiagramScriptValues = new Dictionary<string, object>());
            PosXml.ReadObject(e, "currentSceneScriptValues", currentSceneScriptValues = new Dictionary<string, object>());
            PosXml.ReadObject(e, "unloadedScriptValues", unloadedScriptValues = new Dictionary<string, IDictionary<string, object>>());
            PosXml.ReadObject(e, "triggeredNodes", triggeredNodes = new List<string>());
            PosXml.ReadObject(e, "hintBook", hintBook = new List<HintPage>());
            PosXml.ReadObject(e, "inventoryBags", inventoryBags = new Dictionary<int, IList<InventoryItem>>());
            currentInventoryBag = PosXml.ReadInt(e, "currentInventoryBag", 1);
            inventoryItemIndex = PosXml.ReadInt(e, "inventoryItemIndex", -1);
        }
    }

    protected static IDictionary<string, IDictionary<string, object>> unloadedScriptValues = new Dictionary<string, IDictionary<string, object>>();

    /// <summary>
    /// Persistent list of the uuids of triggered nodes
    /// </summary>
    static private IList<string> triggeredNodes = new List<string>();

    /// <summary>
    /// Persistent inventory bags.  Each key is an inventory bag in the range 1 .. 4
    /// uninitialized bags contain 0 items
    /// </summary>
    private static IDictionary<int, IList<InventoryItem>> inventoryBags = new Dictionary<int, IList<InventoryItem>>();

    /// <summary>
    /// The current bag the player would be using.
    /// The value is in the range of 1 to 4.
    /// A value of -1 is the base game where, items found are persistent forever.
    /// </summary>
    private static int currentInventoryBag = 1;

    /// <summary>
    /// The hint book as a table.  Each key is the uuid of a hint page, so each hint page is accesible with O(1).
    /// </summary>
    private static System.Collections.Hashtable hintBook = new System.Collections.Hashtable();

    /// <summary>
    /// Stores hint pages in the same order in which they were added to the hint book.
    /// This allows the UI to be able to show hints pages in the order that the user originally learned them.
    /// </summary>
    private static List<HintPage> orderedHintBook = new List<HintPage>();
    /// <summary>
    /// Lock used to ensure thread safety when accessing the hint book.
    /// </summary>
    private static System.Object hintLock = new System.Object();

    #endregion Public Variables

    #region Public Static Functions

    /// <summary>
    /// Have we already triggered a node?
    /// </summary>
    static public bool IsTriggered(string uuid)
    {
        return triggeredNodes.Contains(uuid);
    }

    /// <summary>
    /// Trigger a node - store that fact away so if we reload a game we can trigger the same nodes again.
    /// </summary>
    static public void Trigger(string uuid)
    {
        if (!triggeredNodes.Contains(uuid))
        {
            triggeredNodes.Add(uuid);
        }
    }

    static private string GlobalDiagramContextUuid = "Global Diagrams";

    static private void ClearHintBook()
    {
        lock (hintLock)
        {
            hintBook.Clear();
            orderedHintBook.Clear();
        }
    }
    /// <summary>
    /// Adds a page to the hint book.
    /// </summary>
    public static void AddHintPage(string uuid, int totalAnswers, int totalRevealedAnswers)
    {
        lock (hintLock)
        {
            if (!hintBook.ContainsKey(uuid))
            {
                HintPage newPage = new HintPage(uuid, totalAnswers, totalRevealedAnswers);
                hintBook[uuid] = newPage;
                orderedHintBook.Add(newPage);
            }
        }
    }
    /// <summary>
    /// Removes a hint page from the book.
    /// </summary>
    public static void RemoveHintPage(string uuid)
    {
        lock (hintLock)
        {
            if (hintBook.ContainsKey(uuid))
            {
                HintPage p = hintBook[uuid] as HintPage;
                hintBook.Remove(uuid);
                orderedHintBook.Remove(p);
            }
        }
    }
    /// <summary>
    /// Once a "hint msg" is run, this function is called.
    /// </summary>
    /// <param name="uuid">UUID of the HintPage to update. All we know about the page is the uuid</param>
    public static void RevealAnswer(string uuid)
    {
        lock (hintLock)
        {
            if (hintBook.ContainsKey(uuid))
            {
                (hintBook[uuid] as HintPage).RevealAnswer();
            }
        }
    }
    /// <summary>
    /// Returns a new list with all the hints
    /// </summary>
    public static List<HintPage> GetHintBook()
    {
        lock (hintLock)
        {
            List<HintPage> ret = new List<HintPage>();
            foreach (HintPage h in orderedHintBook)
            {
                ret.Add(h);
            }
            return ret;
        }
    }

    /// <summary>
    /// Try to swap inventory bag.  If we do, also refresh the inventory window
    /// </summary>
    /// <param name="Index">Index of the bag you want.  The value is in the range of 1 to 4
    /// A value of -1 is the base game where items found are persistent forever.</param>
    public static void SwitchInventoryBag(int Index)
    {
        // Switching to the bag already in use does nothing, so the context items are never
        // snapshotted or reset for a no-op switch.
        if (currentInventoryBag != Index)
        {
            //Handle items that the user doesn't have in this bag and adds them into the pool of regular items
            List<InventoryItem> leftovers = new List<InventoryItem>();
            //Save away the old bag (There can be no gaps in the indexes of inventory bags)
            inventoryBags[currentInventoryBag] = new List<InventoryItem>();
            Context context = GlobalContext;
            if (context != null)
            {
                //Save to the Inventory Bags State
                ContextVariable[] vars = context.VariablesWithType(typeof(InventoryItem));
                for (int i = 0; i < vars.Length; i++)
                {
                    string name = vars[i].Name;
                    InventoryItem item = context.Get<InventoryItem>(name);
                    // The bag keeps clones, so later changes to the live context items do not
                    // alter the snapshot stored for the bag being left.
                    inventoryBags[currentInventoryBag].Add((InventoryItem)item.Clone());
                    // Every item starts as a leftover; those found in the new bag are taken off
                    // this list below, and whatever remains is reset to not owned.
                    leftovers.Add(item);
                }
            }

            //Create the new bag if it does not exist yet
            if (!inventoryBags.ContainsKey(Index))
            {
                // A bag index seen for the first time starts empty, so switching to it leaves the
                // player owning nothing.
                inventoryBags[Index] = new List<InventoryItem>();
            }
            //Do Restore
            if (context != null)
            {
                foreach (InventoryItem item in inventoryBags[Index])
                {
                    // A name stored in a bag that the context cannot resolve is skipped silently,
                    // so one stale entry does not stop the rest of the bag from being restored.
                    try
                    {
                        InventoryItem t = context.Get<InventoryItem>(item.Name);
                        if (t != null)
                        {
                            InventoryItem.Restore(ref t, item);
                            // Restore takes t by ref, so this removes the object Restore leaves in
                            // t; leftovers holds the live context instances added above.
                            leftovers.Remove(t);
                        }
                    }
                    catch
                    {
                    }
                }
                //Items that are not in the new bag are marked as not owned
                foreach (InventoryItem item in leftovers)
                {
                    InventoryItem t = context.Get<InventoryItem>(item.Name);
                    // Index -1 is passed together with NotOwned for items absent from the new bag.
                    InventoryItem.Restore(ref t, new InventoryItem(item.Name, InventoryItemStatus.NotOwned, -1));
                }
            }
            // The index changes only after the restore, so the snapshot above is stored under the
            // bag being left.
            currentInventoryBag = Index;

            IInterfaceManager interfaceManager = LogicManager.InterfaceManager;
            if (interfaceManager != null)
            {
                interfaceManager.InventoryWindow.Refresh();
            }


        }
    }

    /// <summary>
    /// Get the index of the current inventory bag.
    /// </summary>
    public static int GetCurrentInventoryBag()
    {
        return currentInventoryBag;
    }

    /// <summary>
    /// Get the context for global variables.
    /// Defines global variables.
    ///	There is no corresponding object in the scene for this context.
    /// </summary>
    static public Context GlobalContext
    {
        get
        {
            // The global context is static and created once, so its variables outlive scene loads
            // until FullReset or LoadScriptData resets them.
            if (globalContext == null)
            {

                Type type = PosTypes.Resolve("Melnoro.Script.Generated.GlobalVariableContext");
                if (type == null)
                {

                    UnityEngine.Debug.LogError("Failed to load global variables");
                }
                // If Resolve returned null the error is only logged, and CreateInstance then
                // throws on the null type instead of returning null.
                globalContext = (Context)Activator.CreateInstance(type);
                if (globalContext == null)
                {
                    UnityEngine.Debug.LogError("Failed to instantiate global variables");
                }
            }
            return globalContext;
        }
    }

    /// <summary>
    /// Get the names of all items in the global inventory.
    /// </summary>
    static public IList<string> OwnedInventoryItems
    {
        get
        {
            //Owned items, sorted by their index
            List<InventoryItem> itemOrder = new List<InventoryItem>();

            Context context = GlobalContext;
            if (context != null)
            {
                ContextVariable[] vars = context.VariablesWithType(typeof(InventoryItem));
                for (int i = 0; i < vars.Length; i++)
                {
                    string name = vars[i].Name;
                    InventoryItem item = context.Get<InventoryItem>(name);
                    // Only owned items are listed; items whose status is anything else are left
                    // out even if they exist in the context.
                    if (item.Status == InventoryItemStatus.Own)
                    {
                        itemOrder.Add(item);
                    }
                }
            }

            // Items are ordered by their Index, for example indexes 5, 2 and 9 give the order 2,
            // 5, 9.
            itemOrder.Sort(CompareItems);

            IList<string> ret = new List<string>();

            foreach (InventoryItem i in itemOrder)
            {
                ret.Add(i.Name);
            }

            return ret;
        }
    }

    private static int CompareItems(InventoryItem a, InventoryItem b)
    {
        return a.Index.CompareTo(b.Index);
    }

    /// <summary>
    /// The current item is the item in the global inventory that is currently highlighted.
    /// If no item is highlighted, return null.
    /// </summary>
    static public string CurrentItem
    {
        get
        {
            Context c = GlobalContext;

            if (c == null)
            {
                return null;
            }

            string name = c.Get<string>(CURRENT_ITEM_VARIABLE_NAME);
            if (name != null)
            {
                // Assumes the stored name refers to an existing item; a name with no InventoryItem
                // behind it would make item null here.
                InventoryItem item = GlobalContext.Get<InventoryItem>(name);
                if (item.Status == InventoryItemStatus.Own)
                {
                    return name;
                }
                else
                {
                    // We've got an item name stored in the CURRENT_ITEM_VARIABLE_NAME variable,
                    // but the player doesn't own that item.  So we'll just set the current item
                    // to null for the next time the game asks for the current item.
                    c.Set<string>(CURRENT_ITEM_VARIABLE_NAME, null);
                }
            }

            return null;
        }
        set
        {
            Context c = GlobalContext;
            if (c == null)
            {
                return;
            }

            c.Set<string>(CURRENT_ITEM_VARIABLE_NAME, value);
        }
    }

    /// <summary>
    /// Adds an item to the global inventory.
    /// </summary>
    static public void AddItem(String itemName)
    {
        Context c = GlobalContext;
        if (c == null)
        {
            Debug.LogWarning("Can't add item: Missing global context.");
            return;
        }

        InventoryItem item = GlobalContext.Get<InventoryItem>(itemName);
        if (item == null)
        {
            Debug.LogWarning("Can't add item: " + itemName + " does not exist.");
            return;
        }

        item.SetStatus(InventoryItemStatus.Own);
    }

    static public bool GetGlobalBool(string name)
    {
        return GetGlobalBool(name, false);
    }

    static public bool GetGlobalBool(string name, bool defaultValue)
    {
        Context c = GlobalContext;
        if (c != null)
        {
            try
            {
                // Any exception from Get, such as a missing variable or a type mismatch, is turned
                // into the default.
                return c.Get<bool>(name);
            }
            catch
            {
                return defaultValue;
            }
        }

        // With no global context this returns false and not defaultValue, unlike GetGlobalInt and
        // GetGlobalString.
        return false;
    }

    static public int GetGlobalInt(string name, int defaultValue)
    {
        Context c = GlobalContext;
        if (c != null)
        {
            try
            {
                return c.Get<int>(name);
            }
            catch
            {
                return defaultValue;
            }
        }

        return defaultValue;
    }

    static public string GetGlobalString(string name, string defaultValue)
    {
        Context c = GlobalContext;
        if (c != null)
        {
            try
            {
                string s = c.Get<string>(name);
                // A variable that exists but holds null also yields the default.
                if (s == null)
                {
                    return defaultValue;
                }
                return s;
            }
            catch
            {
                return defaultValue ;
            }
        }

        return defaultValue;
    }

    /// <summary>
    /// Get the text that should appear in the hover info box while mousing over the
    /// hotspot with the specified key. Returns null if there is no localized text
    /// for the given key.
    /// </summary>
    static public string GetHoverText(string hotspotKey)
    {
        if (hotspotKey != null && hotspotKey.Length > 0)
        {
            // Builds a key like "door_2" when the global int "door_Index" is 2; a missing index
            // gives "door_0".
            int index = GetGlobalInt(hotspotKey + "_Index", 0);
            string str = PosTranslator.GetValue(hotspotKey + "_" + index, null);
            if (str == null)
            {
                // Falls back to the bare hotspot key when no indexed translation exists.
                str = PosTranslator.GetValue(hotspotKey, null);
            }

            return str;
        }
        return null;
    }

    static public void MuteAmbience(bool mute)
    {
        GameObject g = GameObject.Find("Ambience");
        // Ambience objects are found as "Ambience", "Ambience 2", "Ambience 3" and so on; the
        // search stops at the first missing name, so a gap in the numbering hides later ones.
        int i = 2;
        while (g != null)
        {
            AudioSource a = g.GetComponent<AudioSource>();
            if (a != null)
            {
                // Assumes every ambience object that has an AudioSource also has a VolumeSetter.
                a.GetComponent<VolumeSetter>().Mute = mute;
            }
            g = GameObject.Find("Ambience " + i);
            i++;
        }
    }

    /// <summary>
    /// Clear out any registered subroutines so we dont have to worry about them keeping nodes alive
    /// </summary>
    static private void ClearSubroutines()
    {
        IInterfaceManager im = LogicManager.InterfaceManager;
        if (im != null)
        {
            im.ClearSubroutines();
        }
        else
        {
            Debug.LogWarning("Failed to clear subroutines. Can't obtain the interface manager.");
        }
    }
    #endregion Public Static Functions

    #region Public Functions

    /// <summary>
    /// Collect the current script state for a save game.
    /// </summary>
    public ScriptData SaveScriptData()
    {
        ScriptData scriptData = new ScriptData();

        // false leaves out non-persistent variables; only the current scene's diagram saver below
        // keeps them.
        DictionarySaver globalSaver = new DictionarySaver(false);
        GlobalContext.Save(globalSaver);
        scriptData.globalScriptValues = globalSaver.dict;

        DictionarySaver diagramSaver = new DictionarySaver(false);
        GlobalDiagramContext.Save(diagramSaver);
        scriptData.globalDiagramScriptValues = diagramSaver.dict;

        DictionarySaver localSaver = new DictionarySaver(true);
        LocalDiagramContext.Save(localSaver);
        scriptData.currentSceneScriptValues = localSaver.dict;

        // The live static collections are handed over without copying, so changes made before the
        // save is written still show up in it.
        scriptData.unloadedScriptValues = unloadedScriptValues;

        scriptData.triggeredNodes = triggeredNodes;

        // The hint book is copied into a list in the order the pages were learned, which is the
        // order AddHintPage restores them in.
        scriptData.hintBook = GetHintBook();

        //Store all inventory bags
        scriptData.inventoryBags = inventoryBags;
        scriptData.currentInventoryBag = currentInventoryBag;
        scriptData.inventoryItemIndex = InventoryItem.GlobalIndex;

        return scriptData;
    }

    /// <summary>
    /// Load previously saved script data. This is called after an object is created
    /// when restoring a saved game.
    /// </summary>
    public void LoadScriptData(ScriptData scriptData)
    {
        LoadedFromSave = true;

        ClearSubroutines();
        //Restore the triggered nodes
        triggeredNodes = scriptData.triggeredNodes;

        ClearHintBook();
        // Pages are re-added through AddHintPage so that both the table and the ordered list are
        // rebuilt, and pages with the same uuid keep only the first.
        foreach (HintPage p in scriptData.hintBook)
        {
            PosScript.AddHintPage(p.uuid, p.totalAnswers, p.GetTotalRevealedAnswers());
        }

        //Restore all inventory bags
        inventoryBags = scriptData.inventoryBags;
        currentInventoryBag = scriptData.currentInventoryBag;
        InventoryItem.GlobalIndex = scriptData.inventoryItemIndex;

        // stash away any unloaded script data
        unloadedScriptValues = scriptData.unloadedScriptValues;

        // unpack script data
        GlobalContext.Reset();
        // The global context is loaded first, because both diagram contexts are bound to it before
        // their own values are loaded.
        GlobalContext.Load(new DictionaryLoader(GlobalContext, scriptData.globalScriptValues, false));

        GlobalDiagramContext.Reset();
        GlobalDiagramContext.SetGlobalVariables(GlobalContext);
        GlobalDiagramContext.Load(new DictionaryLoader(GlobalDiagramContext, scriptData.globalDiagramScriptValues, false));
        // Init runs after Load so the diagram starts from the restored values and not from its
        // defaults.
        InitGlobalDiagramContext();

        LocalDiagramContext.Reset();
        LocalDiagramContext.SetGlobalVariables(GlobalContext);
        // true restores non-persistent variables as well, matching how SaveScriptData saved the
        // current scene.
        LocalDiagramContext.Load(new DictionaryLoader(LocalDiagramContext, scriptData.currentSceneScriptValues, true));
        InitLocalDiagramContext();
    }

    private void FullReset()
    {
        //Clear the subroutine list.
        // It's a list of references between PosScript compiled code, and the memory associated with it,
        // and even if we unload a scene, if we don't clear the list it keeps the assimilated PosScript code alive
        // and when it's enterred again the script will be run again.
        ClearSubroutines();
        LoadedFromSave = false;

        LoadedFromSave = false;

        //Reset the triggered nodes
        triggeredNodes.Clear();

        //Clear out the hint book
        ClearHintBook();

        //Clear all inventory bags
        inventoryBags.Clear();
        currentInventoryBag = 1;
        // -1 matches the default that Deserialize uses when no item index was saved.
        InventoryItem.GlobalIndex = -1;

        IInterfaceManager im = LogicManager.InterfaceManager;
        if (im != null)
        {
            im.CustomSaveElements.SetSaveElements(im.CustomSaveElements.GetDefaultSaveElements());
        }

        //Clear any unloaded scripts
        unloadedScriptValues.Clear();

        //Reset the Global values
        GlobalContext.Reset();

        //Reset the Global Diagrams
        GlobalDiagramContext.Reset();

        //Reset the Current Diagram values
        LocalDiagramContext.Reset();
    }

    /// <summary>
    /// There should only be one PosScript per scene (crude, but it get's the job done)
    /// </summary>
    static public PosScript CurrentSceneScript
    {
        get
        {
            // Only the first PosScript found is returned; with several in a scene, which one comes
            // first is not defined here.
            UnityEngine.Object[] objs = UnityEngine.Object.FindSceneObjectsOfType(typeof(PosScript));
            if (objs == null)
            {
                return null;
            }
            if (objs.Length == 0)
            {
                return null;
            }
            return objs[0] as PosScript;
        }
    }
    #endregion Public Functions

    #region Pos Script Initialization and Destruction Logic

    public void Awake()
    {
        PosTypes.EnsurePosScriptAssemblyLoaded();

        //Clear the subroutine list.
        // It's a list of references between PosScript compiled code, and the memory associated with it,
        // and even if we unload a scene, if we don't clear the list it keeps the assimilated PosScript code alive
        // and when it's enterred again the script will be run again.
        ClearSubroutines();

        //If were loading, we don't have to do anything here
        if (!SaveGame.IsLoading)
        {
            // A new game wipes all static state before the diagrams bind, so nothing carries over
            // from an earlier session.
            if (SaveGame.IsNewGame)
            {
                //Brings all information back to their defaults
                FullReset();
                // Reset --> load flag
                SaveGame.IsNewGame = false;
            }

            // Restore GlobalDiagrams State
            GlobalDiagramContext.SetGlobalVariables(GlobalContext);

            // apply any unloaded script state we have for this diagram
            if (unloadedScriptValues.ContainsKey(GlobalDiagramContextUuid))
            {
                // State stored by OnDestroy of the previous scene is loaded before Init, so global
                // diagrams continue where they stopped.
                GlobalDiagramContext.Load(new DictionaryLoader(GlobalDiagramContext, unloadedScriptValues[GlobalDiagramContextUuid], false));
            }

            // initialize the diagram (init is called after load)
            InitGlobalDiagramContext();

            // Restore LocalDiagrams State
            LocalDiagramContext.SetGlobalVariables(GlobalContext);

            // apply any unloaded script state we have for this diagram
            if (unloadedScriptValues.ContainsKey(VisualScriptUuid))
            {
                // Keyed by the diagram uuid, so re-entering a scene brings back that diagram's
                // persistent values.
                LocalDiagramContext.Load(new DictionaryLoader(LocalDiagramContext, unloadedScriptValues[VisualScriptUuid], false));
            }

            // initialize the diagram (init is called after load)
            InitLocalDiagramContext();
        }
    }

    public void OnDestroy()
    {
        // store away the state of our script before unloading
        DictionarySaver globalDiagramSaver = new DictionarySaver(false);
        GlobalDiagramContext.Save(globalDiagramSaver);
        // Saved on every destroy, so the entry always holds the global diagrams' state as of the
        // most recent scene unload.
        unloadedScriptValues[GlobalDiagramContextUuid] = globalDiagramSaver.dict;

        DictionarySaver localDiagramSaver = new DictionarySaver(false);
        LocalDiagramContext.Save(localDiagramSaver);
        // The entry is overwritten on each unload; false drops non-persistent values, so they
        // start fresh on the next visit.
        unloadedScriptValues[VisualScriptUuid] = localDiagramSaver.dict;
    }

    #endregion Pos Script Initialization and Destruction Logic

    #region Script Variable Context Implementations

    protected class DictionaryLoader : IContextLoader
    {
        protected Context context;
        protected IDictionary<string, object> dict;
        protected bool doNonPersistent;

        public DictionaryLoader(Context context, IDictionary<string, object> dict, bool doNonPersistent)
        {
            this.context = context;
            this.dict = dict;
            this.doNonPersistent = doNonPersistent;
        }

        public object Load(Type type, string name, bool persistent, object defaultVal)
        {
            // When doNonPersistent is false, non-persistent variables always get their default,
            // even if the dictionary holds a value for them.
            if (!persistent && !doNonPersistent)
            {
                return defaultVal;
            }

            if (!dict.ContainsKey(name))
            {
                return defaultVal;
            }

            return dict[name];
        }
    }

    protected class DictionarySaver : IContextSaver
    {
        public IDictionary<string, object> dict;
        protected bool doNonPersistent;

        public DictionarySaver(bool doNonPersistent)
        {
            dict = new Dictionary<string, object>();
            this.doNonPersistent = doNonPersistent;
        }

        public void Save(Type type, string name, bool persistent, object value)
        {
            if (!persistent && !doNonPersistent)
            {
                return;
            }

            // Add throws on a name seen twice, so a context must report each variable name only
            // once per save.
            dict.Add(name, value);
        }
    }

    #endregion Script Variable Context Implementations

    #region Global Diagrams
    /// <summary>
    /// Get the context for global diagrams.
    /// There is no corresponding object in the scene for this context.
    /// </summary>
    private Context GlobalDiagramContext
    {
        get
        {
            if (globalDiagramContext == null)
            {

                Type type = PosTypes.Resolve("Melnoro.Script.Generated.GlobalDiagrams");
                if (type == null)
                {

                    UnityEngine.Debug.LogError("Failed to load global diagrams");
                }
                // The global diagram context is created per component and not shared statically,
                // so each scene gets a fresh instance that its state is loaded into.
                globalDiagramContext = (Context)Activator.CreateInstance(type);
                if (globalDiagramContext == null)
                {
                    UnityEngine.Debug.LogError("Failed to instantiate global diagrams");
                }
            }
            return globalDiagramContext;
        }
    }

    private void InitGlobalDiagramContext()
    {
        GameObject obj = GameObject.Find("Global Diagrams");
        if (obj == null)
        {
            // A holder object is created when the scene has none, so Init always receives a
            // GameObject.
            obj = new GameObject("Global Diagrams");
        }
        GlobalDiagramContext.Init(obj);
    }
    #endregion Global Diagrams

    #region Local Diagrams
    /// <summary>
    /// Get the context for the visual script (the uuid will refer to the
    /// diagram added to the scene).
    /// </summary>
    private Context LocalDiagramContext
    {
        get
        {
            if (localDiagramContext == null)
            {

                // The generated type name is built from the uuid, so an empty or wrong
                // VisualScriptUuid is only logged, and then CreateInstance throws on the null
                // type.
                Type type = PosTypes.Resolve("Melnoro.Script.Generated.Diagram_" + VisualScriptUuid);
                if (type == null)
                {

                    Debug.LogError(string.Format("Failed to load pscript {0} ({1})", VisualScriptName, VisualScriptUuid));
                }
                localDiagramContext = (Context)Activator.CreateInstance(type);
                if (localDiagramContext == null)
                {
                    UnityEngine.Debug.LogError("Failed to instantiate local diagram");
                }
            }
            return localDiagramContext;
        }
    }

    private void InitLocalDiagramContext()
    {
        // Uses the field directly; callers first go through LocalDiagramContext, which creates it.
        localDiagramContext.Init(gameObject);
    }

    protected Context localDiagramContext;
    protected Context globalDiagramContext;
    #endregion Local Diagrams
}
