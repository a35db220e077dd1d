// The cut-scenes that the first level's scene would hold, built through the game's SequenceHandler and Add*Event calls,
// with the objects that they name. The Front_Door's subroutine plays FrontDoor_Arrive, in which Sam comes to the hall; it
// plays FrontDoor_Inside, in which Sam goes to the couch, and which ends the game.
using System;
using System.Collections.Generic;
using Melnoro.Sequence;
using Melnoro.Ui.Rue;
using UnityEngine;

namespace Player
{
	/// <summary>
	/// Place expects LevelObjects.Place to have run and the scene to hold Front_Door and Window
	/// with a HoverGameObject; every GameObject.Find here gives null otherwise, and the call after
	/// it throws.
	/// </summary>
	public static class LevelSequences
	{
		public const string Arrive = "FrontDoor_Arrive";
		public const string Inside = "FrontDoor_Inside";
		public const string Cinematic = "Window_Look";

		public static void Place()
		{
			EngineHost.RegisterPrefab("Prefabs/SceneElements/BaseAnimationPreloader/Sam_BaseAnimationPreloader", new GameObject("Sam_BaseAnimationPreloader"));
			GameObject erica = GameObject.Find("Erica");
			// Erica keeps her click controller enabled and gets a disabled NPC controller; Sam is
			// set up the other way round.
			erica.AddComponent<NPCNavMeshController>().enabled = false;
			GameObject sam = new GameObject("Sam");
			sam.transform.parent = GameObject.Find("Characters").transform;
			sam.tag = "NPC";
			sam.layer = LayerMask.NameToLayer("NPC");
			sam.transform.position = new Vector3(2f, 0f, 2f);
			sam.AddComponent<Animation>();
			sam.AddComponent<CharacterProperties>().subtitleName = "Sam";
			sam.AddComponent<XaitMoveComponent>();
			sam.AddComponent<ClickCharacterNavMeshController>().enabled = false;
			sam.AddComponent<NPCNavMeshController>();
			// Named markers that the teleport and transform events move characters to.
			GameObject step = new GameObject("FrontDoor_Step");
			step.transform.position = new Vector3(0f, 0f, 3f);
			new GameObject("FrontDoor_Hall").transform.position = new Vector3(2f, 0f, 6f);
			new GameObject("TV_Couch").transform.position = new Vector3(6f, 0f, 6f);
			GameObject lamp = new GameObject("Lamp");
			lamp.AddComponent<MeshRenderer>().material = new Material((Shader)null);
			new GameObject("Chimney_Smoke").AddComponent<ParticleSystem>();
			GameObject tv = new GameObject("TV");
			tv.AddComponent<MobileMovieTexture>();
			tv.AddComponent<AudioSource>();

			// Must match the subroutine name that the interface diagram registers with its
			// FrontDoor_Arrive playback.
			GameObject.Find("Front_Door").GetComponent<HoverGameObject>().SubroutineName = "Front_Door_Click";
			ISequenceHandler handler = SequenceHandler.Instance;
			// Four tracks over six seconds. In order of time: camera switch and blink at 0,
			// teleport, lamp colour and emissive at 0.1, smoke and knock at 0.2, Sam to the hall
			// from 3.1, subtitle at 3.3 cleared at 3.4, Mom's line at 3.5, FrontDoor_Inside
			// started at 4, a StopSequenceEvent at 4.2 and the lamp destroyed at 5.
			Sequence arrive = (Sequence)handler.AddSequence(Guid.NewGuid(), Arrive, 4, TimeSpan.FromSeconds(6));
			arrive.AddCamEvent(0, "SwitchCameraEvent", "ToDialogCamera", S(0), S(0.1), GameObject.Find("DialogCamera").GetComponent<Camera>());
			arrive.AddBlinkEvent(1, "BlinkEvent", "Blink", S(0), S(1), erica);
			arrive.AddTeleportEvent(2, "TeleportEvent", "ToStep", S(0.1), S(0.1), erica, step);
			MaterialColorChangeEvent material = Add<MaterialColorChangeEvent>(arrive, 0, S(0.1), S(0.1));
			material.target = lamp;
			material.gradualShift = false;
			material.endColor = new Color(1f, 0f, 0f, 1f);
			EmissiveColorChangeEvent emissive = Add<EmissiveColorChangeEvent>(arrive, 1, S(0.1), S(0.3));
			emissive.targetName = "Lamp";
			emissive.endColor = Color.yellow;
			ParticleEffectColorChangeEvent smoke = Add<ParticleEffectColorChangeEvent>(arrive, 2, S(0.2), S(0.1));
			smoke.objName = "Chimney_Smoke";
			smoke.newColor = Color.grey;
			arrive.AddDialogEvent(3, Guid.NewGuid(), "Erica_FrontDoor_01", "", "Knock", S(0.2), S(3), "Erica");
			SubtitleEvent subtitle = Add<SubtitleEvent>(arrive, 0, S(3.3), S(0.1));
			subtitle.lineID = "FrontDoor_Locked";
			subtitle.speakerName = "Erica";
			subtitle.leaveVisibleSkippable = true;
			Add<SubtitleClearEvent>(arrive, 1, S(3.4), S(0.1));
			arrive.AddDialogEvent(3, Guid.NewGuid(), "Mom_FrontDoor_02", "", "MomCalls", S(3.5), S(0.4), "");
			TransformEvent toHall = Add<TransformEvent>(arrive, 2, S(3.1), S(1));
			toHall.objName = "Sam";
			toHall.transformMarkerName = "FrontDoor_Hall";
			Add<StopSequenceEvent>(arrive, 2, S(4.2), S(0.1));
			Add<DestroyObjectEvent>(arrive, 2, S(5), S(0.1)).objName = "Lamp";

			// Two tracks over four seconds: the news video from 0, cognition entered at 0.2 in
			// post-cognition and left at 1.3, control passed from Erica to Sam at 1.5, Sam to the
			// couch from 2, and the game quit at 3.5.
			Sequence inside = (Sequence)handler.AddSequence(Guid.NewGuid(), Inside, 2, TimeSpan.FromSeconds(4));
			PlayVideoEvent video = Add<PlayVideoEvent>(inside, 0, S(0), S(1));
			video.obj = tv;
			video.movie = new MovieTexture();
			video.movie.name = "FrontDoor_News";
			video.movieName = video.movie.name;
			video.videoSkippable = false;
			Add<EnterCognitionEvent>(inside, 1, S(0.2), S(1)).defaultCognitionMode = CognitionMode.PostCognition;
			Add<ExitCognitionEvent>(inside, 1, S(1.3), S(1));
			PlayerChangeEvent change = Add<PlayerChangeEvent>(inside, 0, S(1.5), S(0.1));
			change.oldPlayerCharacterName = "Erica";
			change.newPlayerCharacterName = "Sam";
			TransformEvent toCouch = Add<TransformEvent>(inside, 0, S(2), S(1));
			toCouch.objName = "Sam";
			toCouch.transformMarkerName = "TV_Couch";
			Add<QuitGameEvent>(inside, 0, S(3.5), S(0.1));
			// Added to FrontDoor_Arrive only now, since it needs the FrontDoor_Inside object
			// created just above.
			arrive.AddPlayOtherSequenceEvent(1, "PlayOtherSequenceEvent", "GoInside", S(4), S(0.1), inside.gameObject);

			GameObject.Find("Window").GetComponent<HoverGameObject>().SubroutineName = "Window_Click";
			RegisterCinematic();
		}

