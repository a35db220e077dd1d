/*
 * Points a character's look-at marker at a target for as long as the event runs. Names stored by
 * Reload let Start and Play find the character and the target, and the marker is the object named
 * with the character's name plus "LookAtCube". Play parents the marker to the target, lifts it for
 * characters, adds the offsets and sets the character's followCube flag. Stop moves the marker
 * back under the character to a fixed local spot. A muted event skips all of this but still runs
 * the base steps.
 */
using UnityEngine;

public class LookAtEvent : GameEvent
{
	public bool muteEvent;
	public Transform character;
	public string characterName;
	public Transform target;
	public string targetName;
	
	public GameObject lookTarget;
	
	public bool stopTrackingAtEnd;

	public float offsetX;
	public float offsetY;
	public float offsetZ;
	
	public float doneOffsetX;
	public float doneOffsetY;
	public float doneOffsetZ;

	public bool lookAtEventPlaying;
	
	private bool skipping;
	
	public override void Reload()
	{	
		if( character && character.name != characterName) 
		{
			characterName = character.name;
		}
		if( target && target.name != targetName) 
		{
			targetName = target.name;
		}
	}
	
	public void Start() {
		
		if(!muteEvent) {
			if( !character && GameObject.Find(characterName) != null)
			{
				character = GameObject.Find(characterName).transform;
			}
			if( !target && GameObject.Find(targetName) != null)
			{
				target = GameObject.Find(targetName).transform;
			}
			
			lookTarget = GameObject.Find(characterName + "LookAtCube");
			
			// If neither of these names is found in the scene, the target falls back to the object
			// with the same name minus the "WithLocomotion" suffix.
			if(!target) {
				if(targetName == "EricaWithLocomotion") {
					target = GameObject.Find("Erica").transform;
				} else if(targetName == "JohnWithLocomotion") {
					target = GameObject.Find("John").transform;
				}
			}
		}
	}
	
	
	public override void Play()
	{
		if(!muteEvent) {
			lookAtEventPlaying = true;
			lookTarget = GameObject.Find(characterName + "LookAtCube");
			lookTarget.transform.position = target.position;
			lookTarget.transform.parent = target;
			
			// A target tagged NPC or Player that sits directly under an object named "Characters"
			// gets the marker raised 1.5 units before offsets, so a target at y=0 puts the marker
			// at y=1.5.
			if(target.tag == "NPC" || target.tag == "Player" ) {
				if(target.transform.parent != null && target.transform.parent.name == "Characters") {
					lookTarget.transform.position = new Vector3(lookTarget.transform.position.x, lookTarget.transform.position.y+1.5f, lookTarget.transform.position.z);
					
				}
			}
			
			if(offsetX != 0 || offsetY != 0 || offsetZ != 0) {
				lookTarget.transform.position = new Vector3(lookTarget.transform.position.x + offsetX, lookTarget.transform.position.y + offsetY, lookTarget.transform.position.z + offsetZ);
				
			}
			
			character.GetComponent<CharacterProperties>().followCube = true;
		}
		base.Play();
	}
	
	public void StopEarly() {
		// Stop runs before skipping is set, so this call still resets the marker; only later calls
		// to Stop skip that reset.
		Stop();
		skipping = true;
	}
	
	public override void Stop()
	{
		if(!muteEvent && !skipping) {
			lookAtEventPlaying = false;
			lookTarget.transform.parent = character.transform;
			lookTarget.transform.position = character.transform.position;
			lookTarget.transform.localPosition = new Vector3(0,1.5f,.5f);
			
			if(doneOffsetX != 0 || doneOffsetY != 0 || doneOffsetZ != 0) {
				lookTarget.transform.position = new Vector3(lookTarget.transform.position.x + doneOffsetX, lookTarget.transform.position.y + doneOffsetY, lookTarget.transform.position.z + doneOffsetZ);
				
			}
			
			if(stopTrackingAtEnd) {
				character.GetComponent<CharacterProperties>().followCube = false;
			}

		}
		base.Stop();
	}
}
