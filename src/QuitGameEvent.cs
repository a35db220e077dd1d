/*
 * Asks the application to quit when played; there is no mute option.
 */
using UnityEngine;

public class QuitGameEvent : GameEvent
{
	
	public override void Play()
	{
		Application.Quit();
		
		base.Play();
	}
	
	
	public override void Stop()
	{
		
		base.Stop();
	}
}
