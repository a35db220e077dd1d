/*
 * A single call that shows or hides the bar, with or without animation.
 */
using UnityEngine;

namespace Melnoro.Ui
{
	public interface IMenuBar
	{
		void SetVisible(bool visible, bool animated);
	}
}
