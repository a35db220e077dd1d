/*
 * Sets up a character's look-at cube, animation preloader and eye transforms, then runs an
 * automatic blink loop and optional eye tracking. Start instantiates the prefabs, finds the eye
 * bones by name and starts the blink cycle. Update aims both eyes at the cube while followCube is
 * set. StartBlink and StopBlink call each other through Invoke for as long as the component is
 * active.
 */
using UnityEngine;

[AddComponentMenu("Northwind Interactive/Character Components/Character Properties")]
public class CharacterProperties : MonoBehaviour 
{
	GameObject instance;
	GameObject lookTarget;
	Transform rightEye;
	Transform leftEye;
	public string subtitleName;
	public bool followCube;
	bool watchCube;
	public Color subtitleBG = Color.white;
	public AnimationClip currentIdle;
    public bool autoblinkAllowed = true;
	int blinkInteger;
	float blinkFloat;
	public string currentLocomotionGroup = "MotionGroup1";
    private GameObject preloaderInstance;
    void Start () 
	{
		// Each character gets its own cube named after it, which is then found again by that name.
		instance = GameObject.Instantiate(Resources.Load("Prefabs/SceneElements/LookAtCube")) as GameObject;
		instance.name = gameObject.name + "LookAtCube";
        // The preloader prefab path is built from the character's name, so each character needs a
        // matching prefab.
        preloaderInstance = GameObject.Instantiate(Resources.Load("Prefabs/SceneElements/BaseAnimationPreloader/" + gameObject.name + "_BaseAnimationPreloader")) as GameObject;
        if (GameObject.Find("Characters") != null)
        {
            preloaderInstance.transform.parent = GameObject.Find("Characters").transform;
        }
        lookTarget = GameObject.Find(instance.name);
		
		Transform[] transforms = gameObject.GetComponentsInChildren<Transform>();
		
		foreach (Transform trans in transforms)
		{
			if (trans.name == "player:RightEyeAuto")
			{
				rightEye = trans;
			}
			if (trans.name == "player:LeftEyeAuto")
			{
				leftEye = trans;
			}
		}
		
		// A non-default locomotion group is played after one second.
		if (currentLocomotionGroup != "MotionGroup1")
		{
			Invoke ("SetMotionGroup", 1f);
		}
		SetBlink ();
	}
	
	void SetMotionGroup ()
	{
		animation.Play(currentLocomotionGroup);
	}
	
	void Update () 
	{
		if (followCube)
		{
			if (!watchCube)
			{
				watchCube = true;
			}
			
			rightEye.LookAt(lookTarget.renderer.bounds.center);
			leftEye.LookAt(lookTarget.renderer.bounds.center);
		}
		else
		{
			// Turning tracking off resets the eyes once to the (0, 0, 270) rest angles.
			if (watchCube)
			{
				watchCube = false;
				rightEye.transform.localEulerAngles = new Vector3(0f,0f,270f);
				leftEye.transform.localEulerAngles = new Vector3(0f,0f,270f);
			}
		}
	}
	
	void SetBlink ()
	{
		if(animation.GetClip("Facial_EyesClosed") != null)
		{
			animation["Facial_EyesClosed"].layer = 50;
		
			animation["Facial_EyesClosed"].wrapMode = WrapMode.Loop;
			animation["Facial_EyesClosed"].blendMode = AnimationBlendMode.Additive;
		}
		
		StartBlink ();
	}
	
	void StartBlink ()
	{
        if (autoblinkAllowed && animation.GetClip("Facial_EyesClosed") != null)
		{
			animation.Blend("Facial_EyesClosed", 1f, 0.05f);
		}
		// Random.Range with integers excludes the upper bound, so the eyes stay closed 0.10 to
		// 0.49 s here and open 1.0 to 4.0 s in StopBlink. Scheduling continues while
		// autoblinkAllowed is false, so blinking resumes once it is set again.
		blinkInteger = Random.Range(10,50);
		blinkFloat = blinkInteger / 100f;
		
		Invoke ("StopBlink", blinkFloat);
	}
	
	void StopBlink ()
	{
        if (autoblinkAllowed && animation.GetClip("Facial_EyesClosed") != null)
		{
			animation.Blend("Facial_EyesClosed", 0f, 0.05f);
		}
		blinkInteger = Random.Range(10,41);
		blinkFloat = blinkInteger / 10f;
		
		Invoke ("StartBlink", blinkFloat);
	}
}
