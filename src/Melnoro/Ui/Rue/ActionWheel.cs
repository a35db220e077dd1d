/*
 * A wheel that is displayed for a person or not and filled with actions and inventory item–action
 * pairs; Visible is read-only, and selection and dismissal delegates are declared alongside it.
 */
using UnityEngine;
using Melnoro.Gameplay;

namespace Melnoro.Ui.Rue
{
	public delegate void ActionWheelSelected(IAction action);
	public delegate void ActionWheelDismissed();

	public interface IActionWheel
	{
		bool Visible
		{
			get;
		}
		
		void Display(bool isPerson);
	
		void AddAction(IAction action);
		
		void AddUseItem(InventoryItem invItem, IAction action);
		
		void Dismiss();
	}
}
