/// <summary>
/// Two modes: Simple is zero and the default, and Advanced is one.
/// </summary>
public enum ColorCorrectionMode
{
	Simple,
	Advanced,
}
