using System;
using System.Collections.Generic;

using UnityEngine;

using Melnoro;
using Melnoro.Gameplay;
using Melnoro.LogicManager;
using Melnoro.Ui;
using Melnoro.Ui.Rue;


/// <summary>
/// Radial action menu, a single GUI layer laid out on a 1920x1080 reference and scaled by screen
/// height.
/// </summary>
public class PosRueActionWheel : MonoBehaviour, IDisposable, IActionWheel  
{
	// singleton
	private static PosRueActionWheel actionWheel;

	protected readonly List<IAction> actions = new List<IAction>();
	protected ICursorManager cursorManager;
	
	protected bool isVisible;
	protected bool recentDisplayRequest;
	protected Vector2 actualPos;
	protected Vector2 normalizedPos;
	protected Vector2 lastScreenDimensions;

	protected Texture2D mainWheelBmp;
	protected Vector2 mainWheelHotspot;
	protected Rect mainWheelRect;
	protected List<Rect> actionPositions;
	protected List<GUIStyle> actionStyles;
	protected List<IAction> slotActions;
	protected bool newActionAdded;

	private object actionListLock = new object();
	private bool isPerson;
	private UseItemAction useItemAction = null;

	/// <summary>
	/// Lazy singleton; repeated calls return the same layer.
	/// </summary>
	public static PosRueActionWheel Create()
	{
		if (actionWheel == null)
		{
			actionWheel = PosGuiLayers.CreateGUILayer<PosRueActionWheel>("Rue Action Wheel");
		}
		return actionWheel;
	}

	/// <summary>
	/// Looks up a cursor first by "ActionWheel" plus ScriptName, then by ScriptName, then by Name;
	/// returns null if none match.
	/// </summary>
	protected ICursor FindCursor(IAction cursorAction)
	{
		ICursor retval = cursorManager.FindCursor("ActionWheel" + cursorAction.ScriptName);
		if (retval == null)
		{
			retval = cursorManager.FindCursor(cursorAction.ScriptName);
		}

		if (retval == null)
		{
			retval = cursorManager.FindCursor(cursorAction.Name);
		}
		
		return retval;
	}

	/// <summary>
	/// Clears the previous actions first. The wheel becomes visible only once an action is added,
	/// and is placed at the mouse on the next OnGUI.
	/// </summary>
	public virtual void Display(bool isPerson)
	{
		Dispose();
		this.isPerson = isPerson;
		recentDisplayRequest = true;
	}
	
