using UnityEngine;

namespace Melnoro.Ui
{
		/// <summary>
		/// Drives a full-screen color overlay. Alpha 0 leaves the scene visible and alpha 1 covers
		/// it with the color. Overloads without a duration use 1.0 seconds. Overloads without a
		/// color use (0.05, 0.05, 0.05, 0), a near-black. Only the three-argument FadeIn and
		/// FadeOut overloads take an explicit maxAlpha, so a fade can stop part way, for example at
		/// 0.5, to pass from one color to another without fully clearing or covering.
		/// </summary>
		public interface IScreenFader
		{
					/// <summary>
		/// Fades in from the current color to the current color at 0 opacity.
		/// Short hand for FadeIn((0.05f,0.05f,0.05f,0f), 1.0f, 0.0f)
		/// </summary>
        void FadeIn();
		
		/// <summary>
		/// Fades out from the current color to the current color at 1 opacity.
		/// Short hand for FadeOut((0.05f,0.05f,0.05f,0f), 1.0f, 0.0f)
		/// </summary>
        void FadeOut();
		
		/// <summary>
		/// Fades in from the supplied  color to full transparency.
		/// Short hand for FadeIn(color, 1.0f, 0.0f).
		/// </summary>
		/// <param name="color">
		/// The color to use as the start of the fade in. Does not need to have an alpha of 1.0f.
		/// </param>
		void FadeIn(Color color);
		
		
		/// <summary>
		/// Fades out from the supplied color to full opacity.
		/// Short hand for FadeOut(color, 1.0f, 0.0f).
		/// </summary>
		/// <param name="color">
		/// The color to use as the end of the fade out. Does not need to have an alpha of 1.0f.
		/// </param>
        void FadeOut(Color color);
		
		/// <summary>
		/// Fades in from the current color to the current color at 0 opacity.
		/// Short hand for FadeIn((0.05f,0.05f,0.05f,0f), durationInSeconds, 0.0f)
		/// </summary>
        void FadeIn(float durationInSeconds);
		
		/// <summary>
		/// Fades out from the current color to the current color at 1 opacity.
		/// Short hand for FadeOut((0.05f,0.05f,0.05f,0f), durationInSeconds, 1.0f)
		/// </summary>
        void FadeOut(float durationInSeconds);
		
		/// <summary>
		/// Fades in from the supplied  color to full transparency.
		/// Short hand for FadeIn(color, durationInSeconds, 0.0f).
		/// </summary>
		/// <param name="color">
		/// The color to use as the start of the fade in. Does not need to have an alpha of 1.0f.
		/// </param>
        void FadeIn(Color color, float durationInSeconds);
		
		
		/// <summary>
		/// Fades out from the supplied color to full opacity.
		/// Short hand for FadeOut(color, durationInSeconds, 1.0f)
		/// </summary>
		/// <param name="color">
		/// The color to use as the end of the fade out. Does not need to have an alpha of 1.0f.
		/// </param>
        void FadeOut(Color color, float durationInSeconds);
		
		/// <summary>
		/// Fades in from the supplied  color to the supplied opacity.
		/// </summary>
		/// <param name="color">
		/// The color to use as the start of the fade in. Does not need to have an alpha of 1.0f.
		/// </param>
		/// <param name="durationInSeconds">
		/// The number of seconds that the fade should take.
		/// </param>
		/// <param name="maxAlpha">
		/// The maximum alpha that the fade in will move towards. Allows making passes
		/// from one color to another without completely disappearing.
		/// </param>
        void FadeIn(Color color, float durationInSeconds, float maxAlpha);
		
		
		/// <summary>
		/// Fades out from the supplied color to the supplied opacity.
		/// </summary>
		/// <param name="color">
		/// The color to use as the end of the fade out. Does not need to have an alpha of 1.0f.
		/// </param>
		/// <param name="durationInSeconds">
		/// The number of seconds that the fade should take.
		/// </param>
		/// <param name="maxAlpha">
		/// The maximum alpha that the fade in will move towards. Allows making passes
		/// from one opacity to another without completely disappearing.
		/// </param>
        void FadeOut(Color color, float durationInSeconds, float maxAlpha);
		
		/// <summary>
		/// Determines whether this instance has faded out.
		/// </summary>
		/// <returns>
		/// <c>true</c> if this instance has faded out; otherwise, <c>false</c>.
		/// </returns>
		bool IsFadedOut();
		
		
		/// <summary>
		/// Determines whether this instance has faded in.
		/// </summary>
		/// <returns>
		/// <c>true</c> if this instance has faded in; otherwise, <c>false</c>.
		/// </returns>
		bool IsFadedIn();
	}
}
