using UnityEngine;

namespace Melnoro.Ui
{
	/// <summary>
	/// Manages displaying and hiding captions for dialogs. Timing of text
	/// display is handled by external sources.
	/// </summary>
	public interface ICaption
	{
		/// <summary>
		/// lineID identifies the displayed line, the same key Hide(string lineID) takes.
		/// </summary>
		void Display(string lineID, string text, Color color, bool hasAudio);
		
		/// <summary>
		/// Extended overload that adds a left margin offset and a background flag.
		/// </summary>
		void Display(string lineID, string text, Color color, bool hasAudio, float extraLeftMargin, bool isBackground);
		
		/// <summary>
		/// Hides the caption but prevents removal of other straggler text. Normal
		/// hide operations should use this method. Prevents removal of text
		/// being displayed from other dialog lines possibly overlapping.
		/// </summary>
		void Hide();
		
		/// <summary>
		/// Targets one line by lineID, unlike the parameterless Hide.
		/// </summary>
		void Hide(string lineID);
		
		/// <summary>
		/// Instant caption hide with no fade-out effect. This will most likely
		/// be used for cinematics or other non-fading dialog transitions.
		/// </summary>
		void InstantHide();
	}
}
