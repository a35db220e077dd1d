/*
 * A sequence event that plays an animation clip on a scene object and, when stopped, returns
 * characters to an idle clip. Reload keeps editor-facing names and the event duration in step with
 * the assigned clips, and Start converts frame numbers into seconds. Play works out the target
 * object and the clip, either of which may come from numbered event arguments in
 * PosScript.GlobalContext. It loads clips from Resources when the object lacks them, then either
 * crossfades the clip or blends it additively on a dedicated layer. Stop crossfades Player and NPC
 * objects to an idle clip or stops the additive state, and StopEarly suppresses the work of any
 * later Stop.
 */
using UnityEngine;
using System;
using WrapMode=UnityEngine.WrapMode;

[ExecuteInEditMode]
public class AnimEvent : GameEvent
{
	/// <summary>
	/// Chooses which numbered event argument replaces objName during Play; the value is read from
	/// PosScript.GlobalContext under the key "EventArgN". None keeps the authored obj or objName.
	/// </summary>
	public enum ObjArgsEnum : int {
		None 		= 0,
        Argument1 	= 1,
        Argument2 	= 2,
        Argument3 	= 3,
        Argument4 	= 4,
        Argument5 	= 5,
        Argument6 	= 6,
        Argument7 	= 7,
        Argument8 	= 8,
        Argument9 	= 9,
        Argument10 	= 10,
        Argument11 	= 11,
        Argument12 	= 12,
        Argument13 	= 13,
        Argument14 	= 14,
        Argument15 	= 15
    }
	/// <summary>
	/// Same numbering as ObjArgsEnum, but the argument value is a clip name looked up on the
	/// resolved object during Play.
	/// </summary>
	public enum ClipArgsEnum : int {
		None 		= 0,
        Argument1 	= 1,
        Argument2 	= 2,
        Argument3 	= 3,
        Argument4 	= 4,
        Argument5 	= 5,
        Argument6 	= 6,
        Argument7 	= 7,
        Argument8 	= 8,
        Argument9 	= 9,
        Argument10 	= 10,
        Argument11 	= 11,
        Argument12 	= 12,
        Argument13 	= 13,
        Argument14 	= 14,
        Argument15 	= 15 
    }
	
	/// <summary>
	/// When true, Start, Play and Stop skip their own work; Play and Stop still call the base
	/// methods.
	/// </summary>
	public bool muteEvent;
	
    /// <summary>
    /// Like ignoreDefault, keeps Play from turning a Default wrap mode into ClampForever.
    /// </summary>
    public bool ignoreClamping;
    public GameObject obj;
    /// <summary>
    /// Reload copies obj.name into it, and Play searches the scene by it when obj is unset or an
    /// argument supplies the name.
    /// </summary>
    public string objName;
    private bool usingObjectArg;
    public ObjArgsEnum objectArgument;
    /// <summary>
    /// One flag per argument index, set by Play's switch and never cleared in this class, so flags
    /// from earlier plays stay set.
    /// </summary>
    private bool objectArgument1;
    private bool objectArgument2;
    private bool objectArgument3;
    private bool objectArgument4;
    private bool objectArgument5;
    private bool objectArgument6;
    private bool objectArgument7;
    private bool objectArgument8;
    private bool objectArgument9;
    private bool objectArgument10;
    private bool objectArgument11;
    private bool objectArgument12;
    private bool objectArgument13;
    private bool objectArgument14;
    private bool objectArgument15;

