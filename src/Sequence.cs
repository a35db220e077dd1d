/*
 * Keeps a timeline of GameEvent objects, each wrapped in a TimedEvent that holds its start time,
 * duration and track index, and keeps the list sorted by start time. The authoring methods load an
 * event prefab from Resources under "Events/", configure it, parent it to this object and pass it
 * to InsertEvent, which re-sorts the list and grows the total duration. At playback, Play anchors
 * startTime to the wall clock, and each Update derives the current time from it. Update ends
 * finished active events and starts the event at the nextEvent cursor. Scrub moves that cursor
 * forward, starting events, or back, rewinding them, then rebuilds the active list. Stop scrubs
 * back to zero, releases the GUI busy counter and fires the end callback once.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Melnoro;
using Melnoro.Sequence;
using Melnoro.Utilities;

// Runs in edit mode so that sequences can also be played outside play mode.
[ExecuteInEditMode()]

public class Sequence : MonoBehaviour, ISequence
{
	
/// <summary>
/// Keep the busy icon+blocking interaction layer open
/// </summary>
	public bool keepBusy;
	
	/// <summary>
	/// Is this sequence playing in the background. Used to start idle sequences.
	/// </summary>
	public bool isBackgroundSequence;

    public bool stoppedEarly;
	
	/// <summary>
	/// Records whether Play raised the shared busy counter, so that Stop lowers it exactly once per
	/// play cycle.
	/// </summary>
	private bool busyCounterIncreased = false;

    /// <summary>
    /// The identifier is serialized as raw bytes and converted by PosUUID through the
    /// SequenceIdentifier property.
    /// </summary>
    [SerializeField]
    protected byte[] sequenceIdentifierData;

    private bool isPlaying = false;
	private bool isPaused = false;
	/// <summary>
	/// Wall-clock instant that corresponds to time zero; Update computes the current time as
	/// DateTime.Now minus this value.
	/// </summary>
	private DateTime startTime;
    private System.TimeSpan time;
    /// <summary>
    /// The duration only grows through InsertEvent, EditEvent and MergeSequence, but the setter can
    /// assign any value.
    /// </summary>
    private System.TimeSpan duration;

    public List<TimedEvent> events = new List<TimedEvent>();
	/// <summary>
	/// Holds copies of the TimedEvents that are running now, sorted by end time so that
	/// DeactivateEvents only needs to inspect the head.
	/// </summary>
	private List<TimedEvent> activeEvents = new List<TimedEvent>();
	/// <summary>
	/// Index into events of the first event not yet started; every event before it has been played
	/// or scrubbed past.
	/// </summary>
	private int nextEvent = 0;

	/// <summary>
	/// Holds Track entries, and a TimedEvent's track field indexes into this list.
	/// </summary>
	public System.Collections.ArrayList tracks = new System.Collections.ArrayList();

	private Component other;

	protected SequenceEnded stopDelegate;

    public Guid SequenceIdentifier
    {
        get
        {
            return PosUUID.UuidFromBytes(sequenceIdentifierData);
        }
        set
        {
            sequenceIdentifierData = PosUUID.UuidToBytes(value);
        }
    }
	
	public bool IsPlaying
	{
		get { return isPlaying; }
	}
	
	public bool IsPaused
	{
		get { return isPaused; }
	}
	
	public TimeSpan CurrentTime
	{ get { return time; } }
	
	public TimeSpan Duration
	{
		get { return duration; }
		set { duration = value; }
	}

	/// <summary>
	/// Replaces only the time field; startTime and nextEvent are left alone, so while playing the
	/// next Update overwrites it from the clock.
	/// </summary>
	public void SetTime(System.TimeSpan t)
	{
		time = t;
	}
	
	public TimeSpan LastEventTime
	{
		get
		{
			// Takes the event with the latest start, which need not be the one ending last; an
			// empty events list makes the index -1, which throws.
			TimedEvent lastEvent = events[events.Count - 1];
			return (lastEvent.time + lastEvent.id.GetComponent<GameEvent>().duration);
		}
	}
	
	/// <summary>
	/// Returns the start time of the first entry whose GameEvent is e, or the current playhead time
	/// when none matches.
	/// </summary>
	public TimeSpan CurrentEventTime(GameEvent e)
	{
		foreach (TimedEvent te in events)
		{
			if (te.id.GetComponent<GameEvent>() == e)
			{
				return te.time;
			}
		}
		
		return time;
	}
	
	/// <summary>
	/// Comparison delegate for sorting sequences by GameObject name, using string.CompareTo's
	/// culture-sensitive ordering.
	/// </summary>
	public static int CompareSequences(Sequence s1, Sequence s2)
    {
		return s1.name.CompareTo(s2.name);
    }
	
	/// <summary>
	/// Ordering uses only the start time, which is what events.Sort relies on. Equality uses only
	/// the GameObject, so a copy made by ActivateEvent matches its original in List.Contains and
	/// List.Remove.
	/// </summary>
	public class TimedEvent : IEvent, IComparable<TimedEvent>, IEquatable<TimedEvent>
	{
		public GameObject id;
		public TimeSpan time;
		public TimeSpan timeDuration;
		public int track;
		
		public TimedEvent(GameObject eventId, TimeSpan eventTime, TimeSpan eventTimeDuration, int eventTrack)
		{
			id = eventId;
			time = eventTime;
			timeDuration = eventTimeDuration;
			track = eventTrack;
		}
		
		public int CompareTo(TimedEvent other)
		{
			return TimeSpan.Compare(time, other.time);
		}

		public bool Equals(TimedEvent other)
		{
			return id == other.id;
		}
	}

	/// <summary>
	/// A named lane for events; new tracks start active.
	/// </summary>
	public class Track
	{
		public string name;
		public bool isActive;
		
		public Track(string name)
		{
			this.name = name;
			isActive = true;
		}
	}
	
	/// <summary>
	/// A start or stop marker that orders by time alone.
	/// </summary>
	public class Cuepoint : System.IComparable<Cuepoint>
	{
		public enum CuepointType
		{
			EventStart,
			EventStop
		}
		
		public CuepointType type;
		public TimeSpan time;
		
		public Cuepoint(CuepointType eventType, TimeSpan eventTime)
		{
			type = eventType;
			time = eventTime;
		}
		
		public int CompareTo(Cuepoint other)
		{
			return TimeSpan.Compare(time, other.time);
		}
	}
	
	public int Count
	{
		get
		{
			return events.Count;
		}
	}
	
	/// <summary>
	/// Builds a new GameObject with a Sequence and a GetData component under the shared "Sequence
	/// Group" parent, creating that parent if none is found. It names numTracks tracks starting at
	/// 1, so 3 gives "Track 1" to "Track 3".
	/// </summary>
	public static Sequence AddSequence(string name, int numTracks, TimeSpan duration)
	{
		GameObject sequence = new GameObject(name);
		
		if(GameObject.Find("Sequence Group")!=null)
		{
			sequence.transform.parent = GameObject.Find("Sequence Group").transform;
		}
		else
		{
			GameObject sequenceGroup = new GameObject("Sequence Group");
			sequence.transform.parent = sequenceGroup.transform;
		}
		
		Sequence s = sequence.AddComponent("Sequence") as Sequence;
		sequence.AddComponent("GetData");
		for (int i=1; i<=numTracks; i++)
		{
			s.tracks.Add(new Track(string.Format("Track {0}",i)));
		}
		s.duration = duration;
		return s;
	}
	
	public void MergeSequence(Sequence s, bool appendEvents)
	{
		// Asks the other sequence to reload before its tracks and events are read.
		s.SendMessage("Reload");
		
		// The other sequence's track indices are shifted past the existing ones. With 2 tracks
		// here, its tracks 0 and 1 become 2 and 3.
		int tracksOffset = tracks.Count;
		
		TimeSpan offset;
		if ( appendEvents )
		{
			// When appending, the other sequence's events are offset to begin where this
			// sequence's last-starting event ends.
			offset = LastEventTime;
		}
		else
		{
			offset = TimeSpan.Zero;
		}
		
		foreach ( Track t in s.tracks )
		{
			tracks.Add(t);
		}
		
		foreach ( TimedEvent e in s.events )
		{
			e.time = e.time + offset;
			e.track = e.track + tracksOffset;
			events.Add(e);
			// The event objects are moved under this transform, so they survive the destruction of
			// the other Sequence component below.
			e.id.transform.parent = this.transform;
		}
		
		duration += s.Duration;
		
		// Destroys only the other Sequence component; its GameObject stays.
		UnityEngine.Object.DestroyImmediate(s);
	}
	
	public void AddTrack(string name)
	{
		tracks.Add(new Track(name));
	}
	
	/// <summary>
	/// Events on the inserted index or later move down one lane. Inserting at 1 moves an event on
	/// track 1 to track 2 and leaves track 0 alone.
	/// </summary>
	public void InsertTrack(int trackIndex, string name)
	{
		tracks.Insert(trackIndex, new Track(name));
		foreach ( TimedEvent te in events )
		{
			if ( te.track >= trackIndex  )
			{
				te.track++;
			}
		}
	}
	
	public void RemoveTrack(int trackIndex)
	{
		tracks.RemoveAt(trackIndex);
		// The index advances only when nothing is removed, because RemoveEvent shrinks the list
		// and shifts the next event into slot i.
		for (int i=0; i < events.Count; )
		{
			TimedEvent te = events[i];
			if ( te.track == trackIndex )
			{
				// Events on the removed track are destroyed along with their GameObjects.
				RemoveEvent(te);
			}
			else
			{
				if ( te.track > trackIndex )
				{
					// Events on later tracks shift up one lane to match the shortened list.
					te.track--;
				}
				i++;
			}
		}
	}
	
	/// <summary>
	/// Every Add*Event method follows this pattern. It instantiates the prefab at "Events/" plus
	/// the type name and names the instance. The switch fills in type-specific fields only when
	/// eventType equals the expected prefab name; any other type yields a plain event. The method
	/// then parents the event, sets its duration and inserts it.
	/// </summary>
	public TimedEvent AddCamEvent(int trackIndex, string eventType, string eventName, TimeSpan eventTime, TimeSpan eventDuration, UnityEngine.Object cam)
	{
		GameObject gameEvent = Instantiate(Resources.Load("Events/" + eventType)) as GameObject;
		gameEvent.name = eventName;
		
		switch ( eventType )
		{
		case "SwitchCameraEvent":
			gameEvent.GetComponent<SwitchCameraEvent>().SetCamera = (Camera)cam;
			break;
		}
		
		gameEvent.GetComponent<GameEvent>().transform.parent = this.transform;
		gameEvent.GetComponent<GameEvent>().duration = eventDuration;
		return InsertEvent(gameEvent, trackIndex, eventTime, eventDuration);
	}
	
	public TimedEvent AddExtraCamEvent(int trackIndex, string eventType, string eventName, TimeSpan eventTime, TimeSpan eventDuration, UnityEngine.Object cam, int disable)
	{
		GameObject gameEvent = Instantiate(Resources.Load("Events/" + eventType)) as GameObject;
		gameEvent.name = eventName;
		
		switch ( eventType )
		{
		case "ExtraCameraEvent":
			gameEvent.GetComponent<ExtraCameraEvent>().extraCamera = (Camera) cam;
			gameEvent.GetComponent<ExtraCameraEvent>().extraCameraName = cam.name;
			
			// Any nonzero value for disable makes the extra camera switch off when the event ends.
			if (disable == 0)
			{
				gameEvent.GetComponent<ExtraCameraEvent>().disableAtEnd = false;
			}
			else
			{
				gameEvent.GetComponent<ExtraCameraEvent>().disableAtEnd = true;
			}
			break;
		}
		
		gameEvent.GetComponent<GameEvent>().transform.parent = this.transform;
		gameEvent.GetComponent<GameEvent>().duration = eventDuration;
		return InsertEvent(gameEvent, trackIndex, eventTime, eventDuration);
	}
	
	public TimedEvent AddAnimEvent(int trackIndex, string eventType, string eventName, TimeSpan eventTime, TimeSpan eventDuration, UnityEngine.Object animObj, AnimationState anAnimState, WrapMode aWrap, int additive)
	{
		GameObject gameEvent = Instantiate(Resources.Load("Events/" + eventType)) as GameObject;
		gameEvent.name = eventName;
		
		switch ( eventType )
		{
		case "AnimEvent":
			gameEvent.GetComponent<AnimEvent>().animationClip = anAnimState.clip;
			gameEvent.GetComponent<AnimEvent>().obj = (GameObject) animObj;
			gameEvent.GetComponent<AnimEvent>().objName = animObj.name;
			gameEvent.GetComponent<AnimEvent>().SetAdditive(additive);
			gameEvent.GetComponent<AnimEvent>().animationWrapMode = aWrap;
			break;
		}
		
		gameEvent.GetComponent<GameEvent>().transform.parent = this.transform;
		gameEvent.GetComponent<GameEvent>().duration = eventDuration;
		return InsertEvent(gameEvent, trackIndex, eventTime, eventDuration);
	}
	
	public TimedEvent AddLoadLevelEvent(int trackIndex, string eventType, string eventName, TimeSpan eventTime, TimeSpan eventDuration, string levelName)
	{
		GameObject gameEvent = Instantiate(Resources.Load("Events/" + eventType)) as GameObject;
		gameEvent.name = eventName;
		
		switch ( eventType )
		{
		case "LoadLevelEvent":
			gameEvent.GetComponent<LoadLevelEvent>().levelName = levelName;
			break;
		}
		
		gameEvent.GetComponent<GameEvent>().transform.parent = this.transform;
		gameEvent.GetComponent<GameEvent>().duration = eventDuration;
		return InsertEvent(gameEvent, trackIndex, eventTime, eventDuration);
	}
	
	public TimedEvent AddPlayOtherSequenceEvent(int trackIndex, string eventType, string eventName, TimeSpan eventTime, TimeSpan eventDuration, GameObject seqObject)
	{
		GameObject gameEvent = Instantiate(Resources.Load("Events/" + eventType)) as GameObject;
		gameEvent.name = eventName;
		
		switch ( eventType )
		{
		case "PlayOtherSequenceEvent":
			gameEvent.GetComponent<PlayOtherSequenceEvent>().sequenceToPlay = seqObject;
			gameEvent.GetComponent<PlayOtherSequenceEvent>().sequenceName = seqObject.name;
			break;
		}
		
		gameEvent.GetComponent<GameEvent>().transform.parent = this.transform;
		gameEvent.GetComponent<GameEvent>().duration = eventDuration;
		return InsertEvent(gameEvent, trackIndex, eventTime, eventDuration);
	}
	
	public TimedEvent AddAudioFadeEvent(int trackIndex, string eventType, string eventName, TimeSpan eventTime, TimeSpan eventDuration, GameObject audioObject, int fadeInOut)
	{
		GameObject gameEvent = Instantiate(Resources.Load("Events/" + eventType)) as GameObject;
		gameEvent.name = eventName;
		
		switch ( eventType )
		{
		case "AudioFadeEvent":
			gameEvent.GetComponent<AudioFadeEvent>().audioObject = audioObject;
			gameEvent.GetComponent<AudioFadeEvent>().audioObjectName = audioObject.name;
			// A value of 0 sets fadeOut and 1 sets fadeIn; any other value sets neither flag.
			if (fadeInOut == 0)
			{
				gameEvent.GetComponent<AudioFadeEvent>().fadeOut = true;
			}
			else if (fadeInOut == 1)
			{
				gameEvent.GetComponent<AudioFadeEvent>().fadeIn = true;
			}
			break;
		}
		
		gameEvent.GetComponent<GameEvent>().transform.parent = this.transform;
		gameEvent.GetComponent<GameEvent>().duration = eventDuration;
		return InsertEvent(gameEvent, trackIndex, eventTime, eventDuration);
	}
	
	public TimedEvent AddAudioStartStopEvent(int trackIndex, string eventType, string eventName, TimeSpan eventTime, TimeSpan eventDuration, GameObject audioObject, int startStopAudio)
	{
		GameObject gameEvent = Instantiate(Resources.Load("Events/" + eventType)) as GameObject;
		gameEvent.name = eventName;
		
		switch ( eventType )
		{
		case "AudioStartStopEvent":
			gameEvent.GetComponent<AudioStartStopEvent>().audioObject = audioObject;
			gameEvent.GetComponent<AudioStartStopEvent>().audioObjectName = audioObject.name;
			// A value of 0 sets stopAudio and 1 sets startAudio; any other value leaves both
			// unset.
			if (startStopAudio == 0)
			{
				gameEvent.GetComponent<AudioStartStopEvent>().stopAudio = true;
			}
			else if (startStopAudio == 1)
			{
				gameEvent.GetComponent<AudioStartStopEvent>().startAudio = true;
			}
			break;
		}
		
		gameEvent.GetComponent<GameEvent>().transform.parent = this.transform;
		gameEvent.GetComponent<GameEvent>().duration = eventDuration;
		return InsertEvent(gameEvent, trackIndex, eventTime, eventDuration);
	}
	
	public TimedEvent AddWalkEvent(int trackIndex, string eventType, string eventName, TimeSpan eventTime, TimeSpan eventDuration, GameObject walkObject, GameObject markerObject)
	{
		GameObject gameEvent = Instantiate(Resources.Load("Events/" + eventType)) as GameObject;
		gameEvent.name = eventName;
		
		switch ( eventType )
		{
		case "WalkEvent":
			gameEvent.GetComponent<WalkEvent>().obj = walkObject;
			gameEvent.GetComponent<WalkEvent>().objName = walkObject.name;
			gameEvent.GetComponent<WalkEvent>().destination = markerObject;
			gameEvent.GetComponent<WalkEvent>().destinationName = markerObject.name;
			break;
		}
		
		gameEvent.GetComponent<GameEvent>().transform.parent = this.transform;
		gameEvent.GetComponent<GameEvent>().duration = eventDuration;
		return InsertEvent(gameEvent, trackIndex, eventTime, eventDuration);
	}
	
	public TimedEvent AddAutoWalkEvent(int trackIndex, string eventType, string eventName, TimeSpan eventTime, TimeSpan eventDuration, GameObject walkObject, GameObject markerObject)
	{
		GameObject gameEvent = Instantiate(Resources.Load("Events/" + eventType)) as GameObject;
		gameEvent.name = eventName;
		
		switch ( eventType )
		{
		case "AutoWalkEvent":
			gameEvent.GetComponent<AutoWalkEvent>().obj = walkObject;
			gameEvent.GetComponent<AutoWalkEvent>().objName = walkObject.name;
			gameEvent.GetComponent<AutoWalkEvent>().destination = markerObject;
			gameEvent.GetComponent<AutoWalkEvent>().destinationName = markerObject.name;
			break;
		}
		
		gameEvent.GetComponent<GameEvent>().transform.parent = this.transform;
		gameEvent.GetComponent<GameEvent>().duration = eventDuration;
		return InsertEvent(gameEvent, trackIndex, eventTime, eventDuration);
	}
	
	public TimedEvent AddBlinkEvent(int trackIndex, string eventType, string eventName, TimeSpan eventTime, TimeSpan eventDuration, GameObject blinkObject)
	{
		GameObject gameEvent = Instantiate(Resources.Load("Events/" + eventType)) as GameObject;
		gameEvent.name = eventName;
		
		switch ( eventType )
		{
		case "BlinkEvent":
			gameEvent.GetComponent<BlinkEvent>().obj = blinkObject;
			gameEvent.GetComponent<BlinkEvent>().objName = blinkObject.name;
			break;
		}
		
		gameEvent.GetComponent<GameEvent>().transform.parent = this.transform;
		gameEvent.GetComponent<GameEvent>().duration = eventDuration;
		return InsertEvent(gameEvent, trackIndex, eventTime, eventDuration);
	}
	
	public TimedEvent AddTeleportEvent(int trackIndex, string eventType, string eventName, TimeSpan eventTime, TimeSpan eventDuration, GameObject telObject, GameObject markerObject)
	{
		GameObject gameEvent = Instantiate(Resources.Load("Events/" + eventType)) as GameObject;
		gameEvent.name = eventName;
		
		switch ( eventType )
		{
		case "TeleportEvent":
			gameEvent.GetComponent<TeleportEvent>().obj = telObject;
			gameEvent.GetComponent<TeleportEvent>().objName = telObject.name;
			gameEvent.GetComponent<TeleportEvent>().teleportMarker = markerObject;
			gameEvent.GetComponent<TeleportEvent>().teleportMarkerName = markerObject.name;
			break;
		}
		
		gameEvent.GetComponent<GameEvent>().transform.parent = this.transform;
		gameEvent.GetComponent<GameEvent>().duration = eventDuration;
		return InsertEvent(gameEvent, trackIndex, eventTime, eventDuration);
	}
	
	public TimedEvent AddEmotionEvent(int trackIndex, string eventType, string eventName, TimeSpan eventTime, TimeSpan eventDuration, GameObject emotionObject, string emotionName)
	{
		GameObject gameEvent = Instantiate(Resources.Load("Events/" + eventType)) as GameObject;
		gameEvent.name = eventName;
		
		switch ( eventType )
		{
		case "EmotionEvent":
			gameEvent.GetComponent<EmotionEvent>().obj = emotionObject;
			gameEvent.GetComponent<EmotionEvent>().objName = emotionObject.name;
			break;
		}
		
		// This runs for every eventType, not just inside the switch. Enum.Parse is case-sensitive
		// here and throws ArgumentException when emotionName is not a member name.
		gameEvent.GetComponent<EmotionEvent>().emotion = (EmotionEvent.emotionEnum)Enum.Parse(typeof(EmotionEvent.emotionEnum), emotionName);
		
		gameEvent.GetComponent<GameEvent>().transform.parent = this.transform;
		gameEvent.GetComponent<GameEvent>().duration = eventDuration;
		return InsertEvent(gameEvent, trackIndex, eventTime, eventDuration);
	}
	
	public TimedEvent AddEyesEvent(int trackIndex, string eventType, string eventName, TimeSpan eventTime, TimeSpan eventDuration, GameObject eyesObject, int eyesIndex)
	{
		GameObject gameEvent = Instantiate(Resources.Load("Events/" + eventType)) as GameObject;
		gameEvent.name = eventName;
		
		switch ( eventType )
		{
		case "EyesEvent":
			gameEvent.GetComponent<EyesEvent>().obj = eyesObject;
			gameEvent.GetComponent<EyesEvent>().objName = eyesObject.name;
			// A cast from int to an enum does not check range, so an out-of-range index is stored
			// as an unnamed value.
			gameEvent.GetComponent<EyesEvent>().eyes = (EyesEvent.eyesEnum)eyesIndex;
			break;
		}
		
		gameEvent.GetComponent<GameEvent>().transform.parent = this.transform;
		gameEvent.GetComponent<GameEvent>().duration = eventDuration;
		return InsertEvent(gameEvent, trackIndex, eventTime, eventDuration);
	}
	
	public TimedEvent AddLookAtEvent(int trackIndex, string eventType, string eventName, TimeSpan eventTime, TimeSpan eventDuration, GameObject lookObject, GameObject lookedAtObject)
	{
		GameObject gameEvent = Instantiate(Resources.Load("Events/" + eventType)) as GameObject;
		gameEvent.name = eventName;
		
		switch ( eventType )
		{
		case "LookAtEvent":
			gameEvent.GetComponent<LookAtEvent>().character = lookObject.transform;
			gameEvent.GetComponent<LookAtEvent>().characterName = lookObject.transform.name;
			gameEvent.GetComponent<LookAtEvent>().target = lookedAtObject.transform;
			gameEvent.GetComponent<LookAtEvent>().targetName = lookedAtObject.transform.name;
			break;
		}
		
		gameEvent.GetComponent<GameEvent>().transform.parent = this.transform;
		gameEvent.GetComponent<GameEvent>().duration = eventDuration;
		return InsertEvent(gameEvent, trackIndex, eventTime, eventDuration);
	}
	
	public TimedEvent AddEvent(int trackIndex, string eventType, string eventName, TimeSpan eventTime, TimeSpan eventDuration)
	{
		GameObject gameEvent = Instantiate(Resources.Load("Events/" + eventType)) as GameObject;
		gameEvent.name = eventName;
		gameEvent.GetComponent<GameEvent>().transform.parent = this.transform;
		gameEvent.GetComponent<GameEvent>().duration = eventDuration;
		return InsertEvent(gameEvent, trackIndex, eventTime, eventDuration);
	}
	
	/// <summary>
	/// Reuses a child object found by name instead of instantiating a new one, and re-registers it
	/// in the timeline. When no child matches, it logs an error and returns null.
	/// </summary>
	public TimedEvent ReloadEvent(int trackIndex, string eventName, TimeSpan eventTime, TimeSpan eventDuration)
	{
		
		Transform existingEvent = transform.Find(eventName);
		if (existingEvent == null) 
		{
			Debug.LogError(string.Format("Failed to ReloadEvent {0}", eventName));
			return null;
		}
		
		GameObject gameEvent = existingEvent.gameObject;
		
		gameEvent.GetComponent<GameEvent>().duration = eventDuration;
		return InsertEvent(gameEvent, trackIndex, eventTime, eventDuration);
	}
	
	/// <summary>
	/// The duration grows to cover the new event's end: adding 8s+4s to a 10s sequence makes it
	/// 12s. Sorting after each add keeps events ordered by start time, which the nextEvent cursor
	/// depends on.
	/// </summary>
	private TimedEvent InsertEvent(GameObject e, int trackIndex, TimeSpan eventTime, TimeSpan eventDuration)
	{
		if ((eventTime + eventDuration) > duration)
		{
			duration = eventTime + eventDuration;
		}
		
		TimedEvent te = new TimedEvent(e, eventTime, eventDuration, trackIndex);
		events.Add(te);
		events.Sort();
		return te;
	}
	
	/// <summary>
	/// Edits also only ever grow duration and never shrink it. The event's timeDuration field and
	/// GameEvent.duration are both set to the new duration.
	/// </summary>
	public void EditEvent(TimedEvent te, int trackIndex, string eventName, TimeSpan eventTime, TimeSpan eventDuration)
	{
		
		if ((eventTime + eventDuration) > duration)
		{
			duration = eventTime + eventDuration;
		}
		
		te.track = trackIndex;
		te.id.name = eventName;
		te.time = eventTime;
		te.timeDuration = eventDuration;
		te.id.GetComponent<GameEvent>().duration = eventDuration;
		// The edited event may have moved, so the list is re-sorted by start time.
		events.Sort();
	}
	
	public void RemoveEvent(TimedEvent te)
	{
		// Contains matches by GameObject, so the copy held in activeEvents is found even though te
		// is the original.
		if (activeEvents.Contains(te))
		{
			te.id.GetComponent<GameEvent>().Rewind();
			activeEvents.Remove(te);
		}
		
		events.Remove(te);
		UnityEngine.Object.DestroyImmediate(te.id);
		
		// Clamps the cursor so it never points past the end of the shortened list.
		if (nextEvent > events.Count)
		{
			nextEvent = events.Count;
		}
	}
	
	/// <summary>
	/// Clones the source event's GameObject with all its configured fields and copies its duration;
	/// only the name, track and start time change.
	/// </summary>
	public TimedEvent CopyEvent(TimedEvent te, int trackIndex, string eventName, TimeSpan eventTime)
	{
		GameObject gameEvent = Instantiate(te.id) as GameObject;
		gameEvent.name = eventName;
		gameEvent.GetComponent<GameEvent>().transform.parent = this.transform;
		gameEvent.GetComponent<GameEvent>().duration = te.id.GetComponent<GameEvent>().duration;
		return InsertEvent(gameEvent, trackIndex, eventTime, gameEvent.GetComponent<GameEvent>().duration);
	}
	
	/// <summary>
	/// Play the sequence, invoking a callback when its finished (or stopped).
	/// </summary>
	public void Play(SequenceEnded endDelegate)
	{
		print("Playing sequence " + gameObject.name);
		if (isPaused)
		{
			// On resume, the clock anchor is shifted back by the paused time so playback continues
			// from where it stopped. Events that were running are resumed.
			startTime = DateTime.Now - time;
			foreach (TimedEvent te in activeEvents)
			{
				te.id.GetComponent<GameEvent>().Play();
			}
			isPaused = false;
		}
		else if (!isPlaying)
		{
			// A sequence that is already playing keeps its clock, so an event resuming it does
			// not restart it.
			startTime = DateTime.Now;
		}
		
		// Background sequences leave the GUI busy flag alone.
		if (!isBackgroundSequence)
			PosGuiLayers.IsBusy = true;
		
		isPlaying = true;
		isStopped = false;
		// Passing null keeps any callback registered earlier.
		if (endDelegate != null)
			stopDelegate = endDelegate;
		
		// The counter is raised at most once until Stop. Background sequences and those with
		// keepBusy never raise it.
		if (!busyCounterIncreased && !isBackgroundSequence && !keepBusy)
		{
			busyCounterIncreased = true;
			Debug.Log("Increasing busy counter");
			PosGuiLayers.IncrementBusySequenceCounter();
		}
	}
	
	/// <summary>
	/// Play the sequence without an end callback
	/// </summary>
	public void Play()
	{
		Play(null);
	}

	public void Pause() 
	{
		// Active events pause, and clearing isPlaying stops Update from advancing time, so the
		// playhead stays where it was.
		foreach (TimedEvent te in activeEvents)
		{
			te.id.GetComponent<GameEvent>().Pause();
		}
		isPlaying = false;
		isPaused = true;
		
	}

    public bool isStopped = false;

	public void Stop() 
	{
        Debug.Log ("Stopped sequence " + gameObject.name);

        isPlaying = false;
		isPaused = false;

        if (!isStopped)
            isStopped = true;
		
		// Scrubbing to zero rewinds every started event and resets the cursor to 0.
		Scrub(new System.TimeSpan(0));
		
		// Stop lowers the busy counter only when Play raised it, and clears the flag for a replay.
		if (busyCounterIncreased)
		{
			busyCounterIncreased = false;
			Debug.Log ("Decreasing busy counter");
			PosGuiLayers.DecrementBusySequenceCounter();
		}
		
		if (stopDelegate != null)
		{
			// The callback is cleared before it runs. A Stop reached from inside the callback
			// therefore does not call it again, and a callback passed to Play from inside it
			// survives.
			SequenceEnded ended = stopDelegate;
			stopDelegate = null;
			ended(null, null);
		}
	}
	
	public int GetNextEvent()
	{
		return nextEvent;
	}
	
	private void DeactivateEvents()
	{
		// Because activeEvents is sorted by end time, the loop stops at the first event still
		// running. An event ending exactly at the current time counts as finished.
		while (activeEvents.Count > 0)
		{
			if (activeEvents[0].time + activeEvents[0].timeDuration > time)
				break;
			// An event played to its end gets its state at its end before it stops, whether or
			// not its own frame loop ran after the sequence's this frame.
			GameEvent ended = activeEvents[0].id.GetComponent<GameEvent>();
			ended.Scrub(ended.duration);
			ended.UpdateState();
			ended.Stop();
			activeEvents.RemoveAt(0);
		}
	}

	private static int CompareEventsByEndTime(TimedEvent x, TimedEvent y)
	{
		return (x.time + x.timeDuration).CompareTo(y.time + y.timeDuration);
	}
	
	/// <summary>
	/// Adds a copy of the event, so later changes to the original's time or duration do not reach
	/// the active entry until Scrub rebuilds the list.
	/// </summary>
	private void ActivateEvent(int eventIndex)
	{
		TimedEvent te =	new TimedEvent(events[eventIndex].id,
					events[eventIndex].time,
					events[eventIndex].timeDuration,
					events[eventIndex].track);
		activeEvents.Add(te);
		activeEvents.Sort(CompareEventsByEndTime);
	}
	
	public void Scrub(TimeSpan time)
	{
		// Moving forward, each pending event up to the target starts in order. The time is first
		// set to that event's start, so events ending earlier finish before it begins. With A at
		// 0s lasting 2s and B at 3s, scrubbing to 5s ends A at 3s and then starts B.
		if (time > this.time)
		{
			while (nextEvent < events.Count && events[nextEvent].time <= time)
			{
				this.time = events[nextEvent].time;
				DeactivateEvents();
				ActivateEvent(nextEvent);
				events[nextEvent].id.GetComponent<GameEvent>().Play();
				nextEvent++;
			}
			this.time = time;
			DeactivateEvents();
		}
		else if (time < this.time)
		{
			// Moving back, every started event whose start is at or after the target is rewound
			// and the cursor steps back. With started events at 1s, 2s and 4s, scrubbing to 2s
			// rewinds the 4s and 2s events and leaves the cursor at 1.
			while (nextEvent > 0 && events[nextEvent-1].time >= time)
			{
				events[nextEvent-1].id.GetComponent<GameEvent>().Rewind();
				nextEvent--;
			}
			this.time = time;
		}
		
		// Re-anchors the clock so that Update continues from the scrubbed position.
		startTime = DateTime.Now - time;
		// The active list is rebuilt here rather than trusted from the branches above. An event
		// counts as active when it has started (it lies before nextEvent, so Update does not start
		// it again), its start is at or before the target and its end is at or after it, so an
		// event ending exactly at the target is still included.
		activeEvents.Clear();
		for (int i = 0; i < nextEvent; ++i)
		{
			// The list is sorted by start time, so the first event starting after the target ends
			// the search.
			if (events[i].time > time)
				break;
			
			if (events[i].time + events[i].id.GetComponent<GameEvent>().duration >= time)
			{
				ActivateEvent(i);
				// Each active event is moved to its own offset. An event starting at 3s, scrubbed
				// to 5s, is set to 2s in.
				events[i].id.GetComponent<GameEvent>().Scrub(this.time - events[i].time);
			}
		}
	}
	
	/// <summary>
	/// Jumps to the end of the first entry whose GameEvent is e; nothing happens if none matches.
	/// </summary>
	public void ScrubToEndOfEvent(GameEvent e)
	{
		foreach (TimedEvent te in events)
		{
			if (te.id.GetComponent<GameEvent>() == e)
			{
				Scrub(te.time + e.duration);
				break;
			}
		}
	}
	
	public void ScrubNearEndOfEvent(GameEvent e)
	{
		foreach (TimedEvent te in events)
		{
			if (te.id.GetComponent<GameEvent>() == e)
			{
				// Events shorter than one second are skipped.
				if(e.duration.TotalSeconds < 1)
					return;
				// The target is half a second before the event ends: an event at 10s lasting 4s
				// gives 13.5s. It only scrubs when this target is ahead of the playhead.
				TimeSpan stop = te.time + TimeSpan.FromSeconds(e.duration.TotalSeconds - .5f);
				if (stop > time)
				{
					Scrub(stop);
				}
				break;
			}
		}
	}
	
	private void Awake()
	{
	}
	
	/// <summary>
	/// GameObject.Find only returns active objects, so an inactive "Sequence Group" leads to a
	/// second group being created.
	/// </summary>
	private void Start()
	{
		// Add a GetData component if this object doesn't have one yet
		if(GetComponent<GetData>() == null)
			gameObject.AddComponent<GetData>();
		// XXX - Backwards compatible for old sequence that are not nested in a sequence group.
		// All new sequence will be parented to the the grouped sequences.
		if(GameObject.Find("Sequence Group")!=null)
		{
			transform.parent = GameObject.Find("Sequence Group").transform;
		}
		else
		{
			GameObject sequenceGroup = new GameObject("Sequence Group");
			transform.parent = sequenceGroup.transform;
		}
	}
	
	private void Update()
	{
		if (isPlaying)
		{
			// The time comes from the wall clock, not frame deltas, so it does not depend on frame
			// rate.
			time = DateTime.Now - startTime;
			DeactivateEvents();
			// At most one event starts per frame; events sharing a start time begin on consecutive
			// frames.
			if (nextEvent < events.Count)
			{
				if (time >= events[nextEvent].time)
				{
					ActivateEvent(nextEvent);
					events[nextEvent].id.GetComponent<GameEvent>().Play();
					nextEvent++;
				}
			}
			else if (time >= duration || activeEvents.Count == 0)
			{
				Stop();
			}
		}
	}

	/// <summary>
	/// Builds the event through AddEvent, then sets the camera on its SwitchCameraEvent if one is
	/// present. The TimedEvent is returned even when that component is missing.
	/// </summary>
	public IEvent AddSwitchToCameraEvent(int trackIndex, Camera camera, string eventName, TimeSpan eventTime, TimeSpan eventDuration)
	{
		var te = AddEvent(trackIndex, "SwitchCameraEvent", eventName, eventTime, eventDuration);
		var sc = te.id.GetComponent<SwitchCameraEvent>();
		if (sc != null)
		{
			sc.cam2 = camera;// We need to set that AFTER adding it to a sequence.
		}
		return te;
	}

	/// <summary>
	/// The dialog fields are set before UpdateImported runs. An event prefab without a DialogEvent
	/// component is returned unconfigured.
	/// </summary>
	public IEvent AddDialogEvent(int trackIndex,Guid lineUuid, string lineID, string text, string eventName, TimeSpan eventTime, TimeSpan eventDuration, string speaker)
	{
		var te = AddEvent(trackIndex, "DialogEvent", eventName, eventTime, eventDuration);
		
		DialogEvent dialogEvent = te.id.GetComponent<DialogEvent>();
		
		if ( dialogEvent != null )
		{
			dialogEvent.lineUUID = lineUuid;
			dialogEvent.lineID = lineID;
			dialogEvent.speakerName = speaker;
			dialogEvent.UpdateImported();
		}
		
		return te;
	}

	/// <summary>
	/// Replaces spaces and quotes with underscores.
	/// </summary>
	public static string FilterSequenceName(string name) {
		// A null name is returned unchanged. Otherwise "Bob's intro" becomes "Bob_s_intro".
		if(name == null)
			return name;
		name = name.Replace(" ", "_");
		name = name.Replace("'", "_");
		name = name.Replace("\"", "_");
		return name;
	}
}
