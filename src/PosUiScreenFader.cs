using Melnoro.Ui;

using UnityEngine;

public class PosUiScreenFader : MonoBehaviour, IScreenFader
{
    //************************************************************************
    // Static Methods/Members...
    //************************************************************************

    private static PosUiScreenFader posUiScreenFader;

    /// <summary>
    /// Retrieve the <see cref="PosUiScreenFader"/> component...
    /// 
    /// This will create it if it doesn't already exist.
    /// </summary>
    /// <returns>The <see cref="PosUiScreenFader"/> component.</returns>
    public static PosUiScreenFader Create()
    {
        // Returns the single fader, creating its GUI layer on the first call.
        if (posUiScreenFader == null)
        {
            posUiScreenFader = PosGuiLayers.CreateGUILayer<PosUiScreenFader>("Melnoro Online Studios Screen Fader");
        }

        return posUiScreenFader;
    }

    //************************************************************************
    // Member Variables...
    //************************************************************************

    private bool isInitialized;
    // The fader starts clear and fading in, with black as the colour and a duration of one
    // second, until a Fade call sets its own.
    private bool fadingIn = true;
    private Texture2D fadeTexture;

    private Color color = Color.black;
    private float alpha;
    private float durationInSeconds = 1;
    private float maxAlpha = 1f;

    //************************************************************************
    // Interface Implementations...
    //************************************************************************

    public void OnGUI()
    {
        // The lowest depth of these layers, so the fade draws over the hotspot and inventory GUI.
        GUI.depth = -4;

        // The first pass creates the fade texture; a fade requested before it is kept.
        if (!isInitialized)
        {
            this.fadeTexture = new Texture2D(1, 1);

            isInitialized = true;
        }

        // Alpha moves by maxAlpha-independent steps of deltaTime/duration once per frame, on the
        // repaint pass. For a one-second fade at 60 fps that is about 0.0167 per frame, so a full
        // fade to 1 takes about a second. A zero duration leaves alpha where the Fade call set it.
        if (durationInSeconds > 0 && Event.current.type == EventType.Repaint)
        {
            if (fadingIn)
            {
                if (alpha > 0)
                {
                    alpha -= Time.deltaTime * (1 / durationInSeconds);
                }
            }
            else if (alpha < maxAlpha)
            {
                alpha += Time.deltaTime * (1 / durationInSeconds);
            }
        }

        // Clamping makes the exact values 0 and maxAlpha reachable, which IsFadedIn and IsFadedOut
        // compare against.
        alpha = Mathf.Clamp(alpha, 0, maxAlpha);

        // The texture is updated every pass, even while fully clear.
        this.fadeTexture.SetPixel(0, 0, new Color(color.r, color.g, color.b, alpha));
        this.fadeTexture.Apply();

        if (alpha > 0)
        {
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), this.fadeTexture);
        }
    }

    /// <summary>
    /// Begins a full-to-faded fade out over a period of time.
    /// </summary>
    public void FadeIn()
    {
        FadeIn(Color.black, 1);
    }

    /// <summary>
    /// Begins a faded-to-full fade out over a period of time.
    /// </summary>
    public void FadeOut()
    {
        FadeOut(Color.black, 1);
    }

    /// <summary>
    /// Begins a full-to-faded fade out over a period of time.
    /// </summary>
    /// <param name="color">The <see cref="Color"/> to use for the fade out.</param>
    public void FadeIn(Color color)
    {
        FadeIn(color, 1);
    }

    /// <summary>
    /// Begins a faded-to-full fade out over a period of time.
    /// </summary>
    /// <param name="color">The <see cref="Color"/> to use for the fade out.</param>
    public void FadeOut(Color color)
    {
        FadeOut(color, 1);
    }

    /// <summary>
    /// Begins a full-to-faded fade out over a period of time.
    /// </summary>
    /// <param name="durationInSeconds">The number of seconds for the fade out to last.</param>
    public void FadeIn(float durationInSeconds)
    {
        FadeIn(Color.black, durationInSeconds);
    }

    /// <summary>
    /// Begins a faded-to-full fade out over a period of time.
    /// </summary>
    /// <param name="durationInSeconds">The number of seconds for the fade out to last.</param>
    public void FadeOut(float durationInSeconds)
    {
        FadeOut(Color.black, durationInSeconds);
    }

    /// <summary>
    /// Begins a full-to-faded fade out over a period of time.
    /// </summary>
    /// <param name="color">The <see cref="Color"/> to use for the fade out.</param>
    /// <param name="durationInSeconds">The number of seconds for the fade out to last.</param>
    public void FadeIn(Color color, float durationInSeconds)
    {
        FadeIn(color, durationInSeconds, 1);
    }

    /// <summary>
    /// Begins a faded-to-full fade out over a period of time.
    /// </summary>
    /// <param name="color">The <see cref="Color"/> to use for the fade out.</param>
    /// <param name="durationInSeconds">The number of seconds for the fade out to last.</param>
    public void FadeOut(Color color, float durationInSeconds)
    {
        FadeOut(color, durationInSeconds, 1);
    }

    /// <summary>
    /// Begins a full-to-faded fade out over a period of time.
    /// </summary>
    /// <param name="color">The <see cref="Color"/> to use for the fade out.</param>
    /// <param name="durationInSeconds">The number of seconds for the fade out to last.</param>
    /// <param name="maxAlpha">The maximum alpha of the fade out when at the beginning (for fade in) or ending (for fade out).</param>
    public void FadeIn(Color color, float durationInSeconds, float maxAlpha)
    {
        // A positive duration starts opaque at maxAlpha and fades to clear. A zero or negative
        // duration clears at once.
        this.color = color;
        this.durationInSeconds = durationInSeconds;
        this.maxAlpha = maxAlpha;

        if (durationInSeconds > 0)
        {
            alpha = maxAlpha;
        }
        else
        {
            alpha = 0;
        }

        fadingIn = true;
    }

    /// <summary>
    /// Begins a faded-to-full fade out over a period of time.
    /// </summary>
    /// <param name="color">The <see cref="Color"/> to use for the fade out.</param>
    /// <param name="durationInSeconds">The number of seconds for the fade out to last.</param>
    /// <param name="maxAlpha">The maximum alpha of the fade out when at the beginning (for fade in) or ending (for fade out).</param>
    public void FadeOut(Color color, float durationInSeconds, float maxAlpha)
    {
        // A positive duration starts clear and rises to maxAlpha. A zero or negative duration
        // jumps straight to maxAlpha.
        this.color = color;
        this.durationInSeconds = durationInSeconds;
        this.maxAlpha = maxAlpha;

        if (durationInSeconds > 0)
        {
            alpha = 0;
        }
        else
        {
            alpha = maxAlpha;
        }

        fadingIn = false;
    }

    /// <summary>
    /// Queries if the fader is faded in (current state is clear screen).
    /// </summary>
    /// <returns>true if the screen is faded in</returns>
    public bool IsFadedIn()
    {
        // Uses exact comparison; this relies on the clamp in OnGUI setting alpha to exactly 0 or
        // maxAlpha.
        return (alpha == 0);
    }

    /// <summary>
    /// Queries if the fader is faded out (current state is black screen).
    /// </summary>
    /// <returns>true if the screen is faded out</returns>
    public bool IsFadedOut()
    {
        return (alpha == maxAlpha);
    }
}