	public virtual void OnGUI()
	{
		// IMPORTANT: Use this with caution... Some GUI widgets, particularly
		// text areas, won't take focus if they are the same depth as other
		// widgets.  Does this matter for this type of GUI?
		GUI.depth = 0;
	
		cursorManager = LogicManager.InterfaceManager.CursorManager;
		// The wheel bitmap is looked up once; a missing "ActionWheel" cursor makes this throw.
		if (mainWheelBmp == null)
		{
			ICursor c = cursorManager.FindCursor("ActionWheel");
			mainWheelBmp = c.Normal;
			mainWheelHotspot = c.HotSpot;
		}

		Event evtCurrent = Event.current;
		Vector2 mousePos = evtCurrent.mousePosition;

		float scaleWidth = ((float) Screen.width) / 1920f;
		float scaleHeight = ((float) Screen.height) / 1080f;
		// Width and hotspot scale by height too, keeping the wheel round on non-16:9 screens.
		Vector2 scaledHotSpot = new Vector2(mainWheelHotspot.x * scaleHeight, mainWheelHotspot.y * scaleHeight);
		Vector2 scaledMainWheelDimensions = new Vector2(scaleHeight*mainWheelBmp.width, scaleHeight*mainWheelBmp.height);
		if (recentDisplayRequest) // setup positions if we recently recieved a request
		{
			// Clamps so the whole wheel stays on screen. On a 1920-wide screen with a scaled
			// 200-wide wheel and a hotspot x of 100, posX is at most 1820 and at least 100.
			float posX = mousePos.x;
			// clamp to various bounds plus some extra space for the action wheel
			if (posX + (scaledMainWheelDimensions.x - scaledHotSpot.x) > Screen.width)
			{
				posX = Screen.width - (scaledMainWheelDimensions.x - scaledHotSpot.x);
			}
			if (posX - scaledHotSpot.x < 0)
			{
				posX = scaledHotSpot.x;
			}

			float posY = mousePos.y;
			// clamp to various bounds plus some extra space for the action wheel
			if (posY + (scaledMainWheelDimensions.y - scaledHotSpot.y) > Screen.height)
			{
				posY = Screen.height - (scaledMainWheelDimensions.y - scaledHotSpot.y);
			}
			if (posY - scaledHotSpot.y < 0)
			{
				posY = scaledHotSpot.y;
			}
			
			// Actual Pos are the non-normalized pixel coordinates of where it should be drawn
			//	Normalized Pos is the normalized version in reference to the 1920x1080 resolution
			actualPos = new Vector2(posX, posY);
			// Stores the position in 1920x1080 units so it can be rescaled if the window size
			// changes.
			normalizedPos = new Vector2(posX * (1920f/Screen.width), posY * (1080f/Screen.height));
			
			recentDisplayRequest = false;
			lastScreenDimensions = new Vector3(Screen.width, Screen.height);
		}
		// After a resize, the position is rescaled, but mainWheelRect is only rebuilt when an
		// action is added.
		if ((lastScreenDimensions.x != Screen.width) || (lastScreenDimensions.y != Screen.height))
		{
			actualPos = new Vector2(normalizedPos.x * scaleWidth, normalizedPos.y * scaleHeight);

		}
		// Another busy GUI layer hides the wheel.
		if (PosGuiLayers.IsBusy && isVisible)
		{
			Dismiss();
		}
		if (isVisible)
		{
			// Do this so that the Action Wheel is picked up by the cursorManager as a busy spot
			// this stops the mouse hotspot testing from picking up a busy GUI
			cursorManager.NotifyHoverGUIEntered(gameObject);

			if (newActionAdded) // only need to do this once (or when modifying the actions)
			{
				// Layout is rebuilt only when the action set changes, not every frame.
				mainWheelRect = new Rect (actualPos.x - scaledHotSpot.x, actualPos.y - scaledHotSpot.y, scaledMainWheelDimensions.x, scaledMainWheelDimensions.y);
				actionPositions = new List<Rect>();
				actionStyles = new List<GUIStyle>();
				slotActions = new List<IAction>();

				// Use a normalized resolution, then scale that to fit the current screen dimensions, so that the UI scales properly
				Vector2 encircledPos = new Vector2(51,51) * scaleHeight; // 0
				Vector2 usePos = new Vector2(37,164) * scaleHeight; // 1
				Vector2 inventoryPos = new Vector2(152,121) * scaleHeight; // 2
				Vector2 temporaryPos = new Vector2(105,163) * scaleHeight; // 3

				bool hasPassiveSet = false;
				bool hasUseSet = false;
				bool hasInventorySet = false;
				bool hasTemporarySet = false;
				for (int i = 0; i < actions.Count; ++i)
				{
					IAction action = actions[i];
					Vector2 positionToTest;
					ICursor c = FindCursor(action); // Find cursor tag in Cursors.xml for an Action Wheel one, or the ScriptName or the Name
					
					// Not Found Catch
					if (c == null)
					{
						Debug.LogWarning (string.Format ("For the Action Wheel to work on this item, you need an \"ActionWheel{0}\" cursor defined in \"Cursors.xml\". It's used as the base of the interface.", action.ScriptName));
						continue;
					}
					if (c.Type == null)
					{
						Debug.LogWarning("No Type set for: " + c.Name + ". Please set that in Cursors.xml.");
						continue;
					}

					// Each cursor Type owns one slot. A second action of the same type is dropped
					// with a warning, so the first one in the list wins.
					if (c.Type.Equals ("Active"))
					{
						if (hasUseSet)
						{
							Debug.LogWarning("Can't add cursor: " + c.Name + ". An Active cursor was already found.");
							continue;
						}
						positionToTest = usePos;
						hasUseSet 	= true;
					}
					else if (c.Type.Equals ("Passive"))
					{
						if (hasPassiveSet)
						{
							Debug.LogWarning("Can't add cursor: " + c.Name + ". A Passive cursor was already found.");
							continue;
						}
						positionToTest = encircledPos;
						hasPassiveSet 	= true;
					}
					else if (c.Type.Equals ("Inventory"))
					{
						if (hasInventorySet)
						{
							Debug.LogWarning("Can't add cursor: " + c.Name + ". An Inventory cursor was already found.");
							continue;
						}
						positionToTest = inventoryPos;
						hasInventorySet = true;
					}
					else if (c.Type.Equals ("Temporary"))
					{
						if (hasTemporarySet)
						{
							Debug.LogWarning("Can't add cursor: " + c.Name + ". A temporary cursor was already found.");
							continue;
						}
						positionToTest = temporaryPos;
						hasTemporarySet = true;
					}
					else
					{
						Debug.LogWarning("Can't add cursor: " + c.Name + ". Unknown type.");
						continue;
					}

					GUIStyle style = new GUIStyle (GUI.skin.label);
					// Hover and active fall back to the normal image when the cursor gives none.
					style.normal.background 	= c.Normal;
					style.hover.background 		= c.Normal;
					style.active.background 	= c.Normal;
					
					Rect pos = new Rect (mainWheelRect.x + positionToTest.x - c.Normal.width * scaleHeight / 2, mainWheelRect.y + positionToTest.y - c.Normal.height * scaleHeight / 2, c.Normal.width * scaleHeight, c.Normal.height * scaleHeight);
					if (c.Hover != null)
					{
						style.hover.background = c.Hover;
					}
					if (c.Active != null)
					{
						style.active.background = c.Active;
					}

					actionPositions.Add(pos);
					actionStyles.Add(style);
					slotActions.Add(action);
				}
				newActionAdded = false;
			}
			
			// Standard Rendering
			GUI.DrawTexture(mainWheelRect, mainWheelBmp);
			bool isHovering = false;
			bool triggered = false;
			IAction triggerAction = null;
			// Only the first slot under the mouse is highlighted or triggered; slotActions holds the
			// action of each laid-out slot, skipped actions left out.
			for (int i = 0; i < actionPositions.Count; ++i)
			{
				if (!isHovering)
				{
					if (actionPositions[i].Contains(mousePos))
					{
						// If we are hovering, lock the wheel visibility
						cursorManager.EnableHoverGUIFlag(gameObject);

						if (PosGuiLayers.IsLeftMouseHeldDown(true))
						{
							GUI.DrawTexture(actionPositions[i], actionStyles[i].active.background);
							evtCurrent.Use();
						}
						else
						{
							GUI.DrawTexture(actionPositions[i], actionStyles[i].hover.background);
						}
						if (!triggered && PosGuiLayers.IsLeftMouseUp(true))
						{
							triggerAction = slotActions[i];
							triggered = true;
							evtCurrent.Use();
						}
						isHovering = true;
						continue;
					}
				}
				GUI.DrawTexture(actionPositions[i], actionStyles[i].normal.background);
			}

			// prevent the mouse click from reaching any lower in the UI stack
			if (!isHovering)
			{
				// Consumes clicks inside the wheel's layer that miss every slot, so they do not
				// fall through to the scene.
				if (PosGuiLayers.IsLeftMouseUp(true) || PosGuiLayers.IsLeftMouseDown(true))
				{
					evtCurrent.Use();
				}
			}

			// perform the specified action
			if (triggerAction != null)
			{
				Trigger(triggerAction);
			}

			// we're outside the area of the action wheel - dismiss it
			if (!mainWheelRect.Contains(mousePos))
			{
				Dismiss();
			}
		}
		else
		{
			// Do this so that the Action Wheel is picked up by the cursorManager as a non-busy spot
			cursorManager.NotifyHoverGUIExited(gameObject);
		}
	}

