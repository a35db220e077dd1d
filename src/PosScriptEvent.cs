/// <summary>
/// Marks a script node that fires on an event from the scene.
/// </summary>
public interface PosScriptEvent
{
}
