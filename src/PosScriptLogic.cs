/*
 * Base for script logic objects: the virtual hooks default to no action or a null result, and
 * StartCoroutine runs coroutines on PosScript.CurrentSceneScript.
 */
using UnityEngine;
using System.Collections;
using Melnoro.Script;

public class PosScriptLogic
{
    public virtual Hashtable EditorDragDrop(object o)
    {
        return null;
    }

    public virtual void SetParent(GameObject parent)
    {
    }

    public virtual void Loaded()
    {
    }

    protected PosScript Script
    {
        get
        {
            return PosScript.CurrentSceneScript;
        }
    }

    public Coroutine StartCoroutine(IEnumerator e)
    {
        return Script.StartCoroutine(e);
    }
}
