/// <summary>
/// Three resolutions in rising order from Low, which is zero, to High, which is two.
/// </summary>
public enum SunShaftsResolution
{
	Low,
	Normal,
	High,
}
