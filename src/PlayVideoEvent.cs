/*
 * Plays a video through a MobileMovieTexture component on a chosen object, with its audio, and
 * pauses the scene's music tracks. Play records which of the five tracks were playing before
 * pausing them, and Stop resumes only those. A left mouse click in OnGUI skips the video by
 * stopping this event and its parent Sequence. movieAudio is put on the object's AudioSource only
 * when it has no clip, and Stop clears that clip again.
 */
using UnityEngine;
using Melnoro.LogicManager;

public class PlayVideoEvent : GameEvent
{
	public bool muteEvent;
	public GameObject obj;
	public string objName;
	public MovieTexture movie;
	public string movieName;
	public AudioClip movieAudio;
	private AudioClip tempClip; 
	public bool stopSceneMusic = true;
	public bool restartMusicOnEnd = true;
	public bool videoSkippable = true;
	/// <summary>
	/// Set when Play put movieAudio on the object's AudioSource, so Stop knows to clear that clip.
	/// </summary>
	private bool resetAudio;
	private bool playingVideo;
	
	/// <summary>
	/// These record which music tracks Play paused, so Stop resumes only those.
	/// </summary>
	bool mainTrackPlaying;
	bool extraTrack1Playing;
	bool extraTrack2Playing;
	bool extraTrack3Playing;
	bool extraTrack4Playing;
	
	
	public override void Reload()
	{	
		if( obj && obj.name != null && obj.name != objName) 
		{
			objName = obj.name;
		}
		
		if(movie && movieName != movie.name) {
			movieName = movie.name;
		}
	}
	
	public void Start() {
		if(!muteEvent && !obj){
			obj = GameObject.Find(objName);
		}
	}
	
	public override void Play()
	{
		if(!muteEvent) {
			playingVideo = true;
			
			if(obj) {
				// With no movie assigned, this event and its parent sequence stop at once, and
				// base.Play is skipped.
				if(!movie) {
					Stop();
					transform.parent.GetComponent<Sequence>().Stop();	
					return;
				}
				
				// The movie is found by a path made from its name plus the .ogv extension, so
				// "Intro" becomes "Intro.ogv".
				obj.GetComponent<MobileMovieTexture>().Path = movieName + ".ogv";
				obj.GetComponent<MobileMovieTexture>().Play();
				
				if(obj.GetComponent<AudioSource>().clip != null) {
					obj.audio.Play();
				} else {
					resetAudio=true;
					obj.GetComponent<AudioSource>().clip = movieAudio;
					obj.audio.Play();
				}
			} else {
				Debug.LogWarning("The play video event in sequence: " + transform.parent.name + " doesn't have an object assigned");
			}
			
			
			if(stopSceneMusic) {
				// The track objects are looked up only when an object named MusicGroup exists. All
				// five names must then be found, because each lookup is used without a null check.
				if(GameObject.Find("MusicGroup") != null) {
					if(GameObject.Find("MainTrack").audio.clip != null){
						if(GameObject.Find("MainTrack").audio.isPlaying) {
							mainTrackPlaying = true;
							GameObject.Find("MainTrack").audio.Pause();
						}
					}
					if(GameObject.Find("AddTrack1").audio.clip != null){
						if(GameObject.Find("AddTrack1").audio.isPlaying) {
							extraTrack1Playing = true;
							GameObject.Find("AddTrack1").audio.Pause();
						}
					}
					if(GameObject.Find("AddTrack2").audio.clip != null){
						if(GameObject.Find("AddTrack2").audio.isPlaying) {
							extraTrack2Playing = true;
							GameObject.Find("AddTrack2").audio.Pause();
						}
					}
					if(GameObject.Find("AddTrack3").audio.clip != null){
						if(GameObject.Find("AddTrack3").audio.isPlaying) {
							extraTrack3Playing = true;
							GameObject.Find("AddTrack3").audio.Pause();
						}
					}
					if(GameObject.Find("AddTrack4").audio.clip != null){
						if(GameObject.Find("AddTrack4").audio.isPlaying) {
							extraTrack4Playing = true;
							GameObject.Find("AddTrack4").audio.Pause();
						}
					}
				}
			}
		}
		
		base.Play();
	}
	
	
	public void OnGUI() {
		
		
		// This check runs on every GUI event; playingVideo limits it to the time between Play and
		// Stop.
		if(videoSkippable && PosGuiLayers.IsLeftMouseUp(true) && playingVideo) {
			Stop();
			
			if(obj && obj.GetComponent<AudioSource>().clip != null) {
					obj.audio.Stop();
			}
			
			Melnoro.LogicManager.LogicManager.InterfaceManager.Caption.Hide();

			transform.parent.GetComponent<Sequence>().Stop();	
		}
	}
	
	public override void Stop()
	{
		if(!muteEvent) {
			playingVideo = false;
			if(obj) {
				obj.GetComponent<MobileMovieTexture>().Stop();
			}
			if(resetAudio) {
				obj.GetComponent<AudioSource>().clip = null;
			}
			if(stopSceneMusic) {
				if(GameObject.Find("MusicGroup") != null) {
					// The flags are reset once the tracks are resumed, so a later stop only resumes
					// tracks that its own play paused.
					if(GameObject.Find("MainTrack").audio.clip != null && mainTrackPlaying){
							GameObject.Find("MainTrack").audio.Play();
					}
					if(GameObject.Find("AddTrack1").audio.clip != null && extraTrack1Playing){
							GameObject.Find("AddTrack1").audio.Play();
					}
					if(GameObject.Find("AddTrack2").audio.clip != null && extraTrack2Playing){
							GameObject.Find("AddTrack2").audio.Play();
					}
					if(GameObject.Find("AddTrack3").audio.clip != null && extraTrack3Playing){
							GameObject.Find("AddTrack3").audio.Play();
					}
					if(GameObject.Find("AddTrack4").audio.clip != null && extraTrack4Playing){
							GameObject.Find("AddTrack4").audio.Play();
					}
					mainTrackPlaying = extraTrack1Playing = extraTrack2Playing = extraTrack3Playing = extraTrack4Playing = false;
				}
			}
		}
		
		base.Stop();
	}
}
