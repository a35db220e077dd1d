/*
 * Inspector data for a dialogue camera: a group flag, off by default, and an initially empty
 * character name list.
 */
using UnityEngine;
using System.Collections.Generic;

/**
* Properties for the "dialogue camera".
*/

[AddComponentMenu("Acme Games/Common/CameraDialogProperties")]

public class CameraDialogProperties : MonoBehaviour 
{
	public bool IsGroupCamera = false;
	public List<string> CharacterNames = new List<string>();
}
