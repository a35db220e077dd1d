// Stand-in for the Unity engine: Event, the GUI event being handled by OnGUI (mouse position is local to the current scroll view).
namespace UnityEngine
{
	public sealed class Event
	{
		EventType eventType;
		internal Vector2 screenMousePosition;
		internal char character;
		internal bool shift;

		public static Event current { get; internal set; }

		public EventType type
		{
			get { return eventType; }
		}

		internal EventType rawType { get; private set; }

		public Vector2 mousePosition
		{
			get { return GUI.ToLocal(screenMousePosition); }
		}

		public int button { get; internal set; }

		public int clickCount { get; internal set; }

		public KeyCode keyCode { get; internal set; }

		public bool isMouse
		{
			get
			{
				return eventType == EventType.MouseDown || eventType == EventType.MouseUp || eventType == EventType.MouseMove
					|| eventType == EventType.MouseDrag || eventType == EventType.ContextClick;
			}
		}

		public bool isKey
		{
			get { return eventType == EventType.KeyDown || eventType == EventType.KeyUp; }
		}

		internal Event(EventType type, Vector2 screenMousePosition)
		{
			eventType = type;
			rawType = type;
			this.screenMousePosition = screenMousePosition;
		}

		public void Use()
		{
			// On Repaint and Layout events this stub leaves the type unchanged without any
			// message, whereas Unity logs an error for such calls.
			if (eventType != EventType.Repaint && eventType != EventType.Layout)
			{
				eventType = EventType.Used;
			}
		}

		internal Event Fresh()
		{
			Event e = new Event(rawType, screenMousePosition);
			e.button = button;
			e.clickCount = clickCount;
			e.keyCode = keyCode;
			e.character = character;
			e.shift = shift;
			return e;
		}
	}
}