    public AnimationClip animationClip;
    /// <summary>
    /// Name of the clip to fetch or load on the target object; Reload copies animationClip.name
    /// into it.
    /// </summary>
    public string clipString;
    private string animationClipName;
    private bool usingClipArg;
    public ClipArgsEnum clipArgument;
    private bool clipArgument1;
    private bool clipArgument2;
    private bool clipArgument3;
    private bool clipArgument4;
    private bool clipArgument5;
    private bool clipArgument6;
    private bool clipArgument7;
    private bool clipArgument8;
    private bool clipArgument9;
    private bool clipArgument10;
    private bool clipArgument11;
    private bool clipArgument12;
    private bool clipArgument13;
    private bool clipArgument14;
    private bool clipArgument15;
	public int startFrame;
    /// <summary>
    /// Target weight for additive blending only; the normal path uses CrossFade, which takes no
    /// weight.
    /// </summary>
    public float animationWeight = 1f;
    public float animationSpeed = 1f;
    /// <summary>
    /// Fade time for both the CrossFade of a normal clip and the Blend of an additive one.
    /// </summary>
    public float crossfadeTime = 1f;
    /// <summary>
    /// Fade time Stop uses when returning to an idle clip.
    /// </summary>
    public float endCrossfadeTime = 0.3f;
    public AnimationClip idleAnimation;
	public string idleAnimationName;
    public WrapMode animationWrapMode;
	public int animationLayer;

    public bool ignoreDefault;
    
    private float animStartTime;
    private float animEndTime;
	
	/// <summary>
	/// Frame numbers at 30 frames per second; Start turns them into animStartTime and animEndTime,
	/// and zero leaves that time at zero.
	/// </summary>
	public int animStartFrame;
	public int animEndFrame;
	
	/// <summary>
	/// Mirrors the assigned clip's length in seconds; Reload overwrites it whenever the two differ.
	/// </summary>
	public float animationTime;
	
	/// <summary>
	/// Each flag sends the clip to its own additive layer, 10 for the first through 17 for the
	/// eighth, and if several are set Play uses the lowest-numbered one. Any set flag also skips
	/// the ClampForever override and makes Stop stop the clip instead of returning to idle.
	/// </summary>
	public bool additiveAnimation1;
	public bool additiveAnimation2;
	public bool additiveAnimation3;
	public bool additiveAnimation4;
	public bool additiveAnimation5;
	public bool additiveAnimation6;
	public bool additiveAnimation7;
	public bool additiveAnimation8;
	
	/// <summary>
	/// When true, Stop leaves the clip playing and returns before base.Stop.
	/// </summary>
	public bool holdAnimation;
	/// <summary>
	/// Set by StopEarly and never cleared here, so every later Stop skips its own work.
	/// </summary>
	private bool skipping;
	
    private GameObject cam;

    /// <summary>
    /// State of the clip started by the last Play; Stop uses it to stop and rewind an additive
    /// clip.
    /// </summary>
    private AnimationState anim;
	
	private GameObject animInstance;
	private GameObject idleInstance;
	
    /// <summary>
    /// Limits the missing-clip message in Reload to once per instance.
    /// </summary>
    private bool missingWarned;

    /// <summary>
    /// True from a non-muted Play until a non-muted, non-skipped Stop.
    /// </summary>
    public bool animEventPlaying;
	
