/*
 * Turns an object toward a target. Play can do a one-time look-at, and UpdateState can ease toward
 * or copy the target's rotation on each update. Start and Play fill in missing references by name.
 */
using UnityEngine;

public class RotateEvent : GameEvent
{
	public bool muteEvent;
	public GameObject obj;
	public GameObject target;
	public string objName;
	public string targetName;
	public bool lookAt;
	public bool slowlyRotate;
	public bool matchRotation;
	public float speed = 1;

	public override void Reload()
	{	
		if( obj && obj.name != null && obj.name != objName) 
		{
			objName = obj.name;
		}
		
		if( target && target.name != null && target.name != targetName) 
		{
			targetName = target.name;
		}
	}
	
	public void Start() {
		
		if(!muteEvent) {
			if( !obj && GameObject.Find(objName) != null)
			{
				obj = GameObject.Find(objName);
			}
			if( !target && GameObject.Find(targetName) != null)
			{
				target = GameObject.Find(targetName);
			}
		}
	}
	
	public override void Play()
	{
		if(!muteEvent) {
			
			if( !obj) 
			{
				obj = GameObject.Find(objName);
			}
			if( !target) 
			{
				target = GameObject.Find(targetName);
			}
			
			if(lookAt) {
				obj.transform.LookAt(target.transform.position);
			}
		}
		
		base.Play();
	}
	
	
	public override void UpdateState()
	{
		if(!muteEvent) {
			if(!lookAt) {

				if(slowlyRotate) {
					// Each step covers Time.deltaTime times speed of the remaining turn, about
					// 0.017 per frame at 60 frames per second with speed 1.
					obj.transform.rotation = Quaternion.Slerp(obj.transform.rotation, target.transform.rotation, Time.deltaTime * speed);
				} 
				// When both options are set, this copy overrides the eased rotation.
				if(matchRotation) {
					obj.transform.rotation = target.transform.rotation;
				}
			}
		}
	}
	
	public override void Stop()
	{
		
		base.Stop();
	}
}
