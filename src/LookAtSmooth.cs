using UnityEngine;

/**
* Apply this to any unit that needs to look at a specific transform (a target). Will smootly rotate to the target.
*/
[AddComponentMenu("Acme Games/Camera/Camera LookAtSmooth")]
public class LookAtSmooth : MonoBehaviour 
{
	public Transform target;
	private Vector3 adjustedTarget;
	public float damping = 6.0f;
	public bool smooth = true;
    public float targetHeightAdjustment = 1.0f;


	void Start ()
	{
		// Make the rigid body not change rotation
		if (rigidbody) 
		{
			// Frozen so that physics does not rotate the body against this script.
			rigidbody.freezeRotation = true;
		}
	}
	
	
	/// <summary>
	/// Runs after every Update, so the target has already moved this frame.
	/// </summary>
	void LateUpdate () 
	{
        if (targetHeightAdjustment != 0)
        {
            adjustedTarget = new Vector3(target.transform.position.x, target.transform.position.y + targetHeightAdjustment, target.transform.position.z);
        }
        else 
        { 
            adjustedTarget = target.transform.position; 
        }

		if (smooth)
		{
			// Look at and dampen the rotation
			Quaternion rotation = Quaternion.LookRotation(adjustedTarget - transform.position);

			// Example: a damping of 6 at 60 fps turns through a tenth of the remaining angle each
			// frame.
			transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * damping);
		}
		else 
		{
			transform.LookAt (adjustedTarget);
		}
		
		
	}
}
