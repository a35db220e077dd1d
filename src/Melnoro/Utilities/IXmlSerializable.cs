using System.Xml;

namespace Melnoro.Utilities
{
	/// <summary>
	/// The Melnoro.Utilities interface, separate from System.Xml.Serialization.IXmlSerializable; it
	/// works on XmlElement.
	/// </summary>
	public interface IXmlSerializable
	{
		void Serialize(XmlElement e);
		void Deserialize(XmlElement e);
	}
}
