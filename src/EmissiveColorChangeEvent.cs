/*
 * Changes a target renderer's "_Emission" material color to endColor. The change happens at once,
 * or gradually in each Update until Stop. The target can be named by one of the global EventArg1–4
 * strings, in which case it is looked up again on every Play.
 */
using UnityEngine;

public class EmissiveColorChangeEvent : GameEvent
{
	public GameObject target;
	public string targetName;
	public bool gradualShift = true;
	public bool checkGlobalShift = false;
	public Color endColor;
	private Color tempColor;
	private float shiftTime = 20;
	bool shiftColors = false;
	
	bool usingArg = false;
	public enum ArgsEnum { None, Arg1, Arg2, Arg3, Arg4 }
	public ArgsEnum ArgsNames;
	bool argument1 = false;
	bool argument2 = false;
	bool argument3 = false;
	bool argument4 = false;
	
	
	public override void Reload()
	{
		if (target && target.name != targetName) 
		{
			targetName = target.name;
		}
	}
	
	public override void Play()
	{
		// When set, the global "ColorChangeGradual" flag replaces gradualShift.
		if (checkGlobalShift == true)
		{
			gradualShift = PosScript.GlobalContext.Get<bool>("ColorChangeGradual");
		}
		
	
		// Each Arg choice sets its own flag, and the flags are not cleared here. If several are
		// set, the highest-numbered one decides targetName, because its assignment runs last.
		switch(ArgsNames)
		{
		case ArgsEnum.None:
			usingArg = false;
			break;
		case ArgsEnum.Arg1:
			argument1 = true;
			break;
		case ArgsEnum.Arg2:
			argument2 = true;
			break;
		case ArgsEnum.Arg3:
			argument3 = true;
			break;
		case ArgsEnum.Arg4:
			argument4 = true;
			break;
		}
	
	
	
		if (argument1 == true || argument2 == true || argument3 == true || argument4 == true)
		{
			usingArg = true;
		}
	
	
		if (usingArg == true)
		{
			if (argument1 == true)
			{
				targetName = PosScript.GlobalContext.Get<string>("EventArg1");
			}
			if (argument2 == true)
			{
				targetName = PosScript.GlobalContext.Get<string>("EventArg2");
			}
			if (argument3 == true)
			{
				targetName = PosScript.GlobalContext.Get<string>("EventArg3");
			}
			if (argument4 == true)
			{
				targetName = PosScript.GlobalContext.Get<string>("EventArg4");
			}
		}

		// With an argument, the target is always looked up again by name, even when a reference is
		// already set.
		if (!target || usingArg == true)
		{
			target = GameObject.Find(targetName);
		}
		
		if (target && gradualShift == false)
		{
			target.renderer.material.SetColor("_Emission", endColor);
		} 
		else if (target)
		{
			tempColor = target.renderer.material.GetColor("_Emission");
			shiftColors = true;
		}
		
		base.Play ();
	}
	
	/// <summary>
	/// Each frame moves the current emission 1/shiftTime (0.05) of the remaining way toward
	/// endColor. For example, a channel going from 0 toward 1 reads 0.05, then 0.0975, and so on,
	/// approaching the target without quite reaching it.
	/// </summary>
	void Update()
	{
		if (shiftColors == true)
		{
			tempColor = Color.Lerp(target.renderer.material.GetColor("_Emission"), endColor, 1 / shiftTime);
			target.renderer.material.SetColor("_Emission", tempColor);
		}
	}
	
	public override void Stop()
	{
		shiftColors = false;
		
		base.Stop ();
	}
}
