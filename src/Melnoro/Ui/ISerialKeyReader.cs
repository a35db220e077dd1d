/*
 * Show is the only member, and it takes an IAction as its one argument.
 */
using UnityEngine;
using Melnoro.Gameplay;

namespace Melnoro.Ui
{
	public interface ISerialKeyReader
	{		
		void Show(IAction action);
	}
}
