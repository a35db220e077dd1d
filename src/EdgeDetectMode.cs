/// <summary>
/// Two modes: Thin is zero and the default, and Thick is one.
/// </summary>
public enum EdgeDetectMode
{
	Thin,
	Thick,
}
