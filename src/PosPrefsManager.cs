/*
 * Stores player settings in PlayerPrefs under fixed keys and applies some of them as they are set.
 * Display settings also go to QualitySettings, a language change reloads the translation
 * dictionary, and the combined volume getters multiply several stored levels together.
 */
using UnityEngine;

public class PosPrefsManager
{
	private static string gameplayHintsKey = "Gameplay_Hints";
	private static string gameplaySubtitlesKey= "Gameplay_Subtitles";
	private static string gameplayTutorialsKey = "Gameplay_Tutorials";
	private static string gameplayLanguageKey = "Gameplay_Language";
	private static string audioMasterKey = "Audio_Master";
	private static string audioMusicKey = "Audio_Music";
	private static string audioSFXKey = "Audio_SFX";
	private static string audioVoicesKey = "Audio_Voices";
	private static string displayAAKey = "Display_AA";
	private static string displayVSyncKey = "Display_VSync";
	private static string serialKey = "Serial";

	public static void LoadAtStartup()
	{
		// Reapplies the stored display values to QualitySettings and loads the dictionary for the
		// stored language.
		SetDisplayAA(GetDisplayAA());
		SetDisplayVSync(GetDisplayVSync());
		PosTranslator.Refresh();
	}

	public static bool GetGameplayHints()
	{
		// Booleans are stored as 1 or 0 and default to enabled when no value is stored.
		return (PlayerPrefs.GetInt(gameplayHintsKey, 1) == 1);
	}
	
	public static void SetGameplayHints(bool enabled)
	{
		PlayerPrefs.SetInt(gameplayHintsKey, enabled ? 1 : 0);
	}

	public static bool GetGameplaySubtitles()
	{
		return (PlayerPrefs.GetInt(gameplaySubtitlesKey, 1) == 1);
	}
	
	public static void SetGameplaySubtitles(bool enabled)
	{
		PlayerPrefs.SetInt(gameplaySubtitlesKey, enabled ? 1 : 0);
	}

	public static bool GetGameplayTutorials()
	{
		return (PlayerPrefs.GetInt(gameplayTutorialsKey, 1) == 1);
	}
	
	public static void SetGameplayTutorials(bool enabled)
	{
		PlayerPrefs.SetInt(gameplayTutorialsKey, enabled ? 1 : 0);
	}

	public static string GetGameplayLanguage()
	{
		// Defaults to "eng" when no language has been stored.
		return PlayerPrefs.GetString(gameplayLanguageKey, "eng");
	}
	
	public static void SetGameplayLanguage(string language)
	{
		PlayerPrefs.SetString(gameplayLanguageKey, language);
		// Reloads the dictionary at once so text lookups switch to the new language.
		PosTranslator.Refresh();
	}

	public static float GetAudioMaster()
	{
		return PlayerPrefs.GetFloat(audioMasterKey, 1.0f);
	}
	
	public static void SetAudioMaster(float level)
	{
		PlayerPrefs.SetFloat(audioMasterKey, level);
	}

	public static float GetAudioMusic()
	{
		return PlayerPrefs.GetFloat(audioMusicKey, 1.0f);
	}
	
	public static void SetAudioMusic(float level)
	{
		PlayerPrefs.SetFloat(audioMusicKey, level);
	}

	public static float GetAudioSFX()
	{
		return PlayerPrefs.GetFloat(audioSFXKey, 1.0f);
	}
	
	public static void SetAudioSFX(float level)
	{
		PlayerPrefs.SetFloat(audioSFXKey, level);
	}

	public static float GetAudioVoices()
	{
		return PlayerPrefs.GetFloat(audioVoicesKey, 1.0f);
	}
	
	public static void SetAudioVoices(float level)
	{
		PlayerPrefs.SetFloat(audioVoicesKey, level);
	}

	public static int GetDisplayAA()
	{
		// With nothing stored, the current quality setting is the default, so reading it changes
		// nothing.
		return PlayerPrefs.GetInt(displayAAKey, QualitySettings.antiAliasing);
	}
	
	public static void SetDisplayAA(int number)
	{
		PlayerPrefs.SetInt(displayAAKey, number);
		QualitySettings.antiAliasing = number;
	}

	public static bool GetDisplayVSync()
	{
		// Only 1 reads as on, so a stored or default vSyncCount of 2 returns false.
		return (PlayerPrefs.GetInt(displayVSyncKey, QualitySettings.vSyncCount) == 1);
	}
	
	public static void SetDisplayVSync(bool enabled)
	{
		PlayerPrefs.SetInt(displayVSyncKey, enabled ? 1 : 0);
		QualitySettings.vSyncCount = enabled ? 1 : 0;
	}

	public static float GetFullMusicVolume()
	{
		// Product of the levels, e.g. master 0.8, music 0.5, multiplier 1 gives 0.4.
		return GetAudioMaster() * GetAudioMusic() * PosGuiLayers.AudioMultiplier;
	}

	public static float GetFullSFXVolume()
	{
		return GetAudioMaster() * GetAudioSFX() * PosGuiLayers.AudioMultiplier;
	}

	public static float GetFullVoicesVolume()
	{
		// Unlike music and effects, voices ignore PosGuiLayers.AudioMultiplier.
		return GetAudioMaster() * GetAudioVoices();
	}

	public static string GetSerial()
	{
		return PlayerPrefs.GetString(serialKey, string.Empty);
	}
	
	public static void SetSerial(string serial)
	{
		PlayerPrefs.SetString(serialKey, serial);
	}
}
