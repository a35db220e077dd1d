/*
 * Draws boxed text labels from styles read once, in the static constructor, from an XML text
 * resource, or from one built-in style when that resource is absent. DrawHotspot picks a style by
 * index and scales its font, padding and border to the screen height against 1080 pixels. It then
 * places the box around a point by anchor, pushes it back on screen and draws border, background
 * and label in that order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

using Melnoro.Utilities;

using UnityEngine;

public class PosUiHotspots : MonoBehaviour
{
    /// <summary>
    /// DrawHotspot's index must be below this list's count, or the indexer throws.
    /// </summary>
    static List<HotspotStyle> hotspotStyles;

    static PosUiHotspots()
    {
        hotspotStyles = new List<HotspotStyle>();

        TextAsset xmlDocument = Resources.Load("Interfaces/Hotspots/HotspotStyles", typeof(TextAsset)) as TextAsset;
        if (xmlDocument != null)
        {
            MemoryStream inputStream = new MemoryStream(xmlDocument.bytes);
            XmlDocument styles = new XmlDocument();
            styles.Load(inputStream);
            inputStream.Close();

            // Each element child of the root becomes one style in document order, so its position
            // is the index DrawHotspot takes; comments and text nodes are skipped.
            foreach (XmlNode style in styles.DocumentElement.ChildNodes)
            {
                if (style.NodeType != XmlNodeType.Element)
                {
                    continue;
                }

                XmlElement styleElement = style as XmlElement;

                // The struct local is declared without new, so every field must be assigned before
                // Add; a new field needs setting here and in the fallback branch.
                HotspotStyle hotspotStyle;
                hotspotStyle.font = Resources.Load(PosXml.ReadParameter(styleElement, "Font"), typeof(Font)) as Font;
                hotspotStyle.fontSize = PosXml.ReadInt(styleElement, "FontSize");

                // Border and background are one-pixel textures of the configured colour, stretched
                // by GUI.DrawTexture to any rectangle.
                hotspotStyle.borderTexture = new Texture2D(1, 1);
                hotspotStyle.borderTexture.SetPixel(0, 0, PosXml.ReadColor(styleElement, "BorderColor", Color.black));
                hotspotStyle.borderTexture.Apply();

                hotspotStyle.backgroundTexture = new Texture2D(1, 1);
                hotspotStyle.backgroundTexture.SetPixel(0, 0, PosXml.ReadColor(styleElement, "BackgroundColor", Color.white));
                hotspotStyle.backgroundTexture.Apply();

                hotspotStyle.fontColor = PosXml.ReadColor(styleElement, "FontColor", Color.black);

                hotspotStyle.borderWidth = PosXml.ReadInt(styleElement, "BorderWidth");
                hotspotStyle.padding = PosXml.ReadInt(styleElement, "Padding");

                hotspotStyles.Add(hotspotStyle);
            }
        }
        else
        {
            HotspotStyle hotspotStyle;
            hotspotStyle.font = Resources.Load("Fonts/SubtitleFont", typeof(Font)) as Font;
            hotspotStyle.fontSize = 14;

            hotspotStyle.borderTexture = new Texture2D(1, 1);
            hotspotStyle.borderTexture.SetPixel(0, 0, Color.black);
            hotspotStyle.borderTexture.Apply();

            hotspotStyle.backgroundTexture = new Texture2D(1, 1);
            hotspotStyle.backgroundTexture.SetPixel(0, 0, Color.white);
            hotspotStyle.backgroundTexture.Apply();

            hotspotStyle.fontColor = Color.black;

            hotspotStyle.borderWidth = 4;
            hotspotStyle.padding = 4;

            hotspotStyles.Add(hotspotStyle);
        }
    }

    public static void DrawHotspot(string hotspotText, Vector3 position, TextAnchor anchor)
    {
        DrawHotspot(hotspotText, position, anchor, 0, false, 0);
    }

    public static void DrawHotspot(string hotspotText, Vector3 position, TextAnchor anchor, int index, bool wordWrap, float wordWrapWidth)
    {
        // Null, empty or whitespace-only text draws nothing.
        if (hotspotText == null || hotspotText.Trim().Length == 0)
        {
            return;
        }

        HotspotStyle hotspotStyle = hotspotStyles[index];

        // At a 720-pixel screen the scale is 0.667, so padding 4 becomes ceil(2.67) = 3 and font
        // size 14 becomes ceil(9.33) = 10.
        float guiScale = (float)Screen.height / 1080f;
        int padding = Mathf.CeilToInt(hotspotStyle.padding * guiScale);

        GUIStyle textStyle = new GUIStyle();
        textStyle.font = hotspotStyle.font;
        textStyle.normal.textColor = hotspotStyle.fontColor;
        textStyle.fontSize = Mathf.CeilToInt(hotspotStyle.fontSize * Screen.height / 1080f);
        textStyle.padding = new RectOffset(padding, padding, padding, padding);

        GUIContent label = new GUIContent(hotspotText);

        float minWidth = 0;
        float maxWidth = 0;
        // With word wrap the box takes the given width and its height grows to fit; without it the
        // box is as wide as the text on one line.
        if (wordWrap)
        {
            maxWidth = wordWrapWidth;

            textStyle.wordWrap = true;
        }
        else
        {
            textStyle.CalcMinMaxWidth(label, out minWidth, out maxWidth);
        }

        float height = textStyle.CalcHeight(label, maxWidth);

        // The border is never thinner than one pixel, however small the scale.
        float border = Mathf.Max(hotspotStyle.borderWidth * guiScale, 1);

        Rect textArea = new Rect(0, 0, maxWidth, height);
        // Left and upper anchors put the box right of or below the point, right and lower anchors
        // left of or above it, one border width away so the border touches the point; middle
        // anchors centre the box on the point.
        switch (anchor)
        {
            case TextAnchor.UpperLeft:
                {
                    textArea.x = position.x + border;
                    textArea.y = position.y + border;
                }
                break;

            case TextAnchor.MiddleLeft:
                {
                    textArea.x = position.x + border;
                    textArea.y = position.y - height / 2;
                }
                break;

            case TextAnchor.LowerLeft:
                {
                    textArea.x = position.x + border;
                    textArea.y = position.y - height - border;
                }
                break;

            case TextAnchor.UpperCenter:
                {
                    textArea.x = position.x - maxWidth / 2;
                    textArea.y = position.y + border;
                }
                break;

            case TextAnchor.MiddleCenter:
                {
                    textArea.x = position.x - maxWidth / 2;
                    textArea.y = position.y - height / 2;
                }
                break;

            case TextAnchor.LowerCenter:
                {
                    textArea.x = position.x - maxWidth / 2;
                    textArea.y = position.y - height - border;
                }
                break;

            case TextAnchor.UpperRight:
                {
                    textArea.x = position.x - maxWidth - border;
                    textArea.y = position.y + border;
                }
                break;

            case TextAnchor.MiddleRight:
                {
                    textArea.x = position.x - maxWidth - border;
                    textArea.y = position.y - height / 2;
                }
                break;

            case TextAnchor.LowerRight:
                {
                    textArea.x = position.x - maxWidth - border;
                    textArea.y = position.y - height - border;
                }
                break;
        }

        // Left and top are corrected first, so right and bottom win when the box exceeds the
        // screen; the extra pixel keeps the outer border edge below the screen size.
        if (textArea.x - border < 0)
        {
            textArea.x = border;
        }

        if (textArea.x + textArea.width + border >= Screen.width)
        {
            textArea.x = Screen.width - textArea.width - border - 1;
        }

        if (textArea.y - border < 0)
        {
            textArea.y = border;
        }

        if (textArea.y + textArea.height + border >= Screen.height)
        {
            textArea.y = Screen.height - textArea.height - border - 1;
        }

        // The border rectangle is grown by the border width on every side, so the background drawn
        // over it leaves only that frame showing.
        GUI.DrawTexture(new Rect(textArea.x - border, textArea.y - border, textArea.width + border * 2, textArea.height + border * 2), hotspotStyle.borderTexture);
        GUI.DrawTexture(textArea, hotspotStyle.backgroundTexture);
        GUI.Label(textArea, label, textStyle);
    }

    /// <summary>
    /// Font size, border width and padding are in 1080-pixel-high screen units and are scaled at
    /// draw time.
    /// </summary>
    private struct HotspotStyle
    {
        public Font font;
        public float fontSize;

        public Texture2D borderTexture;
        public Texture2D backgroundTexture;

        public Color fontColor;

        public float borderWidth;
        public float padding;
    }
}
