using System;
using UnityEngine;

/// <summary>
/// Carried by every sequence object. The sequence's track and event list is kept here as
/// SequenceData XML, because the list itself is not serialized; Reload rebinds the child event
/// objects from it and refreshes each event.
/// </summary>
[ExecuteInEditMode]
public class GetData : MonoBehaviour
{
	public string sequenceXml;

	void Awake()
	{
		Reload();
	}

	public void Reload()
	{
		Sequence sequence = GetComponent<Sequence>();
		if (sequence == null)
		{
			return;
		}

		// Without stored data the events already in the list are kept and only refreshed.
		if (!string.IsNullOrEmpty(sequenceXml))
		{
			SequenceData sequenceData = (SequenceData)SequenceData.DeserializeObject(sequenceXml);
			SequenceData.seqData data = sequenceData.data;

			sequence.events.Clear();
			sequence.tracks.Clear();
			if (data.trackNames != null)
			{
				foreach (string trackName in data.trackNames)
				{
					sequence.AddTrack(trackName);
				}
			}
			while (sequence.tracks.Count < data.numOfTracks)
			{
				sequence.AddTrack(string.Format("Track {0}", sequence.tracks.Count + 1));
			}
			sequence.Duration = string.IsNullOrEmpty(data.sequenceLength) ? TimeSpan.Zero : TimeSpan.Parse(data.sequenceLength);

			if (data.eventName != null)
			{
				for (int i = 0; i < data.eventName.Count; i++)
				{
					sequence.ReloadEvent(data.eventTrack[i], data.eventName[i], TimeSpan.Parse(data.eventTime[i]), TimeSpan.Parse(data.eventDuration[i]));
				}
			}
		}

		foreach (Sequence.TimedEvent te in sequence.events)
		{
			GameEvent gameEvent = te.id.GetComponent<GameEvent>();
			if (gameEvent == null)
			{
				continue;
			}
			gameEvent.Reload();
			// Reload may measure a new length from a clip; the sequence's copy is kept in step.
			te.timeDuration = gameEvent.duration;
			if (te.time + te.timeDuration > sequence.Duration)
			{
				sequence.Duration = te.time + te.timeDuration;
			}
		}
	}
}
