/*
 * Moves an object onto a marker when played, optionally matching the marker's rotation, and aligns
 * the rotation again on Stop. Each of the object and the marker comes from an assigned reference,
 * a stored name, or a name read from one of ten EventArg entries in PosScript.GlobalContext,
 * chosen by ArgsNames and ArgsMarkerNames. Reload keeps the stored names in step with the
 * references. After a move, player and NPC nav controllers have their FinalNavRotation coroutine
 * stopped, and any XaitMoveComponent is retargeted to the new position.
 */
using System;

using UnityEngine;

public class TeleportEvent : GameEvent {
						  	
	public bool muteEvent = false;
	
	public GameObject obj;

	public string objName;
	
	public GameObject teleportMarker;
	
	public bool matchRotationOfTeleportMarker = true;
	
	public string teleportMarkerName;
	
	/// <summary>
	/// True when ArgsNames picks an argument, which forces a fresh lookup of obj by name even when
	/// a reference is already assigned.
	/// </summary>
	private bool usingArg = false;
	
	public enum ArgsEnum 
	{
		None = 0,
		Arg1 = 1,
		Arg2 = 2,
		Arg3 = 3,
		Arg4 = 4,
		Arg5 = 5,
		Arg6 = 6,
		Arg7 = 7,
		Arg8 = 8,
		Arg9 = 9,
        Arg10 = 10,
	};

	/// <summary>
	/// Selects which EventArg entry names the object to teleport; None uses the assigned obj or,
	/// failing that, objName.
	/// </summary>
	public ArgsEnum ArgsNames;
	
	/// <summary>
	/// Play clears these flags and then sets the one that ArgsNames selects, so the object is looked
	/// up by the argument chosen for that play.
	/// </summary>
	private bool argument1;
	private bool argument2;
	private bool argument3;
	private bool argument4;
	private bool argument5;
	private bool argument6;
	private bool argument7;
	private bool argument8;
	private bool argument9;
	private bool argument10;
	
	private bool usingMarkerArg = false;
	
	public enum ArgsMarkerEnum 
	{
		None = 0,
		Argument1 = 1,
		Argument2 = 2,
		Argument3 = 3,
		Argument4 = 4,
		Argument5 = 5,
		Argument6 = 6,
		Argument7 = 7,
		Argument8 = 8,
		Argument9 = 9,
        Argument10 = 10,
	};

	/// <summary>
	/// Makes the same choice as ArgsNames, but for the marker's name, and both may point at the
	/// same argument.
	/// </summary>
	public ArgsMarkerEnum ArgsMarkerNames;
	
	private bool argumentMarker1;
	private bool argumentMarker2;
	private bool argumentMarker3;
	private bool argumentMarker4;
	private bool argumentMarker5;
	private bool argumentMarker6;
	private bool argumentMarker7;
	private bool argumentMarker8;
	private bool argumentMarker9;
	private bool argumentMarker10;
	
	/// <summary>
	/// Distance between the object and the marker at play time; moves under 0.1 units are skipped.
	/// </summary>
	private float distanceToMarker;

	
	public TeleportEvent() {

    }
	
	/// <summary>
	/// Copies names from assigned references into objName and teleportMarkerName, so a later Play
	/// can find the objects by name if the references are lost.
	/// </summary>
	public override void Reload() {
		
		if(obj)
		{
			if(obj.name != null && obj.name != objName)
			{
				objName = obj.name;
			}
		}
		
		if(teleportMarker)
		{
			if(teleportMarker.name != null && teleportMarker.name != teleportMarkerName)
			{
				teleportMarkerName = teleportMarker.name;
			}			
		}
		
	}
	

    void Start()
    {
				
	}

