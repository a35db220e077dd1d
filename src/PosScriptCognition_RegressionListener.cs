using Melnoro.LogicManager;
using Melnoro.Ui.Rue;

using UnityEngine;

/// <summary>
/// Records the object the player last clicked while Regression is selecting. The selection is
/// dropped once the power is no longer active.
/// </summary>
[NodeBindAsComponentAttribute]
[NodePathAttribute("Cognition")]
[FriendlyNameAttribute("Regression Listener", "Lets the player select this GameObject while Regression is active.")]
public class PosScriptCognition_RegressionListener : PosClickableObject, PosScriptEvent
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
		return !PosGuiLayers.IsBusy && PosGuiLayers.SpecialSelectionMode && CurrentMode() == CognitionMode.Regression;
	}

	protected override void ParseIsAvailableCheck(bool isAvailable)
	{
		if (CurrentMode() != CognitionMode.Regression)
		{
			selectedGameObject = null;
		}
	}

	protected override void ClickAction()
	{
		selectedGameObject = gameObject;
	}
}
