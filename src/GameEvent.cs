using System;
using UnityEngine;

/// <summary>
/// Base of every sequence event. The parent Sequence calls Play, Pause, Stop, Rewind and Scrub;
/// time is the event's own playhead. UpdateState runs once a frame from Play until Stop or
/// Rewind, also while paused, so an event can resume its paused sequence.
/// </summary>
public class GameEvent : MonoBehaviour
{
	public TimeSpan duration;

	protected TimeSpan time;
	protected bool isPlaying;
	protected bool isPaused;

	private DateTime startTime;

	public virtual void Play()
	{
		// A paused event resumes where it stopped; otherwise it starts from zero.
		if (!isPaused)
		{
			time = TimeSpan.Zero;
		}
		startTime = DateTime.Now - time;
		isPlaying = true;
		isPaused = false;
	}

	public virtual void Pause()
	{
		isPlaying = false;
		isPaused = true;
	}

	public virtual void Stop()
	{
		isPlaying = false;
		isPaused = false;
	}

	/// <summary>
	/// A running event is stopped first, so its effects end before it goes back to zero.
	/// </summary>
	public virtual void Rewind()
	{
		if (isPlaying || isPaused)
		{
			Stop();
		}
		isPlaying = false;
		isPaused = false;
		time = TimeSpan.Zero;
	}

	public virtual void Reload()
	{
	}

	public virtual void UpdateState()
	{
	}

	public virtual void Scrub(TimeSpan t)
	{
		time = t;
		startTime = DateTime.Now - t;
	}

	// Subclasses declare their own Start, Update and OnGUI, so the state loop runs in LateUpdate.
	protected void LateUpdate()
	{
		if (isPlaying)
		{
			time = DateTime.Now - startTime;
		}
		if (isPlaying || isPaused)
		{
			UpdateState();
		}
	}
}
