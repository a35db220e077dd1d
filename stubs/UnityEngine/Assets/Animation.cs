// Stand-in for the Unity engine: legacy Animation with states whose time and weight run on game time.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Clamp = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}

	public enum AnimationBlendMode
	{
		Blend = 0,
		Additive = 1
	}

	/// <summary>
	/// Length is settable in this stub, unlike Unity, where AnimationClip.length is read-only and
	/// follows from the clip's curves.
	/// </summary>
	public sealed class AnimationClip : Object
	{
		public AnimationClip()
		{
			name = "";
		}

		public float length { get; set; }
	}

	[Serializable]
	public sealed class AnimationState
	{
		private bool playing;
		private float baseTime;
		private float clock;
		private float currentSpeed = 1f;
		private float currentWeight;
		private bool fading;
		private float fadeFrom;
		private float fadeTo;
		private float fadeStart;
		private float fadeLength;
		private bool stopAfterFade;

		internal AnimationState(AnimationClip clip, string name)
		{
			this.clip = clip;
			this.name = name;
			clock = Time.time;
		}

		public static implicit operator bool(AnimationState state)
		{
			return (object)state != null;
		}

		public AnimationClip clip { get; internal set; }

		public string name { get; set; }

		public int layer { get; set; }

		public AnimationBlendMode blendMode { get; set; }

		public WrapMode wrapMode { get; set; }

		public float length
		{
			get { return clip != null ? clip.length : 0f; }
		}

		public bool enabled
		{
			get
			{
				Sync();
				return playing;
			}
			set
			{
				Sync();
				playing = value;
			}
		}

		public float speed
		{
			get { return currentSpeed; }
			set
			{
				Sync();
				currentSpeed = value;
			}
		}

		public float time
		{
			get
			{
				Sync();
				return baseTime;
			}
			set
			{
				Sync();
				baseTime = value;
			}
		}

		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}

		public float weight
		{
			get
			{
				Sync();
				if (fading)
				{
					return fadeFrom + (fadeTo - fadeFrom) * (Time.time - fadeStart) / fadeLength;
				}
				return currentWeight;
			}
			set
			{
				Sync();
				fading = false;
				currentWeight = value;
			}
		}

		internal bool IsPlaying
		{
			get
			{
				Sync();
				return playing;
			}
		}

		internal void FadeTo(float target, float seconds, bool stop)
		{
			float from = weight;
			stopAfterFade = stop;
			if (seconds <= 0f)
			{
				fading = false;
				currentWeight = target;
				if (stop && target <= 0f)
				{
					Stop();
				}
				return;
			}
			fading = true;
			fadeFrom = from;
			fadeTo = target;
			fadeStart = Time.time;
			fadeLength = seconds;
		}

		internal void Stop()
		{
			Sync();
			playing = false;
			fading = false;
			baseTime = 0f;
		}

		private void Sync()
		{
			float now = Time.time;
			if (fading && now >= fadeStart + fadeLength)
			{
				fading = false;
				currentWeight = fadeTo;
				if (stopAfterFade && fadeTo <= 0f)
				{
					Advance(fadeStart + fadeLength);
					playing = false;
					baseTime = 0f;
				}
			}
			Advance(now);
		}

		private void Advance(float now)
		{
			if (playing && now > clock)
			{
				float t = baseTime + (now - clock) * currentSpeed;
				WrapMode mode = wrapMode != WrapMode.Default ? wrapMode : WrapMode.Once;
				if (mode == WrapMode.Once && (t >= length || t < 0f))
				{
					playing = false;
					t = 0f;
				}
				else if (mode == WrapMode.ClampForever && length > 0f && t > length)
				{
					t = length;
				}
				baseTime = t;
			}
			clock = now;
		}
	}

	/// <summary>
	/// This stub only tracks each state's time, weight and playing flag against Time.time; unlike
	/// Unity, it never samples clips onto the object's transforms.
	/// </summary>
	public class Animation : Behaviour, IEnumerable
	{
		private readonly List<AnimationState> states = new List<AnimationState>();

		public AnimationClip clip { get; set; }

		public AnimationState this[string name]
		{
			get
			{
				foreach (AnimationState state in states)
				{
					if (state.name == name)
					{
						return state;
					}
				}
				return null;
			}
		}

		public IEnumerator GetEnumerator()
		{
			return new List<AnimationState>(states).GetEnumerator();
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState state = this[newName];
			if (state != null)
			{
				state.clip = clip;
				return;
			}
			states.Add(new AnimationState(clip, newName));
		}

		public AnimationClip GetClip(string name)
		{
			AnimationState state = this[name];
			return state != null ? state.clip : null;
		}

		public bool IsPlaying(string name)
		{
			AnimationState state = this[name];
			return state != null && state.IsPlaying;
		}

		public bool Play(string animation)
		{
			AnimationState state = Find(animation);
			if (state == null)
			{
				return false;
			}
			foreach (AnimationState other in states)
			{
				if (other != state && other.layer == state.layer)
				{
					other.Stop();
				}
			}
			state.enabled = true;
			state.weight = 1f;
			return true;
		}

		public void CrossFade(string animation, float fadeLength)
		{
			AnimationState state = Find(animation);
			if (state == null)
			{
				return;
			}
			foreach (AnimationState other in states)
			{
				if (other != state && other.layer == state.layer && other.IsPlaying)
				{
					other.FadeTo(0f, fadeLength, true);
				}
			}
			if (!state.IsPlaying)
			{
				state.weight = 0f;
				state.enabled = true;
			}
			state.FadeTo(1f, fadeLength, false);
		}

		public void Blend(string animation, float targetWeight, float fadeLength)
		{
			AnimationState state = Find(animation);
			if (state == null)
			{
				return;
			}
			if (!state.IsPlaying)
			{
				state.weight = 0f;
				state.enabled = true;
			}
			state.FadeTo(targetWeight, fadeLength, false);
		}

		public void Stop(string name)
		{
			AnimationState state = this[name];
			if (state != null)
			{
				state.Stop();
			}
		}

		private AnimationState Find(string name)
		{
			AnimationState state = this[name];
			if (state == null)
			{
				Debug.LogError("The animation state " + name + " could not be played because it couldn't be found!");
			}
			return state;
		}
	}
}