    /// <summary>
    /// Repeated calls are harmless: each assignment writes either the value already there or one
    /// derived from the current clips.
    /// </summary>
    public override void Reload()
    {
        if (animationClip != null)
        {
            float animationSpeedLocal = animationSpeed;
            float animationDuration = animationClip.length;

            // Negative speeds play backwards but take as long, so the magnitude is used: a 2 s
            // clip at speed -0.5 gives 4 s.
            if (animationSpeedLocal < 0)
            {
                animationSpeedLocal *= -1f;
            }

            // At speed 0 this gives infinity, or NaN for a zero-length clip; the check below keeps
            // that value out of duration.
            animationDuration = animationClip.length / animationSpeedLocal;

            // Looping clips, and clips at speed 0 that never end, keep the authored duration;
            // only non-looping clips size the event to one play-through.
            if (animationWrapMode != WrapMode.Loop && animationSpeedLocal != 0)
            { 
                if (TimeSpan.FromSeconds(animationDuration) != duration)
                {
                    duration = TimeSpan.FromSeconds(animationDuration);
                }
            }
        }

        // Fires only when clipString is exactly empty; a null clipString does not match. The
        // message reads transform.parent, so the event is expected to sit under a parent sequence
        // object.
        if (!missingWarned && animationClip == null && clipString == string.Empty)
        {
            missingWarned = true;

            Debug.Log("There's no animation clip assigned to this event - " + gameObject.name + " in this sequence - " + transform.parent.gameObject.name);
        }

        // Unity's boolean test on obj also treats a destroyed object as missing.
        if (obj && obj.name != null && obj.name != objName)
        {
            objName = obj.name;
        }

        if (animationClip)
        {
            clipString = animationClip.name;
        }

        if (idleAnimation)
        {
            idleAnimationName = idleAnimation.name;
        }

        if (animationClip != null && animationTime != animationClip.length)
        {
            animationTime = animationClip.length;
        }

        // Fills the end time with the whole clip only when it is still zero.
        if (animationClip != null && animEndTime == 0)
        {
            animEndTime = animationClip.length;
        }
    }

    /// <summary>
    /// Resets animEndTime first, so a value Reload filled in is replaced by the frame-derived one
    /// or by zero.
    /// </summary>
    public void Start()
    {
		if (!muteEvent) {
	        animEndTime = 0;
	
	        if (animStartFrame != 0)
	        {
	            // Frames are counted at 30 per second: frame 45 gives 1.5 s.
	            animStartTime = animStartFrame/30f;
	        }
	
	        if (animEndFrame != 0)
	        {
	            animEndTime = animEndFrame/30f;
	        }
		}
    }

    /// <summary>
    /// Marks the event additive for Play: 1 to 8 set the matching flag, 0 only logs, and any other
    /// value logs a warning. Flags are only ever set, never cleared, in this class.
    /// </summary>
    public void SetAdditive (int additive)
    {
        switch (additive)
        {
            case 0:
                Debug.Log("no additive added"); break;
            case 1:
                additiveAnimation1 = true;
                break;
            case 2:
                additiveAnimation2 = true;
                break;
            case 3:
                additiveAnimation3 = true;
                break;
            case 4:
                additiveAnimation4 = true;
                break;
            case 5:
                additiveAnimation5 = true;
                break;
            case 6:
                additiveAnimation6 = true;
                break;
            case 7:
                additiveAnimation7 = true;
                break;
            case 8:
                additiveAnimation8 = true;
                break;
                
            default: Debug.LogWarning("recieved unexpected value");
                break;
        }
    }