		// "CinematicSequences/Window_Look", the prefab that the Window's subroutine plays through a SequenceProxy. Its event
		// list is not serialized: its layout is stored in GetData as SequenceData XML, as the editor writes it.
		private static void RegisterCinematic()
		{
			// Set inactive before the Sequence is added, so in Unity its Awake and OnEnable wait
			// until the object is activated.
			GameObject prefab = new GameObject(Cinematic);
			prefab.SetActive(false);
			Sequence look = prefab.AddComponent<Sequence>();
			look.AddTrack("Track 1");
			look.AddTrack("Track 2");
			SubtitleEvent subtitle = Add<SubtitleEvent>(look, 0, S(0.2), S(1));
			subtitle.lineID = "Window_Dark";
			subtitle.speakerName = "Erica";
			Add<SubtitleClearEvent>(look, 1, S(1.5), S(0.1));
			// The lists are filled in the order of look.events, so entry i of each belongs to the
			// same event; times use TimeSpan.ToString, so 0.2 seconds is written as
			// 00:00:00.2000000.
			SequenceData layout = new SequenceData();
			layout.data.sequenceLength = look.Duration.ToString();
			layout.data.numOfTracks = look.tracks.Count;
			layout.data.trackNames = new List<string> { "Track 1", "Track 2" };
			layout.data.eventTime = look.events.ConvertAll(e => e.time.ToString());
			layout.data.eventDuration = look.events.ConvertAll(e => e.timeDuration.ToString());
			layout.data.eventName = look.events.ConvertAll(e => e.id.name);
			layout.data.eventTrack = look.events.ConvertAll(e => e.track);
			prefab.AddComponent<GetData>().sequenceXml = layout.SerializeObject();
			EngineHost.RegisterPrefab("CinematicSequences/" + Cinematic, prefab);
		}

		private static T Add<T>(Sequence sequence, int track, TimeSpan time, TimeSpan duration) where T : GameEvent
		{
			// The type name is passed both as the event type and as its name, and the typed
			// component is then fetched from the event's id object; GetComponent gives null if
			// that object has no T.
			return sequence.AddEvent(track, typeof(T).Name, typeof(T).Name, time, duration).id.GetComponent<T>();
		}

		private static TimeSpan S(double seconds)
		{
			return TimeSpan.FromSeconds(seconds);
		}
	}
}
