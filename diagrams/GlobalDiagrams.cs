// Compiled visual scripts: the global diagrams, which run in every scene; none has nodes yet.
namespace Melnoro.Script.Generated
{
	public class GlobalDiagrams : GeneratedContext
	{
	}
}
