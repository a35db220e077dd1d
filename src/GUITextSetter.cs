using UnityEngine;

public class GUITextSetter : MonoBehaviour {
	
	public string TranslationPrefix;
	public Color color = Color.white;
	private string key;

	// Use this for initialization
	void Start () {
		guiText.material.color = color;
		key = TranslationPrefix + name;
	}
	
	// Update is called once per frame
	void Update () {
		// Read again every frame so a language change shows without restarting.
		guiText.text = PosTranslator.GetValue(key, key);
	}
}
