using UnityEngine;

/// <summary>
/// Marks a camera that sets its own projection; LetterboxCamera leaves such cameras alone.
/// </summary>
public class PanCamera : MonoBehaviour
{
}