	/// <summary>
	/// Merges every "Use Item" action into one wheel slot that chooses a handler per held inventory
	/// item.
	/// </summary>
	private class UseItemAction : IAction
	{
		public string Name { get; protected set; }
		public string ScriptName { get { return Name; } }

		private Dictionary<string, IAction> itemActionMap;
		private IAction genericAction;

		public UseItemAction(bool isPerson)
		{
			itemActionMap = new Dictionary<string, IAction>();
			genericAction = null;
			
			Name = "Use Item";
		}

		public void SetGenericAction(IAction action)
		{
			genericAction = action;
		}

		public void AddItemAction(InventoryItem invItem, IAction itemAction)
		{
			if (invItem != null)
			{
				// Keyed by item name; a second action for the same item replaces the first.
				itemActionMap[invItem.Name] = itemAction;
			}
		}

		/// <summary>
		/// Order: a handler for the current item, then the generic action, then the
		/// "Inventory_CantUseItem" subroutine.
		/// </summary>
		public void Trigger()
		{
			if (PosScript.CurrentItem != null)
			{
				if (itemActionMap.ContainsKey(PosScript.CurrentItem))
				{
					itemActionMap[PosScript.CurrentItem].Trigger();
				}
				else
				{
					if (genericAction != null)
					{
						genericAction.Trigger();
					}
					else
					{
						LogicManager.InterfaceManager.CallSubroutine("Inventory_CantUseItem", new ReturnAction());
					}
				}
			}
			else
			{
				if (genericAction != null)
				{
					genericAction.Trigger();
				}
				else
				{
					LogicManager.InterfaceManager.CallSubroutine("Inventory_CantUseItem", new ReturnAction());
				}
			}
		}
	}

