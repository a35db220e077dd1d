// Stand-in for the third-party MobileMovieTexture player: holds the movie file path and starts and stops playback (nothing is decoded).
using UnityEngine;

public class MobileMovieTexture : MonoBehaviour
{
	public string Path;

	public void Play()
	{
		Debug.Log("MobileMovieTexture: playing " + Path);
	}

	public void Stop()
	{
		Debug.Log("MobileMovieTexture: stopped " + Path);
	}
}
