// Callers of the library parts that nothing in the game calls yet, as a level would use them: a list box of names that
// can be renamed (PosUI.SelectList through IPosListBoxDelegate), and the I key opening the generic inventory window.
using System.Collections.Generic;
using UnityEngine;

namespace Player
{
	public class ListBoxCaller : MonoBehaviour, IPosListBoxDelegate<string>
	{
		public List<string> names = new List<string>();
		public string selected;
		public Rect area = new Rect(20f, 100f, 240f, 120f);
		Vector2 scrollPos;

		void OnGUI()
		{
			// Like the game's GUI layers, it tells the cursor manager while it holds the mouse, so its clicks don't walk Erica.
			Melnoro.Ui.ICursorManager cursorManager = Melnoro.LogicManager.LogicManager.InterfaceManager.CursorManager;
			if (area.Contains(Event.current.mousePosition))
			{
				cursorManager.NotifyHoverGUIEntered(gameObject);
			}
			else
			{
				cursorManager.NotifyHoverGUIExited(gameObject);
			}
			scrollPos = GUI.BeginScrollView(area, scrollPos, new Rect(0f, 0f, area.width, area.height));
			// A rename committed with Return hands back the old name; Rename has moved the selection to the new one.
			string chosen = PosUI.SelectList(names, selected, this);
			selected = names.Contains(chosen) ? chosen : selected;
			GUI.EndScrollView();
		}

		public GUIContent Display(string o)
		{
			return new GUIContent(o);
		}

		public bool Compare(string o1, string o2)
		{
			return o1 == o2;
		}

		public void ContextMenu(string o)
		{
			Debug.Log("List box context menu: " + o);
		}

		public void Repaint()
		{
		}

		public bool CanRename(string o)
		{
			return true;
		}

		public void Rename(string o, string newName)
		{
			names[names.IndexOf(o)] = newName;
			selected = newName;
			Debug.Log("List box renamed " + o + " to " + newName);
		}

		public Vector2 GetScrollPos()
		{
			return scrollPos;
		}

		public void SetScrollPos(Vector2 scrollPos)
		{
			this.scrollPos = scrollPos;
		}

		public float GetWindowHeight()
		{
			return area.height;
		}

		public string EditText(string editingText)
		{
			return GUILayout.TextField(editingText);
		}
	}

	public class InventoryWindowCaller : MonoBehaviour
	{
		void Update()
		{
			if (Input.GetKeyDown(KeyCode.I))
			{
				PosUiInventoryWindow.Create().Refresh();
			}
		}
	}
}
