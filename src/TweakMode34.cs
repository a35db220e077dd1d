/// <summary>
/// Two modes: Basic is zero and the default, and Complex is one.
/// </summary>
public enum TweakMode34
{
	Basic,
	Complex,
}
