/*
 * Walks a character to a destination marker during a sequence. Play resolves the character by
 * name, with alternate names and then the Player-tagged object as fallbacks. It applies running
 * settings, cross-fades the locomotion animation, and hands the destination to the Player or NPC
 * nav controller. Stop matches the marker height, snaps the character onto the marker if needed,
 * halts movement, pauses the parent Sequence for one second, calls the controller's endWalkEvent,
 * and restores walking speed.
 */
using System;

using UnityEngine;

public class WalkEvent : GameEvent {
	
	public bool muteEvent = false;

	public string objName;
	
	public GameObject obj;
	public GameObject destination;
	
	public string destinationName;
		
	/// <summary>
	/// When set, Stop snaps the character onto the destination if it ended more than 0.1 units
	/// away.
	/// </summary>
	public bool teleport = true;
	public bool matchRotationOfDestination = true;
	public bool running = false;
	public bool preview = false;
	
	private XaitMoveComponent xaitMoveComponent;
	
	private float distanceToDestination;
	
	public WalkEvent() {

    }

	public override void Reload() {
		
		if(obj)
		{
			if(obj.name != null && obj.name != objName)
			{
				objName = obj.name;
			}
		}
		
		if(destination)
		{
			if(destination.name != null && destination.name != destinationName)
			{
				destinationName = destination.name;
			}			
		}
		
	}
	
	// Use this for initialization
   
    public void Start()
    {
		if(!muteEvent)
		{
			if(!obj && GameObject.Find(objName) != null)
			{
	        	obj = GameObject.Find(objName);
			}
			
			if(!destination && GameObject.Find(destinationName) != null)
			{
				destination = GameObject.Find(destinationName);
			}
		}
    }
				

    public override void Play()
    {
		if(!muteEvent)
		{	
			// The name lookup runs on every play and replaces any assigned obj reference.
			obj = GameObject.Find(objName);
	
			if(!obj)
			{
				if(objName == "EricaWithLocomotion")
				{
					obj=GameObject.Find("Erica");
				}
				else if(objName == "JohnWithLocomotion")
				{
					obj=GameObject.Find("John");
				}
				
				if(!obj)
				{
					obj = GameObject.Find(objName);
				}
			}
		
			if(obj == null)
			{
				// As a last resort the Player-tagged object walks, so an unresolved name moves the
				// player.
				obj = GameObject.FindGameObjectWithTag("Player");
			}
			
			if(obj)
				xaitMoveComponent = obj.GetComponent<XaitMoveComponent>();

			if(!destination)
			{
				destination = GameObject.Find(destinationName);
			}
			
			if(obj && destination)
			{
				
				if(running == true && xaitMoveComponent != null)
				{
					// Running sets MaxSpeed to 3 and the locomotion group to MotionGroup2, and
					// Stop sets them back to 2 and MotionGroup1 when running is set.
					xaitMoveComponent.MaxSpeed = 3;
					
					obj.GetComponent<CharacterProperties>().currentLocomotionGroup = "MotionGroup2";
				}
		
				// The character must carry CharacterProperties, whose current locomotion group
				// names the animation that is cross-faded in over half a second.
				obj.animation.CrossFade(obj.GetComponent<CharacterProperties>().currentLocomotionGroup, 0.5f);
		
				if(obj.tag == "Player")
				{
					if(obj.GetComponent<ClickCharacterNavMeshController>() != null)
						obj.GetComponent<ClickCharacterNavMeshController>().startWalkEvent(destination.transform.position);
				}
				else
				{
					if(obj.GetComponent<NPCNavMeshController>() != null)
						obj.GetComponent<NPCNavMeshController>().startWalkEvent(destination.transform.position);
				}
			}	
		}
			
        base.Play();
    }
	
	public override void UpdateState()
	{
		
	}

	
    public override void Stop()
    {

		if(!muteEvent)
		{
			if(obj)
			{
				if(!destination)
				{
					Debug.LogWarning("The destination marker "+ destinationName +" for sequence " + transform.parent.name + " does not exist.");
				}
				else
				{
					// Set the same height, so it stays on the floor level with destination marker -- needed for platforms
					obj.transform.position = new Vector3(obj.transform.position.x, destination.transform.position.y, obj.transform.position.z);
					
	        		// Measured after the height match, so only the horizontal distance counts; for
	        		// example, a character 0.05 units off on the floor plane stays where it is.
	        		distanceToDestination = Vector3.Distance(obj.transform.position, destination.transform.position);
					
					if(teleport == true && distanceToDestination>0.1f)
					{
						obj.transform.position = destination.transform.position;
					}
					
					if(xaitMoveComponent != null)
					{
						xaitMoveComponent.stopEntity();
					}
				
					if(matchRotationOfDestination == true && matchRotationOfDestination == true)
					{
						// The Sequence pauses here and ResumeSequence restarts it one second
						// later, so the next events wait while the character settles at the
						// destination.
						transform.parent.GetComponent<Sequence>().Pause();
				
						Invoke("ResumeSequence", 1.0f);
						
	            		if(obj.tag == "Player")
						{
							if(obj.GetComponent<ClickCharacterNavMeshController>() != null)
								obj.GetComponent<ClickCharacterNavMeshController>().endWalkEvent(destination);
						}
						else
						{
							if(obj.GetComponent<NPCNavMeshController>() != null)
								obj.GetComponent<NPCNavMeshController>().endWalkEvent(destination);
						}
					}
				}
				
				if(running == true)
				{	
					if(xaitMoveComponent != null)
					{
						xaitMoveComponent.MaxSpeed = 2;
					}
					
					obj.GetComponent<CharacterProperties>().currentLocomotionGroup = "MotionGroup1";
				}
            }
			else
			{
				Debug.LogWarning("There is no object assigned to walk event " + gameObject.name + " in sequence " + transform.parent.name);
			}
		}
		
        base.Stop();
    }
	
	/// <summary>
	/// Called through Invoke, it restarts the parent Sequence only if the Sequence was not stopped
	/// during the one-second wait.
	/// </summary>
	public void ResumeSequence()
	{
		if(transform.parent.GetComponent<Sequence>().isStopped == false)
		{
			transform.parent.GetComponent<Sequence>().Play();
		}
	}
}
