/*
 * Shows one translated caption line during a sequence, optionally gated by the player's subtitle
 * setting. When leaveVisibleSkippable is set, the parent Sequence pauses after the caption
 * appears. UpdateState restarts the Sequence on a left mouse button release. Stop hides the
 * caption only when neither leave-visible flag is set.
 */
using Melnoro.LogicManager;
using System;

using UnityEngine;

public class SubtitleEvent : GameEvent {
	
	public bool muteEvent = false;
	
	public string lineID;
	
	public string speakerName;
	
	public bool leaveVisibleSkippable;
	public bool leaveVisibleBackground;
	
	public float leftPadding;
	
	public bool linkToSubtitleOption;
	
	public Color subtitleBackground = Color.white;
	
	
	public SubtitleEvent() {

    }

    // Use this for initialization
    
    void Start()
    {
	}

    public override void Play()
    {
		if(!muteEvent)
		{
			if((!linkToSubtitleOption) || (linkToSubtitleOption && PosPrefsManager.GetGameplaySubtitles()))
			{
				// Trimming makes a whitespace-only line count as empty, so no caption is displayed
				// for it.
				string line = PosTranslator.GetValue(lineID, lineID + " Is Missing").Trim();
			
				
				if(line!=null && line.Length>0)
				{
					// A non-empty speaker name becomes a prefix: speaker Guide with line Hello is
					// shown as Guide: Hello.
					if(speakerName!=string.Empty)
					{
						LogicManager.InterfaceManager.Caption.Display(lineID, speakerName+": "+line, subtitleBackground, false, leftPadding, leaveVisibleBackground);
					}
					else
					{
						LogicManager.InterfaceManager.Caption.Display(lineID, line, subtitleBackground, false, leftPadding, leaveVisibleBackground);
					}
				}
				
				
				if(leaveVisibleSkippable)
				{
					transform.parent.GetComponent<Sequence>().Pause();
				}
			}
		}
		
        base.Play();
    }
	
	public override void UpdateState()
	{
		if (!muteEvent) 
		{
            if(Input.GetMouseButtonUp(0))
			{ 
				transform.parent.GetComponent<Sequence>().Play();
			}
        }
				
	}
	
    // Update is called once per frame
    
    void Update() 
	{
		
	}

    public override void Stop()
    {
		if(!muteEvent && !leaveVisibleSkippable && !leaveVisibleBackground)
		{
			LogicManager.InterfaceManager.Caption.Hide(lineID);
		}
		
        base.Stop();
    }
}
