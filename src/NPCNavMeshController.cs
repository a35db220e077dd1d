using System.Collections;

using UnityEngine;

/// <summary>
/// Walks a non-player character for walk events through XaitMoveComponent: it turns toward the
/// destination first, and turns to the marker's heading at the end.
/// </summary>
public class NPCNavMeshController : MonoBehaviour {
	XaitMoveComponent xaitMoveComponent;
	Quaternion desiredRotation;
	Vector3 relativePosition;

	float finalStartingRotation;
	float finalDesiredRotation;
	float finalRotationDifference;
	float finalRotationMultiplier = 1.0f;
	float rotationSlower = 30.0f;

	void Start () {
		xaitMoveComponent = GetComponent<XaitMoveComponent> ();
		xaitMoveComponent.setMaxAcceleration (10.0f);
		xaitMoveComponent.setMaxDeceleration (3.0f);
	}

	/// <summary>
	/// Each frame turns 5% of the remaining angle, stepping ahead along the current heading; the
	/// real destination is set once within 30°.
	/// </summary>
	public IEnumerator PrepareToWalk (Vector3 walkDestination) {
		if (xaitMoveComponent == null)
			xaitMoveComponent = GetComponent<XaitMoveComponent> ();
		relativePosition = walkDestination - transform.position;
		desiredRotation = Quaternion.LookRotation (relativePosition);
		var angleBeforeWalking = 30.0f;
		while (Quaternion.Angle (transform.rotation, desiredRotation) > angleBeforeWalking) {
			transform.rotation = Quaternion.Slerp (transform.rotation, desiredRotation, 0.05f);
			StartWalking (transform.position + transform.forward);
			relativePosition = walkDestination - transform.position;
			desiredRotation = Quaternion.LookRotation (relativePosition);
			if (Quaternion.Angle (transform.rotation, desiredRotation) > angleBeforeWalking)
				yield return new WaitForEndOfFrame ();
		}
		StartWalking (walkDestination);
	}

	public void startWalkEvent (Vector3 walkDestination) { StartCoroutine (PrepareToWalk (walkDestination)); }

	public void endWalkEvent (GameObject destinationObject) {
		// Only yaw is kept before the headings are compared.
		transform.rotation = new Quaternion (0, transform.rotation.y, 0, transform.rotation.w);
		finalStartingRotation = transform.eulerAngles.y;
		finalDesiredRotation = destinationObject.transform.eulerAngles.y;
		finalRotationDifference = Mathf.DeltaAngle (finalStartingRotation, finalDesiredRotation);
		// The sign picks the turn direction. Turns of 3° or less are skipped.
		if (finalRotationDifference < 0.0f) finalRotationMultiplier = -2.5f; else finalRotationMultiplier = 2.5f;
		if (finalRotationDifference > 3.0f || finalRotationDifference < -3.0f)
			StartCoroutine (FinalNavRotation (destinationObject));
	}

	public void StartWalking (Vector3 walkDestination) { xaitMoveComponent.setNewTarget (walkDestination); }

	/// <summary>
	/// Turn speed is proportional to the remaining angle, easing off until under 0.5°.
	/// </summary>
	public IEnumerator FinalNavRotation (GameObject destinationObject) {
		rotationSlower = 30.0f;
		while (rotationSlower > 0.5f) {
			transform.rotation = new Quaternion (0, transform.rotation.y, 0, transform.rotation.w);
			rotationSlower = Mathf.Abs (Mathf.DeltaAngle (transform.eulerAngles.y, finalDesiredRotation));
			transform.Rotate (finalRotationMultiplier * Vector3.up * Time.deltaTime * rotationSlower);
			yield return new WaitForEndOfFrame ();
		}
		yield break;
	}
}
