/*
 * Moves a character to the point the player clicks on, with XaitMoveComponent doing the steering.
 * LateUpdate measures how far the character moved during the last frame and turns a valid
 * left-click into a ground point by raycasting from the camera. It then restarts PrepareToWalk,
 * which turns the character towards that point before giving the mover the real target.
 * endWalkEvent and FinalNavRotation turn the character on the spot to match a destination object's
 * heading. endWalkEvent must set finalDesiredRotation and finalRotationMultiplier before
 * FinalNavRotation reads them.
 */
using System.Collections;

using Melnoro.LogicManager;

using UnityEngine;


public class ClickCharacterNavMeshController : MonoBehaviour {
	RaycastHit hit;
	Vector3 targetPosition;
	Camera mainCamera;
	
	public bool perpetualWalk;
	public Camera cam;
	
	XaitMoveComponent xaitMoveComponent;
	Quaternion initialRotation;
	Quaternion desiredRotation;
	Vector3 relativePosition;

	
	float turnTime;
	
	Vector3 oldPosition;
	Vector3 newPosition;
	float tempChange;
	/// <summary>
	/// Distance moved between the last two LateUpdate calls. Zero means the character stood still
	/// for that frame, and in that case a new click does not stop the mover first.
	/// </summary>
	public float distanceChanged;
	float distanceToTarget;
	float finalStartingRotation;
	float finalDesiredRotation;
	float finalRotationDifference;
	float finalRotationMultiplier = 1.0f;
	float rotationSlower = 30.0f;
	
	void Start () {
		xaitMoveComponent = GetComponent<XaitMoveComponent> ();
		xaitMoveComponent.setMaxAcceleration (10.0f);
		xaitMoveComponent.setMaxDeceleration (3.0f);
		oldPosition = transform.position;
	}
	
	//determine if the character is still moving
	void LateUpdate () {
		newPosition = transform.position;
		tempChange = Vector3.Distance (newPosition, oldPosition);
		if (tempChange < 0)
			tempChange = tempChange * -1;
		distanceChanged  = tempChange;
		oldPosition = newPosition;
		
		// Ignore the click if that cursor doesn't support walking there (but only when interface manager is available.
		bool canWalkTowardsMouse = true;
		var ui = LogicManager.InterfaceManager;
		if (ui != null)
			canWalkTowardsMouse = ui.CursorManager.HasWalkCursor ();
		
		// The click only counts on a left mouse release. When an interface manager exists, it also
		// only counts while no GUI is open.
		PosGuiLayers.CharacterPathClick = PosGuiLayers.IsLeftMouseUp (false) && (ui == null || !ui.CursorManager.IsGUIOpen ());
		
		if (PosGuiLayers.CharacterPathClick && !PosGuiLayers.IsBusy && !PosGuiLayers.NoWalking && canWalkTowardsMouse) {
			if (perpetualWalk)
				StopCoroutine ("PerpetualNavWalk");
			PosGuiLayers.CharacterPathClick = false;
			mainCamera = FindCamera ();
			// Clicks that hit no collider within 100 units are ignored.
			if (!Physics.Raycast (mainCamera.ScreenPointToRay (Input.mousePosition), out hit, 100))
				return;
			if (!hit.transform)
				return;
			
			if (!animation.IsPlaying (gameObject.GetComponent<CharacterProperties> ().currentLocomotionGroup))
				animation.CrossFade (gameObject.GetComponent<CharacterProperties> ().currentLocomotionGroup, 0.5f);
			targetPosition = hit.point;
			// The target is flattened to height 0, so distance and facing are measured on the
			// ground plane. For example, a hit at (4, 2.5, 7) becomes (4, 0, 7).
			if (targetPosition.y != 0)
				targetPosition = new Vector3 (targetPosition.x, 0, targetPosition.z);
			
			distanceToTarget = Vector3.Distance (transform.position, targetPosition);
			// Clicks within 1 unit of the character are dropped. Otherwise any name-started
			// PrepareToWalk is stopped and a new one begins, and the mover is stopped first if the
			// character moved last frame.
			if (distanceToTarget > 1.0f) {
				StopCoroutine ("PrepareToWalk");
				if (distanceChanged == 0)
					StartCoroutine ("PrepareToWalk", targetPosition);
				else {
					xaitMoveComponent.stopEntity ();
					StartCoroutine ("PrepareToWalk", targetPosition);
				}
			} else
				Debug.Log ("New target too close to current target");
		}
	}
	
