/*
 * Enables an extra camera when played, finding it by name if the reference is missing. It can
 * disable the camera again on Stop. The playing flag lets the dialog skip logic stop it early.
 */
using UnityEngine;

public class ExtraCameraEvent : GameEvent
{
	public bool muteEvent = false;
	public bool disableAtEnd = false;
	public Camera extraCamera;
	public string extraCameraName;
	
	public bool extraCameraEventPlaying = false;
	bool skipping = false;
	
	
	public override void Reload()
	{
		if (extraCamera && extraCamera.name != extraCameraName) 
		{
			extraCameraName = extraCamera.name;
		}
	}
	
	public override void Play()
	{
		if (muteEvent == false)
		{
			extraCameraEventPlaying = true;
			
			if (!extraCamera && GameObject.Find(extraCameraName) != null)
			{
				extraCamera = GameObject.Find(extraCameraName).GetComponent(typeof(Camera)) as Camera;
			}
		
			if (extraCamera && extraCamera.enabled != true)
			{
				extraCamera.enabled = true;
			}
		}
		base.Play ();
	}
	
	/// <summary>
	/// Stop runs with skipping still false, so disableAtEnd is applied once. The flag then makes
	/// later Stop calls leave the camera alone.
	/// </summary>
	public void StopEarly()
	{
		Stop();
		skipping = true;
	}
	
	public override void Stop()
	{
		if (muteEvent == false && skipping == false)
		{
			extraCameraEventPlaying = false;
			if (disableAtEnd == true && extraCamera)
				{
					extraCamera.enabled = false;
				}
		}
		base.Stop ();
	}
}
