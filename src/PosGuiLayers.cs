/*
 * Holds global input and GUI state for gameplay: busy flags and a busy-sequence counter, mouse
 * hover detection, left-button and hotkey checks, and helpers for viewport geometry, file names
 * and thumbnail screenshots. Hover detection is computed at most once per cycle. UpdateMouseHover
 * caches its result in three static fields until ClearMouseHoverStatus resets them, so that reset
 * must run between cycles for hover to follow the mouse. Hotkey triggers are suppressed while
 * IsBusy or HideOverlayGUI is set.
 */
using UnityEngine;
using System.IO;

public class PosGuiLayers
{
	static int ignoreRaycastLayer;
	public static bool CharacterPathClick { get; set; }
	public static bool IsBusy { get; set; }
	public static bool HideOverlayGUI { get; set; }
	public static bool HotspotTriggerOverride { get; set; }
	public static bool NoWalking { get; set; }
	public static bool ExtraSequencePlaying { get; set; }
	public static bool SpecialSelectionMode { get; set; }
	public static bool IsSavingDisabled { get; set; }
	public static int CurrentBusySequences { get; protected set; }
	public static float AudioMultiplier { get; set; }

	static PosGuiLayers()
	{
		// Cached once so hit tests and layer checks can mask this layer out of the camera's
		// culling mask.
		ignoreRaycastLayer = LayerMask.NameToLayer("Ignore Raycast");
		AudioMultiplier = 1.0f;
	}

	public static void IncrementBusySequenceCounter()
	{
		// Nested busy sequences stack: two increments need two decrements before IsBusy clears.
		CurrentBusySequences++;
		IsBusy = true;
	}

	public static void DecrementBusySequenceCounter()
	{
		CurrentBusySequences--;
		// Clamped so an unmatched decrement cannot push the count negative and block later
		// sequences.
		if (CurrentBusySequences < 0)
			CurrentBusySequences = 0;
		if (CurrentBusySequences == 0)
			IsBusy = false;
	}

	public static void ResetBusySequenceCounter()
	{
		// Only the count is reset; IsBusy keeps its current value.
		CurrentBusySequences = 0;
	}

	public static T CreateGUILayer<T>(string name) where T : Component
	{
		// All layers share one "Gameplay" parent that is found or created, and both survive scene
		// loads.
		GameObject gameParent = GameObject.Find("Gameplay");
		if (gameParent == null)
		{
			gameParent = new GameObject("Gameplay");
			Object.DontDestroyOnLoad(gameParent);
		}

		GameObject guiParent = new GameObject(name);
		Object.DontDestroyOnLoad(guiParent);
		guiParent.transform.parent = gameParent.transform;

		return guiParent.AddComponent<T>();
	}

	static bool ContainsMousePos(GUIElement guiElement, Vector3 mousePos)
	{
		Rect positionRect = guiElement.GetScreenRect();
		// Maps the element's screen rect into the main camera's viewport; e.g. camera rect x 0.5,
		// width 0.5, screen 1000 wide, element x 100 gives 100*0.5+500 = 550.
		float x = positionRect.x * Camera.main.rect.width + (Camera.main.rect.x * Screen.width);
		float y = positionRect.y * Camera.main.rect.height + (Camera.main.rect.y * Screen.height);
		float width = positionRect.width * Camera.main.rect.width;
		float height = positionRect.height * Camera.main.rect.height;
		Rect adjustedRect = new Rect(x, y, width, height);
		return adjustedRect.Contains(mousePos);
	}

	static GUIElement HitTest(Vector3 mousePos)
	{
		// Picks the enabled, viewable element under the mouse with the largest local z; the strict
		// comparison keeps the first found on ties, and null means none matched.
		float closestZ = float.MinValue;
		GUIElement closestGUIElement = null;

		object[] objArray = Object.FindObjectsOfType(typeof(GUIElement));
		foreach (object obj in objArray)
		{
			GUIElement guiElement = obj as GUIElement;
			if (guiElement.enabled && IsOnViewableLayer(guiElement.gameObject))
			{
				if ((guiElement.transform.localPosition.z > closestZ) && ContainsMousePos(guiElement, mousePos))
				{
					closestGUIElement = guiElement;
					closestZ = guiElement.transform.localPosition.z;
				}
			}
		}

		return closestGUIElement;
	}

