/*
 * Plays one line of spoken dialog as a sequence event. It picks the speaking character in the
 * scene from the parts of lineID, then loads the clip from Resources at
 * "Audio/Speech/<name>/<lineID>" and sets the event duration to the clip length. Play also ducks
 * other audio, drives lipsync and shows a caption. Stop undoes the lipsync changes, hides the
 * caption and restores audio a second later. A static reference to the playing event lets outside
 * code ask whether dialog can be skipped and skip it; skipping stops the other running events in
 * the same sequence and scrubs the sequence forward.
 */
using UnityEngine;
using System;
using Melnoro.Utilities;
public class DialogEvent : GameEvent
{
	/// <summary>
	/// Read by the static skip helpers, which also refuse to skip when the parent Sequence is a
	/// background sequence.
	/// </summary>
	public bool dialogSkippable = true;
	public bool muteEvent = false;
	public AudioSource source;
	
	/// <summary>
	/// lineUUID has no field of its own: each get and set converts to and from this serialized byte
	/// array through PosUUID.
	/// </summary>
	[SerializeField]
	protected byte[] lineIdentifierData;
	
	public System.Guid lineUUID
	{
		get { return PosUUID.UuidFromBytes(lineIdentifierData); }
		set { lineIdentifierData = PosUUID.UuidToBytes(value); }
	}
	
	public bool disableLipsync = false;
	public string lineID;
	public string overrideName;
	private string subtitleSpeaker;
	public float lipsyncWeight = 1;
	public float speakerVolume = 1;
	public GameObject speaker;
	public string speakerName;
	public string importName;
	public string[] lineIDBreakup;
	
	public AudioClip tempclip;
	
	public bool skipping = false;
	
	/// <summary>
	/// Set in Play and cleared in Stop only while it still points at this event, so a newer line is
	/// never cleared by an older one. UnduckAudio and the static skip helpers read it.
	/// </summary>
	static DialogEvent currentDialogEvent;
	Transform parentSequence;
	Component eventType;
	
	/// <summary>
	/// Stops source.Play from restarting the clip if Play runs again before Stop; Stop resets it.
	/// </summary>
	bool alreadyPlaying = false;
	
	/// <summary>
	/// Resolves the speaker only when speakerName is empty, then sets duration from the clip
	/// length. For example, a 2.5 s clip gives a 2.5 s duration. If no clip is found, duration is
	/// left unchanged.
	/// </summary>
	public override void Reload()
	{
		if (speakerName == string.Empty) 
		{
			SetSpeaker();
		}
		
		tempclip = Resources.Load("Audio/Speech/" + speakerName + "/" + lineID) as AudioClip;
		if(tempclip)
		{
			duration = TimeSpan.FromSeconds(tempclip.length);
			
		}
		
	}
	
	public void Start () 
	{
		if (muteEvent == false)
		{
			SetSpeaker();
			
			// A non-empty overrideName replaces the resolved speaker name in the clip path.
			if (overrideName != string.Empty)
			{
				tempclip = Resources.Load("Audio/Speech/" + overrideName + "/" + lineID) as AudioClip;
			} 
			else 
			{
				tempclip = Resources.Load("Audio/Speech/" + speakerName + "/" + lineID) as AudioClip;
			}
			if (tempclip != null)
			{
				duration = TimeSpan.FromSeconds(tempclip.length);
			}
		}
	}
	
	/// <summary>
	/// Chooses speaker and speakerName from the underscore-separated parts of lineID, then takes
	/// source from the speaker's AudioSource.
	/// </summary>
	void SetSpeaker()
	{
		if (muteEvent == false)
		{
			// For example, "A_B_12" splits into character1 "A" and character2 "B", with test1 "A
			// B" and test2 "A B 12".
			lineIDBreakup = lineID.Split("_"[0]);
			string character1 = string.Empty;
			string character2 = string.Empty;
			string test1 = string.Empty;
			string character3 = string.Empty;
			string test2 = string.Empty;
			if (lineIDBreakup.Length > 0)
			{
				character1 = lineIDBreakup[0];
			}
			if (lineIDBreakup.Length > 1)
			{
				character2 = lineIDBreakup[1];
				test1 = character1 + " " + character2;
				if (lineIDBreakup.Length > 2)
				{
					character3 = lineIDBreakup[2];
					test2 = character1 + " " + character2 + " " + character3;
				}
			}
			
			// The rules are tried in order. character1 wins if that object exists, has an
			// AudioSource and no object is named character2. Otherwise character2 wins if
			// character1 is absent and character2 has an AudioSource. Then the objects "c1 c2" and
			// "c1 c2 c3" are tried. Last comes "c1WithLocomotion", which keeps speakerName as
			// character1 so the audio path is unchanged.
			if (GameObject.Find(character1) != null && GameObject.Find(character1).GetComponent<AudioSource>() != null && GameObject.Find(character2) == null)
			{
				speakerName = character1;
				speaker = GameObject.Find(character1);
			}
			else if (GameObject.Find(character1) == null && GameObject.Find(character2) != null && GameObject.Find(character2).GetComponent<AudioSource>() != null)
			{
				speakerName = character2;
				speaker = GameObject.Find(character2);
			}
			else if (GameObject.Find(test1) != null)
			{
				speakerName = test1;
				speaker = GameObject.Find(test1);
			}
			else if (GameObject.Find(test2) != null)
			{
				speakerName = test2;
				speaker = GameObject.Find(test2);
			}
			else if (GameObject.Find(character1 + "WithLocomotion") != null)
			{
				speakerName = character1;
				speaker = GameObject.Find(character1 + "WithLocomotion");
			}
			else
			{
				// As a fallback, the Player-tagged object speaks, while the clip path still uses
				// character1.
				Debug.LogWarning(("Unable to find a character in the scene based on this Line ID: " + lineID + " in this sequence: " + transform.parent.name) + ", using Player object as speaker.");
				speakerName = character1;
				speaker = GameObject.FindGameObjectWithTag("Player");
			}
			
			// If no Player exists either, source keeps its previous value.
			if (speaker)
			{
				source = speaker.GetComponent<AudioSource>();
			}
			else
			{
				Debug.LogWarning("Scene has no Player object to use for default dialog");
			}
		}
	}
	
