using System.Collections.Generic;

using Melnoro.LogicManager;
using Melnoro.Ui.Rue;

using UnityEngine;

/// <summary>
/// Records the objects the player picks while Projection is selecting: a click adds the object
/// or, if already picked, removes it. At most three are kept, a fourth replaces the oldest. The
/// selection is dropped once the power is no longer active.
/// </summary>
[NodeBindAsComponentAttribute]
[NodePathAttribute("Cognition")]
[FriendlyNameAttribute("Projection Listener", "Lets the player select this GameObject while Projection is active.")]
public class PosScriptCognition_ProjectionListener : PosClickableObject, PosScriptEvent
{
	public static List<GameObject> selectedGameObjects = new List<GameObject>();

	private static CognitionMode CurrentMode()
	{
		IRueInterfaceManager interfaceManager = LogicManager.InterfaceManager as IRueInterfaceManager;
		if (interfaceManager == null || interfaceManager.CognitionBar == null)
		{
			return CognitionMode.None;
		}
		return interfaceManager.CognitionBar.CurrentCognitionMode;
	}

	protected override bool IsAvailable()
	{
		return !PosGuiLayers.IsBusy && PosGuiLayers.SpecialSelectionMode && CurrentMode() == CognitionMode.Projection;
	}

	protected override void ParseIsAvailableCheck(bool isAvailable)
	{
		if (CurrentMode() != CognitionMode.Projection && selectedGameObjects.Count > 0)
		{
			selectedGameObjects.Clear();
		}
	}

	protected override void ClickAction()
	{
		if (selectedGameObjects.Contains(gameObject))
		{
			selectedGameObjects.Remove(gameObject);
		}
		else
		{
			selectedGameObjects.Add(gameObject);
			if (selectedGameObjects.Count > 3)
			{
				selectedGameObjects.RemoveAt(0);
			}
		}
	}
}
