/*
 * A clickable object whose hover cursor comes from HoverCursor and whose click runs the named
 * subroutine through the interface manager. With HideOnBusy set, it counts as available only when
 * the GUI layers are not busy, and it hides its GUITexture, or else its Renderer, while they are
 * busy.
 */
using UnityEngine;
using Melnoro.Gameplay;
using Melnoro.LogicManager;
using Melnoro.Ui;

/*
* Extended from PosClickableObject, set up to handle mouse over.
*/

[AddComponentMenu("Acme Games/Common/HoverGameObject")]
public class HoverGameObject : PosClickableObject
{
 	public string SubroutineName;
	public bool HideOnBusy = false;
	public string HoverCursor = "Pointer";
		
		/// <summary>
		/// The callback handed to CallSubroutine. Name is never set here, so ScriptName returns
		/// null and Trigger does nothing.
		/// </summary>
		internal class ReturnAction : IAction
		{
			public ReturnAction()
			{
			}
			
			public string Name { get; protected set; }
			
			public string ScriptName
			{
				get { return Name; }
			}
			
			public void Trigger()
			{ 	
			}
		}	 
	// Use this for initialization
	void Start()
	{
		pointerName = HoverCursor;
	}
	
	protected override bool IsAvailable()
	{
		if(HideOnBusy)
		{
			return !PosGuiLayers.IsBusy;
		}
		
		return base.IsAvailable();
	}
		
	protected override void ParseIsAvailableCheck(bool isAvailable)
	{
		// control the visibility while busy
		if(HideOnBusy)
		{
			GUITexture guiTexture = gameObject.GetComponent<GUITexture>();
			if (guiTexture != null)
			{
				guiTexture.enabled = !PosGuiLayers.IsBusy;
			}
			else
			{
				Renderer renderer = gameObject.GetComponent<Renderer>();
				if(renderer != null)
				{
					renderer.enabled = !PosGuiLayers.IsBusy;
				}
			}
		}
	}
	
	protected override void ClickAction()
	{
		// A null or empty name skips the call, as does a missing interface manager.
		if (SubroutineName != null)
		{
			if (SubroutineName.Length > 0)
			{
				IInterfaceManager interfaceManager = LogicManager.InterfaceManager;
	            if (interfaceManager != null)
	            {
	                interfaceManager.CallSubroutine(SubroutineName, new ReturnAction());
	            }
			}
		}
	}    
	
}
