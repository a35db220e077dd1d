/// <summary>
/// Bit flags in which BackgroundAndForeground, 3, equals Background (1) OR Foreground (2), and no
/// member has the value zero.
/// </summary>
[System.Flags]
public enum BokehDestination
{
	Background = 1,
	Foreground = 2,
	BackgroundAndForeground = 3,
}
