/*
 * Draws a slide-out inventory pane at the right edge of the screen with Unity's immediate-mode
 * GUI, and turns clicks on item icons into selecting, looking at, using, combining or
 * synergy-picking items. OnGUI does the work on each GUI event, in this order: it updates hover
 * state with the cursor manager, draws the synergy image while a cognition power is active, builds
 * the pane from border textures, draws the current item and the mode icons, draws and handles the
 * item buttons, and then advances the slide. RecreateStyle rebuilds the item list and the per-item
 * styles from the script's owned items. It runs when refresh is set, when the tab opens the pane,
 * or when the script's current item changes. SetItemActions and SetCombineAction fill the maps
 * that decide which buttons respond in each mode, and Clear empties them.
 */
using System;
using System.Collections.Generic;
using Melnoro;
using Melnoro.Gameplay;
using Melnoro.LogicManager;
using Melnoro.Ui;
using Melnoro.Ui.Rue;
using UnityEngine;


/// <summary>
/// Create keeps one shared instance. Its public IInventoryWindow members near the end open, close,
/// refresh and fill the window, and OnGUI reads the state they set.
/// </summary>
public class PosRueInventoryWindow : MonoBehaviour, IInventoryWindow
{
	/// <summary>
	/// Create compares this with null, so a destroyed component, which Unity reports as null, leads
	/// to a new GUI layer being made.
	/// </summary>
	private static PosRueInventoryWindow posRueInventoryWindow;
	/// <summary>
	/// Pixels added to or taken from visiblePaneWidth on each OnGUI call while sliding. The value
	/// is not scaled by resolution, so a 400-pixel pane takes 50 calls to open.
	/// </summary>
	private float slideSpeed = 8f;
	/// <summary>
	/// Buttons per column. For example, 15 items give (15 - 1) / 7 + 1 = 3 columns, and the item
	/// loop starts a new column after every seventh button.
	/// </summary>
	private int maxItems = 7;
	private Texture2D frame;
	private Texture2D pane_bottomEdge;
	private Texture2D pane_bottomLeftCorner;
	private Texture2D pane_bottomLeftTabCorner;
	private Texture2D pane_bottomRightCorner;
	private Texture2D pane_bottomRightTabCorner;
	private Texture2D pane_bottomTabEdge;
	private Texture2D pane_fill;
	private Texture2D pane_leftEdge;
	private Texture2D pane_leftTabEdge;
	private Texture2D pane_rightEdge;
	private Texture2D pane_upperEdge;
	private Texture2D pane_upperLeftCorner;
	private Texture2D pane_upperRightCorner;
	/// <summary>
	/// How far the pane has slid in, from 0 (hidden) up to the totalPaneWidth computed in OnGUI.
	/// paneRect is shifted left by this amount, and every other rectangle is placed relative to it.
	/// </summary>
	private float visiblePaneWidth;
	/// <summary>
	/// The slide target: true makes OnGUI grow visiblePaneWidth and false makes it shrink. Dismiss
	/// also zeroes the width at once.
	/// </summary>
	private bool isExpanded;
	private ICursor lookCursor;
	private ICursor handCursor;
	private ICursor combineCursor;
	/// <summary>
	/// objects and objectStyles are parallel lists that share indexes. Both stay null until the
	/// first RecreateStyle, and OnGUI checks objects for null before using either.
	/// </summary>
	private IList<string> objects;
	private IList<GUIStyle> objectStyles;
	/// <summary>
	/// Keyed by item name. In Look and Hand modes, a button is active only if its item has an entry
	/// in the matching map.
	/// </summary>
	private Dictionary<string, IAction> lookActionMap = new Dictionary<string, IAction> ();
	private Dictionary<string, IAction> handActionMap = new Dictionary<string, IAction> ();
	/// <summary>
	/// CombineDuo keys are compared by reference, so lookups scan the keys with CombineDuo.Contains
	/// instead of hashing.
	/// </summary>
	private Dictionary<CombineDuo, IAction> combineActionMap = new Dictionary<CombineDuo, IAction> ();
	/// <summary>
	/// Names of items that appear in any registered pair. In Combine mode, only these buttons are
	/// active.
	/// </summary>
	private List<string> currentlyCombinableItems = new List<string> ();
	/// <summary>
	/// Items toggled in Synergy mode. This list is passed to GetSynergyImage when the image is next
	/// loaded.
	/// </summary>
	private List<string> currentSynergyItems = new List<string>();
	/// <summary>
	/// The script's current item as of the previous OnGUI call. A different value triggers
	/// RecreateStyle and a new texture lookup.
	/// </summary>
	private string lastScriptCurrentItem;
	private Texture2D currentItemTexture;
	/// <summary>
	/// Set by Refresh or by a successful combine, and consumed at the start of layout on the next
	/// OnGUI call.
	/// </summary>
	private bool refresh;
	/// <summary>
	/// Translation keys that are used both to look up the tutorial text and as the caption id shown
	/// and hidden.
	/// </summary>
	private string mainTutorialLineID = "GUI_Inventory_Tutorial_Main";
	private string lookTutorialLineID = "GUI_Inventory_Tutorial_Look";
	private string handTutorialLineID = "GUI_Inventory_Tutorial_Hand";
	private string combineTutorialLineID = "GUI_Inventory_Tutorial_Combine";
	/// <summary>
	/// While non-null, this holds the image for the current synergy selection. Setting it to null
	/// through ClearSynergyImages makes the next OnGUI call load a fresh one.
	/// </summary>
	private Texture2D synergyImage;
	/// <summary>
	/// Noise frames drawn over the synergy image. They advance one index every 0.1 seconds of real
	/// time.
	/// </summary>
	private List<Texture2D> noiseImages = new List<Texture2D>();
	private int noiseImageIndex;
	private float lastNoiseImageFrame;

