/*
 * Walks a character, either the named object or the Player-tagged one, to a destination object as
 * a step of its parent Sequence. Play measures the distance, starts a walk through the player's or
 * NPC's navigation controller, schedules a timeout teleport and pauses the sequence. UpdateState
 * resumes the sequence once the character comes within teleportDistance. Stop cancels the timeout,
 * snaps the character onto the destination if it is still away, aligns height and rotation, and
 * can hold the sequence for another second. Reload and Start keep the stored names and object
 * references in step.
 */
using UnityEngine;

public class AutoWalkEvent : GameEvent
{
	public bool muteEvent;
	public bool useMarkerVariable;
	public GameObject obj;
	public string objName;
	public GameObject destination;
	public string destinationName;
	public bool running;
	public bool matchRotationOfDestination = true;
	public bool immediateRotate;
	/// <summary>
	/// Seconds after Play before StuckTeleporter moves the character onto the destination if the
	/// walk is still marked as started.
	/// </summary>
	public float timeoutDuration = 10f;
	public bool preview;
	bool walkStarted;
	
	/// <summary>
	/// Distance below which UpdateState treats the walk as finished; Start overrides the inspector
	/// value with 0.1 for an unmuted event.
	/// </summary>
	public float teleportDistance = 0.3f;
	public float distanceToDestination;
	bool done;
	float destinationYCoordinate;
	/// <summary>
	/// Makes UpdateState resume the parent sequence only once per walk.
	/// </summary>
	bool sequenceUnpaused;
    XaitMoveComponent xaitMoveComponent;
	
	
	
	
	public override void Reload()
	{
		if (obj)
		{
			if (obj.name != null)
			{
				if (obj.name != objName)
				{
					objName = obj.name;
				}
			}
		}
		if (destination)
		{
			if (destination.name != null)
			{
				if (destination.name != destinationName)
				{
					destinationName = destination.name;
				}
			}
		}
	}
	
	public void Start()
	{
		if (!muteEvent)
		{
            teleportDistance = 0.1f;
			if (!obj)
			{
				if (GameObject.Find(objName) != null)
				{
					obj = GameObject.Find(objName);
				}
			}
			if (!destination)
			{
				if (GameObject.Find(destinationName) != null)
				{
					destination = GameObject.Find(destinationName);
				}
			}
		}
	}
	
	public override void Play()
	{
		if (!muteEvent)
		{
			// The destination comes from the name stored under "AutoWalkMarker" in the global
			// context, replacing any assigned destination.
			if(useMarkerVariable)
			{
				destination = GameObject.Find(PosScript.GlobalContext.Get<string>("AutoWalkMarker"));
			}
			

			obj = GameObject.Find(objName);
            if (obj == null)
            {
                obj = GameObject.FindGameObjectWithTag("Player");
            }
			
            if (destination == null)
            {
            	destination = GameObject.Find(destinationName);
            }
			
			distanceToDestination = Vector3.Distance (obj.transform.position, destination.transform.position);
			
			// Within 0.1 units no walk starts and the sequence is not paused; a character 0.05
			// away only reaches base.Play.
			if (distanceToDestination > 0.1f)
			{
				Debug.Log("Beginning autowalk for " + objName + " in sequence " + gameObject.transform.parent.name);
				
	            xaitMoveComponent = obj.GetComponent<XaitMoveComponent>();
	            
	            // Running raises MaxSpeed to 3 and switches to MotionGroup2; Stop restores 2 and
	            // MotionGroup1.
	            if (running && xaitMoveComponent != null)
	            {
	                xaitMoveComponent.MaxSpeed = 3.0f;
	                obj.GetComponent<CharacterProperties>().currentLocomotionGroup = "MotionGroup2";
	            }
	            
	            obj.animation.CrossFade(obj.GetComponent<CharacterProperties>().currentLocomotionGroup, 0.5f);
	            
				if (obj.tag == "Player")
				{
                    ClickCharacterNavMeshController playerMCC = obj.GetComponent<ClickCharacterNavMeshController>();
                    if (playerMCC != null)
                    {
                        // For the player, any movement in progress is stopped before the new walk
                        // when distanceChanged is non-zero.
                        if (playerMCC.distanceChanged != 0 && xaitMoveComponent != null)
                        {
                            xaitMoveComponent.stopEntity();
                        }
                        playerMCC.startWalkEvent(destination.transform.position);
                    }

				} else {
	                NPCNavMeshController controller = obj.GetComponent<NPCNavMeshController>();
	                if (controller != null)
	                {
	                    controller.startWalkEvent(destination.transform.position);
	                }		
				}
				done = false;
		        sequenceUnpaused = false;
		        walkStarted = true;
		        Invoke("StuckTeleporter", timeoutDuration);
		        
		        // The parent sequence waits here until UpdateState or ResumeSequence plays it
		        // again.
		        transform.parent.GetComponent<Sequence>().Pause();
			}
	        
            
		}
		
		
        base.Play();
	}
	
