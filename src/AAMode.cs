/// <summary>
/// Lists six modes in declaration order, so FXAA2 is zero and the default.
/// </summary>
public enum AAMode
{
	FXAA2,
	FXAA1PresetA,
	FXAA1PresetB,
	NFAA,
	SSAA,
	DLAA,
}