	/// <summary>
	/// Order matters here. The speaker is resolved before the lipsync, volume and clip steps that
	/// use it, and the event becomes current before the ducking that UnduckAudio later checks.
	/// </summary>
	public override void Play()
	{
		if (muteEvent == false)
		{
			SetSpeaker();
		
			// The mouth animation and Lipsync component are switched off for this line, and Stop
			// switches them back on.
			if (disableLipsync == true && speaker)
			{
				speaker.animation["LipsyncMouthOpen"].enabled = false;	
				speaker.GetComponent<Lipsync>().enabled = false;
			}
			if (speaker && speaker.GetComponent<Lipsync>()!=null)
			{
				speaker.GetComponent<Lipsync>().currentWeight = lipsyncWeight;
				if(!speaker.animation["LipsyncMouthOpen"].enabled && !disableLipsync)
				{
					speaker.animation["LipsyncMouthOpen"].enabled = true;
				}
			}
			
			currentDialogEvent = this;
			
			// Halves the GUI audio multiplier while the line plays. Stop restores it through
			// UnduckAudio.
			PosGuiLayers.AudioMultiplier = .5f;
			
			// The duration always comes from the speakerName path, even when overrideName picks a
			// different clip below.
			tempclip = Resources.Load("Audio/Speech/" + speakerName + "/" + lineID) as AudioClip;
			if (tempclip)
			{
				duration = TimeSpan.FromSeconds(tempclip.length);
			}
			if (speaker == null) 
			{
				SetSpeaker();
				if(!source)
				{
					Debug.LogWarning("The speaker " + speakerName + "doesn't have an Audio Source." );
				}
			}
			if (speaker == null)
			{
				Debug.LogWarning(("The speaker event " + gameObject.name + " in sequence " + transform.parent.gameObject.name + " wants is not present.  Looking for " + speakerName));
				speaker = GameObject.FindGameObjectWithTag("Player");
			}
			// The final volume is speakerVolume times the global voice volume. For example, 0.8 ×
			// 0.5 gives 0.4.
			if (speaker && speaker.GetComponent<AudioSource>() != null)
			{
				speaker.GetComponent<AudioSource>().volume = speakerVolume * PosPrefsManager.GetFullVoicesVolume();
			}
			Color bgColor = Color.white;
			if(speaker)
			{
				source = speaker.GetComponent<AudioSource>();
				if (speaker.GetComponent<CharacterProperties>() != null)
				{
					bgColor = speaker.GetComponent<CharacterProperties>().subtitleBG;
				}
			}
			if (source)
			{
				if (overrideName != string.Empty)
				{
					source.clip = Resources.Load("Audio/Speech/" + overrideName + "/" + lineID) as AudioClip;
				} 
				else 
				{
					source.clip = Resources.Load("Audio/Speech/" + speakerName + "/" + lineID) as AudioClip;
				}
				if (source.clip && alreadyPlaying == false)
				{
					alreadyPlaying = true;
					source.Play();
				}
			}

			// If no translation exists, the caption shows lineID followed by " Is Missing".
			String displayText = PosTranslator.GetValue(lineID, lineID + " Is Missing").Trim();
			if (overrideName == string.Empty) {
				if (speaker && speaker.GetComponent<CharacterProperties>() != null) {
					subtitleSpeaker = speaker.GetComponent<CharacterProperties>().subtitleName;
				} else {
					subtitleSpeaker = "Override me";
				}
				
			} else {
				subtitleSpeaker = overrideName;
			}
			
			if (displayText != null && displayText.Length > 0) {
				// The caption is keyed by lineID, so Stop hides it with the same key.
				Melnoro.LogicManager.LogicManager.InterfaceManager.Caption.Display(lineID, subtitleSpeaker + ": " + displayText, bgColor, true);
			}
		}
		
		base.Play ();
	}
	
