/// <summary>
/// Four phases in declaration order, with Stance as zero and the default.
/// </summary>
public enum LegCyclePhase
{
	Stance,
	Lift,
	Flight,
	Land,
}
