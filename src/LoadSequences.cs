using UnityEngine;

/// <summary>
/// Copies every prefab under Resources/CinematicSequences into the scene once, so sequences can be
/// found by name with GameObject.Find.
/// </summary>
public class LoadSequences : MonoBehaviour {

// Use this for initialization
void Start () {
	Object[] sequenceObjects = Resources.LoadAll("CinematicSequences");

	foreach(Object obj in sequenceObjects){
		// Skips prefabs whose name already exists, so reloading a scene never duplicates a
		// sequence.
		if(GameObject.Find(obj.name) == null){
			Object seqObj = GameObject.Instantiate(obj);
			// Instantiate appends "(Clone)"; the prefab name is restored so name lookups keep
			// matching.
			seqObj.name = obj.name;
		}
	}
		
}

// trialing the new loading into scenes for trigger volume sequences
// -- Necessary because all scenes need to see all sequences at all times
// if the sequence does not already exist, then instantiate them and
// make sure they're set to the same name as their prefab in resources
void LoadSeq() {
	Object[] sequenceObjects = Resources.LoadAll("CinematicSequences");
	
	foreach(Object obj in sequenceObjects){
		if(GameObject.Find(obj.name) == null){
			Object seqObj = GameObject.Instantiate(obj);
			seqObj.name = obj.name;
		}
	}
}
}
