public enum DofBlurriness
{
	/// <summary>
	/// Explicit values 1, 2 and 4, each double the one before it.
	/// </summary>
	Low = 1,
	High = 2,
	VeryHigh = 4,
}