	static bool recentHitTestDone;
	static GUIElement lastFoundElement;
	static Transform lastFoundTransform;

	static void UpdateMouseHover()
	{
		// Runs at most once until ClearMouseHoverStatus clears the flag, so repeated IsMouseHover
		// calls in one cycle share a single hit test.
		if (!recentHitTestDone)
		{
			recentHitTestDone = true;

			Vector3 mousePos = Input.mousePosition;

			GUIElement foundElement = HitTest(mousePos);
			if (foundElement != null)
			{
				if (IsLeftMouseDown(false))
					Debug.Log("Clicked on: " + foundElement.name);
				// A GUI element under the mouse takes precedence, and the physics raycast is
				// skipped.
				lastFoundElement = foundElement;
				return;
			}

			// note: we subtract one layer so that we ignoring raycasting (default layer ID 2)
			Ray ray = Camera.main.ScreenPointToRay(mousePos);
			RaycastHit hitInfo;
			Physics.Raycast(ray, out hitInfo, Camera.main.farClipPlane, Camera.main.cullingMask & ~(1 << ignoreRaycastLayer));
			// Set from the raycast result whether or not anything was hit.
			lastFoundTransform = hitInfo.transform;
			if (lastFoundTransform != null && IsLeftMouseDown(false))
				Debug.Log("Clicked on: " + lastFoundTransform.name);
        }
	}

	public static bool IsMouseHover(GameObject gameObject)
	{
		UpdateMouseHover();

		// If a GUI element was found, only it is compared; the raycast transform is not consulted.
		if (lastFoundElement != null)
			return lastFoundElement == gameObject.GetComponent<GUIElement>();

		if (lastFoundTransform != null)
			return lastFoundTransform == gameObject.transform;

		return false;
	}

	public static void ClearMouseHoverStatus()
	{
		recentHitTestDone = false;
		lastFoundElement = null;
		lastFoundTransform = null;
	}

	public static bool IsLeftMouseUp(bool onGUICall)
	{
		if (onGUICall)
		{
			// In OnGUI the event stream is read; otherwise Input is polled for this frame.
			return Event.current != null && Event.current.isMouse && Event.current.button == 0 && Event.current.type == EventType.MouseUp;
		}
		else
		{
			return Input.GetMouseButtonUp(0);
		}
	}

	public static bool IsLeftMouseDown(bool onGUICall)
	{
		if (onGUICall)
		{
			return Event.current != null && Event.current.isMouse && Event.current.button == 0 && Event.current.type == EventType.MouseDown;
		}
		else
		{
			return Input.GetMouseButtonDown(0);
		}
	}

	public static bool IsLeftMouseHeldDown(bool onGUICall)
	{
		if (onGUICall)
		{
			// Inside OnGUI no Repaint event counts as held, whatever the button state.
			if (Event.current == null || Event.current.type == EventType.Repaint)
				return false;
		}
		return Input.GetMouseButton(0);
	}

	public static bool CheckHotspotTrigger()
	{
		if (IsBusy || HideOverlayGUI)
			return false;
		// Space is read as held, not pressed, so this stays true each frame while the key is down.
		if (Input.GetKey(KeyCode.Space))
			return true;
		return false;
	}

	public static bool CheckMainMenuTrigger()
	{
		if (IsBusy || HideOverlayGUI)
			return false;
		// Event.current is dereferenced without a check, so these triggers must be called from
		// OnGUI.
		Event e = Event.current;
		return (e.isKey && e.type == EventType.KeyUp && e.keyCode == KeyCode.Escape);
	}
	
	public static bool CheckSaveTrigger()
	{
		if (IsBusy || HideOverlayGUI || IsSavingDisabled)
			return false;
		Event e = Event.current;
		return (e.isKey && e.type == EventType.KeyUp && e.keyCode == KeyCode.F5);
	}
	
	public static bool CheckLoadTrigger()
	{
		if (IsBusy || HideOverlayGUI)
			return false;
		Event e = Event.current;
		return (e.isKey && e.type == EventType.KeyUp && e.keyCode == KeyCode.F7);
	}
	
	public static int GetClickCount()
	{
		return Event.current.clickCount;
	}

