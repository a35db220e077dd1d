/*
 * Turns on the Rue interface's cognition bar in the mode held in defaultCognitionMode, then plays
 * as a base game event.
 */
using System;
using Melnoro;
using Melnoro.LogicManager;
using Melnoro.Ui.Rue;
using UnityEngine;

public class EnterCognitionEvent : GameEvent
{
	public CognitionMode defaultCognitionMode = CognitionMode.NoPowerSelected;
	
	public EnterCognitionEvent() { }
	
	public void Start()
	{
		duration = new TimeSpan(0, 0, 1);
	}
	
	public override void Play()
	{
		IRueInterfaceManager manager = LogicManager.InterfaceManager as IRueInterfaceManager;
		// Another interface manager leaves the bar untouched.
		if (manager != null)
		{
			manager.CognitionBar.Enable(defaultCognitionMode);
		}
		
		base.Play();
	}
}
