/*
 * Halts a character's movement when played by setting its XaitMoveComponent target to its current
 * position. The object comes from the assigned reference or, failing that, from objName, which
 * Reload keeps in step with the reference.
 */
using UnityEngine;

public class WalkStopEvent : GameEvent {
	
	public bool muteEvent = false;

	public string objName;
	
	public GameObject obj;
	
	public WalkStopEvent() {

    }
	
	public override void Reload() {
		
		if(obj)
		{
			if(obj.name != null && obj.name != objName)
			{
				objName = obj.name;
			}
		}
		
	}

    public override void Play()
    {
		if(!muteEvent)
		{	
			if(!obj)
			{
				obj = GameObject.Find(objName);
			}
			
			if(obj.GetComponent<XaitMoveComponent>() != null)
			{
				obj.GetComponent<XaitMoveComponent>().setNewTarget(obj.transform.position);
			}	
		}
		
        base.Play();
    }

    public override void Stop()
    {
        base.Stop();
    }
}