    public override void Play()
    {
		if(!muteEvent)
		{
			
			// All flags are cleared on every play, so changing ArgsNames between plays leaves no
			// earlier selection set.
			argument1 = argument2 = argument3 = argument4 = argument5 = argument6 = argument7 = argument8 = argument9 = argument10 = false;
			switch (ArgsNames)
			{
				// usingArg is set only in this method, so None must reset it; otherwise an earlier
				// argument play would still force a name lookup.
				case ArgsEnum.None:
					usingArg = false;
					break;
				case ArgsEnum.Arg1:
					argument1 = true;
					break;
				case ArgsEnum.Arg2:
					argument2 = true;
					break;
				case ArgsEnum.Arg3:
					argument3 = true;
					break;
				case ArgsEnum.Arg4:
					argument4 = true;
					break;
				case ArgsEnum.Arg5:
					argument5 = true;
					break;
				case ArgsEnum.Arg6:
					argument6 = true;
					break;
				case ArgsEnum.Arg7:
					argument7 = true;
					break;
				case ArgsEnum.Arg8:
					argument8 = true;
					break;
				case ArgsEnum.Arg9:
					argument9 = true;
					break;
				case ArgsEnum.Arg10:
					argument10 = true;
					break;
			}
				
			if(argument1 || argument2 || argument3 || argument4 || argument5 
					|| argument6 || argument7 || argument8 || argument9
					|| argument10 )
			{
				usingArg = true;
			}
	
			// At most one flag is set, so at most one read below runs. For example, ArgsNames Arg3
			// reads EventArg3 into objName.
			if(usingArg == true)
			{
				if(argument1)
				{
					objName = PosScript.GlobalContext.Get<String>("EventArg1");
				}
			
				if(argument2)
				{
					objName = PosScript.GlobalContext.Get<String>("EventArg2");
				}
			
				if(argument3)
				{
					objName = PosScript.GlobalContext.Get<String>("EventArg3");
				}
				
				if(argument4)
				{
					objName = PosScript.GlobalContext.Get<String>("EventArg4");
				}
				
				if(argument5)
				{
					objName = PosScript.GlobalContext.Get<String>("EventArg5");
				}
				
				if(argument6)
				{
					objName = PosScript.GlobalContext.Get<String>("EventArg6");
				}
				
				if(argument7)
				{
					objName = PosScript.GlobalContext.Get<String>("EventArg7");
				}
				
				if(argument8)
				{
					objName = PosScript.GlobalContext.Get<String>("EventArg8");
				}
				
				if(argument9)
				{
					objName = PosScript.GlobalContext.Get<String>("EventArg9");
				}
				
				if(argument10)
				{
					objName = PosScript.GlobalContext.Get<String>("EventArg10");
				}
			}
			
			// With an argument selected, the assigned reference is replaced by whatever
			// GameObject.Find returns for that name, which is null if no such object exists.
			if(!(obj) || usingArg)
			{
				obj = GameObject.Find(objName);
			}

			// The marker goes through the same reset, select and read steps as the object, writing
			// into teleportMarkerName instead.
			argumentMarker1 = argumentMarker2 = argumentMarker3 = argumentMarker4 = argumentMarker5 = argumentMarker6 = argumentMarker7 = argumentMarker8 = argumentMarker9 = argumentMarker10 = false;
			switch (ArgsMarkerNames)
			{
				case ArgsMarkerEnum.None:
					usingMarkerArg = false;
					break;
				case ArgsMarkerEnum.Argument1:
					argumentMarker1 = true;
					break;
				case ArgsMarkerEnum.Argument2:
					argumentMarker2 = true;
					break;
				case ArgsMarkerEnum.Argument3:
					argumentMarker3 = true;
					break;
				case ArgsMarkerEnum.Argument4:
					argumentMarker4 = true;
					break;
				case ArgsMarkerEnum.Argument5:
					argumentMarker5 = true;
					break;
				case ArgsMarkerEnum.Argument6:
					argumentMarker6 = true;
					break;
				case ArgsMarkerEnum.Argument7:
					argumentMarker7 = true;
					break;
				case ArgsMarkerEnum.Argument8:
					argumentMarker8 = true;
					break;
				case ArgsMarkerEnum.Argument9:
					argumentMarker9 = true;
					break;
				case ArgsMarkerEnum.Argument10:
					argumentMarker10 = true;
					break;
			}
				
			if(argumentMarker1 || argumentMarker2 || argumentMarker3 || argumentMarker4 || argumentMarker5 
					|| argumentMarker6 || argumentMarker7 || argumentMarker8 || argumentMarker9
					|| argumentMarker10 )
			{
				usingMarkerArg = true;
			}
	
			if(usingMarkerArg == true)
			{
				if(argumentMarker1)
				{
					teleportMarkerName = PosScript.GlobalContext.Get<String>("EventArg1");
				}
			
				if(argumentMarker2)
				{
					teleportMarkerName = PosScript.GlobalContext.Get<String>("EventArg2");
				}
			
				if(argumentMarker3)
				{
					teleportMarkerName = PosScript.GlobalContext.Get<String>("EventArg3");
				}
				
				if(argumentMarker4)
				{
					teleportMarkerName = PosScript.GlobalContext.Get<String>("EventArg4");
				}
				
				if(argumentMarker5)
				{
					teleportMarkerName = PosScript.GlobalContext.Get<String>("EventArg5");
				}
				
				if(argumentMarker6)
				{
					teleportMarkerName = PosScript.GlobalContext.Get<String>("EventArg6");
				}
				
				if(argumentMarker7)
				{
					teleportMarkerName = PosScript.GlobalContext.Get<String>("EventArg7");
				}
				
				if(argumentMarker8)
				{
					teleportMarkerName = PosScript.GlobalContext.Get<String>("EventArg8");
				}
				
				if(argumentMarker9)
				{
					teleportMarkerName = PosScript.GlobalContext.Get<String>("EventArg9");
				}
				
				if(argumentMarker10)
				{
					teleportMarkerName = PosScript.GlobalContext.Get<String>("EventArg10");
				}
				
			}
			
			// As with the object, a marker argument overrides any assigned marker reference.
			if(!(teleportMarker) || usingMarkerArg)
			{
				teleportMarker = GameObject.Find(teleportMarkerName);
			}
			
			// Nothing moves or turns unless both the object and the marker were found.
			if(obj && teleportMarker)
			{
				
				distanceToMarker = Vector3.Distance(obj.transform.position, teleportMarker.transform.position);
				
				// For example, an object 0.05 units away keeps its position, while one 2 units
				// away is placed exactly on the marker.
				if(distanceToMarker>0.1)
				{
					obj.transform.position = teleportMarker.transform.position;
					
					// Player objects are expected to carry a ClickCharacterNavMeshController here,
					// while NPCs below are checked for theirs first.
					if(obj.tag == "Player")
					{	
						// This stops the Nav Mesh From Controlling the Position
						obj.GetComponent<ClickCharacterNavMeshController>().StopCoroutine("FinalNavRotation");
					}
					
					// stop rotation nav in npcs
					if(obj.tag == "NPC")
					{
						// This stops the Nav Mesh From Controlling the Position
						
						if(obj.GetComponent<NPCNavMeshController>() != null)
							obj.GetComponent<NPCNavMeshController>().StopCoroutine("FinalNavRotation");
					}
	
					// stop movement xm components
					if(obj.tag == "Player" || obj.tag == "NPC")
					{
						// Sets the move component's target to the position the object was just
						// placed at.
						if(obj.GetComponent<XaitMoveComponent>() != null)
							obj.GetComponent<XaitMoveComponent>().setNewTarget(obj.transform.position);
					}
		
					if(!obj)
					{
						Debug.Log("This event "+gameObject.name+" in this sequence "+transform.parent.gameObject.name+" has no object currently assigned");
					}
			
					if(!teleportMarker)
					{
						Debug.Log("This event "+gameObject.name+" in this sequence "+transform.parent.gameObject.name+" has no teleport marker currently assigned");
					}
				}
				
				// Preserve Rotation -- No pun intended ;)
				if(matchRotationOfTeleportMarker)
				{
					// Rotation is matched whenever both objects exist, even when the position move
					// was skipped as too small.
					obj.transform.rotation = teleportMarker.transform.rotation;
				}
			}
		}
		
		
        base.Play();
    }
	
    /// <summary>
    /// Stop reapplies the marker's rotation, so the object ends the event facing the same way as
    /// the marker even if it turned in between.
    /// </summary>
    public override void Stop() {
		
		if(obj && teleportMarker)
		{
			if(matchRotationOfTeleportMarker)
			{
				obj.transform.rotation = teleportMarker.transform.rotation;
			}
		}
		
		
        base.Stop();
    }
}
