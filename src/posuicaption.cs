/*
 * Shows one subtitle line at a time at the bottom of the screen, inside a box drawn as a
 * nine-slice from a single texture, and slides that box up into view and back down out of it.
 * Display stores the text and colour and calls CalcLayout, which sizes the box and places every
 * piece relative to the screen bottom. OnGUI creates the slices on first use, advances the slide
 * on each repaint and draws. Hide and InstantHide start the way out, and the text is dropped once
 * the box is fully off screen. While a skippable dialog event is shown, the box also claims GUI
 * hover from the cursor manager, and a left click skips that event.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using Melnoro.LogicManager;
using Melnoro.Utilities;
using Melnoro.Ui;

public class PosUiCaption : MonoBehaviour, ICaption
{
	/// <summary>
	/// Pixels the box moves per repaint event while sliding; a box with maxHeight 100 needs 50
	/// repaints to come fully into view.
	/// </summary>
	private const float speed = 2f;

    // Singleton
    private static PosUiCaption posUiCaption;

    #region Styles
    /// <summary>
    /// Source texture for the slices; it stays null until the first OnGUI call runs InitStyles, and
    /// Display checks it to know whether the slices and contentBackground exist yet.
    /// </summary>
    private Texture2D captionBoxPng = null;

    /// <summary>
    /// Nine-slice pieces cut from captionBoxPng, each paired with a Rect that CalcLayout places
    /// relative to the screen bottom; corners keep their size, N and S stretch horizontally, and E
    /// and W stretch vertically.
    /// </summary>
    private Texture2D captionBoxUL;
    private Rect captionBoxULRect;
    private Texture2D captionBoxLL;
    private Rect captionBoxLLRect;
    private Texture2D captionBoxUR;
    private Rect captionBoxURRect;
    private Texture2D captionBoxLR;
    private Rect captionBoxLRRect;
    private Texture2D captionBoxN;
    private Rect captionBoxNRect;
    private Texture2D captionBoxS;
    private Rect captionBoxSRect;
    private Texture2D captionBoxE;
    private Rect captionBoxERect;
    private Texture2D captionBoxW;
    private Rect captionBoxWRect;

    /// <summary>
    /// Text currently on screen; null means nothing is shown, which CalcLayout uses to start a new
    /// box fully below the screen.
    /// </summary>
    private string currentText;
    private GUIContent textContent;
    private GUIStyle textStyle;

    /// <summary>
    /// Size of one corner slice: half the source texture, less its one-pixel centre row or column.
    /// </summary>
    private int miniWidth;
    private int miniHeight;

    private Texture2D contentBackground;
    private Rect contentRect;

    /// <summary>
    /// Vertical slide offset added to every rect: 0 means fully up, and maxHeight means fully below
    /// the screen edge.
    /// </summary>
    private float currentHeight;
    private float maxHeight;

    /// <summary>
    /// Screen size CalcLayout last used; OnGUI reruns the layout whenever the current size differs.
    /// </summary>
    private Vector2 lastScreenDimensions;
    #endregion

    /// <summary>
    /// Direction of the slide; it starts true so the box stays hidden until Display.
    /// </summary>
    private bool hiding = true;

    /// <summary>
    /// Extra horizontal shift in 1080-pixel units, scaled by screen height in CalcLayout.
    /// </summary>
    private float extraLeftMargin = 0;
    /// <summary>
    /// When true, the box takes no hover from the cursor manager and clicks don't skip the dialog
    /// event.
    /// </summary>
    private bool leaveVisibleBackground = false;
    /// <summary>
    /// A line with audio is drawn only while the gameplay subtitles preference is on.
    /// </summary>
    private bool hasAudio = false;
    /// <summary>
    /// ID of the most recently displayed line, matched by Hide(string).
    /// </summary>
    private string lastLineID;

    #region XmlParams
    private Font font;

    /// <summary>
    /// Style values from the XML or from the fallback defaults; sizes and margins are in units for
    /// a 1080-pixel-high screen and are scaled in CalcLayout.
    /// </summary>
    private float fontSize;
    private float innerPadding;
    private float leftMargin;
    private float bottomMargin;
    private float widthPercentage;
    private bool isCentered;
    private bool autoShrink;
    #endregion

    // Create one of these puppies!
    public static PosUiCaption Create()
    {
        // Only allow one instance to ever exist
        if (posUiCaption == null)
        {
            posUiCaption = PosGuiLayers.CreateGUILayer<PosUiCaption>("Melnoro Caption");
        }

        return posUiCaption;
    }

    private void InitStyles()
    {
        #region Faux-NineSlice
        // Cuts the box texture into a 3x3 grid with a one-pixel cross in the middle: for a 21x21
        // texture, miniWidth and miniHeight are ceil(20/2)=10, the corners cover pixels 0-9 and
        // 11-20, and pixel 10 on each axis supplies the stretchable edges. GetPixels counts y from
        // the bottom, so the upper slices start at miniHeight + 1.
        this.captionBoxPng = (Texture2D)Resources.Load("Interfaces/Caption/CaptionBox", typeof(Texture2D));
        this.miniWidth = Mathf.CeilToInt((this.captionBoxPng.width - 1) / 2F);
        this.miniHeight = Mathf.CeilToInt((this.captionBoxPng.height - 1) / 2F);
        this.captionBoxUL = new Texture2D(miniWidth, miniHeight);
        this.captionBoxUL.SetPixels(this.captionBoxPng.GetPixels(0, miniHeight + 1, miniWidth, miniHeight));
        this.captionBoxUL.Apply();
        this.captionBoxLL = new Texture2D(miniWidth, miniHeight);
        this.captionBoxLL.SetPixels(this.captionBoxPng.GetPixels(0, 0, miniWidth, miniHeight));
        this.captionBoxLL.Apply();
        this.captionBoxUR = new Texture2D(miniWidth, miniHeight);
        this.captionBoxUR.SetPixels(this.captionBoxPng.GetPixels(miniWidth + 1, miniHeight + 1, miniWidth, miniHeight));
        this.captionBoxUR.Apply();
        this.captionBoxLR = new Texture2D(miniWidth, miniHeight);
        this.captionBoxLR.SetPixels(this.captionBoxPng.GetPixels(miniWidth + 1, 0, miniWidth, miniHeight));
        this.captionBoxLR.Apply();
        // Edge slices are one pixel thick along their stretched axis, taken from the centre column
        // for N and S or from the centre row for E and W.
        this.captionBoxN = new Texture2D(1, miniHeight);
        this.captionBoxN.SetPixels(this.captionBoxPng.GetPixels(miniWidth, miniHeight + 1, 1, miniHeight));
        this.captionBoxN.Apply();
        this.captionBoxS = new Texture2D(1, miniHeight);
        this.captionBoxS.SetPixels(this.captionBoxPng.GetPixels(miniWidth, 0, 1, miniHeight));
        this.captionBoxS.Apply();
        this.captionBoxE = new Texture2D(miniWidth, 1);
        // Horizontal centre row, right half.
        this.captionBoxE.SetPixels(this.captionBoxPng.GetPixels(miniWidth + 1, miniHeight, miniWidth, 1));
        this.captionBoxE.Apply();
        this.captionBoxW = new Texture2D(miniWidth, 1);
        this.captionBoxW.SetPixels(this.captionBoxPng.GetPixels(0, miniHeight, miniWidth, 1));
        this.captionBoxW.Apply();
        #endregion

        #region XmlConfig
        // Reads the style from a CaptionStyle XML resource whose root element holds the
        // parameters; without that resource, the hard-coded defaults below apply.
        TextAsset mediaConfig = Resources.Load("Interfaces/Caption/CaptionStyle", typeof(TextAsset)) as TextAsset;
        if (mediaConfig != null)
        {
            MemoryStream ms = new MemoryStream(mediaConfig.bytes);
            XmlDocument doc = new XmlDocument();
            doc.Load(ms);
            ms.Close();

            XmlElement param = doc.DocumentElement;

            this.font = Resources.Load(PosXml.ReadParameter(param, "Font"), typeof(Font)) as Font;

            this.fontSize = PosXml.ReadInt(param, "FontSize");
            this.innerPadding = PosXml.ReadInt(param, "InnerPadding");
            this.leftMargin = PosXml.ReadInt(param, "LeftMargin");
            this.bottomMargin = PosXml.ReadInt(param, "BottomMargin");
            this.widthPercentage = PosXml.ReadFloat(param, "WidthPercentage");
            this.isCentered = PosXml.ReadBool(param, "Centered");
            this.autoShrink = PosXml.ReadBool(param, "AutoShrink");
        }
        else
        {
            this.font = Resources.Load("Fonts/SubtitleFont", typeof(Font)) as Font;
            this.fontSize = 18;
            this.innerPadding = 5;
            this.leftMargin = 0;
            this.bottomMargin = 0;
            this.widthPercentage = 1;
            this.isCentered = true;
            this.autoShrink = true;
        }
        #endregion

        this.textStyle = new GUIStyle();
        this.textStyle.font = this.font;
        this.textStyle.alignment = TextAnchor.UpperLeft;

        // 1x1 texture that Display recolours with the line's colour and that OnGUI stretches
        // behind the text.
        this.contentBackground = new Texture2D(1, 1);
    }
    
    public virtual void OnGUI()
    {
        // Layers with lower depth draw in front, so the cursor manager's layer at -10 draws over
        // this one.
        GUI.depth = -5;

        if (captionBoxPng == null)
            this.InitStyles();

        Event currentEvent = Event.current;        
        // The slide advances only on repaint events and only while there is non-empty text, so an
        // empty line is neither drawn nor animated.
        if (currentEvent.type == EventType.Repaint && this.currentText != null && this.currentText.Length > 0)
        {
            if (this.currentHeight >= 0)
                this.currentHeight += (this.hiding ? 1 : -1) * speed;

            if (this.currentHeight < 0)
                this.currentHeight = 0;

            // Once a hiding box is fully below the screen, the text is dropped and any GUI hover
            // this object held is released; the next Display then starts again from the bottom.
            if (this.hiding && this.currentHeight >= this.maxHeight)
            {
                this.currentText = null;
                LogicManager.InterfaceManager.CursorManager.NotifyHoverGUIExited(this.gameObject);
                return;
            }

            if (this.lastScreenDimensions.x != Screen.width || this.lastScreenDimensions.y != Screen.height)
                this.CalcLayout();

            // The slide keeps advancing while the box isn't drawn, so turning the subtitle
            // preference on mid-line shows the box at its current position.
            if (!this.hasAudio || PosPrefsManager.GetGameplaySubtitles())
            {
                // Each rect from CalcLayout has a negative y measured up from the screen bottom,
                // so adding Screen.height turns it into GUI coordinates, and adding currentHeight
                // pushes the whole box down by the slide offset.
                Rect wrapUL = new Rect(
                    this.captionBoxULRect.x,
                    this.captionBoxULRect.y + this.currentHeight + Screen.height,
                    this.captionBoxULRect.width,
                    this.captionBoxULRect.height);
                Rect wrapUR = new Rect(
                    this.captionBoxURRect.x,
                    this.captionBoxURRect.y + this.currentHeight + Screen.height,
                    this.captionBoxURRect.width,
                    this.captionBoxURRect.height);
                Rect wrapLL = new Rect(
                    this.captionBoxLLRect.x,
                    this.captionBoxLLRect.y + this.currentHeight + Screen.height,
                    this.captionBoxLLRect.width,
                    this.captionBoxLLRect.height);
                Rect wrapLR = new Rect(
                    this.captionBoxLRRect.x,
                    this.captionBoxLRRect.y + this.currentHeight + Screen.height,
                    this.captionBoxLRRect.width,
                    this.captionBoxLRRect.height);

                GUI.DrawTexture(wrapUL, this.captionBoxUL);
                GUI.DrawTexture(wrapUR, this.captionBoxUR);
                GUI.DrawTexture(wrapLL, this.captionBoxLL);
                GUI.DrawTexture(wrapLR, this.captionBoxLR);

                Rect wrapN = new Rect(
                    this.captionBoxNRect.x,
                    this.captionBoxNRect.y + this.currentHeight + Screen.height,
                    this.captionBoxNRect.width,
                    this.captionBoxNRect.height);
                Rect wrapS = new Rect(
                    this.captionBoxSRect.x,
                    this.captionBoxSRect.y + this.currentHeight + Screen.height,
                    this.captionBoxSRect.width,
                    this.captionBoxSRect.height);
                Rect wrapE = new Rect(
                    this.captionBoxERect.x,
                    this.captionBoxERect.y + this.currentHeight + Screen.height,
                    this.captionBoxERect.width,
                    this.captionBoxERect.height);
                Rect wrapW = new Rect(
                    this.captionBoxWRect.x,
                    this.captionBoxWRect.y + this.currentHeight + Screen.height,
                    this.captionBoxWRect.width,
                    this.captionBoxWRect.height);

                GUI.DrawTexture(wrapN, this.captionBoxN, ScaleMode.StretchToFill);
                GUI.DrawTexture(wrapS, this.captionBoxS, ScaleMode.StretchToFill);
                GUI.DrawTexture(wrapE, this.captionBoxE, ScaleMode.StretchToFill);
                GUI.DrawTexture(wrapW, this.captionBoxW, ScaleMode.StretchToFill);

                // The content background extends one pixel into each side slice.
                Rect wrapContent = new Rect(
                    this.contentRect.x - 1,
                    this.contentRect.y + this.currentHeight + Screen.height,
                    this.contentRect.width + 2,
                    this.contentRect.height);
                GUI.DrawTexture(wrapContent, this.contentBackground, ScaleMode.StretchToFill);
                GUI.Label(wrapContent, this.currentText, this.textStyle);                
            }
        }
        
        // Every GUI pass either claims hover with the flag set or releases it;
        // NotifyHoverGUIEntered resets the flag on each call, so EnableHoverGUIFlag has to follow
        // it every time.
        if (!this.hiding && !this.leaveVisibleBackground && DialogEvent.HasSkippableDialogEvent())
        {
            LogicManager.InterfaceManager.CursorManager.NotifyHoverGUIEntered(this.gameObject);
            LogicManager.InterfaceManager.CursorManager.EnableHoverGUIFlag(this.gameObject);
        }
        else
        {
            LogicManager.InterfaceManager.CursorManager.NotifyHoverGUIExited(this.gameObject);
        }

        // A left mouse release while the line is shown and a skippable event exists skips that
        // event and marks the GUI event used.
        if (!this.hiding && !this.leaveVisibleBackground && 
            PosGuiLayers.IsLeftMouseUp(true) && DialogEvent.HasSkippableDialogEvent())
        {
            DialogEvent.SkipCurrentDialogEvent();
            currentEvent.Use();
        }
    }

    /// <summary>
    /// Waits one frame and retries Display; if the slices still don't exist, Display defers again.
    /// </summary>
    protected IEnumerator CoDisplay(string lineID, string ltext, Color color, bool hasAudio, float extraLeftMargin, bool leaveVisibleBackground)
    {
        yield return null;
        this.Display(lineID, ltext, color, hasAudio, extraLeftMargin, leaveVisibleBackground);
    }

    public void Display(string lineID, string ltext, Color color, bool hasAudio)
    {
        this.Display(lineID, ltext, color, hasAudio, 0, false);
    }

    public void Display(string lineID, string ltext, Color color, bool hasAudio, float extraLeftMargin, bool leaveVisibleBackground)
    {
        // Before the first OnGUI, the slices and contentBackground don't exist, so the call is
        // deferred through CoDisplay instead.
        if (this.captionBoxPng == null)
        {
            this.StartCoroutine(this.CoDisplay(lineID, ltext, color, hasAudio, extraLeftMargin, leaveVisibleBackground));
            return;
        }

        this.hasAudio = hasAudio;
        this.extraLeftMargin = extraLeftMargin;
        // A margin of exactly 0 means the subclass default from GetDefaultLeftMargin is used.
        if (extraLeftMargin == 0)
            this.extraLeftMargin = this.GetDefaultLeftMargin();
        this.leaveVisibleBackground = leaveVisibleBackground;
        this.lastLineID = lineID;

        // A null line becomes empty and any other line is trimmed; empty text is stored but never
        // drawn.
        if (ltext == null)
            ltext = string.Empty;
        else
            ltext = ltext.Trim();
        this.textContent = new GUIContent(ltext);
        this.contentBackground.SetPixel(0, 0, color);
        this.contentBackground.Apply();

        // Layout runs before hiding is cleared. If nothing was on screen, CalcLayout puts the box
        // at maxHeight so it slides in; replacing a visible line keeps the current offset.
        this.CalcLayout();

        this.hiding = false;        
    }

    private void CalcLayout()
    {
        // All sizes are authored for a 1080-pixel-high screen; at 720 pixels the factor is 0.667,
        // so font size 18 becomes ceil(12)=12 and padding 5 becomes ceil(3.33)=4.
        float heightFactor = Screen.height / 1080F;

        float innerWidth = Screen.width * this.widthPercentage;
        float minWidth = 0;
        float innerHeight = 0;
        int padding = Mathf.CeilToInt(this.innerPadding * heightFactor);

        // Set padding
        this.textStyle.padding = new RectOffset(padding, padding, padding, padding);

        // Set font size
        this.textStyle.fontSize = Mathf.CeilToInt(this.fontSize * heightFactor);

        // Measures the text as one unwrapped line. With autoShrink on and a width that fits, the
        // box hugs the text; otherwise wrapping is enabled and the box takes its full width share.
        this.textStyle.wordWrap = false;
        this.textStyle.CalcMinMaxWidth(this.textContent, out minWidth, out innerWidth);
        if (!this.autoShrink || innerWidth > Screen.width * this.widthPercentage)
        {
            // Set size to max
            this.textStyle.wordWrap = true;
            innerWidth = Screen.width * this.widthPercentage;
        }

        innerHeight = this.textStyle.CalcHeight(this.textContent, innerWidth);

        float xOffset = 0;
        // Centering uses the full box width, two corners plus the text: on a 1920-wide screen with
        // innerWidth 400 and miniWidth 10, xOffset is (1920 - 420) / 2 = 750. The extra left
        // margin is added in both modes.
        if (this.isCentered)
            xOffset = ((Screen.width - (2 * this.miniWidth + innerWidth)) / 2);
        else
            xOffset = this.leftMargin * heightFactor;
        xOffset += this.extraLeftMargin * heightFactor;
        float yOffset = this.bottomMargin * heightFactor;

        // Distance from the resting position to fully below the screen edge: text height, top and
        // bottom corner rows and the bottom margin, truncated to whole pixels.
        this.maxHeight = (int)(innerHeight + 2 * this.miniHeight + yOffset);

        if (this.currentText == null)
            this.currentHeight = this.maxHeight;

        this.currentText = this.textContent.text;

        // From top to bottom: the upper corners and N start at -(yOffset + innerHeight + 2 *
        // miniHeight), W, E and the content sit one corner height lower, and the lower corners and
        // S end yOffset above the screen edge.
        this.captionBoxULRect = new Rect(
            xOffset,
            -yOffset - innerHeight - 2 * miniHeight,
            this.miniWidth,
            this.miniHeight);
        this.captionBoxLLRect = new Rect(
            xOffset,
            -yOffset - miniHeight,
            this.miniWidth,
            this.miniHeight);
        this.captionBoxURRect = new Rect(
            xOffset + miniWidth + innerWidth,
            -yOffset - innerHeight - 2 * miniHeight,
            this.miniWidth,
            this.miniHeight);
        this.captionBoxLRRect = new Rect(
            xOffset + miniWidth + innerWidth,
            -yOffset - miniHeight,
            this.miniWidth,
            this.miniHeight);

        this.captionBoxNRect = new Rect(
            xOffset + miniWidth,
            -yOffset - innerHeight - 2 * miniHeight,
            innerWidth,
            this.miniHeight);
        this.captionBoxSRect = new Rect(
            xOffset + miniWidth,
            -yOffset - miniHeight,
            innerWidth,
            this.miniHeight);
        this.captionBoxERect = new Rect(
            xOffset + miniWidth + innerWidth,
            -yOffset - miniHeight - innerHeight,
            this.miniWidth,
            innerHeight);
        this.captionBoxWRect = new Rect(
            xOffset,
            -yOffset - miniHeight - innerHeight,
            this.miniWidth,
            innerHeight);

        this.contentRect = new Rect(
            xOffset + miniWidth,
            -yOffset - innerHeight - miniHeight,
            innerWidth,
            innerHeight);

        this.lastScreenDimensions = new Vector2(Screen.width, Screen.height);
    }

    public void Hide()
    {
        this.hiding = true;
    }

    /// <summary>
    /// Hides only if no other line has been displayed since lineID, so a late hide for an older
    /// line leaves a newer one visible.
    /// </summary>
    public void Hide(string lineID)
    {
        if (this.lastLineID == lineID)
            this.hiding = true;
    }

    /// <summary>
    /// Skips the slide-out by clearing the text and parking the box at maxHeight.
    /// </summary>
    public void InstantHide()
    {
        this.hiding = true;
        this.currentText = null;
        this.currentHeight = this.maxHeight;
    }

    /// <summary>
    /// Override point for subclasses; Display uses it whenever the extra margin passed is 0.
    /// </summary>
    public virtual float GetDefaultLeftMargin()
    {
        return 0;
    }
}
