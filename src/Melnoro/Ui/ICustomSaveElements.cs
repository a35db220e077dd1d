/*
 * Supplies default and current save data as Melnoro IXmlSerializable objects, and restores state
 * from one.
 */
using Melnoro.Utilities;

namespace Melnoro.Ui
{
	public interface ICustomSaveElements
	{
		IXmlSerializable GetDefaultSaveElements();
		IXmlSerializable GetSaveElements();		
		void SetSaveElements(IXmlSerializable saveElementsObject);
	}
}
