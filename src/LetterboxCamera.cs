using UnityEngine;

/**
 * Apply this to any camera that needs to fix it's viewing window to be a set Aspect Ratio.  This is used mostly by cameras to get a widescreen view regardless of target screen size.
 * NOTE: This is usually called last, after all other camera modifications.
 */
[AddComponentMenu("Acme Games/Common/LetterboxCamera")]

public class LetterboxCamera : MonoBehaviour
{
    private Rect originalCameraRect;
    private float lastWindowAspect;

    // The camera will maintain this aspect ratio.
    public float targetAspect = 16.0f / 9.0f;

    public void Start()
    {
        // Get a reference to the camera
        Camera camera = GetComponent<Camera>();
		
		FixPerspective();
		
        // This will prompt the camera to resize when first activated
        lastWindowAspect = 0f;

        // Set the initial (max window) camera rect.
        originalCameraRect = new Rect (camera.rect);

        // lastWindowAspect is 0 here, which no real window has, so the first call always resizes.
        UpdateCameraAspect ();
    }
	
	/** A fix for the perspective camera projection, which wasn't being affected when using the viewport rect */
	public void FixPerspective()
	{
		Camera camera = GetComponent<Camera>();
		
		// The projection uses targetAspect, not the viewport's aspect. Orthographic cameras and
		// cameras with a PanCamera keep their own projection.
		if(!camera.isOrthoGraphic && (gameObject.GetComponent<PanCamera>() == null))
		{
			camera.projectionMatrix = Matrix4x4.Perspective (camera.fieldOfView, targetAspect, camera.nearClipPlane, camera.farClipPlane);
		}
	}
	

    public void Update()
    {
		// Reapplied every frame so changes to fieldOfView or to the clip planes are picked up.
		FixPerspective();
        UpdateCameraAspect ();
    }

    private void UpdateCameraAspect()
    {
        // Determine the game window's current aspect ratio.
        float windowAspect = (float) Screen.width / (float) Screen.height;

        {
	        // Calculate the current aspect ratio correction.
	        float scaleHeight = windowAspect / targetAspect;
			
			// We've already scaled once, so skip it
			if (lastWindowAspect != windowAspect)
			{
		        Camera camera = GetComponent<Camera>();
				
				// Cache the original rect so we can scale it below
		        Rect newRect = new Rect(originalCameraRect);
		        
		        // If scaleHeight is less than 1, window/screen is "taller" than the required, so add black bars on the top/bottom.
		        if (scaleHeight < 1.0f) 
		        {
		            // Example: a 4:3 window against 16:9 gives a scaleHeight of 0.75, so the
		            // height is 0.75 and y is 0.125.
		            newRect.width = 1.0f;
		            newRect.height = scaleHeight;
		        }
		        
		        // Add pillarbox effect by bars on sides
		        else 
		        {
		            // Example: a 21:9 window gives a scaleHeight of 1.3125, so the width is about
		            // 0.762 and x is about 0.119.
		            newRect.width = 1.0f/scaleHeight;
		            newRect.height = 1.0f;
		        }
				
				// Center
		        newRect.x = (1.0f - newRect.width) / 2.0f;
		        newRect.y = (1.0f - newRect.height) / 2.0f;
		
		        camera.rect = newRect;
				
				// Don't just exit, that would cause wrong results when changing aspect configuration (going from editing to prod, etc)
				lastWindowAspect = windowAspect;
			}
        }
    }

}
