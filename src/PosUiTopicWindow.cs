using System.Collections.Generic;

using Melnoro.Gameplay;
using Melnoro.LogicManager;
using Melnoro.Ui;

using UnityEngine;

/// <summary>
/// A list of conversation topics. Clicking one hides the list and triggers the topic's action;
/// the topic is then dropped unless it was added with keepVisible.
/// </summary>
public class PosUiTopicWindow : MonoBehaviour, ITopicWindow
{
	private static PosUiTopicWindow topicWindow;

	public static PosUiTopicWindow Create()
	{
		if (topicWindow == null)
		{
			topicWindow = PosGuiLayers.CreateGUILayer<PosUiTopicWindow>("Topic Window");
		}
		return topicWindow;
	}

	private class Topic
	{
		public IAction action;
		public bool keepVisible;
	}

	private List<Topic> topics = new List<Topic>();
	private bool isVisible;
	private bool useMousePos;
	private int topicStyleIndex;
	private bool canDismiss;
	private Vector2 mousePosAtShow;

	public void ClearTopics(bool useMousePos, int topicStyleIndex, bool canDismiss)
	{
		topics.Clear();
		isVisible = false;
		this.useMousePos = useMousePos;
		this.topicStyleIndex = topicStyleIndex;
		this.canDismiss = canDismiss;
	}

	/// <summary>
	/// With useMousePos, the list opens where the mouse is when it is first shown.
	/// </summary>
	public void Show()
	{
		if (!isVisible)
		{
			mousePosAtShow = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
		}
		isVisible = true;
	}

	public void AddAndShowTopic(IAction action, bool keepVisible, bool addToBottom)
	{
		Topic topic = new Topic();
		topic.action = action;
		topic.keepVisible = keepVisible;
		if (addToBottom)
		{
			topics.Add(topic);
		}
		else
		{
			topics.Insert(0, topic);
		}
		Show();
	}

	private void Dismiss()
	{
		isVisible = false;
		ICursorManager cursorManager = GetCursorManager();
		if (cursorManager != null)
		{
			cursorManager.NotifyHoverGUIExited(gameObject);
		}
	}

	private ICursorManager GetCursorManager()
	{
		IInterfaceManager interfaceManager = LogicManager.InterfaceManager;
		return interfaceManager != null ? interfaceManager.CursorManager : null;
	}

	public void OnGUI()
	{
		// In front of the inventory window, behind the screen fader.
		GUI.depth = -2;

		ICursorManager cursorManager = GetCursorManager();

		if (!isVisible || topics.Count == 0 || PosGuiLayers.IsBusy || PosGuiLayers.HideOverlayGUI)
		{
			if (cursorManager != null)
			{
				cursorManager.NotifyHoverGUIExited(gameObject);
			}
			return;
		}

		// Sizes are authored for 1080 rows and scaled by height; style 1 and up draw plain labels
		// instead of buttons.
		float scale = (float)Screen.height / 1080f;
		GUIStyle style = new GUIStyle(topicStyleIndex > 0 ? GUI.skin.label : GUI.skin.button);
		style.fontSize = Mathf.CeilToInt(26 * scale);
		style.alignment = TextAnchor.MiddleLeft;
		style.wordWrap = false;

		List<GUIContent> contents = new List<GUIContent>();
		float width = 0;
		float rowHeight = 0;
		foreach (Topic topic in topics)
		{
			string name = topic.action != null ? topic.action.Name : null;
			GUIContent content = new GUIContent(name != null ? PosTranslator.GetValue(name, name) : string.Empty);
			float minWidth = 0;
			float maxWidth = 0;
			style.CalcMinMaxWidth(content, out minWidth, out maxWidth);
			width = Mathf.Max(width, maxWidth);
			rowHeight = Mathf.Max(rowHeight, style.CalcHeight(content, maxWidth));
			contents.Add(content);
		}
		float spacing = 6 * scale;
		float height = topics.Count * rowHeight + (topics.Count - 1) * spacing;

		// Either at the mouse or centred above the bottom of the screen; always kept on screen.
		float x;
		float y;
		if (useMousePos)
		{
			x = mousePosAtShow.x;
			y = mousePosAtShow.y;
		}
		else
		{
			x = (Screen.width - width) / 2;
			y = Screen.height - height - 120 * scale;
		}
		x = Mathf.Clamp(x, 0, Mathf.Max(0, Screen.width - width));
		y = Mathf.Clamp(y, 0, Mathf.Max(0, Screen.height - height));

		if (cursorManager != null)
		{
			cursorManager.NotifyHoverGUIEntered(gameObject);
		}

		Vector2 mousePos = Event.current.mousePosition;
		Topic chosen = null;
		for (int i = 0; i < topics.Count; i++)
		{
			Rect rect = new Rect(x, y + i * (rowHeight + spacing), width, rowHeight);
			if (cursorManager != null && rect.Contains(mousePos))
			{
				cursorManager.EnableHoverGUIFlag(gameObject);
			}
			if (GUI.Button(rect, contents[i], style))
			{
				chosen = topics[i];
			}
		}

		if (chosen != null)
		{
			if (!chosen.keepVisible)
			{
				topics.Remove(chosen);
			}
			Dismiss();
			if (chosen.action != null)
			{
				chosen.action.Trigger();
			}
			return;
		}

		// A dismissable list closes on Escape or a right click, keeping its topics.
		Event e = Event.current;
		if (canDismiss && ((e.type == EventType.KeyUp && e.keyCode == KeyCode.Escape) || (e.type == EventType.MouseUp && e.button == 1)))
		{
			e.Use();
			Dismiss();
		}
	}
}
