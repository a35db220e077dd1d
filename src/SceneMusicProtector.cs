using UnityEngine;

/// <summary>
/// Keeps the music object it is on playing across level loads. A second protector arriving with a
/// later level is removed, so the music already playing goes on until DestroyMusic.
/// </summary>
public class SceneMusicProtector : MonoBehaviour
{
	public static SceneMusicProtector Instance { get; private set; }

	void Awake()
	{
		if (Instance != null && Instance != this)
		{
			Destroy(gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public void DestroyMusic()
	{
		if (Instance == this)
		{
			Instance = null;
		}
		Destroy(gameObject);
	}
}
