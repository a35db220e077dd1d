// The objects of the first level that its scene would hold for the character and scene components, named, tagged and
// layered as the code looks them up, and the prefabs that they load. Art is a blank mesh, clip or material.
using System;
using UnityEngine;

namespace Player
{
	/// <summary>
	/// Place builds the level inside a scene that already has a camera tagged MainCamera;
	/// LevelSequences.Place then looks up Erica, Characters and DialogCamera by name, so it must
	/// run after this.
	/// </summary>
	public static class LevelObjects
	{
		public const string SecondLevel = "SecondLevel";
		public const string LoadScreen = "LoadScreen";
		/// <summary>
		/// These must match variable names declared in GlobalVariableContext.
		/// </summary>
		public const string ExitFlag = "Exit_Door_Used";
		public const string CheatFlag = "Cheat_Door_Open";
		public const string CheatItem = "Key";

		public static void Place()
		{
			// Prefabs are registered before any object below gets its components.
			RegisterPrefabs();

			// FindWithTag gives null when no object has the tag, and the next line would then
			// throw.
			GameObject mainCamera = GameObject.FindWithTag("MainCamera");
			mainCamera.transform.position = new Vector3(0f, 10f, -10f);
			// From (0, 10, -10), a 45 degree pitch points the camera straight at the origin: ten
			// units down over ten units forward.
			mainCamera.transform.rotation = Quaternion.Euler(45f, 0f, 0f);
			mainCamera.AddComponent<LetterboxCamera>();
			mainCamera.AddComponent<FOVCalculator>().focalLength = 20.25f;

			GameObject erica = new GameObject("Erica");
			erica.transform.parent = new GameObject("Characters").transform;
			erica.tag = "Player";
			erica.layer = LayerMask.NameToLayer("Player");
			erica.transform.position = new Vector3(-2f, 0f, 0f);
			Animation animation = erica.AddComponent<Animation>();
			// Each name gets its own blank clip, so looking a state up by one of these names finds
			// it; blank clips have zero length.
			foreach (string clip in new[] { "MotionGroup1", "MotionGroup2", "Facial_EyesClosed", "FacialBaseline", "IdleBacker", "LipsyncMouthOpen" })
			{
				AnimationClip blank = new AnimationClip();
				blank.name = clip;
				animation.AddClip(blank, clip);
			}
			// A centre at y = 1 lifts the box from the feet, which sit at the object's origin, to
			// body height.
			erica.AddComponent<BoxCollider>().center = new Vector3(0f, 1f, 0f);
			erica.AddComponent<Rigidbody>();
			erica.AddComponent<AudioSource>();
			erica.AddComponent<XaitMoveComponent>();
			erica.AddComponent<ClickCharacterNavMeshController>();
			CharacterProperties properties = erica.AddComponent<CharacterProperties>();
			properties.subtitleName = "Erica";
			properties.subtitleBG = new Color(0.8f, 0.6f, 1f, 1f);
			properties.followCube = true;
			erica.AddComponent<EricaWatcher>();
			erica.AddComponent<FacialBacker>();
			erica.AddComponent<IdleBacker>();
			erica.AddComponent<Lipsync>();
			Child(erica, "player:RightEyeAuto", new Vector3(0.05f, 1.6f, 0.1f));
			Child(erica, "player:LeftEyeAuto", new Vector3(-0.05f, 1.6f, 0.1f));
			// The foot trigger sits at the character's origin, a 0.2 unit cube carrying the
			// footstep audio.
			GameObject foot = Child(erica, "Erica_Foot", new Vector3(0f, 0f, 0f));
			BoxCollider footCollider = foot.AddComponent<BoxCollider>();
			footCollider.isTrigger = true;
			footCollider.size = new Vector3(0.2f, 0.2f, 0.2f);
			foot.AddComponent<AudioSource>();
			foot.AddComponent<FootstepAudioErica>();

			// Two 5 by 10 colliders centred at x = -2.5 and 2.5 meet at x = 0 and cover x from -5
			// to 5; with centre y = -0.05 and height 0.1 their top is at y = 0, where Erica
			// stands.
			Floor("Floor_Carpet", -2.5f);
			Floor("Floor_Stone", 2.5f);

			GameObject ghost = new GameObject("Erica_Ghost");
			ghost.AddComponent<Animation>();
			GhostOriginal ghostOriginal = ghost.AddComponent<GhostOriginal>();
			ghostOriginal.character = erica;
			// The ghost is told which character it follows, three units along z from it.
			ghostOriginal.offset = new Vector3(0f, 0f, 3f);

			GameObject dialogCamera = new GameObject("DialogCamera");
			dialogCamera.transform.position = new Vector3(0f, 1.6f, -4f);
			// The camera starts disabled; the FrontDoor_Arrive sequence switches to it.
			dialogCamera.AddComponent<Camera>().enabled = false;
			dialogCamera.AddComponent<PanCamera>();
			dialogCamera.AddComponent<LetterboxCamera>();
			dialogCamera.AddComponent<LookAtSmooth>().target = erica.transform;
			CameraDialogProperties dialog = dialogCamera.AddComponent<CameraDialogProperties>();
			// The dialog camera knows Erica by her subtitle name.
			dialog.CharacterNames.Add(properties.subtitleName);

			GameObject exit = new GameObject("ExitTrigger_Door");
			// The Ignore Raycast layer keeps Unity's default raycasts from hitting this trigger.
			exit.layer = LayerMask.NameToLayer("Ignore Raycast");
			exit.transform.position = new Vector3(-4f, 1f, 4f);
			BoxCollider exitCollider = exit.AddComponent<BoxCollider>();
			exitCollider.isTrigger = true;
			exitCollider.size = new Vector3(1f, 2f, 1f);
			ExitTrigger exitTrigger = exit.AddComponent<ExitTrigger>();
			// Reaching the trigger plays a one-track, one-second sequence and sets Exit_Door_Used
			// to true.
			exitTrigger.ExitSequence = Sequence.AddSequence("ExitSequence", 1, TimeSpan.FromSeconds(1)).gameObject;
			exitTrigger.boolToChange = ExitFlag;
			exitTrigger.setBoolTrue = true;

			GameObject title = new GameObject("LevelTitle");
			// GUIText and GUITexture read their transform's x and y as viewport fractions, so the
			// title sits centred near the top; z orders the GUI elements, putting the button above
			// the hint.
			title.transform.position = new Vector3(0.5f, 0.95f, 0f);
			title.AddComponent<GUIText>();
			title.AddComponent<GUITextSetter>().TranslationPrefix = "Scene_";
			GameObject hint = new GameObject("LevelHint");
			hint.transform.position = new Vector3(0.5f, 0.1f, 1f);
			hint.transform.localScale = new Vector3(0.4f, 0.1f, 1f);
			hint.AddComponent<GUITexture>().texture = new Texture2D(4, 4);
			GUITextAreaSetter textArea = hint.AddComponent<GUITextAreaSetter>();
			textArea.TranslationPrefix = "Scene_";
			textArea.animateText = true;
			textArea.animateTextSeconds = 3f;
			GameObject button = new GameObject("HintButton");
			button.transform.position = new Vector3(0.9f, 0.1f, 2f);
			button.transform.localScale = new Vector3(0.05f, 0.05f, 1f);
			// The normal and hover looks are separate named textures.
			Texture2D normal = new Texture2D(4, 4);
			normal.name = "HintButton_Normal";
			button.AddComponent<GUITexture>().texture = normal;
			Texture2D hover = new Texture2D(4, 4);
			hover.name = "HintButton_Hover";
			button.AddComponent<HoverButton>().HoverTexture = hover;

			GameObject props = new GameObject("Props");
			props.AddComponent<CombineChildren>();
			// One Wood material with no shader is shared by both crates.
			Material wood = new Material((Shader)null);
			wood.name = "Wood";
			for (int i = 0; i < 2; i++)
			{
				// Two crates at x = 4, z = 3 and z = 4, made children of Props so its
				// CombineChildren component sees them.
				GameObject crate = Cube("Crate" + i, new Vector3(4f, 0.5f, 3f + i), new Vector3(1f, 1f, 1f));
				crate.GetComponent<Renderer>().sharedMaterials = new[] { wood };
				crate.transform.parent = props.transform;
			}

			GameObject music = new GameObject("MusicGroup");
			// Five looping tracks, each with a VolumeSetter; only MainTrack is given a clip and
			// started.
			foreach (string trackName in new[] { "MainTrack", "AddTrack1", "AddTrack2", "AddTrack3", "AddTrack4" })
			{
				GameObject track = Child(music, trackName, Vector3.zero);
				track.AddComponent<AudioSource>().loop = true;
				track.AddComponent<VolumeSetter>();
			}
			// transform.Find looks the child up by name, and audio is the legacy shortcut to its
			// AudioSource.
			AudioSource mainTrack = music.transform.Find("MainTrack").audio;
			mainTrack.clip = (AudioClip)Resources.Load("Audio/Music/FirstLevel_Main", typeof(AudioClip));
			mainTrack.Play();

			new GameObject("BusySequenceCounter").AddComponent<BusySequenceCounter>();
			new GameObject("PosMemoryManager").AddComponent<PosMemoryManager>();
			new GameObject("ListBoxCaller").AddComponent<ListBoxCaller>().names.AddRange(new[] { "Note A", "Note B", "Note C" });
			new GameObject("InventoryWindowCaller").AddComponent<InventoryWindowCaller>();
		}

