using UnityEngine;

/// <summary>
/// One font resource shared by styles of any size. It is loaded on first use and again after
/// Unload.
/// </summary>
public class UniversalFont
{
	private string resourcePath;
	private Font font;

	public UniversalFont(string resourcePath)
	{
		this.resourcePath = resourcePath;
	}

	public void ForSize(GUIStyle style, int size)
	{
		if (font == null)
		{
			font = Resources.Load(resourcePath, typeof(Font)) as Font;
			if (font == null)
			{
				Debug.LogWarning("Missing font " + resourcePath);
			}
		}
		style.font = font;
		style.fontSize = size;
	}

	public void Unload()
	{
		if (font != null)
		{
			Resources.UnloadAsset(font);
			font = null;
		}
	}
}