	public IEnumerator PrepareToWalk (Vector3 walkDestination) {
		relativePosition = walkDestination - transform.position;
		desiredRotation = Quaternion.LookRotation (relativePosition);
		var angleBeforeWalking = 30.0f;
		// While the character faces more than 30 degrees away, it turns 5% of the remaining angle
		// per frame and its mover target is set one unit ahead. This makes it walk a curve instead
		// of turning in place; for example, 90 degrees left shrinks to roughly 85.5 after one
		// step.
		while (Quaternion.Angle (transform.rotation, desiredRotation) > angleBeforeWalking) {
			transform.rotation = Quaternion.Slerp (transform.rotation, desiredRotation, 0.05f);
			StartWalking (transform.position + transform.forward);
			relativePosition = walkDestination - transform.position;
			desiredRotation = Quaternion.LookRotation (relativePosition);
			// Checking again before yielding lets the loop end without waiting another frame once
			// the turn is within 30 degrees.
			if (Quaternion.Angle (transform.rotation, desiredRotation) > angleBeforeWalking)
				yield return new WaitForEndOfFrame ();
		}
		StartWalking (walkDestination);
	}

	/// <summary>
	/// Starts the coroutine from an IEnumerator, so LateUpdate's name-based StopCoroutine does not
	/// stop this instance.
	/// </summary>
	public void	startWalkEvent (Vector3 walkDestination) { StartCoroutine (PrepareToWalk (walkDestination)); }

	public void endWalkEvent (GameObject destinationObject) {
		// Zeroing the x and z parts keeps only the heading about the vertical axis, which removes
		// tilt before the yaw is read.
		transform.rotation = new Quaternion (0, transform.rotation.y, 0, transform.rotation.w);
		finalStartingRotation = transform.eulerAngles.y;
		finalDesiredRotation = destinationObject.transform.eulerAngles.y;
		finalRotationDifference = Mathf.DeltaAngle (finalStartingRotation, finalDesiredRotation);
		// The multiplier's sign follows the shorter turn direction given by DeltaAngle.
		// Differences of 3 degrees or less are left as they are.
		if (finalRotationDifference < 0.0f)	finalRotationMultiplier = -2.5f; else finalRotationMultiplier = 2.5f;
		if (finalRotationDifference > 3.0f || finalRotationDifference < -3.0f)
			StartCoroutine (FinalNavRotation (destinationObject));
	}

	public void StartWalking (Vector3 walkDestination) { xaitMoveComponent.setNewTarget (walkDestination); }

	Camera FindCamera () { return cam ? cam : Camera.main; }
	

	public IEnumerator FinalNavRotation (GameObject destinationObject) {
		rotationSlower = 30.0f;
		while (rotationSlower > 0.5f) {
			transform.rotation = new Quaternion (0, transform.rotation.y, 0, transform.rotation.w); // fix unwanted sideways
			// Turn speed is 2.5 times the remaining angle per second, so the turn slows near the
			// goal; 40 degrees left gives 100 degrees per second. The loop ends once under 0.5
			// degrees remain.
			rotationSlower = Mathf.Abs (Mathf.DeltaAngle (transform.eulerAngles.y, finalDesiredRotation));
			transform.Rotate (finalRotationMultiplier * Vector3.up * Time.deltaTime * rotationSlower);
			turnTime += Time.deltaTime;
			yield return new WaitForEndOfFrame ();
		}
		yield break;
	}
}
