/// <summary>
/// Three styles: Ghosting is zero, Anamorphic is one and Combined is two.
/// </summary>
public enum LensflareStyle34
{
	Ghosting,
	Anamorphic,
	Combined,
}
