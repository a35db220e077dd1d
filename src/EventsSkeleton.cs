/*
 * Overrides the event hooks with empty bodies and never calls the base versions.
 */
using UnityEngine;

public class EventsSkeleton : GameEvent
{

	public void Start () 
	{
	}
	
	
	
	public override void Play()
	{
	}
	
	public void OnGUI()
	{
	}
	
	public override void UpdateState()
	{
		
	}
	
	public override void Stop()
	{
	}
}