	private InventoryMode currentMode;
	/// <summary>
	/// First item picked in Combine mode, or null when none is picked yet. The next pick is tried
	/// against it as a pair.
	/// </summary>
	private string lastSelectedItem;
	/// <summary>
	/// Caption currently shown, or null. HideCurrentTutorial checks for null, so a repeat hide does
	/// nothing.
	/// </summary>
	private string currentTutorialLineID;

	public static PosRueInventoryWindow Create ()
	{
		if (posRueInventoryWindow == null)
		{
			posRueInventoryWindow = PosGuiLayers.CreateGUILayer<PosRueInventoryWindow> ("Rue Inventory Window");
		}
		
		return posRueInventoryWindow;
	}
	
	/// <summary>
	/// Loads every border texture. OnGUI reads their widths and heights, so layout depends on this
	/// having run first.
	/// </summary>
	private void Start ()
	{
		frame = Resources.Load ("Interfaces/InventoryWindow/inv_frame", typeof (Texture2D)) as Texture2D;
		pane_bottomEdge = Resources.Load ("Interfaces/InventoryWindow/inv_pane_bottomEdge", typeof (Texture2D)) as Texture2D;
		pane_bottomLeftCorner = Resources.Load ("Interfaces/InventoryWindow/inv_pane_bottomLeftCorner", typeof (Texture2D)) as Texture2D;
		pane_bottomLeftTabCorner = Resources.Load ("Interfaces/InventoryWindow/inv_pane_bottomLeftTabCorner", typeof (Texture2D)) as Texture2D;
		pane_bottomRightCorner = Resources.Load ("Interfaces/InventoryWindow/inv_pane_bottomRightCorner", typeof (Texture2D)) as Texture2D;
		pane_bottomRightTabCorner = Resources.Load ("Interfaces/InventoryWindow/inv_pane_bottomRightTabCorner", typeof (Texture2D)) as Texture2D;
		pane_bottomTabEdge = Resources.Load ("Interfaces/InventoryWindow/inv_pane_bottomTabEdge", typeof (Texture2D)) as Texture2D;
		pane_fill = Resources.Load ("Interfaces/InventoryWindow/inv_pane_fill", typeof (Texture2D)) as Texture2D;
		pane_leftEdge = Resources.Load ("Interfaces/InventoryWindow/inv_pane_leftEdge", typeof (Texture2D)) as Texture2D;
		pane_leftTabEdge = Resources.Load ("Interfaces/InventoryWindow/inv_pane_leftTabEdge", typeof (Texture2D)) as Texture2D;
		pane_rightEdge = Resources.Load ("Interfaces/InventoryWindow/inv_pane_rightEdge", typeof (Texture2D)) as Texture2D;
		pane_upperEdge = Resources.Load ("Interfaces/InventoryWindow/inv_pane_upperEdge", typeof (Texture2D)) as Texture2D;
		pane_upperLeftCorner = Resources.Load ("Interfaces/InventoryWindow/inv_pane_upperLeftCorner", typeof (Texture2D)) as Texture2D;
		pane_upperRightCorner = Resources.Load ("Interfaces/InventoryWindow/inv_pane_upperRightCorner", typeof (Texture2D)) as Texture2D;
		
		visiblePaneWidth = 0f;
		isExpanded = false;
	}