	public static bool RectsIntersect(Rect rect1, Rect rect2)
	{
		// Edges are inclusive: rects meeting at x = 10 count as intersecting.
		bool notIntersecting = rect1.xMin > rect2.xMax || rect1.xMax < rect2.xMin ||
			rect1.yMin > rect2.yMax || rect1.yMax < rect2.yMin;
		return !notIntersecting;
	}
	
	public static bool IsOnViewableLayer(GameObject gameObject)
	{
		// True when the object's layer bit is in the camera's culling mask with the ignore-raycast
		// bit removed.
		return (
			(Camera.main.cullingMask & ~(1 << ignoreRaycastLayer) & (1 << gameObject.layer)) != 0
		);
	}

	public static Plane GetViewportPlane()
	{
		// Plane through the near-clip corners at top-left, bottom-left and bottom-right of the
		// viewport.
		return new Plane(GetCamPoint(0.0f, 1.0f), GetCamPoint(0.0f, 0.0f), GetCamPoint(1.0f, 0.0f));
	}
	
	static Vector3 GetCamPoint(float x, float y)
	{
		return Camera.main.ViewportToWorldPoint(new Vector3(x, y, Camera.main.nearClipPlane));
	}

	public static string RemoveInvalidFilenameCharacters(string filename)
	{
		// Null or empty names are returned unchanged.
		if (!string.IsNullOrEmpty(filename))
		{
			int index;

			char[] invalidChars = { '\"', '#', '%', '&', '*', '/', ':', '<', '>', '?', '\\', '{', '|', '}', '~', };
			System.Collections.Generic.List<char> invalidCharList = new System.Collections.Generic.List<char>();
			invalidCharList.AddRange(invalidChars);
			invalidCharList.AddRange(Path.GetInvalidPathChars());
			invalidCharList.AddRange(Path.GetInvalidFileNameChars());
			invalidCharList.AddRange(new char[]{ Path.PathSeparator, Path.AltDirectorySeparatorChar });
			
			// Each listed character is removed wherever it appears; entries repeated across the
			// lists are harmless.
			for (index = 0; index < invalidCharList.Count; index++)
			{
				filename = filename.Replace(invalidCharList[index].ToString(), string.Empty);
			}
		}
		return filename;
	}
	
	public static void TakeThumbnailedScreenshot(string screenshotPath, float size)
	{
		Texture2D t2d = new Texture2D(Screen.width, Screen.height);
		// Reads the current render target at full screen size before scaling.
		t2d.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		t2d.Apply();
		// size is a scale factor: 1920x1080 at 0.25 gives 480x270.
		Texture2D scaled = ScaleTexture(t2d, (int)(Screen.width * size), (int)(Screen.height * size));
		Object.Destroy(t2d);
		File.WriteAllBytes(screenshotPath, scaled.EncodeToPNG());
		Object.Destroy(scaled);
	}
	
	private static Texture2D ScaleTexture(Texture2D source, int targetWidth, int targetHeight)
    {
        Texture2D result = new Texture2D(targetWidth, targetHeight, source.format, true);
        // Fetched only to get an array of targetWidth*targetHeight entries to fill.
        Color[] rpixels = result.GetPixels(0);

        float incX = (1.0f / (float)source.width) * ((float)source.width / (float)targetWidth);
		float incY = (1.0f / (float)source.height) * ((float)source.height / (float)targetHeight);

		for (int px = 0; px < rpixels.Length; px++)
        {
			// Index px maps to column px % targetWidth and row px / targetWidth; e.g. width 480,
			// px 961 gives column 1, row 2, sampled at u = 1/480.
			rpixels[px] = source.GetPixelBilinear(incX * ((float)px % targetWidth), incY * ((float)Mathf.Floor(px / targetWidth)));
        }
        result.SetPixels(rpixels, 0);
        result.Apply();
        return result;
    }

	public static Texture2D LoadThumbnailedScreenshot(string screenshotPath)
	{
		byte[] fileData = File.ReadAllBytes(screenshotPath);
		// A 4x4 placeholder; LoadImage replaces its size with the image's.
		Texture2D tex = new Texture2D(4, 4);
		tex.LoadImage(fileData);
		return tex;
	}
}
