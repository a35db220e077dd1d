using UnityEngine;

/// <summary>
/// Loads the named level when the event plays.
/// </summary>
public class LoadLevelEvent : GameEvent
{
	public string levelName;

	public override void Play()
	{
		if (levelName != null && levelName.Length > 0)
		{
			Debug.Log("Loading level " + levelName + " from event " + gameObject.name);
			Application.LoadLevel(levelName);
		}
		else
		{
			Debug.LogWarning("LoadLevelEvent " + gameObject.name + " has no level name");
		}

		base.Play();
	}
}
