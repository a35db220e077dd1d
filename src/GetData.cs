using System;
using UnityEngine;

/// <summary>
/// Carried by every sequence object. The sequence's track and event list is kept here as
/// SequenceData XML, because the list itself is not serialized; Reload rebinds the child event
/// objects from it, refreshes each event, and keeps the sequence's copy of an event's length in
/// step with the length Reload may measure from a clip.
/// </summary>
[ExecuteInEditMode]
public class GetData : MonoBehaviour
{
	public string sequenceXml;

	void Awake()
	{
		if (!string.IsNullOrEmpty(sequenceXml))
		{
			Reload();
		}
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
			SequenceData.seqData data = ((SequenceData)SequenceData.DeserializeObject(sequenceXml)).data;
			sequence.events.Clear();
			sequence.tracks.Clear();
			foreach (string trackName in data.trackNames)
			{
				sequence.AddTrack(trackName);
			}
			sequence.Duration = TimeSpan.Parse(data.sequenceLength);
			for (int i = 0; i < data.eventName.Count; i++)
			{
				sequence.ReloadEvent(data.eventTrack[i], data.eventName[i], TimeSpan.Parse(data.eventTime[i]), TimeSpan.Parse(data.eventDuration[i]));
			}
		}

		foreach (Sequence.TimedEvent te in sequence.events)
		{
			GameEvent gameEvent = te.id.GetComponent<GameEvent>();
			if (gameEvent != null)
			{
				gameEvent.Reload();
				te.timeDuration = gameEvent.duration;
			}
		}
	}
}
