/*
 * Unless muted, playing this event stops the Sequence on its parent object and then runs the base
 * play.
 */
using UnityEngine;

public class StopSequenceEvent : GameEvent {
	
	public bool muteEvent = false;
	
	public StopSequenceEvent() {

    }

    public override void Play()
    {
		if(!muteEvent)
		{
			transform.parent.GetComponent<Sequence>().Stop();
		}
		
        base.Play();
    }

    public override void Stop()
    {
        base.Stop();
    }
}
