/// <summary>
/// Two settings numbered 1 and 2, so no member has the value zero.
/// </summary>
public enum Dof34QualitySetting
{
	OnlyBackground = 1,
	BackgroundAndForeground = 2,
}