	public void PlayAudio()
	{
	}
	
	/// <summary>
	/// Setting skipping before Stop makes Stop cut the audio and scrub the parent Sequence near the
	/// end of this event.
	/// </summary>
	public void SkipSequence()
	{
		skipping = true;
		Stop();
	}
	
	public override void Stop()
	{
		if (muteEvent == false)
		{
			if (currentDialogEvent == this) { currentDialogEvent = null; }
			
			// Undocking waits one second, so a following line that becomes current within that
			// time keeps the audio ducked.
			Invoke("UnduckAudio", 1);
			
			Melnoro.LogicManager.LogicManager.InterfaceManager.Caption.Hide(lineID);
			
			// Only a skip stops the clip early. On a normal stop the AudioSource is left to finish
			// the clip.
			if (skipping == true)
			{
				if (source)
				{
					source.Stop();
				}
				skipping = false;
				transform.parent.GetComponent<Sequence>().ScrubNearEndOfEvent(this);
			}
			
			// Reverses Play: a line with lipsync disabled turns the mouth state and Lipsync back
			// on, and a normal line turns off the mouth state it enabled.
			if (disableLipsync && speaker)
			{
					speaker.animation["LipsyncMouthOpen"].enabled = true;	
					speaker.GetComponent<Lipsync>().enabled = true;
			}
			if (disableLipsync == false && speaker && speaker.GetComponent<Lipsync>() != null)
			{
				speaker.animation["LipsyncMouthOpen"].enabled = false;	
			}
			
			alreadyPlaying = false;
		}
		
		base.Stop();
	}
	
	/// <summary>
	/// Restores full audio only if no other dialog event is current by the time this runs.
	/// </summary>
	void UnduckAudio()
	{
		if (currentDialogEvent == null)
		{
			PosGuiLayers.AudioMultiplier = 1;
		}		
	}
	
	
	public void UpdateImported()
	{
		SetSpeaker ();
	}
	
	
	/// <summary>
	/// Returns true only when some dialog event is playing, it is skippable, and its parent
	/// Sequence is not a background sequence.
	/// </summary>
	public static bool HasSkippableDialogEvent()
	{
		if (currentDialogEvent != null && currentDialogEvent.dialogSkippable == true && currentDialogEvent.transform.parent.GetComponent<Sequence>().isBackgroundSequence == false) 
		{
			return true;
		} else
			return false;
	}
	
	/// <summary>
	/// Uses the same test as HasSkippableDialogEvent. It first stops the sibling events early, then
	/// skips this line.
	/// </summary>
	public static void SkipCurrentDialogEvent()
	{
		if (currentDialogEvent != null && currentDialogEvent.dialogSkippable == true && currentDialogEvent.transform.parent.GetComponent<Sequence>().isBackgroundSequence == false)
		{
			currentDialogEvent.StopAllCurrentEvents();
			currentDialogEvent.SkipSequence();
		}
	}
	
	/// <summary>
	/// Calls StopEarly on every anim, extra-camera, eyes, emotion and look-at event under the
	/// parent sequence whose playing flag is set.
	/// </summary>
	public void StopAllCurrentEvents()
	{
		parentSequence = transform.parent;
	
		// GetComponentsInChildren includes the parent transform itself as well as all descendants.
		Transform[] childTransforms = parentSequence.GetComponentsInChildren<Transform>();
	
		foreach (Transform childTransform in childTransforms)
		{
			if (childTransform.GetComponent<AnimEvent>() != null && childTransform.GetComponent<AnimEvent>().animEventPlaying == true)
			{
				childTransform.GetComponent<AnimEvent>().StopEarly();
			}
			
			if (childTransform.GetComponent<ExtraCameraEvent>() != null && childTransform.GetComponent<ExtraCameraEvent>().extraCameraEventPlaying == true)
			{
				childTransform.GetComponent<ExtraCameraEvent>().StopEarly();
			}
			
			if (childTransform.GetComponent<EyesEvent>() != null && childTransform.GetComponent<EyesEvent>().eyesEventPlaying == true)
			{
				childTransform.GetComponent<EyesEvent>().StopEarly();
			}
		
			if (childTransform.GetComponent<EmotionEvent>() != null && childTransform.GetComponent<EmotionEvent>().emotionEventPlaying == true)
			{
				childTransform.GetComponent<EmotionEvent>().StopEarly();
			}
			
			if (childTransform.GetComponent<LookAtEvent>() != null && childTransform.GetComponent<LookAtEvent>().lookAtEventPlaying == true)
			{
				childTransform.GetComponent<LookAtEvent>().StopEarly();
			}
		}
	}
}
