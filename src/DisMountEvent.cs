/*
 * Detaches an object from its parent when played. It can then move the object to a fixed position,
 * or move it onto a marker and parent it there. Stop can destroy the object. References are kept
 * by name too, so Start and Play can find them again with GameObject.Find.
 */
using UnityEngine;

public class DisMountEvent : GameEvent
{
	public bool muteEvent = false;
	public Vector3 destination = new Vector3(0,0,0);
	public GameObject disMountObj;
	public GameObject parentObj;
	public string disMountObjName;
	public string parentObjName;
	public bool destroyOnDisMount;
	public bool reposition;
	
	public bool dismountToMarker;
	public GameObject dismountMarker;
	public string dismountMarkerName;
	
	/// <summary>
	/// Copies the current object names into the name fields so they can be looked up later when the
	/// references are missing.
	/// </summary>
	public override void Reload()
	{
		if (disMountObj != null && disMountObj.name != null && disMountObj.name != disMountObjName) 
		{
			disMountObjName = disMountObj.name;
		}
		
		if (parentObj != null && parentObj.name != null && parentObj.name != parentObjName) 
		{
			parentObjName = parentObj.name;
		}
		if (dismountMarker != null && dismountMarker.name != null && dismountMarker.name != dismountMarkerName) 
		{
			dismountMarkerName = dismountMarker.name;
		}
	}
	
	public void Start ()
	{
		if (muteEvent == false)
		{
			if (!disMountObj)
			{
				disMountObj = GameObject.Find(disMountObjName);
			}
			
			if (!parentObj)
			{
				parentObj = GameObject.Find(parentObjName);
			}
			
			
			// The marker lookup is skipped when no marker name is set.
			if (!dismountMarker && dismountMarkerName != "")
			{
				dismountMarker = GameObject.Find(dismountMarkerName);
			}
		}
	}
	
	public override void Play()
	{		
		if (muteEvent == false)
		{
		if (!disMountObj)
		{
			disMountObj = GameObject.Find(disMountObjName);
		}
		
		if (!parentObj)
		{
			parentObj = GameObject.Find(parentObjName);
		}
		
		if (disMountObj)
		{
			disMountObj.transform.parent = null;
			if (reposition == true)
			{
				disMountObj.transform.position = destination;
			}

			// Applied after reposition, so the marker position overrides destination when both are
			// set.
			if (dismountToMarker == true && dismountMarker)
			{
				disMountObj.transform.position = dismountMarker.transform.position;
				disMountObj.transform.parent = dismountMarker.transform;
			}
		}
		}
		
		base.Play ();
	}
	
	public override void Stop()
	{
		// Destroys the object on Stop, whether or not Play found it.
		if (muteEvent == false && destroyOnDisMount)
		{
			Destroy(disMountObj);
		}
			
		base.Stop ();
	}
}
