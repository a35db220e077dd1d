/*
 * Gates an action behind a serial key. Show triggers the action at once if the stored key passes
 * VerifySerialKey; otherwise it opens a centred dialog drawn on each OnGUI pass. Pressing OK with
 * a valid key saves that key, closes the dialog and triggers the pending action. The check rotates
 * the 16 characters, trims leading characters while any letter beyond F remains, and parses the
 * rest as hexadecimal. It then collects 13 bits at listed positions and requires both that number
 * and a rotated copy of it to be prime.
 */
using System;
using System.Linq;
using Melnoro;
using Melnoro.Gameplay;
using Melnoro.LogicManager;
using Melnoro.Ui;
using UnityEngine;

public class PosRueSerialKeyReader : MonoBehaviour, ISerialKeyReader
{
	private static PosRueSerialKeyReader serialKeyReader;

	private bool isOpen;

	private bool initialized;

	private IAction action;

	private Texture2D backgroundTexture;

	private Font interfaceFont;

	/// <summary>
	/// This value is public and static; it fills the first and last entries of the bit-position
	/// table.
	/// </summary>
	public static int episodeNumber = 1;

	private string displayedSerial;

	public static PosRueSerialKeyReader Create()
	{
		if (serialKeyReader == null)
		{
			serialKeyReader = PosGuiLayers.CreateGUILayer<PosRueSerialKeyReader>("Rue Serial Key Reader");
		}
		return serialKeyReader;
	}

	public void Show(IAction action)
	{
		if (!VerifySerialKey(PosPrefsManager.GetSerial()))
		{
			isOpen = true;
			displayedSerial = PosPrefsManager.GetSerial();
			this.action = action;
		}
		else
		{
			action.Trigger();
		}
	}

	/// <summary>
	/// Called lazily on the first open pass, this stretches a 1×1 dark blue texture as the
	/// background.
	/// </summary>
	private void Init()
	{
		backgroundTexture = new Texture2D(1, 1);
		backgroundTexture.SetPixel(0, 0, new Color(0f, 0f, 0.3f));
		backgroundTexture.Apply();
		interfaceFont = Resources.Load("Fonts/Komika_display_kaps", typeof(Font)) as Font;
		initialized = true;
	}

	public void OnGUI()
	{
		// Lower GUI depth draws on top, so this dialog covers the menu bar, which uses depth 2.
		GUI.depth = -3;
		ICursorManager cursorManager = LogicManager.InterfaceManager.CursorManager;
		// The cursor manager is told on every pass whether this layer counts as hovered.
		if (!isOpen)
		{
			cursorManager.NotifyHoverGUIExited(base.gameObject);
		}
		else
		{
			cursorManager.NotifyHoverGUIEntered(base.gameObject);
			if (!initialized)
			{
				Init();
			}
			float scale = (float)Screen.height / 1080f;
			float padding = 10f * scale;
			float boxWidth = 400f * scale;
			float boxHeight = 180f * scale;
			Rect screenRect = new Rect(((float)Screen.width - boxWidth) / 2f, ((float)Screen.height - boxHeight) / 2f, boxWidth, boxHeight);
			GUI.DrawTexture(screenRect, backgroundTexture);
			GUIContent promptContent = new GUIContent(PosTranslator.GetValue("GUI_SerialKeyReader_EnterKey", "Enter Serial Key") + ":");
			GUIStyle labelStyle = new GUIStyle();
			labelStyle.font = interfaceFont;
			labelStyle.normal.textColor = Color.white;
			labelStyle.fontSize = Mathf.CeilToInt(34f * scale);
			float minWidth = 0f;
			float maxWidth = 0f;
			labelStyle.CalcMinMaxWidth(promptContent, out minWidth, out maxWidth);
			float height = labelStyle.CalcHeight(promptContent, maxWidth);
			Rect promptRect = new Rect(((float)Screen.width - maxWidth) / 2f, screenRect.y + 20f * scale, maxWidth, height);
			GUI.Label(promptRect, promptContent, labelStyle);
			GUIStyle fieldStyle = new GUIStyle(GUI.skin.textField);
			fieldStyle.alignment = TextAnchor.MiddleLeft;
			fieldStyle.normal.textColor = Color.white;
			fieldStyle.font = interfaceFont;
			fieldStyle.fontSize = Mathf.CeilToInt(32f * scale);
			float fieldWidth = boxWidth - 20f * scale;
			Rect fieldRect = new Rect(((float)Screen.width - fieldWidth) / 2f, promptRect.y + height + padding, fieldWidth, height);
			if (displayedSerial == null)
			{
				displayedSerial = string.Empty;
			}
			// The 16-character limit matches the exact length that VerifySerialKey requires.
			displayedSerial = GUI.TextField(fieldRect, displayedSerial, 16, fieldStyle);
			GUIContent okContent = new GUIContent(PosTranslator.GetValue("GUI_SerialKeyReader_OK", "OK"));
			minWidth = 0f;
			maxWidth = 0f;
			labelStyle.CalcMinMaxWidth(okContent, out minWidth, out maxWidth);
			float okHeight = labelStyle.CalcHeight(okContent, maxWidth);
			// Places OK at the bottom-right corner of the box, inset by the padding.
			Rect okRect = new Rect(screenRect.x + boxWidth - padding - maxWidth, screenRect.y + boxHeight - padding - okHeight, maxWidth, okHeight);
			GUI.Label(okRect, okContent, labelStyle);
			Event current = Event.current;
			if (okRect.Contains(current.mousePosition))
			{
				cursorManager.EnableHoverGUIFlag(base.gameObject);
				// OK reacts to a press, not a release; an invalid key leaves the dialog open and
				// shows no message.
				if (PosGuiLayers.IsLeftMouseDown(true) && VerifySerialKey(displayedSerial))
				{
					PosPrefsManager.SetSerial(displayedSerial);
					isOpen = false;
					current.Use();
					if (action != null)
					{
						action.Trigger();
					}
					return;
				}
			}
			// While the dialog is open, any mouse event that reaches this point is consumed so it
			// does not pass to layers below.
			if (current.isMouse)
			{
				current.Use();
			}
		}
	}

