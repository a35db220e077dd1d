using UnityEngine;

/**
 * Replaces a object's texture with another when the mouse is over it.  Will ignore this if a click is in process.  Object requires a GUITexture attached.
 */

[AddComponentMenu("Acme Games/Common/HoverButton")]
[RequireComponent (typeof (GUITexture))]

public class HoverButton : MonoBehaviour
{
    public Texture HoverTexture;
    private Texture OriginalTexture;

    // Use this for initialization
    public void Start() 
    {
		// Captured once; after that, every Update sets the texture to this or to HoverTexture.
		OriginalTexture = guiTexture.texture;
    }

    // Update is called once per frame
    public void Update() 
    {
        // in these cases, should not try to find click targets
        if (PosGuiLayers.IsBusy)
        {
			// While busy the original texture shows even when the mouse is over the button.
			guiTexture.texture = OriginalTexture;
            return;
        }
        else
        {
            if (HoverTexture != null)
            {
                if (PosGuiLayers.IsMouseHover(gameObject))
                {
					guiTexture.texture = HoverTexture;
                }
                else
                {
                    // Revert to the original texture
					guiTexture.texture = OriginalTexture;
                }
            }
            else
            {
				// Without a hover texture the button always keeps its original look.
				guiTexture.texture = OriginalTexture;
            }
        }
    }
}
