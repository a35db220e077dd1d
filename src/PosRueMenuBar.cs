/*
 * Draws three buttons side by side along the top-left edge of the screen: main menu, cellphone and
 * hotspots. On each OnGUI pass it lays them out from left to right, scaling their textures to the
 * screen height against a 1080-pixel reference. A button shows its opaque texture while hovered
 * and its translucent one otherwise. Releasing the left mouse button on the first button opens the
 * main menu, and releasing it on the second shows the cellphone. Holding it down on the third sets
 * PosGuiLayers.HotspotTriggerOverride. Start must load the textures before OnGUI can measure and
 * draw them.
 */
using Melnoro.Ui;
using UnityEngine;

public class PosRueMenuBar : MonoBehaviour, IMenuBar
{
	/// <summary>
	/// Holds the single instance that Create returns.
	/// </summary>
	private static PosRueMenuBar posRueMenuBar;

	private Texture2D mainMenuOpaque;

	private Texture2D mainMenuTrans;

	private Texture2D cellphoneOpaque;

	private Texture2D cellphoneTrans;

	private Texture2D hotspotsOpaque;

	private Texture2D hotspotsTrans;

	private bool visible = true;

	public bool Locked { get; set; }

	public string ActiveAction { get; set; }

	public static PosRueMenuBar Create()
	{
		if (posRueMenuBar == null)
		{
			posRueMenuBar = PosGuiLayers.CreateGUILayer<PosRueMenuBar>("Rue Menu Bar");
		}
		return posRueMenuBar;
	}

	/// <summary>
	/// The animated argument is ignored, so the bar appears or disappears at once.
	/// </summary>
	public void SetVisible(bool visible, bool animated)
	{
		this.visible = visible;
	}

	public void Start()
	{
		mainMenuOpaque = Resources.Load("Interfaces/MenuBar/MainMenu_Opaque", typeof(Texture2D)) as Texture2D;
		mainMenuTrans = Resources.Load("Interfaces/MenuBar/MainMenu_Trans", typeof(Texture2D)) as Texture2D;
		cellphoneOpaque = Resources.Load("Interfaces/MenuBar/Cellphone_Opaque", typeof(Texture2D)) as Texture2D;
		cellphoneTrans = Resources.Load("Interfaces/MenuBar/Cellphone_Trans", typeof(Texture2D)) as Texture2D;
		hotspotsOpaque = Resources.Load("Interfaces/MenuBar/Hotspots_Opaque", typeof(Texture2D)) as Texture2D;
		hotspotsTrans = Resources.Load("Interfaces/MenuBar/Hotspots_Trans", typeof(Texture2D)) as Texture2D;
	}

	public void OnGUI()
	{
		GUI.depth = 2;
		// The override is cleared at the start of every pass, even when the bar is hidden, so it
		// is true only during passes where the hotspots button is held.
		PosGuiLayers.HotspotTriggerOverride = false;
		if (!visible)
		{
			return;
		}
		if (PosGuiLayers.IsBusy || PosGuiLayers.HideOverlayGUI)
		{
			return;
		}
		// Worked example: on a 720-pixel-high screen the scale is 720 / 1080 ≈ 0.667, so a texture
		// 300 pixels wide is drawn 200 pixels wide.
		float scale = (float)Screen.height / 1080f;
		Rect mainMenuRect = new Rect(0f, 0f, (float)mainMenuOpaque.width * scale, (float)mainMenuOpaque.height * scale);
		// Each rectangle starts at the right edge of the one before it.
		Rect cellphoneRect = new Rect(mainMenuRect.width, 0f, (float)cellphoneOpaque.width * scale, (float)cellphoneOpaque.height * scale);
		Rect hotspotsRect = new Rect(cellphoneRect.x + cellphoneRect.width, 0f, (float)hotspotsOpaque.width * scale, (float)hotspotsOpaque.height * scale);
		Vector3 mousePosition = Event.current.mousePosition;
		bool leftMouseDown = PosGuiLayers.IsLeftMouseDown(true);
		bool leftMouseUp = PosGuiLayers.IsLeftMouseUp(true);
		bool leftMouseHeldDown = PosGuiLayers.IsLeftMouseHeldDown(true);
		bool hovered = false;
		// The main menu button has stricter conditions than the other two: it also needs special
		// selection mode off and the cognition mode set to None.
		if (!Melnoro.LogicManager.LogicManager.InterfaceManager.CursorManager.IsGUIOpen() && mainMenuRect.Contains(mousePosition) && !PosGuiLayers.SpecialSelectionMode && (Melnoro.LogicManager.LogicManager.InterfaceManager as Melnoro.Ui.Rue.IRueInterfaceManager).CognitionBar.CurrentCognitionMode == Melnoro.Ui.Rue.CognitionMode.None)
		{
			GUI.DrawTexture(mainMenuRect, mainMenuOpaque);
			hovered = true;
			if (leftMouseUp)
			{
				Melnoro.LogicManager.LogicManager.InterfaceManager.MainMenu.Show(false);
			}
		}
		else
		{
			GUI.DrawTexture(mainMenuRect, mainMenuTrans);
		}
		if (!Melnoro.LogicManager.LogicManager.InterfaceManager.CursorManager.IsGUIOpen() && cellphoneRect.Contains(mousePosition))
		{
			GUI.DrawTexture(cellphoneRect, cellphoneOpaque);
			hovered = true;
			if (leftMouseUp)
			{
				(Melnoro.LogicManager.LogicManager.InterfaceManager as Melnoro.Ui.Rue.IRueInterfaceManager).Cellphone.Show();
			}
		}
		else
		{
			GUI.DrawTexture(cellphoneRect, cellphoneTrans);
		}
		if (!Melnoro.LogicManager.LogicManager.InterfaceManager.CursorManager.IsGUIOpen() && hotspotsRect.Contains(mousePosition))
		{
			GUI.DrawTexture(hotspotsRect, hotspotsOpaque);
			hovered = true;
			// This checks the held state, not the release, so the override stays on only while the
			// button is held down.
			if (leftMouseHeldDown)
			{
				PosGuiLayers.HotspotTriggerOverride = true;
			}
		}
		else
		{
			GUI.DrawTexture(hotspotsRect, hotspotsTrans);
		}
		// Marks the click as used so later GUI code in this pass does not also act on a press or
		// release over the bar.
		if (hovered && (leftMouseUp || leftMouseDown))
		{
			Event.current.Use();
		}
	}
}
