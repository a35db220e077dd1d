/*
 * The counterpart of IContextLoader: it stores a named value of a given type, persistent or not.
 */
namespace Melnoro.Script {

public interface IContextSaver {
	void Save(System.Type type, string name, bool persistent, object val);
}

}
