/*
 * Hands player control from one character to another. Play finds each character by name if it is
 * not set. It then makes the old one an NPC and the new one the player by swapping their tags and
 * layers and which of the two navigation controllers is enabled.
 */
using UnityEngine;

public class PlayerChangeEvent : GameEvent
{
	public bool muteEvent;
	public GameObject newPlayerCharacter;
	public string newPlayerCharacterName;
	public GameObject oldPlayerCharacter;
	public string oldPlayerCharacterName;
	
	public override void Reload()
	{	
		if( newPlayerCharacter && newPlayerCharacter.name != newPlayerCharacterName) 
		{
			newPlayerCharacterName = newPlayerCharacter.name;
		}
		
		if( oldPlayerCharacter && oldPlayerCharacter.name != oldPlayerCharacterName) 
		{
			oldPlayerCharacterName = oldPlayerCharacter.name;
		}
	}
	
	public override void Play()
	{
		if(!muteEvent) {
			if( !newPlayerCharacter) 
			{
				newPlayerCharacter = GameObject.Find(newPlayerCharacterName);
			}
			if( !oldPlayerCharacter) 
			{
				oldPlayerCharacter = GameObject.Find(oldPlayerCharacterName);
			}
			
			// Both characters must exist and have both controller components, because none of
			// these calls are guarded.
			oldPlayerCharacter.tag = "NPC";
			oldPlayerCharacter.GetComponent<ClickCharacterNavMeshController>().enabled = false;
			oldPlayerCharacter.GetComponent<NPCNavMeshController>().enabled = true;
			oldPlayerCharacter.layer = LayerMask.NameToLayer("NPC");
			
			newPlayerCharacter.tag = "Player";
			newPlayerCharacter.GetComponent<ClickCharacterNavMeshController>().enabled = true;
			newPlayerCharacter.GetComponent<NPCNavMeshController>().enabled = false;
			newPlayerCharacter.layer = LayerMask.NameToLayer("Player");
		}
		base.Play();
	}

	
	public override void Stop()
	{
		base.Stop();
	}
}
