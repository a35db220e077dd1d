/*
 * A control that holds child controls, added and removed one at a time and listed through Childs.
 */
using System.Collections.Generic;

namespace Melnoro.Ui
{
	public interface IContainer : IControl
	{
		IEnumerable<IControl> Childs
		{
			get;
		}
		
		void Add(IControl child);
		void Remove(IControl child);
	}
}
