/*
 * A GUI element with settable bounds and visibility, drawn by OnGUI; the BoundsChanged event
 * passes the control itself.
 */
using UnityEngine;

namespace Melnoro.Ui
{
	public delegate void BoundsChanged(IControl sender);
	
	public interface IControl
	{
		event BoundsChanged OnBoundsChanged;
		
		Rect Bounds
		{
			get;
			set;
		}
		
		bool IsVisible
		{
			get;
			set;
		}
		
		void OnGUI();
	}
}
