/*
 * Runs the cinematic sequence system inside the hosted engine. Each test builds or finds a
 * Sequence, puts events on its tracks, and advances simulated time with EngineHost.Run. It then
 * checks scene objects, the busy counter and flag in PosGuiLayers, and console output captured
 * with Console.SetOut. Every test starts with Level or FrontDoor, which start the scenes from
 * scratch. Engine and static state carry over between tests, so leftovers such as a raised busy
 * count are cleared in Level or at the end of the test that leaves them.
 */
using System;
using Melnoro.Sequence;
using Player;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Tests run one at a time because of the assembly attribute in StartTests, which matters
	/// because they share EngineHost, PosGuiLayers and the loaded scene.
	/// </summary>
	public class SequenceTests
	{
		// The first level, as New Game loads it, with a cut-scene added at run time.
		internal static Sequence Level(string name, double seconds)
		{
			EngineHost.PersistentDataPath = System.IO.Path.GetTempPath();
			Scenes.Start();
			EngineHost.LoadLevel(Scenes.FirstLevel);
			// The engine runs briefly so the loaded level is live before the sequence is created
			// under SequenceHandler.
			EngineHost.Run(0.2f);
			// Loading the level or an earlier test can leave the busy counter and flag raised, so
			// both are reset and each test counts from zero.
			PosGuiLayers.ResetBusySequenceCounter();
			PosGuiLayers.IsBusy = false;
			// The 2 is the track count, as the merge test shows: two tracks, plus Camera and
			// Sound, minus one removed, leaves three before the merge. The cast needs AddSequence
			// to return a concrete Sequence.
			return (Sequence)SequenceHandler.Instance.AddSequence(Guid.NewGuid(), name, 2, TimeSpan.FromSeconds(seconds));
		}

		private static GameObject Place(string name, Vector3 position)
		{
			GameObject go = new GameObject(name);
			go.transform.position = position;
			return go;
		}

		private static TimeSpan S(double seconds)
		{
			return TimeSpan.FromSeconds(seconds);
		}

		[Fact]
		public void BusySequencePlaysEventsAtTheirTimesAndReleasesInteraction()
		{
			Sequence cut = Level("Cut", 1);
			GameObject erica = Place("Erica", Vector3.zero);
			GameObject marker = Place("Marker", new Vector3(4, 0, 0));
			cut.AddTeleportEvent(0, "TeleportEvent", "Teleport", S(0.5), S(0.2), erica, marker);
			bool ended = false;

			// The teleport starts at 0.5 s and lasts 0.2 s. After 0.25 s the cut-scene is playing
			// and busy, but the event has not fired, so the object is still at the origin.
			cut.Play((sender, args) => ended = true);
			EngineHost.Run(0.25f);
			Assert.True(PosGuiLayers.IsBusy);
			Assert.Equal(Vector3.zero, erica.transform.position);
			// Another 1.2 s passes both the teleport and the 1 s duration, so the end callback
			// runs and the busy count drops back to zero.
			EngineHost.Run(1.2f);

			Assert.Equal(new Vector3(4, 0, 0), erica.transform.position);
			Assert.True(ended);
			Assert.False(cut.IsPlaying);
			Assert.Equal(0, PosGuiLayers.CurrentBusySequences);
			Assert.False(PosGuiLayers.IsBusy);
		}

		[Fact]
		public void ReplayPauseAndBackgroundKeepTheBusyCounterBalanced()
		{
			Sequence cut = Level("Cut", 5);
			Sequence idle = Sequence.AddSequence("Idle", 1, S(5));
			// A background sequence is expected to play and stop without touching the busy
			// counter.
			idle.isBackgroundSequence = true;
			Sequence other = Sequence.AddSequence("Other", 1, S(5));
			// Counter trace: other.Play gives 1, cut.Play 2, Stop 1, Play 2. The pause and the
			// resume after it must not add again, so the count stays at 2.
			other.Play();
			cut.Play();
			cut.Stop();
			cut.Play();
			cut.Pause();
			cut.Play();
			Assert.Equal(2, PosGuiLayers.CurrentBusySequences);
			// The second Stop on an already stopped sequence must not decrement. The background
			// play and stop change nothing, so only other's 1 remains.
			cut.Stop();
			cut.Stop();
			idle.Play();
			idle.Stop();
			Assert.Equal(1, PosGuiLayers.CurrentBusySequences);
			Assert.True(PosGuiLayers.IsBusy);
			other.Stop();
			Assert.False(PosGuiLayers.IsBusy);
		}

		[Fact]
		public void PauseScrubAndAResumeWhilePlayingKeepTheClock()
		{
			Sequence cut = Level("Cut", 4);
			GameObject erica = Place("Erica", Vector3.zero);
			GameObject marker = Place("Marker", new Vector3(0, 0, 3));
			TimeSpan atStart = S(0);
			cut.AddTeleportEvent(0, "TeleportEvent", "Teleport", S(3), S(0.5), erica, marker);
			cut.Play();
			// The clock runs 0.5 s and then stays there while paused. The 0.3–0.8 range allows for
			// frame steps.
			EngineHost.Run(0.5f);
			cut.Pause();
			EngineHost.Run(0.5f);
			Assert.InRange(cut.CurrentTime.TotalSeconds, 0.3, 0.8);
			cut.Play();
			EngineHost.Run(0.3f);
			// A second Play while already playing must not restart the clock, so time is about 0.8
			// s, inside 0.6–1.3.
			cut.Play();
			Assert.InRange(cut.CurrentTime.TotalSeconds, 0.6, 1.3);

			// Scrubbing to 3.1 s passes the teleport at 3 s, so it is applied at once without
			// running the engine.
			cut.Scrub(S(3.1));
			Assert.Equal(new Vector3(0, 0, 3), erica.transform.position);
			// Stop rewinds the clock to zero and the next-event index to the first event.
			cut.Stop();
			Assert.Equal(atStart, cut.CurrentTime);
			Assert.Equal(0, cut.GetNextEvent());
		}

		[Fact]
		public void ReplayedAndEditedEventsKeepTheirTimes()
		{
			Sequence cut = Level("Slide", 1);
			GameObject box = Place("Box", Vector3.zero);
			Place("BoxEnd", new Vector3(0, 0, 4));
			// AddEvent returns an entry whose id carries the event component, and the slide's
			// target and marker are set by name after it is created.
			TransformEvent slide = cut.AddEvent(0, "TransformEvent", "Slide", S(0), S(1)).id.GetComponent<TransformEvent>();
			slide.objName = "Box";
			slide.transformMarkerName = "BoxEnd";
			cut.Play();
			EngineHost.Run(1.3f);
			Assert.False(cut.IsPlaying);

			// Played again, the slide starts once, so a pause and resume keep its path and clock.
			box.transform.position = Vector3.zero;
			cut.Play();
			EngineHost.Run(0.5f);
			cut.Pause();
			cut.Play();
			EngineHost.Run(0.3f);
			// After 0.5 s plus 0.3 s of a 1 s slide over 4 units, z is about 3.2. This holds only
			// if the resume continues from the paused point rather than starting the slide again.
			Assert.InRange(box.transform.position.z, 2.9f, 3.8f);
			EngineHost.Run(0.5f);
			Assert.False(cut.IsPlaying);

			// An edit that lengthens the slide moves its end too.
			cut.EditEvent(cut.events[0], 0, "Slide", S(0), S(2));
			box.transform.position = Vector3.zero;
			cut.Play();
			EngineHost.Run(1.2f);
			Assert.True(cut.IsPlaying);
			// After 1.2 s of the 2 s slide, z is about 2.4. The sequence is still playing past its
			// original 1 s, so the edit also carried its end forward.
			Assert.InRange(box.transform.position.z, 2f, 3f);
		}

		[Fact]
		public void EventsWithAMissingTargetOrPartLetTheSequenceRunOn()
		{
			Sequence cut = Level("Missing", 1);
			GameObject erica = Place("Erica", Vector3.zero);
			GameObject marker = Place("Marker", new Vector3(4, 0, 0));
			// AnimEvent with ClipArgsEnum.Argument1 takes its clip name from this context value.
			PosScript.GlobalContext.Set("EventArg1", "Wave");
			AnimEvent wave = cut.AddEvent(0, "AnimEvent", "Wave", S(0), S(0.2)).id.GetComponent<AnimEvent>();
			wave.objName = "Nobody";
			wave.clipArgument = AnimEvent.ClipArgsEnum.Argument1;
			ExtraCameraEvent extra = cut.AddEvent(1, "ExtraCameraEvent", "Extra", S(0), S(0.2)).id.GetComponent<ExtraCameraEvent>();
			extra.extraCameraName = "NoSuchCamera";
			extra.disableAtEnd = true;
			MaterialColorChangeEvent paint = cut.AddEvent(0, "MaterialColorChangeEvent", "Paint", S(0.1), S(0.1)).id.GetComponent<MaterialColorChangeEvent>();
			paint.targetName = "NoSuchLamp";
			paint.gradualShift = false;
			cut.AddEvent(1, "EmissiveColorChangeEvent", "Glow", S(0.1), S(0.1)).id.GetComponent<EmissiveColorChangeEvent>().targetName = "NoSuchLamp";
			cut.AddEvent(0, "ParticleEffectColorChangeEvent", "Sparks", S(0.1), S(0.1)).id.GetComponent<ParticleEffectColorChangeEvent>().objName = "NoSuchFire";
			// A radio speaks without CharacterProperties; the old man has no AudioSource.
			Place("Radio", Vector3.zero).AddComponent<AudioSource>();
			cut.AddEvent(1, "DialogEvent", "RadioSays", S(0.1), S(0.2)).id.GetComponent<DialogEvent>().lineID = "Radio_News";
			EngineHost.RegisterPrefab("Prefabs/SceneElements/BaseAnimationPreloader/Old Man_BaseAnimationPreloader", new GameObject("Old Man_BaseAnimationPreloader"));
			Character("Old Man", Vector3.zero).AddComponent<CharacterProperties>().subtitleName = "Old Man";
			cut.AddEvent(0, "DialogEvent", "OldManSays", S(0.3), S(0.2)).id.GetComponent<DialogEvent>().lineID = "Old_Man_01";
			// The teleport at 0.6 s comes after every failing event, so reaching the marker and
			// the end callback shows none of them stopped the sequence.
			cut.AddTeleportEvent(1, "TeleportEvent", "Teleport", S(0.6), S(0.2), erica, marker);
			bool ended = false;

			cut.Play((s, a) => ended = true);
			EngineHost.Run(1.3f);

			Assert.Equal(new Vector3(4, 0, 0), erica.transform.position);
			Assert.True(ended);
		}

		[Fact]
		public void PausedSoundAndVideoResumeAndStop()
		{
			Sequence cut = Level("Media", 1);
			AudioEvent sound = cut.AddEvent(0, "AudioEvent", "Sound", S(0), S(1)).id.GetComponent<AudioEvent>();
			sound.gameObject.AddComponent<AudioSource>().clip = (AudioClip)Resources.Load("Audio/SFX/Common/ericapoweramb", typeof(AudioClip));
			sound.gameObject.audio.loop = true;
			GameObject tv = Place("Screen", Vector3.zero);
			tv.AddComponent<MobileMovieTexture>();
			tv.AddComponent<AudioSource>();
			PlayVideoEvent video = cut.AddEvent(1, "PlayVideoEvent", "Video", S(0), S(0.5)).id.GetComponent<PlayVideoEvent>();
			video.obj = tv;
			video.movie = new MovieTexture();
			video.movieName = "News";
			video.videoSkippable = false;
			// Console output is captured from here on so the movie's stop message can be checked.
			System.IO.StringWriter log = new System.IO.StringWriter();
			Console.SetOut(log);

			cut.Play();
			EngineHost.Run(0.2f);
			cut.Pause();
			EngineHost.Run(0.1f);
			// Pausing the sequence is expected to stop the looping sound from playing.
			Assert.False(sound.audio.isPlaying);
			cut.Play();
			EngineHost.Run(0.1f);
			Assert.True(sound.audio.isPlaying);
			// Sequence time is now about 0.7 s (0.2 + 0.1 + 0.4, the paused 0.1 s not counted),
			// which is past the video's 0.5 s end, so the movie stop is logged.
			EngineHost.Run(0.4f);

			Assert.Contains("MobileMovieTexture: stopped News.ogv", log.ToString());
			// Stopped while it sounds, the sequence rewinds it, and a replay plays it again.
			cut.Stop();
			cut.Play();
			EngineHost.Run(0.1f);
			Assert.True(sound.audio.isPlaying);
		}

		[Fact]
		public void LipsyncWithoutAMouthClipRunsQuietly()
		{
			Level("Lips", 1);
			GameObject robot = Character("Robot", Vector3.zero, "Idle");
			System.IO.StringWriter log = new System.IO.StringWriter();
			Console.SetOut(log);
			robot.AddComponent<Lipsync>();
			EngineHost.Run(0.3f);

			// The Lipsync on a character with only an Idle clip must log its missing clip and
			// throw nothing.
			Assert.Contains("Robot doesn't have a Lipsync clip assigned", log.ToString());
			Assert.DoesNotContain("Exception", log.ToString());
		}

		[Fact]
		public void SequencesAreBuiltEditedAndMerged()
		{
			Sequence cut = Level("Cut", 1);
			// Each apostrophe, space and double quote becomes an underscore: Erica's "cut" turns
			// into Erica_s__cut_.
			Assert.Equal("Erica_s__cut_", SequenceHandler.Instance.FilterSequenceName("Erica's \"cut\""));
			GameObject erica = Place("Erica", Vector3.zero);
			GameObject marker = Place("Marker", Vector3.one);
			cut.AddTrack("Camera");
			cut.InsertTrack(0, "Sound");
			// The event goes on track 1, the Sound track inserted at index 0 having shifted the
			// original first track. Removing track 0 then shifts it back to 0.
			cut.AddEvent(1, "WalkDisableEvent", "NoWalk", S(0), S(1));
			cut.RemoveTrack(0);
			Assert.Equal(0, cut.events[0].track);

			Sequence more = Sequence.AddSequence("More", 1, S(2));
			more.AddTeleportEvent(0, "TeleportEvent", "Teleport", S(0), S(2), erica, marker);
			// Merging with true appends: the three tracks get more's one track as index 3, its
			// event is shifted by cut's 1 s to start at 1 s, and the duration becomes 1 + 2 = 3 s.
			cut.MergeSequence(more, true);

			Assert.Equal(4, cut.tracks.Count);
			Assert.Equal(3, cut.events[1].track);
			Assert.Equal(S(1), cut.events[1].time);
			Assert.Equal("Teleport", cut.transform.Find("Teleport").name);
			Assert.Equal(S(3), cut.Duration);
		}

		[Fact]
		public void SwitchToCameraAndDialogEventsAddedAtRunTimePlay()
		{
			Sequence cut = Level("Cut", 1);
			Camera closeUp = new GameObject("CloseUp").AddComponent<Camera>();
			closeUp.enabled = false;
			Camera main = Camera.main;
			// The camera and dialog events are added through the ISequence interface rather than
			// the Sequence class.
			ISequence handle = cut;
			handle.AddSwitchToCameraEvent(0, closeUp, "ToCloseUp", S(0), S(0.5));
			handle.AddDialogEvent(1, Guid.NewGuid(), "Line1", "Hello", "Say", S(0), S(0.5), "Erica");

			cut.Play();
			EngineHost.Run(0.3f);

			Assert.True(closeUp.enabled);
			Assert.False(main.enabled);
			// The switch is expected to enable the close-up, disable the previous main camera, and
			// hand over the MainCamera tag.
			Assert.Equal("MainCamera", closeUp.tag);
		}

		[Fact]
		public void ProxyLoadsAndPlaysTheSequenceAndMissingOnesAreReported()
		{
			Level("Unused", 1);
			GameObject prefab = new GameObject("Intro");
			// While the prefab is inactive, Unity does not wake its Sequence, so the track is
			// added before the component starts.
			prefab.SetActive(false);
			Sequence intro = prefab.AddComponent<Sequence>();
			intro.tracks.Add(new Sequence.Track("Track 1"));
			EngineHost.RegisterPrefab("CinematicSequences/Intro", prefab);
			prefab.SetActive(true);
			Melnoro.Script.Context context = PosScript.GlobalContext;
			int ended = 0;
			System.IO.StringWriter log = new System.IO.StringWriter();
			Console.SetOut(log);

			context.FindSceneBehaviorObject<SequenceProxy>("Intro").Play((s, a) => ended++);
			// A proxy for an unregistered sequence still calls its end callback, so both plays
			// count and ended reaches 2.
			context.FindSceneBehaviorObject<SequenceProxy>("Missing").Play((s, a) => ended++);
			// A Sequence cannot hold a proxy: a missing one is reported and no proxy is left behind.
			Assert.Null(context.FindSceneBehaviorObject<Sequence>("Gone"));
			EngineHost.Run(1f);

			Assert.Contains("SequenceProxy couldn't play Missing because it couldn't be loaded.", log.ToString());
			Assert.Contains("Could not find scene object named 'Gone' containing a Sequence", log.ToString());
			Assert.Null(GameObject.Find("Gone Proxy"));
			// Proxies are looked up by the sequence name plus " Proxy": the loaded one remains and
			// the failed Sequence lookup leaves none.
			Assert.NotNull(GameObject.Find("Intro Proxy"));
			Assert.Equal(2, ended);
			Assert.Equal(0, PosGuiLayers.CurrentBusySequences);
		}
			/// <summary>
			/// The character gets an Animation holding empty clips under the given names, for
			/// events that look clips up by name.
			/// </summary>
			private static GameObject Character(string name, Vector3 position, params string[] clips)
		{
			GameObject go = Place(name, position);
			Animation animation = go.AddComponent<Animation>();
			foreach (string clip in clips)
			{
				AnimationClip animationClip = new AnimationClip();
				animationClip.name = clip;
				animation.AddClip(animationClip, clip);
			}
			return go;
		}

		[Fact]
		public void CharacterEventsTurnEyesFaceAndMountAnObject()
		{
			Sequence cut = Level("Faces", 1);
			GameObject erica = Character("Erica", Vector3.zero, "Facial_EyesLeft", "Facial_Happy");
			GameObject head = Place("HeadMount", new Vector3(0, 2, 0));
			head.transform.parent = erica.transform;
			GameObject hat = Place("Hat", new Vector3(5, 0, 0));
			cut.AddEyesEvent(0, "EyesEvent", "Eyes", S(0), S(0.6), erica, (int)EyesEvent.eyesEnum.Left);
			cut.AddEmotionEvent(1, "EmotionEvent", "Smile", S(0), S(0.6), erica, "Happy");
			MountEvent mount = cut.AddEvent(0, "MountEvent", "Mount", S(0.1), S(0.1)).id.GetComponent<MountEvent>();
			mount.mountObj = hat;
			mount.mountPoint = head.transform;
			// Reload is called after mountObj and mountPoint are set.
			mount.Reload();

			cut.Play();
			EngineHost.Run(0.4f);

			// The eyes clip is expected on animation layer 30, and the emotion clip must carry
			// weight while it plays.
			Assert.Equal(30, erica.animation["Facial_EyesLeft"].layer);
			Assert.True(erica.animation["Facial_Happy"].weight > 0);
			Assert.Same(head.transform, hat.transform.parent);
			// Mounting parents the hat to the mount point and moves it to the mount point's world
			// position, (0, 2, 0).
			Assert.Equal(new Vector3(0, 2, 0), hat.transform.position);
		}

		[Fact]
		public void AutoWalkPausesItsSequenceUntilTheWalkerArrives()
		{
			Sequence cut = Level("Walk", 0.5);
			GameObject john = Character("John", Vector3.zero, "MotionGroup1");
			john.tag = "NPC";
			john.AddComponent<CharacterProperties>();
			john.AddComponent<XaitMoveComponent>();
			john.AddComponent<NPCNavMeshController>();
			GameObject door = Place("DoorMarker", new Vector3(0, 0, 2));
			cut.AddAutoWalkEvent(0, "AutoWalkEvent", "ToDoor", S(0), S(0.2), john, door);
			bool ended = false;

			cut.Play((s, a) => ended = true);
			EngineHost.Run(0.5f);
			// At 0.5 s the sequence has reached its full duration but is paused while the walk is
			// under way.
			Assert.True(cut.IsPaused);
			EngineHost.Run(3f);

			// Three more seconds let the walker arrive within 0.11 units of the marker. Only then
			// does the sequence resume and end.
			Assert.True(Vector3.Distance(john.transform.position, door.transform.position) < 0.11f);
			Assert.True(ended);
		}

		[Fact]
		public void AudioEventsStartAndFadeASound()
		{
			Sequence cut = Level("Sound", 1);
			GameObject radio = Place("Radio", Vector3.zero);
			radio.AddComponent<AudioSource>().clip = (AudioClip)Resources.Load("Audio/SFX/Common/ericapoweramb", typeof(AudioClip));
			radio.audio.loop = true;
			VolumeSetter volume = radio.AddComponent<VolumeSetter>();
			cut.AddAudioStartStopEvent(0, "AudioStartStopEvent", "RadioOn", S(0), S(0.1), radio, 1);
			// The start event turns the looping radio on in the first 0.1 s, and the fade to 0
			// runs from 0.1 s for 0.5 s, read back through VolumeSetter.FadeMultiplier.
			cut.AddAudioFadeEvent(1, "AudioFadeEvent", "RadioFade", S(0.1), S(0.5), radio, 0);

			cut.Play();
			EngineHost.Run(0.3f);
			Assert.True(radio.audio.isPlaying);
			EngineHost.Run(1f);

			Assert.InRange(volume.FadeMultiplier, 0.1f, 0.8f);
		}

		[Fact]
		public void CameraAndVisualEventsSwitchDisableAndDestroy()
		{
			Sequence cut = Level("Cameras", 1);
			Camera overview = new GameObject("Overview").AddComponent<Camera>();
			overview.enabled = false;
			Camera main = Camera.main;
			cut.AddCamEvent(0, "SwitchCameraEvent", "ToOverview", S(0), S(0.2), overview);
			DisableCameraEvent disable = cut.AddEvent(1, "DisableCameraEvent", "Off", S(0.3), S(0.1)).id.GetComponent<DisableCameraEvent>();
			disable.disableCameraName = "Overview";
			Place("Vase", Vector3.zero);
			cut.AddEvent(0, "DestroyObjectEvent", "Break", S(0.3), S(0.1)).id.GetComponent<DestroyObjectEvent>().objName = "Vase";
			// A destroy event whose object does not exist must not stop the others at 0.3 s.
			cut.AddEvent(1, "DestroyObjectEvent", "NoSuchObject", S(0.3), S(0.1)).id.GetComponent<DestroyObjectEvent>().objName = "Missing";

			cut.Play();
			EngineHost.Run(0.2f);
			// The switch enables the overview camera and disables the main one. The disable event
			// at 0.3 s later turns the overview off by name.
			Assert.True(overview.enabled);
			Assert.False(main.enabled);
			EngineHost.Run(0.6f);

			Assert.False(overview.enabled);
			Assert.Null(GameObject.Find("Vase"));
		}

		[Fact]
		public void FlowEventsPlayAnotherSequenceReturnControlAndLoadALevel()
		{
			Sequence cut = Level("Flow", 1);
			Sequence next = Sequence.AddSequence("Next", 1, S(1));
			next.AddEvent(0, "SequenceBGEvent", "Background", S(0), S(1));
			cut.AddPlayOtherSequenceEvent(0, "PlayOtherSequenceEvent", "PlayNext", S(0), S(0.1), next.gameObject);
			cut.AddEvent(1, "PlayerControlEvent", "Control", S(0.1), S(0.1));
			cut.AddLoadLevelEvent(0, "LoadLevelEvent", "ToMenu", S(0.5), S(0.1), Scenes.StartScene);

			cut.Play();
			EngineHost.Run(0.3f);
			// PlayOtherSequenceEvent has started Next by 0.3 s. The PlayerControlEvent at 0.1 s
			// has cleared the busy flag even though sequences are playing.
			Assert.True(next.IsPlaying);
			Assert.False(PosGuiLayers.IsBusy);
			EngineHost.Run(0.5f);

			Assert.Equal(Scenes.StartScene, Application.loadedLevelName);
			// The level was loaded under the playing sequences, so their busy count is left raised.
			Assert.Equal(2, PosGuiLayers.CurrentBusySequences);
			// The busy counter and flag are reset here so the raised count does not reach later
			// tests.
			PosGuiLayers.ResetBusySequenceCounter();
			PosGuiLayers.IsBusy = false;
		}


		// New Game; the Front_Door hotspot's subroutine plays the level's FrontDoor_Arrive, which plays FrontDoor_Inside.
		private static Sequence FrontDoor(string name)
		{
			EngineHost.PersistentDataPath = System.IO.Path.GetTempPath();
			Scenes.Start();
			// The start menu gets 2 s to come up. IsNewGame is set before the click that the
			// StartTests New Game test uses, and 3 s lets the first level load.
			EngineHost.Run(2f);
			Melnoro.SaveGame.IsNewGame = true;
			EngineHost.Click(420, 460);
			EngineHost.Run(3f);
			return GameObject.Find(name).GetComponent<Sequence>();
		}

		private static string Screen()
		{
			// A tenth of a second lets the GUI reflect the last click before the screen is
			// described.
			EngineHost.Run(0.1f);
			return EngineHost.DescribeScreen();
		}

		[Fact]
		public void FrontDoorLineIsSkippedByAClickAndItsSubtitleWaitsForOne()
		{
			Sequence arrive = FrontDoor("FrontDoor_Arrive");
			GameObject erica = GameObject.Find("Erica");
			GameObject lamp = GameObject.Find("Lamp");
			System.IO.StringWriter log = new System.IO.StringWriter();
			Console.SetOut(log);
			EngineHost.Click(960, 540);
			EngineHost.Run(0.5f);
			Assert.Contains("\"Erica: Hello? Is anyone home?\"", Screen());
			Assert.Equal("Erica_FrontDoor_01", erica.audio.clip.name);
			Assert.True(erica.audio.isPlaying);
			// While the line plays, the audio multiplier is halved. The music volume read here is
			// checked against its restored value at the end.
			Assert.Equal(0.5f, PosGuiLayers.AudioMultiplier);
			AudioSource music = GameObject.Find("MainTrack").audio;
			float ducked = music.volume;
			Assert.Equal(new Color(1, 0, 0, 1), lamp.renderer.material.color);
			Assert.Equal(Color.grey, GameObject.Find("Chimney_Smoke").GetComponent<ParticleSystem>().startColor);

			EngineHost.Click(700, 900);
			EngineHost.Run(0.3f);
			Assert.DoesNotContain("Hello?", Screen());
			Assert.False(erica.audio.isPlaying);
			// The click cuts the line short, and the clock jumps to the line's end, about 3 s in.
			Assert.InRange(arrive.CurrentTime.TotalSeconds, 3, 3.3);
			EngineHost.Run(1f);
			// The sequence pauses on the next subtitle until another click.
			Assert.True(arrive.IsPaused);
			Assert.Contains("\"Erica: Locked. Nobody answers.\"", Screen());
			Assert.True(lamp.renderer.material.GetColor("_Emission").r > 0.2f);

			EngineHost.Click(700, 900);
			EngineHost.Run(0.3f);
			// Mom is not in the level: the Player speaks her line.
			Assert.Contains("\"Erica: Come in, honey, the TV is on.\"", Screen());
			Assert.DoesNotContain("Locked", Screen());
			EngineHost.Run(1.5f);
			Assert.Contains("Front_Door_Click: FrontDoor_Arrive ended", log.ToString());
			Assert.True(arrive.isStopped);
			// Sam's move, paused with the sequence for the subtitle, ends exactly on its marker.
			Assert.Equal(GameObject.Find("FrontDoor_Hall").transform.position, GameObject.Find("Sam").transform.position);
			Assert.NotNull(GameObject.Find("Lamp"));
			Assert.Equal(1f, PosGuiLayers.AudioMultiplier);
			// Once the dialog ends, the multiplier is back at 1, and the volume noted during the
			// line is half the restored one.
			Assert.Equal(music.volume / 2, ducked, 3);
		}

		[Fact]
		// The Window's subroutine plays the "CinematicSequences/Window_Look" prefab through a SequenceProxy; the instance's
		// event list is not serialized and is rebuilt from GetData's layout on its own child events.
		public void WindowPlaysItsCinematicPrefabThroughAProxy()
		{
			FrontDoor("FrontDoor_Arrive");
			System.IO.StringWriter log = new System.IO.StringWriter();
			Console.SetOut(log);
			EngineHost.Click(1240, 300);
			EngineHost.Run(0.6f);
			Assert.Contains("\"Erica: The window is dark.\"", Screen());
			Sequence look = GameObject.Find("Window_Look").GetComponent<Sequence>();
			// The rebuilt list holds both events, each a child of the instance's own transform.
			Assert.Equal(2, look.events.Count);
			Assert.All(look.events, e => Assert.Same(look.transform, e.id.transform.parent));
			EngineHost.Run(1.5f);
			Assert.DoesNotContain("window is dark", Screen());
			Assert.Contains("Window_Click: Window_Look ended", log.ToString());
		}

		[Fact]
		public void InsidePlaysTheVideoEntersCognitionSwapsThePlayerAndQuits()
		{
			Sequence inside = FrontDoor("FrontDoor_Inside");
			GameObject tv = GameObject.Find("TV");
			Component bar = (Component)((Melnoro.Ui.Rue.IRueInterfaceManager)Melnoro.LogicManager.LogicManager.InterfaceManager).CognitionBar;
			AudioSource music = GameObject.Find("MainTrack").audio;
			inside.Play();
			EngineHost.Run(0.8f);
			// Within 0.8 s the TV's movie texture has the news video. The music is stopped while a
			// looping cognition sound plays on the cognition bar.
			Assert.Equal("FrontDoor_News.ogv", tv.GetComponent<MobileMovieTexture>().Path);
			Assert.False(music.isPlaying);
			Assert.Contains(bar.GetComponents<AudioSource>(), a => a.isPlaying && a.loop);
			EngineHost.Run(1.2f);
			Assert.DoesNotContain(bar.GetComponents<AudioSource>(), a => a.isPlaying && a.loop);
			Assert.True(music.isPlaying);
			// By 2 s the cognition sound has ended, the music is back, and the two characters have
			// swapped Player and NPC tags, layer and controller.
			Assert.Equal("Player", GameObject.Find("Sam").tag);
			Assert.True(GameObject.Find("Sam").GetComponent<ClickCharacterNavMeshController>().enabled);
			Assert.Equal("NPC", GameObject.Find("Erica").tag);
			Assert.Equal(LayerMask.NameToLayer("NPC"), GameObject.Find("Erica").layer);
			Assert.False(EngineHost.QuitRequested);
			EngineHost.Run(2f);
			// The quit request only comes in the final stretch, and by then the character has
			// reached the couch marker exactly.
			Assert.True(EngineHost.QuitRequested);
			Assert.Equal(GameObject.Find("TV_Couch").transform.position, GameObject.Find("Sam").transform.position);
		}

		[Fact]
		public void ConversationsAndSequenceLayoutRoundTripThroughXml()
		{
			Melnoro.Gameplay.Conversations conversations = new Melnoro.Gameplay.Conversations();
			conversations.Add("Intro").AddLine().Text = "Hello";
			string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "i7-conversations.xml");
			// Conversations are saved to a file in the temp folder and loaded into a fresh
			// instance, so the line text must survive XML.
			conversations.Save(path);
			Melnoro.Gameplay.Conversations loaded = new Melnoro.Gameplay.Conversations();
			loaded.Load(path);
			Assert.Equal("Hello", loaded.Find("Intro").Lines[0].Text);

			SequenceData layout = new SequenceData();
			layout.data.numOfTracks = 2;
			layout.data.eventName = new System.Collections.Generic.List<string> { "Say" };
			// SerializeObject and DeserializeObject must keep the track count and the event names.
			SequenceData back = (SequenceData)SequenceData.DeserializeObject(layout.SerializeObject());
			Assert.Equal(2, back.data.numOfTracks);
			Assert.Equal("Say", back.data.eventName[0]);
		}
	}
}