	public void AddAction(IAction action)
	{
		lock(actionListLock)
		{
			// Actions named "Use Item" become the generic fallback inside the shared slot; a later
			// one replaces an earlier one.
			if (action.Name == "Use Item")
			{
				if (useItemAction == null)
				{
					useItemAction = new UseItemAction(isPerson);
					actions.Add(useItemAction);
				}
				useItemAction.SetGenericAction(action);
			}
			else
			{
				actions.Add(action);
			}
			isVisible = true;
			newActionAdded = true;
		}
	}

	public void AddUseItem(InventoryItem invItem, IAction action)
	{
		lock(actionListLock)
		{
			if (useItemAction == null)
			{
				useItemAction = new UseItemAction(isPerson);
				actions.Add(useItemAction);
			}
			useItemAction.AddItemAction(invItem, action);
			isVisible = true;
			newActionAdded = true;
		}
	}

	public void Dismiss()
	{
		isVisible = false;
		actionPositions = null;
	}
	/// <summary>
	/// The wheel closes even when the action throws.
	/// </summary>
	public void Trigger(IAction action)
	{
		try
		{
			action.Trigger();
		}
		finally
		{
			Dismiss();
		}
	}

	public void Dispose()
	{
		lock(actionListLock)
		{
			actions.Clear();
			actionStyles = null;
			actionPositions = null;
			isVisible = false;
			useItemAction = null;
		}
	}

	public bool Visible
	{
		get { return isVisible; }
	}
	
	/// <summary>
	/// Do-nothing action passed as the continuation for the can't-use subroutine.
	/// </summary>
	internal class ReturnAction : IAction
	{
		public string Name { get; protected set; }
		public string ScriptName { get { return Name; } }
		
		public ReturnAction()
		{
		}
		
		public void Trigger()
		{
			return;
		}
	}
}
