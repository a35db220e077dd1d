using UnityEngine;

public class FOVCalculator : MonoBehaviour {
	
	public float focalLength;
	public float FOV;
	

	// Use this for initialization
	void Start () {
		// Example: a focalLength of 20.25 gives 2·atan(0.5), about 53.13 degrees.
		FOV = (2.0f * Mathf.Atan((20.25f/2.0f)/focalLength)) * Mathf.Rad2Deg;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
