/*
 * Gives control back when played, unless muted, by clearing PosGuiLayers.IsBusy.
 */
using UnityEngine;

public class PlayerControlEvent : GameEvent
{
	public bool muteEvent;
	

	public override void Play()
	{
		if(!muteEvent) {
			Debug.Log("Returning Control");
			PosGuiLayers.IsBusy = false;
		}
		
		base.Play();
	}
	
	public override void Stop()
	{
		base.Stop();
	}
}
