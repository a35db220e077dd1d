using UnityEngine;

/// <summary>
/// Carried by every sequence object. Reload refreshes each event of the sequence, and keeps the
/// sequence's copy of an event's length in step with the length Reload may measure from a clip.
/// </summary>
[ExecuteInEditMode]
public class GetData : MonoBehaviour
{
	public void Reload()
	{
		Sequence sequence = GetComponent<Sequence>();
		if (sequence == null)
		{
			return;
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
