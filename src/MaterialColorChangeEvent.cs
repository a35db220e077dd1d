/*
 * Sets the colour of a target's material when played, either at once or by easing it toward
 * endColor each frame until Stop. The target can be named by a global event argument instead of
 * the stored reference. A global flag can also choose whether the shift is gradual.
 */
using UnityEngine;

public class MaterialColorChangeEvent : GameEvent
{
	public bool muteEvent;
	public GameObject target;
	public string targetName;
	public Color endColor;
	public bool gradualShift = true;
	public bool checkGlobalShift;
	
	private bool shiftColors;
	private float shiftTime = 30f;
	
	private bool usingArg;
	public enum ArgsEnum {None, Arg1, Arg2, Arg3, Arg4};
	public ArgsEnum ArgsNames=ArgsEnum.None;
		bool argument1= false;
		bool argument2 = false;
		bool argument3 = false;
		bool argument4 = false;
		

	
	public override void Reload()
	{	
		if( target && target.name != targetName) 
		{
			targetName = target.name;
		}
	}
	

	
	public override void Play()
	{
		if(!muteEvent) {
			
			if(checkGlobalShift) {
				gradualShift = PosScript.GlobalContext.Get<bool>("ColorChangeGradual");
			}
			
			
			// Argument flags are set here but never cleared, so a flag set on an earlier play
			// stays set. When several flags are set, the later checks below overwrite targetName.
			switch (ArgsNames) 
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
			if(argument1 || argument2 || argument3 || argument4){
             	usingArg = true;
			}
			
			if(usingArg) {
				if(argument1) {
					targetName = PosScript.GlobalContext.Get<string>("EventArg1");
				} if(argument2) {
					targetName = PosScript.GlobalContext.Get<string>("EventArg2");
				} if(argument3) {
					targetName = PosScript.GlobalContext.Get<string>("EventArg3");
				} if(argument4) {
					targetName = PosScript.GlobalContext.Get<string>("EventArg4");
				}
			}
			
			if( !target || usingArg) 
			{
				target = GameObject.Find(targetName);
			}
			
			if(!gradualShift) {
				if(target) {
					target.renderer.material.color = endColor;
				}
			} else {
				shiftColors = true;
			}
		}
		base.Play();
	}
	
	void Update() {
		if(shiftColors && target) {
	
			// Each frame moves the colour 1/30 of the remaining distance to endColor. A red
			// channel going from 0 to 1 reaches about 0.033 after one frame and about 0.64 after
			// 30 frames, so the speed depends on frame rate.
			target.renderer.material.color = Color.Lerp (target.renderer.material.color, endColor, 1/shiftTime);	
		}
	}
	
	public override void Stop()
	{
		if(!muteEvent) {
			shiftColors = false;
		}
		base.Stop();
	}
}
