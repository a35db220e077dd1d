using UnityEngine;

/// <summary>
/// Sets the volume of the AudioSource beside it every frame: the source's own level times the
/// player's music volume for the tracks under "MusicGroup", else the sound volume (both with the
/// dialogue ducking, PosGuiLayers.AudioMultiplier), and FadeMultiplier, or silence while muted.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class VolumeSetter : MonoBehaviour
{
	public float FadeMultiplier = 1.0f;
	public bool Mute;

	private AudioSource source;
	private float baseVolume;

	void Update()
	{
		// The source's level is taken once, the first time it is found.
		if (source == null)
		{
			source = GetComponent<AudioSource>();
			if (source == null)
			{
				return;
			}
			baseVolume = source.volume;
		}

		if (Mute)
		{
			source.volume = 0.0f;
		}
		else
		{
			bool music = transform.parent != null && transform.parent.name == "MusicGroup";
			source.volume = baseVolume * (music ? PosPrefsManager.GetFullMusicVolume() : PosPrefsManager.GetFullSFXVolume()) * FadeMultiplier;
		}
	}
}