	public override void UpdateState()
	{
		if (!muteEvent)
		{
			distanceToDestination = Vector3.Distance (obj.transform.position, destination.transform.position);
			
			// With teleportDistance 0.1, a character 0.08 away completes the walk: its rotation is
			// copied for Player or NPC tags and the sequence is played once.
			if (!done && distanceToDestination < teleportDistance)
			{
				done = true;
				if (matchRotationOfDestination)
				{
					if (obj.tag == "Player" || obj.tag == "NPC")
					{
						obj.transform.localRotation = destination.transform.localRotation;
					}
				}
				if (!sequenceUnpaused)
				{
					sequenceUnpaused = true;
					transform.parent.GetComponent<Sequence>().Play();
				}
			}
		}
	}
	
	/// <summary>
	/// Stop clears walkStarted and cancels this invoke, so a stopped walk is not teleported later.
	/// </summary>
	void StuckTeleporter()
	{
		if (walkStarted)
		{
			obj.transform.position = destination.transform.position;
		}
	}
	
	public override void Stop()
	{
		if (!muteEvent)
		{
			walkStarted = false;
			CancelInvoke("StuckTeleporter");
			Debug.Log("Stopping autowalk for " + objName + " in sequence " + gameObject.transform.parent.name);
			if (!useMarkerVariable)
			{
				destination = GameObject.Find(destinationName);
			}
			
			if (!destination)
			{
				Debug.LogWarning("The AutoWalk in sequence: " + transform.parent.name + " has no destination");
			}
			else
			{
				if (xaitMoveComponent != null)
				{
					xaitMoveComponent.setNewTarget(obj.transform.position);
				}
				if (running)
				{
                    if (xaitMoveComponent != null)
                    {
                        xaitMoveComponent.MaxSpeed = 2.0f;
                    }
                    obj.GetComponent<CharacterProperties>().currentLocomotionGroup = "MotionGroup1";
				}
			
		        // A character still more than 0.1 away is placed on the destination with its
		        // rotation, and the mover is retargeted to that spot so it does not keep walking.
		        distanceToDestination = Vector3.Distance (obj.transform.position, destination.transform.position);
				if (distanceToDestination > 0.1f)
				{
					if (obj && destination)
					{
						obj.transform.position = destination.transform.position;
						if (xaitMoveComponent != null)
						{
							xaitMoveComponent.setNewTarget(obj.transform.position);
						}
						obj.transform.rotation = destination.transform.rotation;
					}
				
				}
			
				// Height is aligned to the destination even when the character was not snapped
				// onto it.
				obj.transform.position = new Vector3(obj.transform.position.x, destination.transform.position.y, obj.transform.position.z);
			
				// The sequence pauses for one second while the navigation controller's
				// endWalkEvent receives the destination, then ResumeSequence continues it.
				if (matchRotationOfDestination && !immediateRotate)
				{
					transform.parent.GetComponent<Sequence>().Pause();
					Invoke("ResumeSequence", 1f);
					if (obj.tag == "Player")
					{
						if (obj.GetComponent<ClickCharacterNavMeshController>() != null)
						{
							obj.GetComponent<ClickCharacterNavMeshController>().endWalkEvent(destination);
						}
					}
					else
					{
						if (obj.GetComponent<NPCNavMeshController>() != null)
						{
							obj.GetComponent<NPCNavMeshController>().endWalkEvent(destination);
						}
					}
				}
				else if (immediateRotate)
				{
					if (obj && destination)
					{
						obj.transform.rotation = destination.transform.rotation;
					}
				}
			}
		}
		
		base.Stop();
	}
	/// <summary>
	/// A sequence stopped during that second is left stopped.
	/// </summary>
	public void ResumeSequence()
	{
		if (!transform.parent.GetComponent<Sequence>().isStopped)
		{
			transform.parent.GetComponent<Sequence>().Play();
		}
	}
}
