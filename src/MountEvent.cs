/*
 * Attaches an object to a named mount point under a parent and snaps it to the point's position
 * and rotation. Reload keeps the stored names in step with the references. Play finds the
 * references by name, mounts the object and can shift it. ClearEvent detaches the object and puts
 * it back where it stood before mounting.
 */
using UnityEngine;

public class MountEvent : GameEvent
{
	public bool muteEvent;
	public Transform parentObj;
	public GameObject mountObj;
	public string parentObjName;
	public string mountObjName;
	public Transform mountPoint;
	public string mountPointName;
	public bool offset;
	public Vector3 offSetPosition = Vector3.zero;
	public Vector3 offSetRotation = Vector3.zero;
	public Vector3 startPosition;
	
	GameObject originalAsset1;
	GameObject originalAsset2;

	public override void Reload()
	{	
		if( mountObj && mountObj.name != null && mountObj.name != mountObjName) 
		{
			mountObjName = mountObj.name;
		}
		if( parentObj && parentObj.name != parentObjName) 
		{
			parentObjName = parentObj.name;
		}
		
		if( mountPoint && mountPoint.name != mountPointName) 
		{
			mountPointName = mountPoint.name;
			// The parent is taken as the mount point's root, and Play searches from there for the
			// mount point by name.
			parentObj = mountPoint.transform.root;
		}
	}
	public override void Play()
	{
		if(!muteEvent) {
			if(!mountObj && GameObject.Find(mountObjName) != null) {
				
				mountObj = GameObject.Find(mountObjName);
			} 
			
			if(!parentObj && GameObject.Find(parentObjName) != null) {
				parentObj = GameObject.Find(parentObjName).transform;
			}
			
			if(parentObj) {
				// GetComponentsInChildren also returns the parent itself. The loop keeps the last
				// match, so if several transforms share the name, the last one in the returned
				// order is used.
				Transform[] allChildren = parentObj.GetComponentsInChildren<Transform>();
                foreach (Transform child in allChildren) {
                    if(child.name == mountPointName) {
						mountPoint = child;
					}
                }
			}
			
			if(mountObj != null && mountPoint) {
				startPosition = mountObj.transform.position;
				mountObj.transform.parent = mountPoint.transform;
				mountObj.transform.position = mountPoint.transform.position;
				mountObj.transform.rotation = mountPoint.transform.rotation;
			}
			
			if(offset) {
				if(mountObj) {
					// The offset is added in world space after the snap, so a mount point at
					// (0,1,0) with offset (0,0.5,0) leaves the object at (0,1.5,0).
					mountObj.transform.position += offSetPosition;
				} else {
					Debug.Log("There's no object assigned to be mounted in event " + gameObject.name + " in sequence " + gameObject.transform.parent.gameObject.name);
				}
			}
		}
		
		base.Play();
	}
	
	public void ClearEvent()
	{
		print("ClearEvent Called");
		isPlaying = false;
		mountObj.transform.parent = null;
		mountObj.transform.position = startPosition;
	}

	
	public override void Stop()
	{	
		
		base.Stop();
	}
}
