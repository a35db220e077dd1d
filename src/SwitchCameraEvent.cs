/*
 * Switches rendering from whichever camera is tagged MainCamera to a target camera, moving the
 * MainCamera tag with it, and swaps the matching light groups. The target is kept both as a
 * reference and as a name, and Reload copies the reference's name so play can find the camera by
 * name again.
 */
using UnityEngine;

public class SwitchCameraEvent : GameEvent {
	
	public bool muteEvent = false;
	
	private Camera cam1;
	public Camera cam2;
	
	private string cam1Name;
	private string cam1LightsName;
	public string cam2Name;
	private string cam2LightsName;
	
	private Transform cam1LightGroup;
	private Transform cam2LightGroup;

	
	public SwitchCameraEvent() {

    }
    
	public override void Reload() {
		
		if(cam2 && cam2.name != cam2Name)
		{
			cam2Name = cam2.name;
		}
		
	}

    public override void Play()
    {
		if(!muteEvent)
		{
	        
			cam1 = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
			
			cam1Name = GameObject.FindGameObjectWithTag("MainCamera").name;
		
			if(!cam2 && GameObject.Find(cam2Name)!=null)
			{
				cam2 = GameObject.Find(cam2Name).GetComponent<Camera>();
			}
		
			// Without cam2 or a camera named cam2Name in the scene, cam2 falls back to the current
			// main camera and no switch happens.
			if(!cam2)
			{
				cam2 = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
			}
			
			
			
			cam1LightsName = cam1Name+"_LightGroup";
			cam2LightsName = cam2.name+"_LightGroup";
			
			// Cameras are compared by name, so when the target already is the main camera nothing
			// changes.
			if(cam1.name != cam2.name)
			{
				// Cameras and tags swap only while the target is disabled, so an already active
				// target keeps the tags as they are.
				if(cam2 && cam2.enabled == false)
				{
					cam1.enabled = false;
					cam2.enabled = true;
					
					cam1.tag = "Camera";
					cam2.tag = "MainCamera";
				
				}
				
				// Lights toggle only when both groups, named after each camera plus _LightGroup,
				// exist, and each child of a group must carry a Light component.
				if(GameObject.Find(cam1LightsName)!=null && GameObject.Find(cam2LightsName))
				{
					cam1LightGroup = GameObject.Find(cam1LightsName).transform;
				
					foreach (Transform light in cam1LightGroup) {
				    	light.GetComponent<Light>().enabled = false;
					}
				
				
					cam2LightGroup = GameObject.Find(cam2LightsName).transform;
				
					foreach (Transform light in cam2LightGroup) {
				    	light.GetComponent<Light>().enabled = true;
					}
				}
			}
			
		}
		
        base.Play();
    }
	
	public Camera SetCamera
	{
		set{
			cam2 = value;		
		}
	}
	
}
