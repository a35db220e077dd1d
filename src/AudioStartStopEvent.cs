/*
 * Starts or stops the AudioSource on a named object when the event plays. The object's name is
 * stored by Reload and used by Start and Play to find the object again.
 */
using UnityEngine;

public class AudioStartStopEvent : GameEvent 
{
	public bool muteEvent;
	public GameObject audioObject;
	public string audioObjectName;

	public bool startAudio;
	public bool stopAudio;
	
	public override void Reload()
	{
		if (audioObject)
		{
			if (audioObject.name != audioObjectName)
			{
				audioObjectName = audioObject.name;
			}
		}
	}
	
	public void Start()
	{
		if (!muteEvent && audioObjectName != null)
		{
			audioObject = GameObject.Find(audioObjectName);
		}
	}
	
	public override void Play()
	{
		if (!muteEvent)
		{
			if (!audioObject)
			{
				if (GameObject.Find(audioObjectName) != null)
				{
					audioObject = GameObject.Find(audioObjectName);
				}
			}
			// With both flags set, the source is started and then stopped within the same call.
			if (startAudio)
			{
				audioObject.GetComponent<AudioSource>().Play();
			}
			if (stopAudio)
			{
				audioObject.GetComponent<AudioSource>().Stop();
			}
		}
		
		
		
		base.Play();
	}
	
	public override void Stop()
	{
		base.Stop();
	}
}
