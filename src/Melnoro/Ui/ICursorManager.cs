using UnityEngine;
using System;

namespace Melnoro.Ui
{
	/// <summary>
	/// Handlers receive both the outgoing cursor and the incoming one.
	/// </summary>
	public delegate void CursorChanged(ICursor previousCursor, ICursor newCursor);
	
	
	public interface ICursorManager
	{
		event CursorChanged OnCursorChanged;
		
		ICursor Cursor
		{
			get;
			set;
		}
		
		/// <summary>
		/// FindCursor and SetCursor look up cursors by name after they are added.
		/// </summary>
		void AddCursor(ICursor cursor);
		ICursor FindCursor(string cursorName);
		
		void SetCursor(string cursorName);
		void SetWaitCursor(string cursorName);
		void SetGUICursor(string cursorName);
		
		// Notifies whether a GUI object has been hovered
		// over to expect a GUI cursor to be handled.
		// Useful to see if some 3d object will also handle
		// this event, like a hotspot. if NotifyHoverGUIEntered()
		// returns false, the 3d hotspot is free to trigger any
		// cursor event it wants.
		bool NotifyHoverGUIEntered(GameObject gameObject);
		
		/// <summary>
		/// Counterpart to NotifyHoverGUIEntered for the same GameObject.
		/// </summary>
		void NotifyHoverGUIExited(GameObject gameObject);
		
		// use primarily to override any 2d hotspots over 3d hotspots
		void EnableHoverGUIFlag(GameObject gameObject);
		
		/// <summary>
		/// Overload that also sets the text shown while hovering.
		/// </summary>
		void EnableHoverGUIFlag(GameObject gameObject, string hoverText);
		
		/// <summary>
		/// listenerType separates hover notifications that come from different listener kinds on
		/// one object.
		/// </summary>
		bool NotifyHoverEntered(GameObject gameObject, Type listenerType, String cursorName, String hoverText);
		
		/// <summary>
		/// Must pass the same listenerType given to NotifyHoverEntered.
		/// </summary>
		void NotifyHoverExited(GameObject gameObject, Type listenerType);
		
		bool IsGUIOpen();
		void Reset();
		void ResetCursors();
		bool HasWalkCursor();
	}
}
