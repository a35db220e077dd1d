namespace Melnoro.Sequence
{
	/// <summary>
	/// Handle to an event added to a sequence.
	/// </summary>
	public interface IEvent
	{
	}
}
