using UnityEngine;

/**
* Add to character Facial bone.  Requires a Facial Baseline animation clip named FacialBaseline
*/
[AddComponentMenu("Acme Games/Character Components/Facial Backer")]
public class FacialBacker : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		
		if(animation.GetClip("FacialBaseline") != null)
		{
			animation["FacialBaseline"].wrapMode = WrapMode.Loop;
			// Layer -1 is below the default layer 0, so clips on higher layers override the
			// baseline.
			animation["FacialBaseline"].layer = -1;
			animation["FacialBaseline"].enabled = true;
			animation["FacialBaseline"].weight = 1f;
		}
		else
		{
			Debug.LogWarning(gameObject.name + " does not have a FacialBaseline clip");
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
