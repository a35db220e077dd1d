/*
 * Closes a character's eyes for the duration of a sequence event by blending an additive looping
 * "Facial_EyesClosed" clip in on Play and out on Stop. Unless natural blinking is allowed, the
 * character's autoblink is switched off for that time.
 */
using UnityEngine;

public class BlinkEvent : GameEvent
{
	public bool muteEvent;
	public GameObject obj;
	public string objName;
	public bool objNaturalBlinkAllowed;
	
	public float blinkWeight = 1.0f;
	public float blinkStartSpeed = 0.05f;
	public float blinkStopSpeed = 0.05f;
	
	public override void Reload()
	{
		if (obj)
		{
			if (obj.name != objName)
			{
				objName = obj.name;
			}
		}
	}
	
	public override void Play()
	{
		if (!muteEvent)
		{
			if (!obj)
			{
				obj = GameObject.Find(objName);
			}
			
			// This keeps the automatic blink loop from blending the clip back out while the eyes
			// should stay closed; Stop switches it back on.
			if(!objNaturalBlinkAllowed)
			{
				obj.GetComponent<CharacterProperties>().autoblinkAllowed = false;
			}
			
			if(obj.animation.GetClip("Facial_EyesClosed") != null)
			{
				// A high layer with additive blending lets the closed-eyes pose overlay whatever
				// animation is running.
				obj.animation["Facial_EyesClosed"].layer = 50;
				
				obj.animation["Facial_EyesClosed"].wrapMode = WrapMode.Loop;
				obj.animation["Facial_EyesClosed"].blendMode = AnimationBlendMode.Additive;
				
				obj.animation.Blend("Facial_EyesClosed", blinkWeight, blinkStartSpeed);
			}
			else
			{
				Debug.LogWarning(obj.name + " does not have a Facial_EyesClosed clip loaded");
			}
			
		}
		base.Play();
		
	}
	
	public override void UpdateState()
	{}
	
	public override void Stop()
	{
		if (!muteEvent)
		{
			if (obj)
			{
				obj.animation.Blend("Facial_EyesClosed", 0f, blinkStopSpeed);
			}
			
			if(!objNaturalBlinkAllowed)
			{
				obj.GetComponent<CharacterProperties>().autoblinkAllowed = true;
			}
		}
		base.Stop();
		
	}
}
