/*
 * Immediate-mode GUI helpers. SelectList draws items as buttons in a list box, tracks the
 * selection, scrolls to keep the selected row visible and lets the delegate rename items inline.
 * LoadLevel loads a streamed level once it has fully downloaded. The styles, the last clicked item
 * and the item being renamed are static, so every list box drawn here shares one rename state.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class PosUI
{
    protected static GUIStyle listBoxDefaultStyle;
    protected static GUIStyle listBoxSelectedStyle;
    
    /// <summary>
    /// Item clicked on an earlier pass, held weakly so it does not keep the item alive.
    /// </summary>
    protected static System.WeakReference
    lastClicked;
    
    /// <summary>
    /// Item being renamed, matched by reference, with the text its edit field holds across GUI
    /// passes.
    /// </summary>
    protected static object
    editing;
    protected static string editingText;

    protected static void ListBoxInit() {
        if (listBoxDefaultStyle != null) {
            return;
        }

        listBoxDefaultStyle = new GUIStyle(GUI.skin.label);
        listBoxSelectedStyle = new GUIStyle(listBoxDefaultStyle);
        // The selected style's background is a one-pixel texture of the skin's selection colour,
        // stretched to fill the row.
        Texture2D normalselect = new Texture2D(1, 1);
        normalselect.SetPixel(0, 0, GUI.skin.settings.selectionColor);
        normalselect.Apply();
        listBoxSelectedStyle.normal.background = normalselect;
    }

    public static T SelectList<T>(IEnumerable<T> list, T selected,
    IPosListBoxDelegate<T> d) {
        ListBoxInit();
        if (list == null) {
            return selected;
        }
        Event current = Event.current;
        EventType type = current.type;
        bool editingLayout = false;
        bool downclick = current.isMouse;
        if (downclick && current.button != 0){
            downclick = false;
        }
        bool enter = current.isKey && current.keyCode ==
        KeyCode.Return;

        // Running top of the current row within the list; a row being renamed adds nothing to it.
        float height = 0;
        foreach (T t in list) {
            bool isSelected = d.Compare(selected, t);
            if (object.ReferenceEquals(editing, t)) {
                editingText = d.EditText(editingText);
                editingLayout = true;

                // If the edit field already used this event, the click belongs to the field and
                // must not commit the rename below.
                if (current.type == EventType.Used) {
                    downclick = false;
                }
            } else {
                GUIContent content = d.Display(t);
                float minHeight = listBoxDefaultStyle.
                CalcHeight(content, 2000) + 2;

                // Keeps the selected row in view. For rows 20 high, the third row at 40, scroll 0
                // and window 50: 40 + 20 > 50, so scroll becomes 40 - 50 + 20 = 10.
                if (isSelected) {
                    if (height - d.GetScrollPos().y < 0) {
                        d.SetScrollPos(new Vector2(0, height));
                    } else if (height - d.GetScrollPos().y +
                    minHeight > d.GetWindowHeight()) {
                        d.SetScrollPos(new Vector2(0,
                        height - d.GetWindowHeight() + minHeight));
                    }
                }

                height += minHeight;
                GUI.SetNextControlName(content.text);
                if (GUILayout.Button(content, isSelected ?
                listBoxSelectedStyle : listBoxDefaultStyle)) {
                    if (type == EventType.ContextClick ||
                    current.button == 1) {
                        d.ContextMenu(t);
                    } else if (downclick) {
                        // A single click on the item clicked last time starts an inline rename
                        // with its shown text.
                        if (lastClicked != null && object.ReferenceEquals
                        (lastClicked.Target, t)) {
                            if (Event.current.clickCount < 2 && d.CanRename(t)) {
                                editing = t;
                                editingText = content.text;
                                GUI.FocusControl(content.text);
                                d.Repaint();
                            }
                        }

                        lastClicked = new WeakReference(t);
                        selected = t;
                    }
                }
            }
        }
        // A left click or Return while an edit field was drawn this pass commits the rename and
        // clears the shared state.
        if (editingLayout) {
            if (downclick || enter) {
                if (editing != null) {
                    d.Rename((T)editing, editingText);
                    d.Repaint();
                    editing = null;
                    editingText = null;
                }
            }
        }

        return selected;
    }

    public static void LoadLevel(string levelName, bool destroyMusic)
    {
        if (destroyMusic && SceneMusicProtector.Instance != null)
        {
            SceneMusicProtector.Instance.DestroyMusic();
        }

        bool levelReady = false;
        // Loops until stream progress reports 1, then loads the level only if Unity says it can be
        // loaded.
        while (!levelReady)
        {
            if (Application.GetStreamProgressForLevel(levelName) == 1.0f)
            {
                Debug.Log("Level Ready");
                levelReady = true;
                if (Application.CanStreamedLevelBeLoaded(levelName))
                {
                    Debug.Log("scene fully loaded");
                    Application.LoadLevel(levelName);
                }
            }
        }
    }
}