		/// <summary>
		/// A separate scene for loading: just a MainCamera-tagged camera and the MobileLoadScreen.
		/// </summary>
		public static void BuildLoadScreen()
		{
			GameObject cameraObject = new GameObject("Main Camera");
			cameraObject.tag = "MainCamera";
			cameraObject.AddComponent<Camera>();
			new GameObject("MobileLoadScreen").AddComponent<MobileLoadScreen>();
		}

		/// <summary>
		/// Each object is registered under the resource path by which it would be loaded.
		/// </summary>
		static void RegisterPrefabs()
		{
			EngineHost.RegisterPrefab("Prefabs/SceneElements/LookAtCube", Cube("LookAtCube", new Vector3(0f, 1.6f, 2f), new Vector3(0.1f, 0.1f, 0.1f)));
			EngineHost.RegisterPrefab("Prefabs/SceneElements/BaseAnimationPreloader/Erica_BaseAnimationPreloader", new GameObject("Erica_BaseAnimationPreloader"));
			// The cheat prefab gives the Key, sets Cheat_Door_Open, clears Exit_Door_Used and
			// loads the load-screen level.
			GameObject cheat = new GameObject("CheatmodePrefab");
			Cheatmode cheatmode = cheat.AddComponent<Cheatmode>();
			cheatmode.itemsToAdd = new[] { CheatItem };
			cheatmode.variablesToSetTrue = new[] { CheatFlag };
			cheatmode.variablesToSetFalse = new[] { ExitFlag };
			cheatmode.newLevel = LoadScreen;
			EngineHost.RegisterPrefab("Prefabs/Tools/CheatmodePrefab", cheat);
			GameObject fps = new GameObject("FPSCounter");
			fps.AddComponent<GUIText>().text = "FPS";
			EngineHost.RegisterPrefab("Prefabs/GUI Elements/FPSCounter", fps);
			GameObject switchToMain = Sequence.AddSequence("Global_SwitchToMainCam", 1, TimeSpan.FromSeconds(0.5)).gameObject;
			// Detached so the prefab is a root object whatever AddSequence parented it to.
			switchToMain.transform.parent = null;
			EngineHost.RegisterPrefab("CinematicSequences/Global_SwitchToMainCam", switchToMain);
		}

