/*
 * Each frame this averages the AudioSource spectrum between frqLow and frqHigh, scales it by
 * volume, zeroes it below voiceVolumeCutoff, and eases the mouth pose toward it; the pose drives
 * the normalized time of the LipsyncMouthOpen clip. Start sets up that clip and adds an
 * AudioSource when none exists.
 */
using UnityEngine;

/**
* Attach to character's root bone.  Requires a lipsync AnimationClip (LipsyncMouthOpen)
*/
[AddComponentMenu("Acme Games/Character Components/Lipsync")]
public class Lipsync : MonoBehaviour {

	private AnimationClip mouth;
	private float[] freqData;
	int nSamples = 256;
	public float volume = 25f;
	int fMax=24000;
	public int frqLow=200;
	public int frqHigh=800;
	
	// Update is called once per frame
	void Update () {
	
		LipSync();
	}
	

	// Use this for initialization
	void Start () {

		mouth = animation.GetClip("LipsyncMouthOpen");
		freqData = new float[nSamples];
		
		if(mouth != null)
		{
			// The clip is additive on layer 30, so the mouth opening adds to the other animations
			// that play. The weight is read from currentWeight only here.
			animation[mouth.name].layer = 30;
			animation[mouth.name].blendMode = AnimationBlendMode.Additive;
			animation[mouth.name].speed = 1f;
			animation[mouth.name].weight = currentWeight;
			animation[mouth.name].enabled = true;
			animation[mouth.name].wrapMode = WrapMode.ClampForever;
		}
		else
		{
			Debug.LogWarning(gameObject.name + " doesn't have a Lipsync clip assigned");
		}
		
		if(GetComponent<AudioSource>() == null)
		{
			gameObject.AddComponent<AudioSource>();
		}
	}
	
	private void LipSync()
	{
		mouthTargetPose = BandVol(frqLow, frqHigh) * volume;

		if(mouthTargetPose < voiceVolumeCutoff)
		{
			mouthTargetPose = 0f;
		}
		
		// Each frame closes a fraction of the gap equal to smoothDeltaTime times mouthBlendSpeed,
		// about 0.2 at 60 fps.
		mouthCurrentPose = Mathf.Lerp(mouthCurrentPose, mouthTargetPose, Time.smoothDeltaTime * mouthBlendSpeed);

		if(mouth != null)
		{
			animation[mouth.name].normalizedTime = mouthCurrentPose;
		}
	}
	
	private float mouthTargetPose;
	private float mouthCurrentPose;
	public float mouthBlendSpeed = 12f;
	public float currentWeight = 1f;
	public float voiceVolumeCutoff = 0.1f;
	
	private float BandVol(float fLow, float fHigh) 
	{
		fLow = Mathf.Clamp (fLow, 20, (float)fMax); 	// limit low
		
		fHigh = Mathf.Clamp (fHigh, fLow, (float)fMax); 	// limit high 
		
		audio.GetSpectrumData(freqData,0,FFTWindow.BlackmanHarris);
		
			// Maps hertz to spectrum bins: with 256 bins over 24000 Hz, 200 to 800 Hz gives bins 2
			// to 8, so seven values are averaged.
			int n1 = Mathf.Min((int)Mathf.Floor(fLow * nSamples / fMax), nSamples - 1);
			int n2 = Mathf.Min((int)Mathf.Floor(fHigh * nSamples / fMax), nSamples - 1);
		
		float sum = 0;
		
		// average the volumes of frequencies fLow to fHigh
		for (int i=n1; i<=n2; i++)
		{
			sum += freqData[i];
		}
		return sum/(n2-n1+1); 
	}
}
