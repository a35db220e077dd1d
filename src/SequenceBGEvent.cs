/*
 * Unless muted, playing this event clears the PosGuiLayers busy flag and then runs the base
 * GameEvent play logic.
 */
using System.Xml.Serialization;
using System.Xml.Schema;
using Melnoro.LogicManager;

using UnityEngine;

public class SequenceBGEvent : GameEvent {
	
	public bool muteEvent = false;
	
	public SequenceBGEvent() {

    }

    public override void Play()
    {
		if(!muteEvent)
		{
			PosGuiLayers.IsBusy = false;
		}
		
        base.Play();
    }

    public override void Stop()
    {
        base.Stop();
    }
}
