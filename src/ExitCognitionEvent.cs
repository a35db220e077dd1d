/*
 * Turns off the Rue interface's cognition bar, then plays as a base game event, even without a Rue
 * interface manager.
 */
using System;
using Melnoro;
using Melnoro.LogicManager;
using Melnoro.Ui.Rue;
using UnityEngine;

public class ExitCognitionEvent : GameEvent
{
	public ExitCognitionEvent() { }
	
	public void Start()
	{
		duration = new TimeSpan(0, 0, 1);
	}
	
	public override void Play()
	{
		IRueInterfaceManager manager = LogicManager.InterfaceManager as IRueInterfaceManager;
		if (manager != null)
		{
			manager.CognitionBar.Disable();
		}
		
		base.Play();
	}
}
