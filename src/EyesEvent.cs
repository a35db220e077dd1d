using UnityEngine;

/// <summary>
/// Turns a character's eyes with an additive "Facial_Eyes&lt;direction&gt;" clip on layer 30 and
/// fades it out on Stop.
/// </summary>
public class EyesEvent : GameEvent
{
	public GameObject obj;
	public string objName;

	public enum eyesEnum {Left, Right, Up, Down, Closed}
	public eyesEnum eyes;

	public bool eyesEventPlaying = false;
	bool skipping = false;

	string eyesClipString;
	float eyesWeight = 1f;
	float crossFadeTime = .2f;
	float endCrossFadeTime = .2f;

	public override void Reload()
	{
		if (obj && obj.name != objName)
		{
			objName = obj.name;
		}
	}

	public override void Play()
	{
		eyesEventPlaying = true;
		skipping = false;

		// As with emotions, the eyes are on the plain character objects, not on the locomotion
		// wrappers.
		if (!obj)
		{
			if (objName == "EricaWithLocomotion")
			{
				obj = GameObject.Find("Erica");
			}
			else if (objName == "JohnWithLocomotion")
			{
				obj = GameObject.Find("John");
			}
		}
		if (!obj)
		{
			obj = GameObject.Find(objName);
		}
		if (!obj)
		{
			obj = GameObject.Find(objName + "WithLocomotion");
		}

		eyesClipString = null;
		if (obj && obj.animation.GetClip("Facial_Eyes" + eyes) != null)
		{
			eyesClipString = "Facial_Eyes" + eyes;
			obj.animation[eyesClipString].layer = 30;
			// ClampForever holds the pose until Stop blends it to zero.
			obj.animation[eyesClipString].wrapMode = WrapMode.ClampForever;
			obj.animation[eyesClipString].blendMode = AnimationBlendMode.Additive;
			obj.animation.Blend(eyesClipString, eyesWeight, crossFadeTime);
		}
		else
		{
			Debug.LogWarning(objName + " does not have a Facial_Eyes" + eyes + " clip loaded");
		}

		base.Play();
	}

	/// <summary>
	/// Stop runs before skipping is set, so this call still fades the eyes; later Stop calls from
	/// the sequence then do nothing.
	/// </summary>
	public void StopEarly()
	{
		Stop();
		skipping = true;
	}

	public override void Stop()
	{
		if (!skipping)
		{
			eyesEventPlaying = false;
			if (obj && eyesClipString != null)
			{
				obj.animation.Blend(eyesClipString, 0f, endCrossFadeTime);
			}
		}
		base.Stop();
	}
}