	/// <summary>
	/// Called for every GUI event. Each call redraws and also handles input, so the order of steps
	/// decides which handler sees an event before it is Used.
	/// </summary>
	public virtual void OnGUI ()
	{
		// Lower GUI.depth values draw above higher ones, so this layer sits above OnGUI scripts
		// with larger depths.
		GUI.depth = 2;
		IRueInterfaceManager intMgr = LogicManager.InterfaceManager as IRueInterfaceManager;
		
		// The hover notification is sent before the early returns, so the cursor manager is told
		// the pointer has left even while the pane is being dismissed.
		bool mouseIsOverCognitionBar = intMgr.CognitionBar.IsMouseOver ();
		if (isExpanded && !mouseIsOverCognitionBar)
		{
			intMgr.CursorManager.NotifyHoverGUIEntered (this.gameObject);
		}
		else
		{
			intMgr.CursorManager.NotifyHoverGUIExited (this.gameObject);
		}

		// While the layers are busy or the overlay is hidden, the pane snaps shut on every call
		// rather than sliding.
		if (PosGuiLayers.IsBusy || PosGuiLayers.HideOverlayGUI)
		{
			Dismiss ();
			return;
		}
		
		//Adjust current resolutions against 1920 x 1080 standard
		float aspectScale = Screen.height / 1080f;
		
		// Runs while a cognition power is active. Without a synergy action the pane closes. With a
		// visible pane that holds items, the bar is forced into Synergy and the image is drawn.
		// Otherwise, a leftover Synergy mode falls back to NoPowerSelected and the images are
		// unloaded.
		if (intMgr.CognitionBar.CurrentCognitionMode != CognitionMode.None)
		{
			if (!intMgr.CognitionBar.HasSynergyAction ())
			{
				Dismiss ();
				return;
			}
			else if (visiblePaneWidth > 0f && objects != null && objects.Count > 0)
			{
				intMgr.CognitionBar.CurrentCognitionMode = CognitionMode.Synergy;
				// The selection is cleared only when Synergy mode is entered, so later calls keep
				// the items picked so far.
				if(currentMode != InventoryMode.Synergy)
				{
					currentMode = InventoryMode.Synergy;
					currentSynergyItems.Clear();
				}

				if(synergyImage == null)
				{
					noiseImages.Clear();
					noiseImageIndex = 0;
					lastNoiseImageFrame = Time.realtimeSinceStartup;
					synergyImage = intMgr.CognitionBar.GetSynergyImage(currentSynergyItems, noiseImages);
				}

				float width = synergyImage.width * aspectScale;
				float height = synergyImage.height * aspectScale;
				// Placed 40 scaled pixels from the left edge and centred vertically. At a height
				// of 720, aspectScale is 0.667, so the image starts about 26.7 pixels in.
				Rect synergyImageRect = new Rect(40f * aspectScale, (Screen.height - height) / 2f, width, height);
				GUI.DrawTexture(synergyImageRect, synergyImage);

				if(noiseImages.Count > 0)
				{
					float realtimeSinceStartup = Time.realtimeSinceStartup;
					// realtimeSinceStartup ignores Time.timeScale, so the noise keeps animating
					// while the game is paused. The modulo wraps the index: with 3 frames, index 2
					// goes to 0.
					if(realtimeSinceStartup - lastNoiseImageFrame > 0.1f)
					{
						lastNoiseImageFrame = realtimeSinceStartup;
						noiseImageIndex = (noiseImageIndex + 1) % noiseImages.Count;
					}

					Texture2D noise = noiseImages[noiseImageIndex];
					float noiseWidth = noise.width * aspectScale;
					float noiseHeight = noise.height * aspectScale;
					// The noise frame is centred horizontally on the synergy image and vertically
					// on the screen.
					Rect noiseImageRect = new Rect(synergyImageRect.x + (width - noiseWidth) / 2f, (Screen.height - noiseHeight) / 2f, noiseWidth, noiseHeight);
					GUI.DrawTexture(noiseImageRect, noise);
				}
			}
			else if(intMgr.CognitionBar.CurrentCognitionMode == CognitionMode.Synergy)
			{
				intMgr.CognitionBar.CurrentCognitionMode = CognitionMode.NoPowerSelected;
				ClearSynergyImages();
			}
		}
		else if(currentMode == InventoryMode.Synergy)
		{
			currentMode = InventoryMode.Normal;
			HideCurrentTutorial();
			currentSynergyItems.Clear();
			ClearSynergyImages();
		}
		
		if (refresh)
		{
			RecreateStyle ();
			refresh = false;
		}
		
		float GUIPaneScale = aspectScale;
		
		// The frame is scaled, but the border textures are drawn at their native size. With
		// visiblePaneWidth at 0, the frame's right side sits pane_leftTabEdge.width short of the
		// screen edge.
		Rect paneRect = new Rect (Screen.width - visiblePaneWidth - (frame.width * GUIPaneScale) - pane_leftTabEdge.width, pane_upperEdge.height, frame.width * GUIPaneScale, frame.height * GUIPaneScale);
		
		//Calculate number of rows in use
		int numOfRows = 0;
		if (objects != null)
		{
			// C# integer division truncates toward zero. So 0 items give -1 / 7 = 0 and 8 items
			// give 1, and after the +1 and Max below these become 1 and 2 columns. A null list
			// also gives 1.
			numOfRows = (objects.Count - 1) / maxItems;
		}
		numOfRows = Math.Max (1, numOfRows + 1);
		
		float inventoryButtonOffset = 10f * GUIPaneScale;
		// Extra width the upper border needs for the item columns. With a 100-pixel frame, an
		// offset of 10 and 2 columns, it is 110 * 2 + 10 = 230.
		float startInventoryRectX = (paneRect.width + inventoryButtonOffset) * numOfRows + inventoryButtonOffset;
		
		// Fills behind the frame and the tab edges so they have a solid backing.
		Rect hotSportRect = new Rect(paneRect.x, paneRect.y, paneRect.width + pane_leftTabEdge.width + pane_leftEdge.width, paneRect.height);
		GUI.DrawTexture (hotSportRect, pane_fill);
		
		//Upper columns
		Rect upperLeftCornerRect = new Rect (paneRect.x - pane_leftTabEdge.width, 0f, pane_upperLeftCorner.width, pane_upperLeftCorner.height);
		GUI.DrawTexture (upperLeftCornerRect, pane_upperLeftCorner);
		// The upper border runs from the tab corner across the frame and every column, so its
		// length sets where the right edge and the whole body end.
		Rect upperEdgeRect = new Rect (upperLeftCornerRect.x + upperLeftCornerRect.width, 0f, hotSportRect.width + startInventoryRectX , pane_upperEdge.height);
		GUI.DrawTexture (upperEdgeRect, pane_upperEdge);
		Rect upperRightCornerRect = new Rect(upperEdgeRect.x + upperEdgeRect.width, 0f, pane_upperRightCorner.width, pane_upperRightCorner.height);
		GUI.DrawTexture(upperRightCornerRect, pane_upperRightCorner);
		
		//Right columns
		Rect rightEdgeRect = new Rect (upperRightCornerRect.x + upperRightCornerRect.width - pane_rightEdge.width, pane_upperRightCorner.height, pane_rightEdge.width, Screen.height - upperRightCornerRect.height - pane_bottomRightTabCorner.height);
		GUI.DrawTexture (rightEdgeRect, pane_rightEdge);
		
		Rect bottomRightCornerRect = new Rect (rightEdgeRect.x + rightEdgeRect.width - pane_bottomRightCorner.width, rightEdgeRect.y + rightEdgeRect.height, pane_bottomRightCorner.width, pane_bottomRightCorner.height);
		GUI.DrawTexture (bottomRightCornerRect, pane_bottomRightCorner);
		
		//Left columns
		Rect leftEdgeRect = new Rect (upperLeftCornerRect.x, upperLeftCornerRect.y + upperLeftCornerRect.height, pane_leftTabEdge.width, paneRect.height - pane_upperLeftCorner.height - pane_bottomLeftTabCorner.height + pane_upperEdge.height + pane_bottomTabEdge.height);
		GUI.DrawTexture (leftEdgeRect, pane_leftTabEdge);
		Rect bottomLeftCornerRect = new Rect (leftEdgeRect.x, leftEdgeRect.y + leftEdgeRect.height, pane_bottomLeftTabCorner.width, pane_bottomLeftTabCorner.height);
		GUI.DrawTexture (bottomLeftCornerRect, pane_bottomLeftTabCorner);
		
		// The bottom of the tab spans from its left corner to its right corner, roughly the width
		// of the frame plus the tab edges.
		Rect bottomTabEdge = new Rect (bottomLeftCornerRect.x + bottomLeftCornerRect.width, bottomLeftCornerRect.y + bottomLeftCornerRect.height - pane_bottomTabEdge.height, paneRect.width + pane_leftEdge.width + pane_leftTabEdge.width + pane_leftTabEdge.width - pane_bottomLeftTabCorner.width - pane_bottomRightTabCorner.width, pane_bottomTabEdge.height);
		GUI.DrawTexture (bottomTabEdge, pane_bottomTabEdge);
		Rect bottomRightTabCornerRect = new Rect (bottomTabEdge.x + bottomTabEdge.width, bottomTabEdge.y, pane_bottomRightTabCorner.width, pane_bottomRightTabCorner.height);
		GUI.DrawTexture (bottomRightTabCornerRect, pane_bottomRightTabCorner);
		
		// The body's left border starts below the tab's bottom-right corner and runs down to the
		// bottom-left corner.
		Rect paneLeftEdgeRect = new Rect (bottomRightTabCornerRect.x + bottomRightTabCornerRect.width - pane_leftEdge.width, bottomRightTabCornerRect.y + bottomRightTabCornerRect.height, pane_leftEdge.width, Screen.height - bottomRightTabCornerRect.y - bottomRightTabCornerRect.height - bottomRightTabCornerRect.height + pane_bottomEdge.height - pane_bottomLeftCorner.height);
		GUI.DrawTexture (paneLeftEdgeRect, pane_leftEdge);
		
		Rect bottomLeftCornerPaneRect = new Rect (paneLeftEdgeRect.x, paneLeftEdgeRect.y + paneLeftEdgeRect.height, pane_bottomLeftCorner.width, pane_bottomLeftCorner.height);
		GUI.DrawTexture (bottomLeftCornerPaneRect, pane_bottomLeftCorner);
		
		// Spans between the two bottom corners, at the height of the right-hand corner.
		Rect bottomEdgeRect = new Rect (bottomLeftCornerPaneRect.x + bottomLeftCornerPaneRect.width, bottomRightCornerRect.y, bottomRightCornerRect.x - bottomLeftCornerPaneRect.x - bottomLeftCornerPaneRect.width, pane_bottomEdge.height);
		GUI.DrawTexture (bottomEdgeRect, pane_bottomEdge);
		
		// The body interior, bounded by the four body borders. The item buttons are laid out
		// inside it, and presses within it are consumed.
		Rect innerFillRect = new Rect (paneLeftEdgeRect.x + paneLeftEdgeRect.width, upperEdgeRect.y + upperEdgeRect.height, rightEdgeRect.x - paneLeftEdgeRect.x - paneLeftEdgeRect.width, bottomEdgeRect.y - upperEdgeRect.y - upperEdgeRect.height);
		GUI.DrawTexture (innerFillRect, pane_fill);
		
		// Drawn after the fills so the frame sits on top of them.
		GUI.DrawTexture (paneRect, frame);
		
		// Both ends shift with paneRect, so this width does not depend on visiblePaneWidth. It
		// grows with the column count through startInventoryRectX and is the slide target.
		float totalPaneWidth = rightEdgeRect.x + rightEdgeRect.width - paneLeftEdgeRect.x;
		// The tab strip left of the body, from the top of the screen to the bottom of the tab
		// edge. Clicks here toggle the pane.
		Rect pane_tabRect = new Rect (upperLeftCornerRect.x, 0f, paneLeftEdgeRect.x - upperLeftCornerRect.x, bottomTabEdge.y + bottomTabEdge.height);

		string currentItem = PosScript.CurrentItem;

		// A change of current item rebuilds the styles first, so objects is non-null before the
		// loop. The drawn texture is the matching item's hover background.
		if(currentItem != null && (lastScriptCurrentItem == null || !currentItem.Equals(lastScriptCurrentItem)))
		{
			RecreateStyle();
			for (int i = 0; i < objects.Count; i++)
			{
				string item = objects[i];
				if(currentItem.Equals(item))
				{
					currentItemTexture = objectStyles[i].hover.background;
					break;
				}
			}
		}

		// currentItemTexture keeps the last match, so an item not found in objects is drawn with
		// the previous item's texture, or not at all while nothing has matched yet.
		if(currentItem != null && currentItemTexture != null)
		{
			float scriptWidth = currentItemTexture.width * GUIPaneScale;
			float scriptHeight = currentItemTexture.height * GUIPaneScale;
			Rect currentItemRect = new Rect(paneRect.x + (paneRect.width - scriptWidth) / 2f, paneRect.y + (paneRect.height - scriptHeight) / 2f, scriptWidth, scriptHeight);
			GUI.DrawTexture (currentItemRect, currentItemTexture);
		}
		lastScriptCurrentItem = currentItem;
		
		Event currentEvent = Event.current;
		Vector2 mousePosition = currentEvent.mousePosition;
		// leftMouseClicked gates every action below. leftMousePressed only takes part in consuming
		// presses over the pane, and leftMouseHeldDown only chooses the pressed texture.
		bool leftMouseClicked = PosGuiLayers.IsLeftMouseUp (true);
		bool leftMousePressed = PosGuiLayers.IsLeftMouseDown (true);
		bool leftMouseHeldDown = PosGuiLayers.IsLeftMouseHeldDown (true);
		// Using the event sets its type to Used, which makes the outside-click check further down
		// skip this same click. RecreateStyle after Open ensures items exist while the pane slides
		// in.
		if (leftMouseClicked && pane_tabRect.Contains (mousePosition))
		{
			currentEvent.Use ();
			if (!isExpanded)
			{
				Open ();
				RecreateStyle ();
			}
			else
			{
				SlowDismiss();
			}
		}
		
		// The three mode icons appear only outside cognition modes and when the pane has items.
		// They are stacked under the tab, right-aligned to it, with 10 scaled pixels between them.
		// The icon of the active mode uses its Hover texture.
		if (visiblePaneWidth > 0f && objects != null && objects.Count > 0 && intMgr.CognitionBar.CurrentCognitionMode == CognitionMode.None)
		{
			// The tutorial flags live in save data, so each tutorial is shown at most once across
			// sessions.
			PosRueSaveElementsObject rueSaveElements = (LogicManager.InterfaceManager.CustomSaveElements as PosRueSaveElements).SaveElements;
			
			float lookCursorWidth = lookCursor.Normal.width * GUIPaneScale;
			float lookCursorHeight = lookCursor.Normal.height * GUIPaneScale;
			Rect lookCursorRect = new Rect(pane_tabRect.x + pane_tabRect.width - lookCursorWidth, pane_tabRect.y + pane_tabRect.height + 10f * GUIPaneScale, lookCursorWidth, lookCursorHeight);
			if (currentMode == InventoryMode.Look)
			{
				GUI.DrawTexture(lookCursorRect, lookCursor.Hover);
			}
			else
			{
				GUI.DrawTexture(lookCursorRect, lookCursor.Normal);
			}
			if (lookCursorRect.Contains(mousePosition))
			{
				intMgr.CursorManager.EnableHoverGUIFlag(this.gameObject);
				if (leftMouseClicked)
				{
					// Clicking the icon of the current mode toggles back to Normal and removes any
					// tutorial caption.
					if(currentMode == InventoryMode.Look)
					{
						currentMode = InventoryMode.Normal;
						HideCurrentTutorial();
					}
					else
					{
						currentMode = InventoryMode.Look;
						if (PosPrefsManager.GetGameplayTutorials () && !rueSaveElements.lookInventoryTutorialShown)
						{
							rueSaveElements.lookInventoryTutorialShown = true;
							currentTutorialLineID = lookTutorialLineID;
							ShowCurrentTutorial();
						}
					}
					currentEvent.Use();
				}
			}
			
			float handCursorWidth = handCursor.Normal.width * GUIPaneScale;
			float handCursorHeight = handCursor.Normal.height * GUIPaneScale;
			Rect handCursorRect = new Rect(lookCursorRect.x, lookCursorRect.y + lookCursorRect.height + 10f * GUIPaneScale, handCursorWidth, handCursorHeight);
			if (currentMode == InventoryMode.Hand)
			{
				GUI.DrawTexture(handCursorRect, handCursor.Hover);
			}
			else
			{
				GUI.DrawTexture(handCursorRect, handCursor.Normal);
			}
			if (handCursorRect.Contains(mousePosition))
			{
				intMgr.CursorManager.EnableHoverGUIFlag(this.gameObject);
				if (leftMouseClicked)
				{
					if(currentMode == InventoryMode.Hand)
					{
						currentMode = InventoryMode.Normal;
						HideCurrentTutorial();
					}
					else
					{
						currentMode = InventoryMode.Hand;
						if (PosPrefsManager.GetGameplayTutorials () && !rueSaveElements.handInventoryTutorialShown)
						{
							rueSaveElements.handInventoryTutorialShown = true;
							currentTutorialLineID = handTutorialLineID;
							ShowCurrentTutorial();
						}
					}
					currentEvent.Use();
				}
			}
			
			float combineCursorWidth = combineCursor.Normal.width * GUIPaneScale;
			float combineCursorHeight = combineCursor.Normal.height * GUIPaneScale;
			Rect combineCursorRect = new Rect(handCursorRect.x, handCursorRect.y + handCursorRect.height + 10f * GUIPaneScale, combineCursorWidth, combineCursorHeight);
			if (currentMode == InventoryMode.Combine)
			{
				GUI.DrawTexture(combineCursorRect, combineCursor.Hover);
			}
			else
			{
				GUI.DrawTexture(combineCursorRect, combineCursor.Normal);
			}
			if (combineCursorRect.Contains(mousePosition))
			{
				intMgr.CursorManager.EnableHoverGUIFlag(this.gameObject);
				if (leftMouseClicked)
				{
					if(currentMode == InventoryMode.Combine)
					{
						currentMode = InventoryMode.Normal;
						HideCurrentTutorial();
						// Both ways of leaving or entering Combine mode drop the first pick, so a
						// stale pick never pairs with a later click.
						lastSelectedItem = null;
					}
					else
					{
						lastSelectedItem = null;
						currentMode = InventoryMode.Combine;
						if (PosPrefsManager.GetGameplayTutorials () && !rueSaveElements.combineInventoryTutorialShown)
						{
							rueSaveElements.combineInventoryTutorialShown = true;
							currentTutorialLineID = combineTutorialLineID;
							ShowCurrentTutorial();
						}
					}
					currentEvent.Use();
				}
			}
		}
		
		// Clicks inside the pane are consumed so they do not reach the scene beneath. A release
		// elsewhere closes an expanded pane, except over the tab, a mode icon or the cognition bar.
		if (currentEvent.type != EventType.Repaint && currentEvent.type != EventType.Used)
		{
			if (leftMousePressed || leftMouseClicked)
			{
				if (innerFillRect.Contains (mousePosition))
				{
					currentEvent.Use ();
				}
				else if(!pane_tabRect.Contains(mousePosition))
				{
					if (isExpanded && leftMouseClicked && !mouseIsOverCognitionBar)
					{
						SlowDismiss ();
						currentEvent.Use ();
					}
				}
			}
		}

		// Re-announces hover over the tab even when the pane is collapsed, since the earlier
		// notification reported an exit in that case.
		if(pane_tabRect.Contains(mousePosition))
		{
			intMgr.CursorManager.NotifyHoverGUIEntered(this.gameObject);
			intMgr.CursorManager.EnableHoverGUIFlag(this.gameObject);
		}

		if (visiblePaneWidth > 0f && objects != null && objects.Count > 0)
		{
			// Every button is sized from the first item's normal texture.
			float buttonWidth = objectStyles [0].normal.background.width * GUIPaneScale;
			float buttonHeight = objectStyles [0].normal.background.height * GUIPaneScale;
			
			float xPosition = innerFillRect.x;
			// This leaves a gap of yOffset above the first button, 2 * yOffset between buttons,
			// and 2 * yOffset below the seventh. For example, a 700-pixel interior with 80-pixel
			// buttons gives (700 - 560) / 15 ≈ 9.33.
			float yOffset = (innerFillRect.height - maxItems * buttonHeight) / (2f * maxItems + 1f);
			float yPosition = innerFillRect.y + yOffset;

			for (int i = 0; i < objects.Count; i++)
			{
				string item = objects [i];
				GUIStyle objectStyle = objectStyles [i];
				
				Rect inventoryItemButtonRect = new Rect (xPosition, yPosition, buttonWidth, buttonHeight);

				bool managedButtonPressed = false;

				// Normal and Synergy modes accept every item. The other modes accept only items
				// that have a registered action or are in a combine pair.
				bool activeButton = false;
				switch(currentMode)
				{
					case InventoryMode.Normal:
						activeButton = true;
						break;
					case InventoryMode.Look:
						activeButton = lookActionMap.ContainsKey(item);
						break;
					case InventoryMode.Hand:
						activeButton = handActionMap.ContainsKey(item);
						break;
					case InventoryMode.Combine:
						activeButton = currentlyCombinableItems.Contains(item);
						break;
					case InventoryMode.Synergy:
						activeButton = true;
						break;
					default:
						break;
				}

				if(activeButton)
				{
					if (inventoryItemButtonRect.Contains(mousePosition))
					{
						// The hover text key combines the item name with a per-item global index.
						// For example, index 0 gives "Hotspots_Inventory_<item>_0".
						string textKey = "Hotspots_Inventory_" + item;
						int textIndex = PosScript.GetGlobalInt(textKey+"_Index", 0);
						string hoverText = PosTranslator.GetValue(textKey + "_" + textIndex);
						intMgr.CursorManager.EnableHoverGUIFlag(this.gameObject, hoverText);
						// Precedence under the pointer is: held button pressed, then the Combine
						// first pick pressed, then hover.
						if (leftMouseHeldDown)
						{
							GUI.DrawTexture(inventoryItemButtonRect, objectStyle.active.background);
						}
						else if(currentMode == InventoryMode.Combine && lastSelectedItem == item)
						{
							GUI.DrawTexture(inventoryItemButtonRect, objectStyle.active.background);
						}
						else
						{
							GUI.DrawTexture(inventoryItemButtonRect, objectStyle.hover.background);
						}
						if (leftMouseClicked)
						{
							managedButtonPressed = true;
						}
					}
					else if (currentMode == InventoryMode.Normal)
					{
						GUI.DrawTexture(inventoryItemButtonRect, objectStyle.normal.background);
					}
					else if(currentMode == InventoryMode.Combine && lastSelectedItem == item)
					{
						GUI.DrawTexture(inventoryItemButtonRect, objectStyle.active.background);
					}
					else if(currentMode == InventoryMode.Synergy)
					{
						if(currentSynergyItems.Contains(item))
						{
							GUI.DrawTexture(inventoryItemButtonRect, objectStyle.active.background);						
						}
						else
						{
							GUI.DrawTexture(inventoryItemButtonRect, objectStyle.normal.background);						
						}
					}	
					else
					{
						GUI.DrawTexture(inventoryItemButtonRect, objectStyle.hover.background);
					}
				}
				else
				{
					GUI.DrawTexture(inventoryItemButtonRect, objectStyle.normal.background);
				}

				// The click is handled after drawing, so a mode change shows from the next call.
				if(managedButtonPressed)
				{
					switch(currentMode)
					{
						case InventoryMode.Normal:
							// Makes the item the script's current item and starts closing the
							// pane.
							PosScript.CurrentItem = item;
							SlowDismiss();
							break;
						case InventoryMode.Look:
							// Mode is reset before Trigger, so the action runs with the pane back
							// in Normal mode. The map key exists because activeButton required it.
							currentMode = InventoryMode.Normal;
							HideCurrentTutorial();
							lookActionMap [item].Trigger();
							break;
						case InventoryMode.Hand:
							currentMode = InventoryMode.Normal;
							HideCurrentTutorial();
							handActionMap [item].Trigger();
							break;
						case InventoryMode.Combine:
							// The first click only records the pick. The second click looks for a
							// registered pair in either order, and clicking the same item twice
							// looks for the pair (item, item).
							if(lastSelectedItem == null)
							{
								lastSelectedItem = item;
							}
							else
							{
								CombineDuo combineDuo = null;
								foreach(CombineDuo key in combineActionMap.Keys)
								{
									if(key.Contains(lastSelectedItem, item))
									{
										combineDuo = key;
										break;
									}
								}
								if(combineDuo != null)
								{
									currentMode = InventoryMode.Normal;
									HideCurrentTutorial();
									// Item statuses change before refresh is set, so the next
									// call's RecreateStyle reads the updated owned list. Then the
									// pair's action fires.
									combineDuo.CombineItems();
									refresh = true;
									combineActionMap [combineDuo].Trigger();
								}
								else
								{
									LogicManager.InterfaceManager.CallSubroutine ("Inventory_CantUseItem", new ReturnAction());
								}
								lastSelectedItem = null;
							}
							break;
						case InventoryMode.Synergy:
							if(currentSynergyItems.Contains(item))
							{
								currentSynergyItems.Remove(item);
							}
							else
							{
								currentSynergyItems.Add(item);
							}
							// Unloading the image makes the next call fetch one for the new
							// selection.
							ClearSynergyImages();
							break;
						default:
							break;
					}
				}
				
				yPosition += inventoryItemButtonRect.height + yOffset * 2f;
				
				//kick in to next row
				if ((i + 1) % maxItems == 0)
				{
					xPosition += buttonWidth + inventoryButtonOffset;
					yPosition = innerFillRect.y + yOffset;
				}
			}
		}
		
		if (isExpanded)
		{
			// Grows by slideSpeed per call and stops exactly at the target. If the target shrinks,
			// for example after a column is lost, the width is clamped down at once.
			if (visiblePaneWidth < totalPaneWidth)
			{
				visiblePaneWidth += slideSpeed;
				visiblePaneWidth = Mathf.Min (totalPaneWidth, visiblePaneWidth);
			}
			else if (visiblePaneWidth > totalPaneWidth)
			{
				visiblePaneWidth = Mathf.Min (totalPaneWidth, visiblePaneWidth);
			}
		}
		else if (visiblePaneWidth > 0f)
		{
			// Shrinks by slideSpeed per call and never goes below 0.
			visiblePaneWidth -= slideSpeed;
			visiblePaneWidth = Mathf.Max (0f, visiblePaneWidth);
		}
	}

