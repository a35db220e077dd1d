/// <summary>
/// A serializable two-value enum with WalkCycle as zero and the default.
/// </summary>
[System.Serializable]
public enum MotionType
{
	WalkCycle,
	Grounded,
}