    /// <summary>
    /// Resolves the target object, then the clip, then starts it; the order matters because clip
    /// lookups go through the resolved object's Animation component.
    /// </summary>
    public override void Play()
    {
		if (!muteEvent) {
	        animEventPlaying = true;
			
			// Only sets a flag; the matching value is read below once all flags are known.
			switch (objectArgument) {
				case ObjArgsEnum.None:
					usingObjectArg = false; 
					break;
				case ObjArgsEnum.Argument1:
					objectArgument1 = true; 
					break;
	            case ObjArgsEnum.Argument2:
					objectArgument2 = true; 
					break;
	            case ObjArgsEnum.Argument3:
					objectArgument3 = true; 
					break;
	            case ObjArgsEnum.Argument4:
					objectArgument4 = true; 
					break;
	            case ObjArgsEnum.Argument5:
					objectArgument5 = true; 
					break;
	            case ObjArgsEnum.Argument6:
					objectArgument6 = true; 
					break;
	            case ObjArgsEnum.Argument7:
					objectArgument7 = true; 
					break;
	            case ObjArgsEnum.Argument8:
					objectArgument8 = true; 
					break;
	            case ObjArgsEnum.Argument9:
					objectArgument9 = true; 
					break;
	            case ObjArgsEnum.Argument10:
					objectArgument10 = true; 
					break;
	            case ObjArgsEnum.Argument11:
					objectArgument11 = true; 
					break;
	            case ObjArgsEnum.Argument12:
					objectArgument12 = true; 
					break;
	            case ObjArgsEnum.Argument13:
					objectArgument13 = true; 
					break;
	            case ObjArgsEnum.Argument14:
	                objectArgument14 = true; 
					break;
	            case ObjArgsEnum.Argument15:
					objectArgument15 = true; 
					break;
			}
			
			// Flags left set by earlier plays count too, so usingObjectArg can become true even
			// when objectArgument is None.
			if (objectArgument1 || objectArgument2 || objectArgument3 || objectArgument4 || objectArgument5 || objectArgument6 || objectArgument7 || objectArgument8 || objectArgument9 || objectArgument10 || objectArgument11 || objectArgument12 || objectArgument13 || objectArgument14 || objectArgument15) {
				usingObjectArg = true;
			}
			
			// Each set flag overwrites objName in turn, so when several are set the
			// highest-numbered argument wins. Example: Argument3 reads the string stored under
			// "EventArg3".
			if (usingObjectArg) {
				if (objectArgument1) {
					objName = PosScript.GlobalContext.Get<string>("EventArg1");
				}
				if (objectArgument2) {
					objName = PosScript.GlobalContext.Get<string>("EventArg2");
				}
				if (objectArgument3) {
					objName = PosScript.GlobalContext.Get<string>("EventArg3");
				}
				if (objectArgument4) {
					objName = PosScript.GlobalContext.Get<string>("EventArg4");
				}
				if (objectArgument5) {
					objName = PosScript.GlobalContext.Get<string>("EventArg5");
				}
				if (objectArgument6) {
					objName = PosScript.GlobalContext.Get<string>("EventArg6");
				}
				if (objectArgument7) {
					objName = PosScript.GlobalContext.Get<string>("EventArg7");
				}
				if (objectArgument8) {
					objName = PosScript.GlobalContext.Get<string>("EventArg8");
				}
				if (objectArgument9) {
					objName = PosScript.GlobalContext.Get<string>("EventArg9");
				}
				if (objectArgument10) {
					objName = PosScript.GlobalContext.Get<string>("EventArg10");
				}
				if (objectArgument11) {
					objName = PosScript.GlobalContext.Get<string>("EventArg11");
				}
				if (objectArgument12) {
					objName = PosScript.GlobalContext.Get<string>("EventArg12");
				}
				if (objectArgument13) {
					objName = PosScript.GlobalContext.Get<string>("EventArg13");
				}
				if (objectArgument14) {
					objName = PosScript.GlobalContext.Get<string>("EventArg14");
				}
				if (objectArgument15) {
					objName = PosScript.GlobalContext.Get<string>("EventArg15");
				}
			}
			
			// The scene is searched only when no object is assigned or an argument named it;
			// otherwise the assigned obj is kept.
			if (!obj || usingObjectArg) {
				//the following code is NOT for setup, it's exclusively for runtime play.
				
				if (objName == "EricaWithLocomotion") {
					//for the above exception just cast a regular find on Erica and all will work
					obj = GameObject.Find("Erica");
				}
				else if (objName == "JohnWithLocomotion") {
					//for the above exception just cast a regular find on John and all will work
					obj = GameObject.Find("John");
				} 
				
				else {
					obj = GameObject.Find(objName);
				}
				
				// When a mapped name found nothing, this retries with objName itself; for other
				// names it repeats the same search.
				if (!obj) {
	            	//it will only fail to find it if it doesn't exist already, in which case
					//we just want to find it 
	                obj = GameObject.Find(objName);
				}
			}
			
			//This code is checking to see if the animation clip is in the animation resource folder,
			//and if so adding it to the object indicated if it's missing from the object.  We currently LACK
			//automated tools so we have to assign these clips, and it's clunky.  These lines here will typecast
			//our needed clip into the object missing it, and thus cause it to play without any manual editor intervention.
			if (clipString != string.Empty) {
				
				// A missing clip is added from the loaded prefab's default clip but registered
				// under clipString, so the GetClip(clipString) below finds it.
				if (obj && obj.animation.GetClip(clipString) == null) {
					
					animInstance = Resources.Load("Animations/Generic@" + clipString) as GameObject;
					if (animInstance != null) {
						obj.animation.AddClip(animInstance.animation.clip, clipString);
					}
					else {
						Debug.LogWarning("Clip " + clipString + " for " + objName + " is either missing or split.");
					}
				}
				
				// Replaces animationClip with the object's own clip of that name, which is the one
				// its Animation component can play.
				if (obj && obj.animation.GetClip(clipString) != null) {
					animationClip = obj.animation.GetClip(clipString);
				}
				else if (obj && obj.animation.GetClip(clipString) == null) { 
					Debug.LogWarning("Assign clip " + clipString + " to " + objName + "'s preloader");
				}
			}
			
			// Same flag scheme as the object arguments; here the value is a clip name.
			switch (clipArgument) {
				case ClipArgsEnum.None:
					usingClipArg = false; 
					break;
				case ClipArgsEnum.Argument1:
					clipArgument1 = true; 
					break;
	            case ClipArgsEnum.Argument2:
					clipArgument2 = true; 
					break;
	            case ClipArgsEnum.Argument3:
					clipArgument3 = true; 
					break;
	            case ClipArgsEnum.Argument4:
					clipArgument4 = true; 
					break;
	            case ClipArgsEnum.Argument5:
					clipArgument5 = true; 
					break;
	            case ClipArgsEnum.Argument6:
					clipArgument6 = true; 
					break;
	            case ClipArgsEnum.Argument7:
					clipArgument7 = true; 
					break;
	            case ClipArgsEnum.Argument8:
					clipArgument8 = true; 
					break;
	            case ClipArgsEnum.Argument9:
					clipArgument9 = true; 
					break;
	            case ClipArgsEnum.Argument10:
					clipArgument10 = true; 
					break;
	            case ClipArgsEnum.Argument11:
					clipArgument11 = true; 
					break;
	            case ClipArgsEnum.Argument12:
					clipArgument12 = true; 
					break;
	            case ClipArgsEnum.Argument13:
					clipArgument13 = true; 
					break;
	            case ClipArgsEnum.Argument14:
	                clipArgument14 = true; 
					break;
	            case ClipArgsEnum.Argument15:
					clipArgument15 = true; 
					break;
			}
			
			if (clipArgument1 || clipArgument2 || clipArgument3 || clipArgument4 || clipArgument5 || clipArgument6 || clipArgument7 || clipArgument8 || clipArgument9 || clipArgument10 || clipArgument11 || clipArgument12 || clipArgument13 || clipArgument14 || clipArgument15) {
				usingClipArg = true;
			}
			// The highest-numbered set flag wins. The looked-up clip replaces any clip found
			// through clipString and becomes null if the object has no clip of that name, which
			// skips playback below.
			if (usingClipArg) {
				if (clipArgument1) {
					animationClipName = PosScript.GlobalContext.Get<string>("EventArg1");
				}
				if (clipArgument2) {
					animationClipName = PosScript.GlobalContext.Get<string>("EventArg2");
				}
				if (clipArgument3) {
					animationClipName = PosScript.GlobalContext.Get<string>("EventArg3");
				}
					
				if (clipArgument4) {
					animationClipName = PosScript.GlobalContext.Get<string>("EventArg4");
				}
				if (clipArgument5) {
					animationClipName = PosScript.GlobalContext.Get<string>("EventArg5");
				}
	
				if (clipArgument6) {
					animationClipName = PosScript.GlobalContext.Get<string>("EventArg6");
				}
					
				if (clipArgument7) {
					animationClipName = PosScript.GlobalContext.Get<string>("EventArg7");
				}
					
				if (clipArgument8) {
					animationClipName = PosScript.GlobalContext.Get<string>("EventArg8");
				}
	
				if (clipArgument9) {
					animationClipName = PosScript.GlobalContext.Get<string>("EventArg9");
				}
					
				if (clipArgument10) {
					animationClipName = PosScript.GlobalContext.Get<string>("EventArg10");
				}
					
				if (clipArgument11) {
					animationClipName = PosScript.GlobalContext.Get<string>("EventArg11");
				}
					
				if (clipArgument12) {
					animationClipName = PosScript.GlobalContext.Get<string>("EventArg12");
				}
					
				if (clipArgument13) {
					animationClipName = PosScript.GlobalContext.Get<string>("EventArg13");
				}
					
				if (clipArgument14) {
					animationClipName = PosScript.GlobalContext.Get<string>("EventArg14");
				}
					
				if (clipArgument15) {
					animationClipName = PosScript.GlobalContext.Get<string>("EventArg15");
				}
					
				if (obj) {
					animationClip = obj.animation.GetClip(animationClipName);
				}
			}

	        if (obj && animationClip != null)
	        {
	            // Indexing by name gives the object's AnimationState, or null if the clip isn't
	            // registered on it.
	            anim = obj.animation[animationClip.name];
				
				if (!anim) {
						Debug.LogWarning("This object " + obj.name + " is missing this animation " + animationClip.name + " for this event " + gameObject.name); 
				}
				else {
		            anim.wrapMode = animationWrapMode;
	
					// A non-additive clip left on WrapMode.Default is switched to ClampForever, so
					// it holds its last frame until Stop fades to idle; ignoreDefault or
					// ignoreClamping keeps Default.
					if (!ignoreDefault && !additiveAnimation1 && !additiveAnimation2 && !additiveAnimation3 && !additiveAnimation4 && !additiveAnimation5 && !additiveAnimation6 && !additiveAnimation7 && !additiveAnimation8 && animationWrapMode == WrapMode.Default && !ignoreClamping) {
						anim.wrapMode = WrapMode.ClampForever;
					}
					anim.speed = animationSpeed;
		            // A start time of zero leaves the state's current time as it is.
		            if (animStartTime != 0)
		            {
		                anim.time = animStartTime;
		            }
					// Non-additive clips replace what plays on their layer by crossfading over
					// crossfadeTime.
					if (obj.animation[animationClip.name] != null && !additiveAnimation1 && !additiveAnimation2 && !additiveAnimation3 && !additiveAnimation4 && !additiveAnimation5 && !additiveAnimation6 && !additiveAnimation7 && !additiveAnimation8) {
		            	obj.animation.CrossFade (animationClip.name, crossfadeTime);
		            }
					if (additiveAnimation1 || additiveAnimation2 || additiveAnimation3 || additiveAnimation4 || additiveAnimation5 || additiveAnimation6 || additiveAnimation7 || additiveAnimation8) {
						// Layer is 10 plus the lowest set flag's index minus one:
						// additiveAnimation3 alone gives layer 12.
						if (additiveAnimation1) {
							anim.layer = 10;
						}
			            else if (additiveAnimation2) {
							anim.layer = 11;
			            }
			            else if (additiveAnimation3) {
							anim.layer = 12;
			            }
			            else if (additiveAnimation4) {
							anim.layer = 13;
			            }
			            else if (additiveAnimation5) {
							anim.layer = 14;
			            }
			            else if (additiveAnimation6) {
							anim.layer = 15;
			            }
			            else if (additiveAnimation7) {
							anim.layer = 16;
			            }
			            else if (additiveAnimation8) {
							anim.layer = 17;
			            }
						// Additive mode adds the clip on top of the lower layers instead of
						// replacing them, and Blend fades it to animationWeight over
						// crossfadeTime.
						anim.blendMode = AnimationBlendMode.Additive;
			            obj.animation.Blend(anim.name, animationWeight, crossfadeTime);
					}
				}
	        }
			
		}
        // Runs even for muted events.
        base.Play();
    }

