/*
 * Makes this object mirror another character. Each Synch call copies the character's animation
 * states, and every frame it follows the character's position plus offset and its rotation.
 */
using UnityEngine;

public class GhostOriginal : MonoBehaviour {

	public GameObject character;
	public Vector3 offset;

	public void Synch () {
		foreach (AnimationState state in character.animation) {
			AnimationState ghostState = animation[state.name];
			if (ghostState == null) {
				animation.AddClip (state.clip, state.name);
				ghostState = animation[state.name];
			}

			// Wrap mode and speed are copied only when the enabled flag differs. Weight and time
			// are copied on every call so the pose keeps matching.
			if (ghostState.enabled != state.enabled) {
				ghostState.wrapMode = state.wrapMode;
				ghostState.enabled = state.enabled;
				ghostState.speed = state.speed;
			} 
			ghostState.weight = state.weight;
			ghostState.time = state.time;

		}
	}
	
	void LateUpdate () {
		transform.position = character.transform.position + offset;
		transform.rotation = character.transform.rotation;
	}
}
