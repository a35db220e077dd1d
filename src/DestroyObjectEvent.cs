/*
 * Destroys a scene object when the event plays, finding it again by its stored name. Reload keeps
 * that name in step with the assigned object, and Play does nothing if no object of that name
 * exists.
 */
using UnityEngine;

public class DestroyObjectEvent : GameEvent 
{
	public bool muteEvent;
	public GameObject obj;
	public string objName;
	
	public override void Reload()
	{
		if (obj)
		{
			if (obj.name != null)
			{
				if (obj.name != objName)
				{
					objName = obj.name;
				}
			}
		}
	}
	
	public void Start()
	{
		if (!muteEvent)
		{
			if (!obj)
			{
				obj = GameObject.Find(objName);
			}
		}
	}
	
	public override void Play()
	{
		if (!muteEvent)
		{
			obj = GameObject.Find(objName);
			if (obj)
			{
				Destroy(obj);
			}
		}
		
		
		
		base.Play();
	}
	
	public override void UpdateState()
	{
	}
	
	public override void Stop()
	{
		base.Stop();
	}
}