	private bool VerifySerialKey(string serialKey)
	{
		if (serialKey == null || serialKey.Length != 16)
		{
			return false;
		}
		// Moves the last three characters to the front, for example "ABCDEFGHIJKLMNOP" becomes
		// "NOPABCDEFGHIJKLM".
		serialKey = serialKey.Substring(13) + serialKey.Substring(0, 13);
		while (ContainsInvalidChars(serialKey))
		{
			serialKey = serialKey.Substring(1);
		}
		long value = Convert.ToInt64(serialKey, 16);
		string binary = Convert.ToString(value, 2);
		int length = binary.Length;
		int[] bitPositions = new int[13]
		{
			episodeNumber,
			1,
			2,
			3,
			5,
			8,
			13,
			8,
			5,
			3,
			2,
			1,
			episodeNumber
		};
		string bits = string.Empty;
		foreach (int index in bitPositions)
		{
			// Positions count from the end of the binary string, so position 1 is the least
			// significant bit; repeated positions add the same bit again.
			bits += binary[length - index];
		}
		bool isValid = IsPrime(Convert.ToInt32(bits, 2));
		if (isValid)
		{
			// Rotates the 13-bit string left by three, for example "abcdefghijklm" becomes
			// "defghijklmabc", and tests that value as well.
			isValid = IsPrime(Convert.ToInt32(bits.Substring(3) + bits.Substring(0, 3), 2));
		}
		return isValid;
	}

	/// <summary>
	/// Flags letters G–Z and g–z; digits and other symbols are not checked here.
	/// </summary>
	private bool ContainsInvalidChars(string serialKey)
	{
		char[] chars = serialKey.ToCharArray();
		foreach (char c in chars)
		{
			if (c > 'F' && c <= 'Z')
			{
				return true;
			}
			if (c > 'f' && c <= 'z')
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Uses trial division from 2 up to the square root.
	/// </summary>
	private bool IsPrime(int numToTest)
	{
		int i = 2;
		if (numToTest < 2)
		{
			return false;
		}
		for (; i <= Mathf.Sqrt(numToTest * 1f); i++)
		{
			// Divisibility shows when integer and floating division agree: 15 / 3 gives 5 and 5.0,
			// so 15 is not prime, while 7 / 2 gives 3 against 3.5, so the loop goes on.
			if (numToTest / i == (double)numToTest * 1d / (double)i)
			{
				return false;
			}
		}
		return true;
	}
}
