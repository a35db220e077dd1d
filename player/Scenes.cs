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

		public static void Register()
		{
			EngineHost.RegisterScene(StartScene, () => BuildScene(StartScene, StartSceneUuid));
			EngineHost.RegisterScene(FirstLevel, () => BuildScene(FirstLevel, FirstLevelUuid));
			EngineHost.RegisterScene(LevelObjects.SecondLevel, () => BuildScene(LevelObjects.SecondLevel, FirstLevelUuid));
			EngineHost.RegisterScene(LevelObjects.LoadScreen, LevelObjects.BuildLoadScreen);
		}

		/// <summary>Sets the engine stand-in up anew and loads the start scene.</summary>
		public static void Start()
		{
			EngineHost.Reset();
			Register();
			EngineHost.LoadLevel(StartScene);
		}

		private static void BuildScene(string name, string uuid)
		{
			GameObject cameraObject = new GameObject("Main Camera");
			cameraObject.tag = "MainCamera";
			cameraObject.AddComponent<Camera>();

			// Serialized fields are set before Awake, as the engine does when it loads a scene.
			GameObject scriptObject = new GameObject("PosScript");
			scriptObject.SetActive(false);
			PosScript script = scriptObject.AddComponent<PosScript>();
			script.VisualScriptName = name;
			script.VisualScriptUuid = uuid;
			scriptObject.SetActive(true);
			if (name == FirstLevel)
			{
				LevelObjects.Place();
			}
		}
	}
}
