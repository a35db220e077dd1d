/*
 * Draws the translated text for TranslationPrefix plus the object's name inside a scroll view laid
 * over the GUITexture's screen rect, scaling font and scrollbar widths by screen height relative
 * to 1080. Start must build the key before OnGUI runs. Each OnGUI call recomputes the layout, can
 * reveal the text character by character over animateTextSeconds, and swaps the skin's scrollbar
 * styles only around BeginScrollView.
 */
using System;
using UnityEngine;

[RequireComponent (typeof (GUITexture))]
public class GUITextAreaSetter : MonoBehaviour
{
    public string TranslationPrefix;
    public Color color = Color.white;
    /// <summary>
    /// This is multiplied by Screen.height / 1080 and rounded up: at 720 pixels high, 16 becomes
    /// ceil(10.67) = 11.
    /// </summary>
    public float fontSize = 16; // Represents the font size in a 1080 resolution
    public Font font;
    public Texture2D VerticalScrollbar;
    public Texture2D VerticalScrollbarThumb;

    public bool animateText;
    public float animateTextSeconds;

    private string key;
    private Vector2 scrollbarPosition;
    private GUIStyle oldVerticalScrollbarStyle;
    private GUIStyle oldVerticalScrollbarThumbStyle;
    private float yScaleFactor;

    private bool animationStarted = false;
    private float animationTimeStep = 0;

    public void Start()
    {
        key = TranslationPrefix + name;
        scrollbarPosition = new Vector2 (0, 0);
    }

    private void SetScrollbarStyle()
    {
        // Copies of the current styles are kept because the lines below change GUI.skin's styles
        // in place, and UnsetScrollbarStyle puts the copies back. The custom textures apply only
        // when both are assigned.
        oldVerticalScrollbarStyle = new GUIStyle(GUI.skin.verticalScrollbar);
        oldVerticalScrollbarThumbStyle = new GUIStyle(GUI.skin.verticalScrollbarThumb);

        if (VerticalScrollbar != null && VerticalScrollbarThumb != null)
        {
            GUI.skin.verticalScrollbar.normal.background = VerticalScrollbar;
            GUI.skin.verticalScrollbar.fixedWidth = VerticalScrollbar.width * yScaleFactor;

            GUI.skin.verticalScrollbarThumb.normal.background = VerticalScrollbarThumb;
            GUI.skin.verticalScrollbarThumb.fixedWidth = VerticalScrollbarThumb.width * yScaleFactor;
        }

    }

    private void UnsetScrollbarStyle()
    {
        GUI.skin.verticalScrollbar = oldVerticalScrollbarStyle;
        GUI.skin.verticalScrollbarThumb = oldVerticalScrollbarThumbStyle;
    }

    public void OnGUI()
    {
        GUI.depth = 200;
        // Hiding the texture resets the reveal, so the next time it is shown the text animates
        // again from zero characters.
        if (!guiTexture.enabled)
        {
            animationTimeStep = 0;
            animationStarted = false;
            return;
        }

        if (animateText)
        {
            if(!animationStarted)
            {
                this.animationTimeStep = 0;
                this.animationStarted = true;
            }

        }

        if (animateText)
        {
            if(this.animationTimeStep < 1 && Event.current.type == EventType.Repaint)
            {
                // Advances by deltaTime / animateTextSeconds once per frame, on the repaint pass.
                // With zero seconds this is infinity, clamped to 1, so the full text shows at once.
                this.animationTimeStep = Mathf.Clamp01(this.animationTimeStep + Time.deltaTime * (1 / this.animateTextSeconds));
            }
        }

        string value = PosTranslator.GetValue (key, key);
        if (animateText)
        {
            if (animationStarted)
            {
                // The share of the string shown equals the step: with 40 characters and a step of
                // 0.5, the first 20 are shown.
                int charactersToShow = (int)Mathf.Clamp(value.Length * animationTimeStep, 0, value.Length);
                value = value.Substring(0, charactersToShow);
            }
        }

        GUIContent content = new GUIContent(value);

        yScaleFactor = (float)Screen.height / 1080f;
        Rect screenRect = guiTexture.GetScreenRect ();
        // Maps the texture rect into the main camera's viewport rect. With a camera rect x of
        // 0.125 and width of 0.75 on a 1920-wide screen, a texture at x 100 lands at 75 + 240 =
        // 315.
        float x = screenRect.x * Camera.main.rect.width + Camera.main.rect.x * Screen.width;
        float y = screenRect.y * Camera.main.rect.height + Camera.main.rect.y * Screen.height;
        float width = screenRect.width * Camera.main.rect.width;
        float height = screenRect.height * Camera.main.rect.height;

        // GUI coordinates run from the top, so y is flipped against the screen height.
        Rect textboxRect = new Rect (x, Screen.height - y - height, width, height);

        GUIStyle textStyle = new GUIStyle ();
        textStyle.font = font;
        textStyle.normal.textColor = color;
        textStyle.fontSize = Mathf.CeilToInt (fontSize * yScaleFactor);
        textStyle.wordWrap = true;

        float screenTextWidth = textboxRect.width - (GUI.skin.verticalScrollbarThumb.fixedWidth + 15 * yScaleFactor);
        // The one-letter height keeps the content at least one line tall even when the text is
        // empty.
        float phantomHeight = textStyle.CalcHeight (new GUIContent ("O"), screenTextWidth);
        float screenTextHeight = Mathf.Max (phantomHeight, textStyle.CalcHeight (content, screenTextWidth));

        Rect viewPort = new Rect (0, 0, screenTextWidth, screenTextHeight);

        bool isLeftMouseDown = PosGuiLayers.IsLeftMouseDown (true);
        bool isLeftMouseUp = PosGuiLayers.IsLeftMouseUp (true);
        bool isLeftMouseHeldDown = PosGuiLayers.IsLeftMouseHeldDown (true);

        SetScrollbarStyle ();
        Vector2 newScrollbarPosition = GUI.BeginScrollView (textboxRect, scrollbarPosition, viewPort);
        UnsetScrollbarStyle ();

        if (!scrollbarPosition.Equals (newScrollbarPosition))
        {
            // A changed scroll position is kept only while the left mouse is down, held or
            // released; otherwise the change is dropped. Down and up events are then marked used
            // so that other GUI code ignores them.
            if (isLeftMouseUp || isLeftMouseDown || isLeftMouseHeldDown)
            {
                scrollbarPosition = newScrollbarPosition;

                if (isLeftMouseDown || isLeftMouseUp)
                {
                    Event.current.Use ();
                }
            }
        }

        GUI.Label (viewPort, content, textStyle);
        GUI.EndScrollView ();
    }




}
