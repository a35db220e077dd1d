/*
 * Plays an audio cue as a sequence event, positioning this object at a marker before starting its
 * AudioSource. Reload caches the clip length as the event duration and resolves the marker by its
 * stored name, falling back to the object tagged "Player". Play moves this object to the marker
 * and plays the source at the SFX volume, while UpdateState rescales that volume by
 * audioEventVolume. Pause and Stop clear the alreadyPlaying guard so the next Play starts the
 * sound again.
 */
using UnityEngine;
using System;

[ExecuteInEditMode]
public class AudioEvent : GameEvent
{
	public bool muteEvent;
	public AudioSource source;
    public float audioEventVolume = 1.0f;
	[SerializeField]
	public Guid lineUuid;
	/// <summary>
	/// Set once duration has been taken from the current clip, and cleared by Reload when the clip
	/// changes.
	/// </summary>
	public bool timeSet;
	public GameObject marker;
	public string markerName;
	bool alreadyPlaying = false;
	
	AudioClip lastAudioClip = null;
	
	
	public override void Reload()
	{
		// A new clip clears timeSet, so the block below writes its length: swapping a 3 s clip for
		// a 5 s one sets duration to 5 s.
		if (source.clip != null)
		{
			if(lastAudioClip != source.clip)
			{
				timeSet = false;
			}
		}
		
		if(source.clip != null && !timeSet)
		{
			lastAudioClip = source.clip;
			timeSet = true;
			duration = TimeSpan.FromSeconds(source.clip.length);
		}
		

		if(marker)
		{
			if(marker.name != markerName)
			{
				markerName = marker.name;
			}
		}
		if(markerName != null)
		{
			marker = GameObject.Find(markerName);
		}
		else
		{
			marker = GameObject.FindGameObjectWithTag("Player");
		}
	}
	
	public override void Play()
	{
		
		// alreadyPlaying keeps a repeated Play from restarting the sound until Stop or Pause clears it.
		if (!muteEvent && !alreadyPlaying)
		{
			alreadyPlaying = true;
			// The marker is resolved again at play time; a missing name or a failed find falls
			// back to the Player-tagged object.
			if(markerName != null)
        	{
        		marker = GameObject.Find(markerName);
        	}
        	else
        	{
        		marker = GameObject.FindGameObjectWithTag("Player");
        	}
			if(!marker)
			{
				marker = GameObject.FindGameObjectWithTag("Player");
			}
			transform.position = marker.transform.position;
			if (source)
			{
				source.volume = PosPrefsManager.GetFullSFXVolume();
				source.Play();
			}
		}
		
		base.Play();
	}
	
	public override void Pause()
	{
		alreadyPlaying = false;
		if (source)
		{
			source.Pause();
		}
		base.Pause();
	}
	
	public void SkipSequence()
	{
		Stop();
	}
	
    public override void UpdateState()
    {
        // This queries the component directly instead of using the source field, which Start
        // leaves unassigned for a muted event.
        AudioSource audioSource = gameObject.GetComponent<AudioSource>();
        if (audioSource != null)
        {
            audioSource.volume = PosPrefsManager.GetFullSFXVolume() * audioEventVolume;
        }
        
    }
	
	public override void Stop()
	{
		if (!muteEvent)
		{
			alreadyPlaying = false;
			if (source)
			{
				source.Stop();
			}
		}
		base.Stop();
	}
	
	public override void Rewind()
	{
		if (source)
		{
			source.Stop();
		}
		base.Rewind();
	}
	
	// Use this for initialization
	void Start ()
	{
		if (!muteEvent)
		{
			source = GetComponent<AudioSource>();
		}
	}
}
