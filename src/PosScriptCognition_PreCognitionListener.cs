using Melnoro.LogicManager;
using Melnoro.Ui.Rue;

using UnityEngine;

/// <summary>
/// Records the object the player last clicked while Pre-Cognition is selecting. The selection is
/// dropped once the power is no longer active.
/// </summary>
[NodeBindAsComponentAttribute]
[NodePathAttribute("Cognition")]
[FriendlyNameAttribute("Pre-Cognition Listener", "Lets the player select this GameObject while Pre-Cognition is active.")]
public class PosScriptCognition_PreCognitionListener : PosClickableObject, PosScriptEvent
{
	public static GameObject selectedGameObject;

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
		return !PosGuiLayers.IsBusy && PosGuiLayers.SpecialSelectionMode && CurrentMode() == CognitionMode.PreCognition;
	}

	protected override void ParseIsAvailableCheck(bool isAvailable)
	{
		if (CurrentMode() != CognitionMode.PreCognition)
		{
			selectedGameObject = null;
		}
	}

	protected override void ClickAction()
	{
		selectedGameObject = gameObject;
	}
}
