using UnityEngine;

/**
* Add to character Main bone.  Requires an Idlebacker animation clip named IdleBacker
*/
[AddComponentMenu("Acme Games/Character Components/Idle Backer")]
public class IdleBacker : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
		if(animation.GetClip("IdleBacker") != null)
		{
			animation["IdleBacker"].wrapMode = WrapMode.Loop;
			// Layer -2 puts the idle under FacialBacker's layer -1 and under every default-layer
			// clip.
			animation["IdleBacker"].layer = -2;
			animation["IdleBacker"].enabled = true;
			animation["IdleBacker"].weight = 1f;
		}
		else
		{
			Debug.LogWarning(gameObject.name + " does not have an IdleBacker clip");
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
