/*
 * Disables a camera when played, finding it by name if the reference is missing. Stop does not
 * re-enable it.
 */
using UnityEngine;

public class DisableCameraEvent : GameEvent
{
	public bool muteEvent = false;
	public Camera disableCamera;
	public string disableCameraName;
	
	
	
	/// <summary>
	/// Keeps disableCameraName in sync so Play can find the camera again by name.
	/// </summary>
	public override void Reload()
	{
		if (disableCamera && disableCamera.name != disableCameraName) 
		{
			disableCameraName = disableCamera.name;
		}
	}
	
	public override void Play()
	{
		if (muteEvent == false)
		{
		if (!disableCamera && GameObject.Find(disableCameraName) != null)
		{
			disableCamera = GameObject.Find(disableCameraName).GetComponent(typeof(Camera)) as Camera;
		}
		
		if (disableCamera && disableCamera.enabled == true)
			{
				disableCamera.enabled = false;
			}
		}
		base.Play ();
	}
	
	public override void Stop()
	{		
		base.Stop ();
	}
}
