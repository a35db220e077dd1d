using Melnoro.LogicManager;
using Melnoro.Ui;

using UnityEngine;

/// <summary>
/// Base of scene objects the player points at and clicks. Each frame it asks IsAvailable, passes
/// the answer to ParseIsAvailableCheck, takes the hover cursor while the mouse is over it and runs
/// ClickAction on a left click. While Space or the menu bar's Hotspots button is held, its hover
/// text is shown as a hotspot label.
/// </summary>
public class PosClickableObject : MonoBehaviour
{
	protected string pointerName;

	private bool hovered;
	private bool available;

	/// <summary>
	/// Nothing in the scene can be clicked while busy, while the overlay is hidden, or while a
	/// cognition power is selecting.
	/// </summary>
	protected virtual bool IsAvailable()
	{
		return !PosGuiLayers.IsBusy && !PosGuiLayers.HideOverlayGUI && !PosGuiLayers.SpecialSelectionMode;
	}

	protected virtual void ParseIsAvailableCheck(bool isAvailable)
	{
	}

	protected virtual void ClickAction()
	{
	}

	/// <summary>
	/// The text comes from the translations under the object's name, see PosScript.GetHoverText.
	/// </summary>
	protected string HoverText
	{
		get { return PosScript.GetHoverText(gameObject.name); }
	}

	void Update()
	{
		bool isAvailable = IsAvailable();
		ParseIsAvailableCheck(isAvailable);
		available = isAvailable;

		IInterfaceManager interfaceManager = LogicManager.InterfaceManager;
		if (interfaceManager == null)
		{
			return;
		}
		ICursorManager cursorManager = interfaceManager.CursorManager;

		if (isAvailable && Camera.main != null && PosGuiLayers.IsMouseHover(gameObject))
		{
			// The cursor manager refuses while a GUI layer or another object holds the hover, and
			// then a click here is not ours either.
			hovered = cursorManager.NotifyHoverEntered(gameObject, GetType(), pointerName, HoverText);
			if (hovered && PosGuiLayers.IsLeftMouseUp(false))
			{
				ClickAction();
			}
		}
		else if (hovered)
		{
			cursorManager.NotifyHoverExited(gameObject, GetType());
			hovered = false;
		}
	}

	void OnGUI()
	{
		// Behind the interface layers.
		GUI.depth = 10;

		// Read while drawing: the menu bar sets the override in its layout and input passes and
		// clears it in its repaint pass, which comes after this one.
		if (!available || Event.current.type != EventType.Repaint || !(PosGuiLayers.CheckHotspotTrigger() || PosGuiLayers.HotspotTriggerOverride))
		{
			return;
		}

		string text = HoverText;
		Camera camera = Camera.main;
		if (text == null || camera == null)
		{
			return;
		}

		// Screen points have their origin at the bottom left; GUI points at the top left. Points
		// behind the camera are not shown.
		Renderer objectRenderer = GetComponent<Renderer>();
		Vector3 worldPoint = objectRenderer != null ? objectRenderer.bounds.center : transform.position;
		Vector3 screenPoint = camera.WorldToScreenPoint(worldPoint);
		if (screenPoint.z <= 0)
		{
			return;
		}
		PosUiHotspots.DrawHotspot(text, new Vector3(screenPoint.x, Screen.height - screenPoint.y, 0), TextAnchor.MiddleCenter);
	}
}
