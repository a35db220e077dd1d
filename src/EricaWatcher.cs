/*
 * Runs per-frame and per-GUI-event input handling for the character it is attached to, plus a few
 * debug hotkeys. Start finds the movement component in the parent chain, schedules SetMoveSpeeds
 * one second later, spawns the cheat prefab and logs every object tagged MainCamera when there is
 * more than one. OnGUI switches between walking and running on single and double clicks. Update
 * toggles an FPS counter, plays a camera sequence, clears the GUI busy flag and strips any x and z
 * tilt from the rotation.
 */
using UnityEngine;

public class EricaWatcher : MonoBehaviour {
	private NavMeshAgent navMeshAgent;
	private XaitMoveComponent xaitMoveComponent;
	private GameObject cheatObject;
	
	private bool runMode;
	private GameObject[] cameraObjects;
	private int cameraCounter = 0;
	
	private GameObject fpsObject;
	
	private float deltaTest;
	private float currentYRotation;
	
	public void Start () {
		// When no movement component is found, SetMoveSpeeds is never scheduled and OnGUI ignores
		// every click, because both depend on this field being non-null.
		xaitMoveComponent = XaitMoveComponent.FindInParentRecursively(this.transform);
		
		if (xaitMoveComponent != null) {
			// Invoke looks the method up by its name string, so renaming SetMoveSpeeds without
			// changing this literal silently stops the call.
			Invoke("SetMoveSpeeds", 1.0f);
		}
		runMode = false;
		
		cheatObject = Instantiate(Resources.Load("Prefabs/Tools/CheatmodePrefab")) as GameObject;
		cheatObject.name = "CHEATMODE";
		
		cameraObjects = GameObject.FindGameObjectsWithTag("MainCamera");
		if (cameraObjects.Length > 1) {
			Debug.Log("There are multiple objects in this scene tagged MainCamera");
			while(cameraCounter < cameraObjects.Length) {
				Debug.Log(cameraObjects[cameraCounter].name + " is tagged MainCamera");
				cameraCounter++;
			}
		}
	}
	
	public void SetMoveSpeeds () {
		// 2 and 3 are the walk and run speeds that OnGUI sets, so any other starting speed is
		// forced to walking.
		if (xaitMoveComponent.MaxSpeed != 2.0f && xaitMoveComponent.MaxSpeed != 3.0f) {
			xaitMoveComponent.MaxSpeed = 2.0f;
		}
		xaitMoveComponent.setMaxAcceleration(10.0f);
		xaitMoveComponent.setMaxDeceleration(1.0f);
	}
	
	public void OnGUI () {
		// Clicks are ignored while the GUI is busy or holds the mouse, or in the named interior scene.
		if (!PosGuiLayers.IsBusy && Application.loadedLevelName != "OldSouthMeetingHall_Interior" && PosGuiLayers.IsLeftMouseDown(true) && xaitMoveComponent != null && !Melnoro.LogicManager.LogicManager.InterfaceManager.CursorManager.IsGUIOpen()) {
			// A single click only acts while running, and a double click only while walking, so
			// repeated clicks of the same kind never re-trigger the crossfade.
			if (PosGuiLayers.GetClickCount() == 1 && runMode == true && PosGuiLayers.NoWalking != true) {
				GameObject.FindGameObjectWithTag("Player").GetComponent<CharacterProperties>().currentLocomotionGroup = "MotionGroup1";
				animation.CrossFade (gameObject.GetComponent<CharacterProperties>().currentLocomotionGroup,0.5f);
				xaitMoveComponent.MaxSpeed = 2.0f;
				runMode = false;
			}
			else if (PosGuiLayers.GetClickCount() > 1 && runMode == false && PosGuiLayers.NoWalking != true) {
				Debug.Log("Double click");
				xaitMoveComponent.MaxSpeed = 3.0f;
				GameObject.FindGameObjectWithTag("Player").GetComponent<CharacterProperties>().currentLocomotionGroup = "MotionGroup2";
				animation.CrossFade(gameObject.GetComponent<CharacterProperties>().currentLocomotionGroup, 0.5f);
				runMode = true;
			}
		}
	}
	
	private GameObject instance;
	
	public void Update () {
		if (Input.GetKeyDown("f")) {
			if (GameObject.Find("FPSCounter") == null) {
				fpsObject = Instantiate(Resources.Load("Prefabs/GUI Elements/FPSCounter")) as GameObject;
				fpsObject.name = "FPSCounter";
			} 
			else {
				Destroy(GameObject.Find("FPSCounter"));
			}
		}
		if (Input.GetKeyDown("m")) {
			instance = Instantiate(Resources.Load("CinematicSequences/Global_SwitchToMainCam")) as GameObject;
			instance.name =("Global_SwitchToMainCam");
			instance.GetComponent<Sequence>().Play();
		}
		if (Input.GetKeyDown("b") && PosGuiLayers.IsBusy) {
			PosGuiLayers.IsBusy = false;
			PosGuiLayers.ResetBusySequenceCounter();
		}
		
		// Zeroing the quaternion's x and z parts while keeping y and w runs only when the Euler x
		// or z angle is non-zero.
		if (transform.eulerAngles.x != 0 || transform.eulerAngles.z != 0) {
			transform.rotation = new Quaternion(0,transform.rotation.y,0,transform.rotation.w);
		}
	}
}
