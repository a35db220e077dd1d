using UnityEngine;

/// <summary>
/// Fades a GUI layer in and out over a fixed time. Draw the layer only when SetupAlpha returns
/// true, and call ResetAlpha when it is drawn.
/// </summary>
public class Fader
{
	private float seconds;
	private bool showing;
	private float fromAlpha;
	private float changeTime;
	private Color savedColor;

	public Fader(float seconds)
	{
		this.seconds = seconds;
	}

	/// <summary>
	/// True while fading out and once hidden.
	/// </summary>
	public bool Hiding
	{
		get { return !showing; }
	}

	public void Show()
	{
		Change(true);
	}

	public void Hide()
	{
		Change(false);
	}

	private void Change(bool show)
	{
		if (showing == show)
		{
			return;
		}
		// A fade that turns midway starts from the alpha reached so far.
		fromAlpha = Alpha;
		changeTime = Time.realtimeSinceStartup;
		showing = show;
	}

	private float Alpha
	{
		get
		{
			if (seconds <= 0f)
			{
				return showing ? 1f : 0f;
			}
			float step = (Time.realtimeSinceStartup - changeTime) / seconds;
			return Mathf.Clamp01(showing ? fromAlpha + step : fromAlpha - step);
		}
	}

	/// <summary>
	/// Returns false when fully hidden. Otherwise GUI.color takes the current alpha until
	/// ResetAlpha.
	/// </summary>
	public bool SetupAlpha()
	{
		float alpha = Alpha;
		if (alpha <= 0f)
		{
			return false;
		}
		savedColor = GUI.color;
		GUI.color = new Color(savedColor.r, savedColor.g, savedColor.b, savedColor.a * alpha);
		return true;
	}

	public void ResetAlpha()
	{
		GUI.color = savedColor;
	}
}
