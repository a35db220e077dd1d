/*
 * Plays a facial-expression clip on a character as an additive animation on one of four high
 * layers. Play blends the clip in, and Stop blends it back out. The playing flag lets the dialog
 * skip logic stop it early.
 */
using UnityEngine;

public class EmotionEvent : GameEvent
{
	public bool muteEvent = false;
	public GameObject obj;
	public string objName;
	/// <summary>
	/// Animation layer 20–23, mapped from clipLayer, so the expression sits above lower layers.
	/// </summary>
	int clipSetLayer;
	
	public enum emotionLayer { Layer1, Layer2, Layer3, Layer4 }
	public emotionLayer clipLayer;
	public enum emotionEnum {Neutral, Happy, Sad, Angry, Squint, Surprised, SmirkLft, SmirkRt}
	public emotionEnum emotion;
	AnimationClip emotionClip;
	string emotionClipString;
	
	public bool emotionEventPlaying = false;
	bool skipping = false;
	
	public float emotionWeight = 1; 
	public float crossFadeTime = .2f; 
	public float endCrossFadeTime = .2f; 
	
	public override void Reload()
	{
		if (obj && obj.name != objName) 
		{
			objName = obj.name;
		}
	}
	
	public override void Play()
	{
		if (muteEvent == false)
		{
			emotionEventPlaying = true;
			
		// Two specific locomotion names map to their base objects first. Any other name is tried
		// as given and then with "WithLocomotion" appended.
		if (!obj)
		{
			if (objName == "EricaWithLocomotion")
			{
				obj = GameObject.Find("Erica");
			} 
			else if (objName == "JohnWithLocomotion")
			{
				obj = GameObject.Find("John");
			}
		}
			
		if (!obj) {
				obj = GameObject.Find(objName);
			}
		if (!obj) {
				obj = GameObject.Find(objName + "WithLocomotion");
			}
		// Each emotion maps to the clip "Facial_<Emotion>", so the character's Animation must
		// contain clips with these names.
		switch (emotion)
		{
			case emotionEnum.Neutral:
			emotionClip = obj.animation.GetClip("Facial_Neutral");
			break;
			case emotionEnum.Happy:
			emotionClip = obj.animation.GetClip("Facial_Happy");
			break;
			case emotionEnum.Sad:
			emotionClip =  obj.animation.GetClip("Facial_Sad");
			break;
			case emotionEnum.Angry:
			emotionClip =  obj.animation.GetClip("Facial_Angry");
			break;
			case emotionEnum.Squint:
			emotionClip =  obj.animation.GetClip("Facial_Squint");
			break;
			case emotionEnum.Surprised:
			emotionClip =  obj.animation.GetClip("Facial_Surprised");
			break;
			case emotionEnum.SmirkLft:
			emotionClip =  obj.animation.GetClip("Facial_SmirkLft");
			break;
			case emotionEnum.SmirkRt:
			emotionClip =  obj.animation.GetClip("Facial_SmirkRt");
			break;
			default:
			emotionClip = null;
			break;
		}
		
		switch (clipLayer)
		{
			case emotionLayer.Layer1:
			clipSetLayer = 20;
			break;
			case emotionLayer.Layer2:
			clipSetLayer = 21;
			break;
			case emotionLayer.Layer3:
			clipSetLayer = 22;
			break;
			case emotionLayer.Layer4:
			clipSetLayer = 23;
			break;
		}
		
		if (emotionClip != null)
		{
		emotionClipString = emotionClip.name;
		
		// ClampForever holds the last frame, and Additive layers the expression on top of other
		// motion until Stop blends it out.
		obj.animation[emotionClipString].layer = clipSetLayer;
		                                   obj.animation[emotionClipString].wrapMode = WrapMode.ClampForever;
		                                   obj.animation[emotionClipString].blendMode = AnimationBlendMode.Additive;
		
		// Blends the clip up to emotionWeight over crossFadeTime seconds.
		obj.animation.Blend(emotionClipString, emotionWeight, crossFadeTime);
		}
		else {
            Debug.LogError("No emotionclip on character");			
		}
		}
		
		base.Play ();
	}
	
	/// <summary>
	/// Stop runs while skipping is still false, so the clip still fades out. Setting skipping
	/// afterward makes the next Stop skip the fade.
	/// </summary>
	public void StopEarly()
	{
		Stop();
		skipping = true;
	}
	
	public override void Stop()
	{		
		if (muteEvent == false && skipping == false)
		{
			emotionEventPlaying = false;
			
		if (emotionClip != null)
		{
		                      // Fades the clip weight to 0 over endCrossFadeTime seconds.
		                      obj.animation.Blend(emotionClipString, 0, endCrossFadeTime);
		}
		
	}
		base.Stop ();
	}
}
