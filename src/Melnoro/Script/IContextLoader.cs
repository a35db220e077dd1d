/*
 * Returns a named value of a given type, persistent or not, with defaultVal as the fallback.
 */
namespace Melnoro.Script {

public interface IContextLoader {
	object Load(System.Type type, string name, bool persistent, object defaultVal);
}

}
