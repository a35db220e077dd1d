/*
 * Sets the start colour of a particle system when played. Start turns the chosen argument into a
 * flag once. Play can then read the object's name from the matching global event argument and look
 * the object up again, replacing any stored reference.
 */
using UnityEngine;

public class ParticleEffectColorChangeEvent : GameEvent
{
	public bool muteEvent;
	public GameObject obj;
	public string objName;
	public Color newColor;
	
	
	private bool usingArg;
	public enum ArgsEnum {None, Arg1, Arg2, Arg3, Arg4};
		public ArgsEnum Argument=ArgsEnum.None;
		bool argument1= false;
		bool argument2 = false;
		bool argument3 = false;
		bool argument4 = false;
	
	public override void Reload()
	{	
		if( obj && obj.name != objName) 
		{
			objName = obj.name;
		}
	}
	
	public void Start() {
		if(!muteEvent) {
			// The flags are set only here in Start, so changing Argument after Start does not
			// change later plays.
			switch (Argument) 
			{
				case ArgsEnum.None : usingArg = false;
					break;
				case ArgsEnum.Arg1 : argument1=true;
					break;
				case ArgsEnum.Arg2 : argument2=true;
					break;
				case ArgsEnum.Arg3 : argument3=true;
					break;
				case ArgsEnum.Arg4 : argument4=true;
					break;
			}
		}
	}
	
	public override void Play()
	{
		if(!muteEvent) {
			if(argument1 || argument2 || argument3 || argument4){
             	usingArg = true;
			}
			if(usingArg) {
				if(argument1) {
					objName = PosScript.GlobalContext.Get<string>("EventArg1");
				} if(argument2) {
					objName = PosScript.GlobalContext.Get<string>("EventArg2");
				} if(argument3) {
					objName = PosScript.GlobalContext.Get<string>("EventArg3");
				} if(argument4) {
					objName = PosScript.GlobalContext.Get<string>("EventArg4");
				}
			}
			
			// When an argument is in use, the lookup runs on every play, so the reference follows
			// the argument's current value.
			if( !obj || usingArg) 
			{
				obj = GameObject.Find(objName);
			}
		
			// Throws if the object has no ParticleSystem.
			if (obj)
			{
				obj.GetComponent<ParticleSystem>().startColor = newColor;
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