	/// <summary>
	/// Unloads the synergy image and every noise frame, then resets the animation index and timer.
	/// Calling it when nothing is loaded only resets these fields.
	/// </summary>
	private void ClearSynergyImages()
	{
		if(synergyImage != null)
		{
			Resources.UnloadAsset(synergyImage);
			synergyImage = null;
		}

		foreach(Texture2D noise in noiseImages)
		{
			Resources.UnloadAsset(noise);
		}

		noiseImages.Clear();
		noiseImageIndex = 0;
		lastNoiseImageFrame = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// Builds new lists rather than editing the old ones. Owned items without an "Inventory" + name
	/// cursor are skipped with a warning, so objects can be shorter than the owned list while
	/// staying index-aligned with objectStyles.
	/// </summary>
	private void RecreateStyle()
	{
		IList<string> ownedInventoryItems = PosScript.OwnedInventoryItems;
		objects = new List<string>();
		objectStyles = new List<GUIStyle>();
		foreach (string item in ownedInventoryItems) 
		{
			ICursor cursor = LogicManager.InterfaceManager.CursorManager.FindCursor ("Inventory" + item);
			if(cursor == null)
			{
				Debug.LogWarning(string.Format("Was not able to locate an icon for " + item + "."));
				continue;
			}

			objects.Add(item);
			// The hover and active backgrounds fall back to the normal icon when the cursor lacks
			// those textures.
			GUIStyle objectStyle = new GUIStyle(GUI.skin.label);
			objectStyle.normal.background = cursor.Normal;
			objectStyle.hover.background = cursor.Normal;
			objectStyle.active.background = cursor.Normal;
			if(cursor.Hover != null)
			{
				objectStyle.hover.background = cursor.Hover;
			}
			if(cursor.Active != null)
			{
				objectStyle.active.background = cursor.Active;
			}
			objectStyles.Add(objectStyle);
		}

		// The mode icons are fetched here, so they are set whenever objects is non-null, which is
		// the condition under which OnGUI draws them.
		lookCursor = LogicManager.InterfaceManager.CursorManager.FindCursor ("InventoryCursorLook");
		handCursor = LogicManager.InterfaceManager.CursorManager.FindCursor ("InventoryCursorHand");
		combineCursor = LogicManager.InterfaceManager.CursorManager.FindCursor ("InventoryCursorCombine");
	}	
	#region IInventoryWindow implementation
	/// <summary>
	/// Shows nothing if the key has no translation. The line id doubles as the caption id so that
	/// Hide can remove the same caption.
	/// </summary>
	public void ShowCurrentTutorial()
	{
		if (PosTranslator.HasKey (currentTutorialLineID))
		{
			LogicManager.InterfaceManager.Caption.Display (currentTutorialLineID, "Tutorial: " + PosTranslator.GetValue (currentTutorialLineID), Color.yellow, false);
		}		 
	}
	
	public void HideCurrentTutorial()
	{
		if (currentTutorialLineID != null)
		{
			LogicManager.InterfaceManager.Caption.Hide (currentTutorialLineID);
			currentTutorialLineID = null;
		}
	}
	
	/// <summary>
	/// The rebuild is deferred to the next OnGUI call.
	/// </summary>
	public void Refresh ()
	{
		refresh = true;
	}

	/// <summary>
	/// Does nothing if the pane is already expanded. The first opening may show the main tutorial.
	/// </summary>
	public void Open ()
	{
		if (!isExpanded)
		{
			isExpanded = true;
			PosRueSaveElementsObject rueSaveElements = (LogicManager.InterfaceManager.CustomSaveElements as PosRueSaveElements).SaveElements;
			if (PosPrefsManager.GetGameplayTutorials () && !rueSaveElements.mainInventoryTutorialShown)
			{
				rueSaveElements.mainInventoryTutorialShown = true;
				currentTutorialLineID = mainTutorialLineID;
				ShowCurrentTutorial();
			}
		}
	}

	/// <summary>
	/// Leaves visiblePaneWidth alone so the pane slides out over the next calls. It also returns to
	/// Normal mode and drops the combine pick and any caption.
	/// </summary>
	public void SlowDismiss ()
	{
		isExpanded = false;
		currentMode = InventoryMode.Normal;
		lastSelectedItem = null;
		HideCurrentTutorial();
	}
	
	/// <summary>
	/// Hides the pane in one step instead of sliding it out.
	/// </summary>
	public void Dismiss ()
	{
		SlowDismiss();
		visiblePaneWidth = 0f;
	}
	
	/// <summary>
	/// A null action removes the item's entry, so a cleared action also makes that button inactive
	/// in its mode.
	/// </summary>
	public void SetItemActions (InventoryItem invItem, IAction lookAction, IAction handAction)
	{
		if(lookAction != null)
		{
			lookActionMap[invItem.Name] = lookAction;
		}
		else if(lookActionMap.ContainsKey(invItem.Name))
		{
			lookActionMap.Remove(invItem.Name);
		}
		if(handAction != null)
		{
			handActionMap[invItem.Name] = handAction;
		}
		else if(handActionMap.ContainsKey(invItem.Name))
		{
			handActionMap.Remove(invItem.Name);
		}
	}
	
	/// <summary>
	/// Pairs match regardless of order. A null action removes an existing pair, and adds nothing
	/// for an unknown pair. Combinable names are only ever added
	/// here, and are removed only by Clear.
	/// </summary>
	public void SetCombineAction (InventoryItem oldItem1, InventoryItem oldItem2, InventoryItem newItem, IAction combineAction)
	{
		CombineDuo combineDuo = null;
		foreach(CombineDuo key in combineActionMap.Keys)
		{
			if(key.Contains (oldItem1.Name, oldItem2.Name))
			{
				combineDuo = key;
				break;
			}
		}
		if(combineDuo != null && combineAction == null)
		{
			combineActionMap.Remove(combineDuo);
		}
		else if(combineDuo != null)
		{
			combineActionMap[combineDuo] = combineAction;
		}
		else if(combineAction != null)
		{
			// The pair keeps the InventoryItem objects so that CombineItems can change their
			// statuses later.
			combineDuo = new CombineDuo(oldItem1, oldItem2, newItem);
			combineActionMap[combineDuo] = combineAction;
		}
		if(combineDuo != null)
		{
			combineDuo.PopulateCombinableItems(currentlyCombinableItems);
		}
	}
	
	/// <summary>
	/// Leaves the item list, the current mode and the synergy selection as they are, and empties
	/// only the action data and the synergy images.
	/// </summary>
	public void Clear ()
	{
		lookActionMap.Clear();
		handActionMap.Clear();
		combineActionMap.Clear();
		currentlyCombinableItems.Clear();
		ClearSynergyImages();
	}
	#endregion
	
	/// <summary>
	/// Has no Equals or GetHashCode override, so dictionary lookups by a new instance would not
	/// match; callers scan the keys instead.
	/// </summary>
	private class CombineDuo
	{
		InventoryItem oldItem1;
		InventoryItem oldItem2;
		InventoryItem newItem;

		public CombineDuo(InventoryItem oldItem1, InventoryItem oldItem2, InventoryItem newItem)
		{
			this.oldItem1 = oldItem1;
			this.oldItem2 = oldItem2;
			this.newItem = newItem;
		}
		
		public bool Contains(string oldItemName1, string oldItemName2)
		{
			// Order does not matter: a pair registered as ("a", "b") also matches ("b", "a").
			return (oldItem1.Name == oldItemName1 && oldItem2.Name == oldItemName2) || (oldItem2.Name == oldItemName1 && oldItem1.Name == oldItemName2);
		}
		
		public bool Contains(string itemName)
		{
			return (oldItem1.Name == itemName || oldItem2.Name == itemName);
		}

		/// <summary>
		/// Adds each name only if it is missing, so registering pairs repeatedly never duplicates
		/// entries.
		/// </summary>
		public void PopulateCombinableItems(List<string> combinableItemNames)
		{
			if(!combinableItemNames.Contains(oldItem1.Name))
			{
				combinableItemNames.Add(oldItem1.Name);
			}
			if(!combinableItemNames.Contains(oldItem2.Name))
			{
				combinableItemNames.Add(oldItem2.Name);
			}
		}


		/// <summary>
		/// Marks both inputs as EverOwned and the result as Own.
		/// </summary>
		public void CombineItems()
		{
			oldItem1.SetStatus(InventoryItemStatus.EverOwned);
			oldItem2.SetStatus(InventoryItemStatus.EverOwned);
			newItem.SetStatus(InventoryItemStatus.Own);
		}
	}
	
	/// <summary>
	/// Passed to CallSubroutine when a combine fails; its Trigger does nothing.
	/// </summary>
	internal class ReturnAction : IAction
	{
		public string Name { get; protected set; }


		public string ScriptName 
		{
			get { return Name; }
		}

		public void Trigger ()
		{
		}
	}
	/// <summary>
	/// Normal selects an item. Look, Hand and Combine limit which buttons respond. Synergy is
	/// entered only through the cognition bar branch in OnGUI.
	/// </summary>
	private enum InventoryMode
	{
		Normal,
		Look,
		Hand,
		Combine,
		Synergy
	}
}
