public enum DofResolution
{
	/// <summary>
	/// Values rise as the named resolution falls: High is 2, Medium is 3 and Low is 4.
	/// </summary>
	High = 2,
	Medium = 3,
	Low = 4,
}
