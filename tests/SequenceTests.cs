using System;
using Melnoro.Sequence;
using Player;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class SequenceTests
	{
		// The first level, as New Game loads it, with a cut-scene added at run time.
		private static Sequence Level(string name, float seconds)
		{
			EngineHost.PersistentDataPath = System.IO.Path.GetTempPath();
			Scenes.Start();
			EngineHost.LoadLevel(Scenes.FirstLevel);
			EngineHost.Run(0.2f);
			PosGuiLayers.ResetBusySequenceCounter();
			PosGuiLayers.IsBusy = false;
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

			cut.Play((sender, args) => ended = true);
			EngineHost.Run(0.25f);
			Assert.True(PosGuiLayers.IsBusy);
			Assert.Equal(Vector3.zero, erica.transform.position);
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
			idle.isBackgroundSequence = true;
			Sequence other = Sequence.AddSequence("Other", 1, S(5));
			other.Play();
			cut.Play();
			cut.Stop();
			cut.Play();
			cut.Pause();
			cut.Play();
			Assert.Equal(2, PosGuiLayers.CurrentBusySequences);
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
			EngineHost.Run(0.5f);
			cut.Pause();
			EngineHost.Run(0.5f);
			Assert.InRange(cut.CurrentTime.TotalSeconds, 0.3, 0.8);
			cut.Play();
			EngineHost.Run(0.3f);
			cut.Play();
			Assert.InRange(cut.CurrentTime.TotalSeconds, 0.6, 1.3);

			cut.Scrub(S(3.1));
			Assert.Equal(new Vector3(0, 0, 3), erica.transform.position);
			cut.Stop();
			Assert.Equal(atStart, cut.CurrentTime);
			Assert.Equal(0, cut.GetNextEvent());
		}

		[Fact]
		public void SequencesAreBuiltEditedAndMerged()
		{
			Sequence cut = Level("Cut", 1);
			Assert.Equal("Erica_s__cut_", SequenceHandler.Instance.FilterSequenceName("Erica's \"cut\""));
			GameObject erica = Place("Erica", Vector3.zero);
			GameObject marker = Place("Marker", Vector3.one);
			cut.AddTrack("Camera");
			cut.InsertTrack(0, "Sound");
			cut.AddEvent(1, "WalkDisableEvent", "NoWalk", S(0), S(1));
			cut.RemoveTrack(0);
			Assert.Equal(0, cut.events[0].track);

			Sequence more = Sequence.AddSequence("More", 1, S(2));
			more.AddTeleportEvent(0, "TeleportEvent", "Teleport", S(0), S(2), erica, marker);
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
			ISequence handle = cut;
			handle.AddSwitchToCameraEvent(0, closeUp, "ToCloseUp", S(0), S(0.5));
			handle.AddDialogEvent(1, Guid.NewGuid(), "Line1", "Hello", "Say", S(0), S(0.5), "Erica");

			cut.Play();
			EngineHost.Run(0.3f);

			Assert.True(closeUp.enabled);
			Assert.False(main.enabled);
			Assert.Equal("MainCamera", closeUp.tag);
		}

		[Fact]
		public void ProxyLoadsAndPlaysTheSequenceAndReportsAMissingOne()
		{
			Level("Unused", 1);
			GameObject prefab = new GameObject("Intro");
			prefab.SetActive(false);
			Sequence intro = prefab.AddComponent<Sequence>();
			intro.tracks.Add(new Sequence.Track("Track 1"));
			EngineHost.RegisterPrefab("CinematicSequences/Intro", prefab);
			prefab.SetActive(true);
			Melnoro.Script.Context context = PosScript.GlobalContext;
			int ended = 0;

			context.FindSceneBehaviorObject<SequenceProxy>("Intro").Play((s, a) => ended++);
			context.FindSceneBehaviorObject<SequenceProxy>("Missing").Play((s, a) => ended++);
			EngineHost.Run(0.5f);

			Assert.NotNull(GameObject.Find("Intro Proxy"));
			Assert.Equal(2, ended);
			Assert.Equal(0, PosGuiLayers.CurrentBusySequences);
		}
	}
}
