/*
 * Fades a named object's audio by driving the FadeMultiplier of its VolumeSetter component. Reload
 * stores the assigned object's name, Start and Play look the object up again by that name, and
 * Play then starts a fade-in or fade-out coroutine according to the flags before passing on to the
 * base event.
 */
using UnityEngine;
using System.Collections;

public class AudioFadeEvent : GameEvent 
{
	public bool muteEvent;
	public GameObject audioObject;
	public string audioObjectName;

	public bool fadeIn;
	public bool fadeOut;
	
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
			// With both flags set, both coroutines start together and write the same multiplier.
			if (fadeIn)
			{
				StartCoroutine (FadeInAudio());
			}
			if (fadeOut)
			{
				StartCoroutine (FadeOutAudio());
			}
		}
		
		
		
		base.Play();
	}
	
	/// <summary>
	/// Starts the multiplier at 0 and adds 0.1 every 0.2 s, so a full fade takes ten steps, about 2
	/// s; Clamp01 lands it exactly on 1, which ends the loop.
	/// </summary>
	IEnumerator FadeInAudio()
	{
		audioObject.GetComponent<VolumeSetter>().FadeMultiplier = 0.0f;
		
		Debug.Log("Fading In Audio");
		
		while (audioObject.GetComponent<VolumeSetter>().FadeMultiplier < 1.0f)
		{
			audioObject.GetComponent<VolumeSetter>().FadeMultiplier = Mathf.Clamp01 (audioObject.GetComponent<VolumeSetter>().FadeMultiplier + 0.1f);
			yield return new WaitForSeconds (0.2f);
		}
	}
	
	IEnumerator FadeOutAudio()
	{
		audioObject.GetComponent<VolumeSetter>().FadeMultiplier = 1.0f;
		
		Debug.Log("Fading Out Audio");
		
		while (audioObject.GetComponent<VolumeSetter>().FadeMultiplier > 0.0f)
		{
			audioObject.GetComponent<VolumeSetter>().FadeMultiplier = Mathf.Clamp01 (audioObject.GetComponent<VolumeSetter>().FadeMultiplier - 0.1f);
			yield return new WaitForSeconds (0.2f);
		}
	}
	
	
}
