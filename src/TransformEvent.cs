/*
 * Slides an object in a straight line over the event's duration, from where it stands when played
 * to a marker's position. Play resolves the object and marker from references or stored names and
 * records the start and offset. UpdateState then sets the position from elapsed time as a linear
 * fraction of that offset. Reload and Start keep names and references in step.
 */
using System;

using UnityEngine;

public class TransformEvent : GameEvent {
	
	public bool muteEvent = false;
	
	public GameObject obj;
	public string objName;
	
	public GameObject transformMarker;
	
	public string transformMarkerName;
	
	public Vector3 tmp = new Vector3(0,0,0);
	
	public Vector3 destination;
	
	private Vector3 startPosition;
	
	private Vector3 distance;

	
	public TransformEvent() {

    }
	
	public override void Reload() {
		
		if(obj != null)
		{
			if(obj.name != null && obj.name != objName)
			{
				objName = obj.name;
			}
			
			if(transformMarker != null)
			{
				if(transformMarker.name != null && transformMarker.name != transformMarkerName)
				{
					transformMarkerName = transformMarker.name;	
				}
			}
		}
		
	}
	
	// Use this for initialization
    public void Start()
    {
    	if(!muteEvent)
		{	
			if(obj == null)
			{
				// Restore Object Reference in Editor
				obj = GameObject.Find(objName);
			}
		}
	}

    public override void Play()
    {
		if(!muteEvent)
		{	
			if(obj == null)
			{
				obj = GameObject.Find(objName);
			}
		
			if(!obj)
			{
				Debug.LogWarning("Unable to set character for transform event "+ gameObject.name +" in sequence " + transform.parent.name);
			}
		
			if(!transformMarker)
			{
				transformMarker = GameObject.Find(transformMarkerName);
			}
			
			if(!transformMarker)
			{
				Debug.LogWarning("Unable to find a destination marker for transform event "+ gameObject.name +" in sequence " + transform.parent.name);
			}
			
			// When paused, the recorded start and offset are kept, so resuming continues the
			// original path instead of restarting from the current position.
			if(obj && transformMarker && !(isPaused))
			{
				startPosition = obj.transform.position;
				distance = transformMarker.transform.position - startPosition;
			}
		}
			
		base.Play();
    }
	
	/// <summary>
    /// Update the current position of the transform event
    /// </summary>

    public override void UpdateState()
    {
        if (!muteEvent && obj != null && transformMarker != null)
        {
            // Once time reaches duration, the object is placed exactly at the marker, so the
            // fraction never exceeds one.
            if (time >= duration)
            {
                obj.transform.position = startPosition + distance;
            }
            else
            {
				// For example, a start at (0,0,0), a marker at (10,0,0), and 500 ms into a 2000 ms
				// duration give 0.25 and a position of (2.5,0,0).
				obj.transform.position = startPosition + distance * (float)(time.TotalMilliseconds/duration.TotalMilliseconds);
            }
        }
    }
	
    public override void Stop() {
        base.Stop();
    }
}
