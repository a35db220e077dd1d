/// <summary>
/// Two blend choices: Screen is zero and the default, and Add is one.
/// </summary>
public enum BloomScreenBlendMode
{
	Screen,
	Add,
}