    public override void UpdateState()
    {
    }
	
	/// <summary>
	/// Runs one full Stop and then sets skipping, so every later Stop on this event only calls
	/// base.Stop.
	/// </summary>
	public void StopEarly () 
	{
		Stop();
		skipping = true;
	}

    public override void Stop()
    {
		if (!muteEvent && !skipping) {
	        animEventPlaying = false;
	
			if (holdAnimation) {
					return;
			}
	        if (obj)
	        {
	            // Only objects tagged Player or NPC are sent back to idle or have their additive
	            // clip stopped; for others only base.Stop runs.
	            if (obj.tag == "Player" || obj.tag == "NPC")
	            {
					if (!additiveAnimation1 && !additiveAnimation2 && !additiveAnimation3 && !additiveAnimation4 && !additiveAnimation5 && !additiveAnimation6 && !additiveAnimation7 && !additiveAnimation8) {
		                // Without an idle clip, a CharacterProperties component with no current
		                // idle gets MotionGroup1 if the object has it. Objects without that
		                // component crossfade to a clip named Idle if present.
		                if (!idleAnimation)
		                {
		                    if (obj.GetComponent<CharacterProperties>() != null)
		                    {
		                        if (obj.GetComponent<CharacterProperties>().currentIdle == null)
		                        {
		                            if (obj.animation.GetClip("MotionGroup1") != null)
		                            {
		                                obj.GetComponent<CharacterProperties>().currentIdle = obj.animation.GetClip("MotionGroup1");
		                            }
		                        }
		                    }
		                    else
		                    {
		                        if (obj.animation.GetClip ("Idle") != null)
		                        {
		                            obj.animation.CrossFade ("Idle", endCrossfadeTime);
		                        }
		                    }
		                }
		                else
		                {
							//if clip is missing, look for it in Anims
							if (obj.animation.GetClip(idleAnimationName) == null) {
                                // Loads as Play does, registering the prefab clip under
                                // idleAnimationName and making it the character's current idle.
                                idleInstance = Resources.Load("Animations/Generic@" + idleAnimationName) as GameObject;  
								if (idleInstance != null) {
                                    obj.animation.AddClip(idleInstance.animation.clip, idleAnimationName);
									if (obj.GetComponent<CharacterProperties>() != null) {
										obj.GetComponent<CharacterProperties>().currentIdle = obj.animation.GetClip(idleAnimationName);
									}
                                }
                                else {
                                    Debug.LogWarning("This idle clip: " + idleAnimationName + " is either missing or split.");
                                }
                            }
							else if (obj.GetComponent<CharacterProperties>() != null) { 
								obj.GetComponent<CharacterProperties>().currentIdle = obj.animation.GetClip(idleAnimationName); 
							}
		                }
						
			            // Fades to whatever currentIdle holds after the steps above, which may be
			            // an idle set by an earlier event.
			            if (obj.GetComponent<CharacterProperties>() != null && obj.GetComponent<CharacterProperties>().currentIdle != null)
			            {
			                obj.animation.CrossFade(obj.GetComponent<CharacterProperties>().currentIdle.name, endCrossfadeTime);
			            }
			            else
			            {
			                Debug.Log("In sequence: " + transform.parent.name + " object " + objName + " isn't assigned any idle to go back to");
			            }
					}
		            else {
						// Additive clips are stopped rather than faded, and rewound so a later
						// Play with no start time begins at time 0.
						if (anim) {
                    		obj.animation.Stop(anim.name);
							anim.time = 0;
						}
                	}
				}
			}
		}
	        base.Stop();
    }
}
