/*
 * A message box with settable text, a title and an optional close button; AddButton and Dismiss
 * take object values, and the dismissal delegate receives the box and an object value.
 */
using UnityEngine;

namespace Melnoro.Ui
{
	public delegate void MessageBoxDismissed(IMessageBox messageBox, object val);
	
	public interface IMessageBox
	{
		event MessageBoxDismissed OnMessageBoxDismissed;
		
		string Text
		{
			get;
			set;
		}
		
		string Title
		{
			get;
			set;
		}
		
		bool HasCloseButton
		{
			get;
			set;
		}
		
		void AddButton(object text, object val);
		void Show();
		void Dismiss(object val);
	}
}
