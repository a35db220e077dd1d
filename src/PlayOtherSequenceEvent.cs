/*
 * Starts another cinematic sequence, chosen by stored reference, by stored name, or by a name read
 * from one of fifteen global event arguments. If no object with that name is in the scene, Play
 * creates a copy of the prefab with that name from the CinematicSequences resources folder. It
 * gives the copy the same name so later lookups by name find it. It then finds the sequence by
 * name again and calls Play on its Sequence component.
 */
using UnityEngine;

public class PlayOtherSequenceEvent : GameEvent
{
	public bool muteEvent;
	public GameObject sequenceToPlay;
	public string sequenceName;
	/// <summary>
	/// Holds the copy that Play creates when the sequence is not yet in the scene.
	/// </summary>
	private GameObject instance;
	public bool useSequenceArgument;
	public enum ArgsEnum {None,Argument1, Argument2, Argument3,Argument4,Argument5, Argument6, Argument7,Argument8,Argument9,Argument10,
		Argument11,Argument12,Argument13,Argument14,Argument15};
	public ArgsEnum sequenceArguments=ArgsEnum.None;
	bool argument1;
	bool argument2;
	bool argument3;
	bool argument4;
	bool argument5;
	bool argument6;
	bool argument7;
	bool argument8;
	bool argument9;
	bool argument10;
	bool argument11;
	bool argument12;
	bool argument13;
	bool argument14;
	bool argument15;
	
	public override void Reload()
	{	
		if( sequenceToPlay && sequenceToPlay.name != null && sequenceToPlay.name != sequenceName) 
		{
			sequenceName = sequenceToPlay.name;
		}
	}
	
	public override void Play()
	{
		if(!muteEvent) {
			// Each play sets at most one flag, but flags are never cleared, so flags set on
			// earlier plays with other settings stay set.
			switch (sequenceArguments) 
			{
				case ArgsEnum.None : useSequenceArgument = false;
					break;
				case ArgsEnum.Argument1 : argument1=true;
					break;
				case ArgsEnum.Argument2 : argument2=true;
					break;
				case ArgsEnum.Argument3 : argument3=true;
					break;
				case ArgsEnum.Argument4 : argument4=true;
					break;
				case ArgsEnum.Argument5 : argument5=true;
					break;
				case ArgsEnum.Argument6 : argument6=true;
					break;
				case ArgsEnum.Argument7 : argument7=true;
					break;
				case ArgsEnum.Argument8 : argument8=true;
					break;
				case ArgsEnum.Argument9 : argument9=true;
					break;
				case ArgsEnum.Argument10 : argument10=true;
					break;
				case ArgsEnum.Argument11 : argument11=true;
					break;
				case ArgsEnum.Argument12 : argument12=true;
					break;
				case ArgsEnum.Argument13 : argument13=true;
					break;
				case ArgsEnum.Argument14 : argument14=true;
					break;
				case ArgsEnum.Argument15 : argument15=true;
					break;	
			}
			if(argument1 || argument2 || argument3 || argument4 || argument5 || argument6 || argument7 || argument8
				|| argument9 || argument10 || argument11 || argument12 || argument13 || argument14 || argument15){
             	useSequenceArgument = true;
			}
			
			// When several flags are set, each matching check overwrites the name in turn, so the
			// highest-numbered argument wins; flags 2 and 7 together give EventArg7.
			if(useSequenceArgument) {
				if(argument1) {
					sequenceName = PosScript.GlobalContext.Get<string>("EventArg1");
				} if(argument2) {
					sequenceName = PosScript.GlobalContext.Get<string>("EventArg2");
				} if(argument3) {
					sequenceName = PosScript.GlobalContext.Get<string>("EventArg3");
				} if(argument4) {
					sequenceName = PosScript.GlobalContext.Get<string>("EventArg4");
				} if(argument5) {
					sequenceName = PosScript.GlobalContext.Get<string>("EventArg5");
				} if(argument6) {
					sequenceName = PosScript.GlobalContext.Get<string>("EventArg6");
				} if(argument7) {
					sequenceName = PosScript.GlobalContext.Get<string>("EventArg7");
				} if(argument8) {
					sequenceName = PosScript.GlobalContext.Get<string>("EventArg8");
				} if(argument9) {
					sequenceName = PosScript.GlobalContext.Get<string>("EventArg9");
				} if(argument10) {
					sequenceName = PosScript.GlobalContext.Get<string>("EventArg10");
				} if(argument11) {
					sequenceName = PosScript.GlobalContext.Get<string>("EventArg11");
				} if(argument12) {
					sequenceName = PosScript.GlobalContext.Get<string>("EventArg12");
				} if(argument13) {
					sequenceName = PosScript.GlobalContext.Get<string>("EventArg13");
				} if(argument14) {
					sequenceName = PosScript.GlobalContext.Get<string>("EventArg14");
				} if(argument15) {
					sequenceName = PosScript.GlobalContext.Get<string>("EventArg15");
				}
			}
			
			// When an argument is in use, the stored reference is always replaced, even by null if
			// no object has that name.
			if( !sequenceToPlay || useSequenceArgument) 
			{
				sequenceToPlay = GameObject.Find(sequenceName);
			}
		
		
			if(!sequenceToPlay) {
				// We need an instance of this sequence, create it.
				instance = (GameObject) GameObject.Instantiate(Resources.Load("CinematicSequences/" + sequenceName));
				instance.name = sequenceName;
			}
			
			// This lookup goes by name instead of through sequenceToPlay, so it reaches either the
			// found object or the new copy. It throws if neither exists or if the object has no
			// Sequence component.
			GameObject.Find(sequenceName).GetComponent<Sequence>().Play();
		}
		
		base.Play();
	}
	
	/// <summary>
	/// Finds the reference by name and, if nothing is found, uses SequenceProxy.CreateSequenceProxy
	/// with the same name.
	/// </summary>
	void InitSequence()
	{
		if(!sequenceToPlay) {
			sequenceToPlay = GameObject.Find(sequenceName);
		}
	
	
		if(!sequenceToPlay) {
			sequenceToPlay = SequenceProxy.CreateSequenceProxy(sequenceName);
		}
	}
	
	public override void Stop()
	{
		
		base.Stop();
	}
}
