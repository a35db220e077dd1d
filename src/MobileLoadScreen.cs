using UnityEngine;

public class MobileLoadScreen : MonoBehaviour {
	// Use this for initialization
	public void Start () {
        // Moves on to the scene at build index 2 as soon as this screen starts.
        Application.LoadLevel(2);
	}
}
