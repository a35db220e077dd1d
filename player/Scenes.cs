// The scene builders of the player. Scenes are engine assets and are not written: each builder creates the objects
// that its scene would hold, at least a PosScript with that scene's diagram uuid and a camera tagged MainCamera.
using UnityEngine;

namespace Player
{
	public static class Scenes
	{
		public const string StartScene = "MainMenu";
		public const string StartSceneUuid = "5a1f0c3e7b2d4e6f9a8b1c2d3e4f5a60";
		public const string FirstLevel = "FirstLevel";
		public const string FirstLevelUuid = "7c2e4a9f1b3d4c5e8f6a0b1c2d3e4f51";
		public const string SecondLevelUuid = "9e3b5d7f1a2c4b6d8e0f2a4c6e8b1d73";

		public static void Register()
		{
			EngineHost.RegisterScene(StartScene, () => BuildScene(StartScene, StartSceneUuid, null));
			EngineHost.RegisterScene(FirstLevel, () => BuildScene(FirstLevel, FirstLevelUuid, BuildFirstLevelObjects));
			EngineHost.RegisterScene(LevelObjects.SecondLevel, () => BuildScene(LevelObjects.SecondLevel, SecondLevelUuid, null));
			EngineHost.RegisterScene(LevelObjects.LoadScreen, LevelObjects.BuildLoadScreen);
			RegisterEventPrefabs();
		}

		// The "Events/<Type>" prefabs that Sequence.Add*Event instantiates: each a GameObject carrying that event, built
		// inactive so that the prefab itself never wakes.
		private static void RegisterEventPrefabs()
		{
			foreach (System.Type type in typeof(GameEvent).Assembly.GetTypes())
			{
				if (type.IsSubclassOf(typeof(GameEvent)))
				{
					GameObject prefab = new GameObject(type.Name);
					prefab.SetActive(false);
					prefab.AddComponent(type);
					EngineHost.RegisterPrefab("Events/" + type.Name, prefab);
					prefab.SetActive(true);
				}
			}
		}

		/// <summary>Sets the engine stand-in up anew and loads the start scene.</summary>
		public static void Start()
		{
			EngineHost.Reset();
			Register();
			EngineHost.LoadLevel(StartScene);
		}

		// The first level's objects: those of LevelObjects, then the hotspots in front of its camera, the Door at GUI point
		// (680,540), the Painting at (1240,540) and the Footprints at (960,727), 10 units away, the Front_Door at
		// (960,540), 5 units away; and the BlackBarCamera whose effects the cognition bar copies.
		private static void BuildFirstLevelObjects()
		{
			LevelObjects.Place();
			new GameObject("Interactions");
			GameObject door = Hotspot("Door", 680, 540, 10f);
			HoverGameObject hover = door.AddComponent<HoverGameObject>();
			hover.SubroutineName = "Door_Click";
			hover.HoverCursor = "PointerHover";
			Hotspot("Painting", 1240, 540, 10f);
			Hotspot("Footprints", 960, 727, 10f);
			Hotspot("Front_Door", 960, 540, 5f).AddComponent<HoverGameObject>();
			Hotspot("Window", 1240, 300, 10f).AddComponent<HoverGameObject>();
			LevelSequences.Place();

			GameObject blackBarCamera = new GameObject("BlackBarCamera");
			blackBarCamera.AddComponent<Camera>().enabled = false;
			blackBarCamera.AddComponent<DesaturateEffect>();
			blackBarCamera.AddComponent<NoiseEffect>();
		}

		private static GameObject Hotspot(string name, float x, float y, float distance)
		{
			GameObject hotspot = new GameObject(name);
			hotspot.transform.position = Camera.main.ScreenPointToRay(new Vector3(x, Screen.height - y, 0f)).GetPoint(distance);
			hotspot.transform.parent = GameObject.Find("Interactions").transform;
			hotspot.AddComponent<BoxCollider>();
			return hotspot;
		}

		private static void BuildScene(string name, string uuid, System.Action placeObjects)
		{
			GameObject cameraObject = new GameObject("Main Camera");
			cameraObject.tag = "MainCamera";
			cameraObject.AddComponent<Camera>();
			if (placeObjects != null)
			{
				placeObjects();
			}

			// Serialized fields are set before Awake, as the engine does when it loads a scene.
			GameObject scriptObject = new GameObject("PosScript");
			scriptObject.SetActive(false);
			PosScript script = scriptObject.AddComponent<PosScript>();
			script.VisualScriptName = name;
			script.VisualScriptUuid = uuid;
			scriptObject.SetActive(true);
		}
	}
}
