/*
 * Callbacks for a generic list of T that cover display content, equality, context menus, renaming,
 * scroll position, window height and text editing.
 */
using UnityEngine;

public interface IPosListBoxDelegate<T>
{
	GUIContent Display(T o);
	bool Compare(T o1, T o2);
	void ContextMenu(T o);
	void Repaint();
	bool CanRename(T o);
	void Rename(T o, string newName);
	Vector2 GetScrollPos();
	void SetScrollPos(Vector2 scrollPos);
	float GetWindowHeight();
	string EditText(string editingText);
}