		static GameObject Child(GameObject parent, string name, Vector3 localPosition)
		{
			GameObject child = new GameObject(name);
			child.transform.parent = parent.transform;
			// Set after parenting, so the position is relative to the parent.
			child.transform.localPosition = localPosition;
			return child;
		}

		static void Floor(string tag, float x)
		{
			GameObject floor = new GameObject(tag);
			// The floor is named and tagged alike; Unity throws if the tag is not defined in the
			// project.
			floor.tag = tag;
			floor.layer = 8;
			floor.transform.position = new Vector3(x, -0.05f, 0f);
			floor.AddComponent<BoxCollider>().size = new Vector3(5f, 0.1f, 10f);
		}

		/// <summary>
		/// The mesh is a single triangle whose bounds span the given size around the centre: for
		/// size (1, 1, 1) its corners are (-0.5, -0.5, -0.5), (0.5, 0.5, 0.5) and (0.5, -0.5, 0.5).
		/// </summary>
		static GameObject Cube(string name, Vector3 position, Vector3 size)
		{
			GameObject cube = new GameObject(name);
			cube.transform.position = position;
			Mesh mesh = new Mesh();
			mesh.vertices = new[] { size * -0.5f, size * 0.5f, new Vector3(size.x, -size.y, size.z) * 0.5f };
			mesh.triangles = new[] { 0, 1, 2 };
			cube.AddComponent<MeshFilter>().sharedMesh = mesh;
			cube.AddComponent<MeshRenderer>();
			return cube;
		}
	}
}
