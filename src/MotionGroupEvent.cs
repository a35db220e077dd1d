/*
 * Sets a character's current locomotion group to a given name and plays the animation clip with
 * that same name. A missing component or clip only logs a warning, and a missing object is skipped
 * without a message.
 */
using UnityEngine;

public class MotionGroupEvent : GameEvent
{
	public bool muteEvent;
	public GameObject obj;
	public string objName;
	public string newMotionGroup;
	
	public override void Reload()
	{	
		if( obj && obj.name != objName) 
		{
			objName = obj.name;
		}
	}
	
	public override void Play()
	{
		if(!muteEvent) {
			if(obj) {
				if(obj.GetComponent<CharacterProperties>() != null) {
					obj.GetComponent<CharacterProperties>().currentLocomotionGroup = newMotionGroup;
					// The group name is stored even when no clip with that name exists.
					if(obj.animation.GetClip(newMotionGroup) != null) {
						obj.animation.Play(newMotionGroup);
					} else {
						Debug.LogWarning("Object " + objName + " does not have motion group " + newMotionGroup + " set up.");
					}
				} else {
					Debug.LogWarning("Object " + objName + " does not have a Character Properties component");
				}
			}
		}
		base.Play();
	}
	
	public override void Stop()
	{
		base.Stop();
	}
}
