/*
 * Checks level-side behaviour of the first level after entering it from the main menu:
 * click-to-walk, input taken by GUI, sequence walk events, the character's presentation, debug and
 * cheat keys, cameras, text and button effects, the exit trigger, mesh combining and low-memory
 * handling. Every test but the walk-event one calls EnterLevel itself, and the character starts at
 * (-2,0,0), the point that tests expecting no movement compare against. World points are clicked
 * through ClickWorld, which turns them into the GUI coordinates EngineHost.Click takes. Walk tests
 * run the engine for some seconds and then allow 0.2 units of error at the target.
 */
using System;
using System.IO;
using Melnoro.Gameplay;
using Player;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class LevelComponentTests
	{
		/// <summary>
		/// Polls the loaded level name every 0.1 s, at most 40 times, then runs half a second more;
		/// if the level has not loaded it still goes on and returns whatever FindWithTag finds.
		/// </summary>
		GameObject EnterLevel()
		{
			Scenes.Start();
			EngineHost.Run(0.5f);
			EngineHost.Click(420, 460);
			for (int i = 0; i < 40 && Application.loadedLevelName != Scenes.FirstLevel; i++)
			{
				EngineHost.Run(0.1f);
			}
			EngineHost.Run(0.5f);
			return GameObject.FindWithTag("Player");
		}

		internal static void ClickWorld(Vector3 point)
		{
			// WorldToScreenPoint counts y up from the bottom while clicks count down from the top,
			// so y is flipped: a screen y of 300 at height 1080 is clicked at 780.
			Vector3 screen = Camera.main.WorldToScreenPoint(point);
			EngineHost.Click(screen.x, Screen.height - screen.y);
		}

		[Fact]
		public void ClickOnFloorTurnsAndWalksThere()
		{
			GameObject erica = EnterLevel();
			ClickWorld(new Vector3(2f, 0f, 2f));
			EngineHost.Run(3f);

			// From the start (-2,0,0) the target lies 4 along x and 2 along z, a heading of
			// atan2(4, 2), about 63.4 degrees, inside the allowed 30 to 64.
			Assert.True(Vector3.Distance(erica.transform.position, new Vector3(2f, 0f, 2f)) < 0.2f);
			Assert.InRange(erica.transform.eulerAngles.y, 30f, 64f);
			// The foot's current footstep clip name must start with ericalimp0.
			Assert.StartsWith("ericalimp0", GameObject.Find("Erica_Foot").audio.clip.name);

			ClickWorld(new Vector3(-3f, 0f, 1f));
			EngineHost.Run(4f);
			Assert.True(Vector3.Distance(erica.transform.position, new Vector3(-3f, 0f, 1f)) < 0.2f);
		}

		[Fact]
		public void ClicksTakenByTheListBoxPhoneOrMenuDoNotWalk()
		{
			GameObject erica = EnterLevel();
			// Two clicks on the list box select Note A and, unlike two clicks on the floor, do not
			// switch to running, so MaxSpeed stays 2.
			EngineHost.Click(100, 110);
			EngineHost.Click(100, 110);
			Assert.Equal("Note A", GameObject.Find("ListBoxCaller").GetComponent<ListBoxCaller>().selected);
			Assert.Equal(2f, erica.GetComponent<XaitMoveComponent>().MaxSpeed);
			EngineHost.Click(180, 40);
			EngineHost.Click(1132, 536);
			Assert.Contains("\"Low Tide\"", EngineHost.DescribeScreen());
			// Home and then Exit on the phone bar, the same points the phone tests use.
			EngineHost.Click(960, 898);
			Assert.Contains("\"Contacts\"", EngineHost.DescribeScreen());
			EngineHost.Click(805, 898);
			// Escape brings up the menu that should take the floor click at (1500,900); two
			// seconds later the character has not left the start.
			EngineHost.Key("Escape");
			EngineHost.Click(1500, 900);
			EngineHost.Run(2f);
			Assert.Equal(new Vector3(-2f, 0f, 0f), erica.transform.position);

			// The second Escape dismisses it, and a floor click walks again.
			EngineHost.Key("Escape");
			ClickWorld(new Vector3(-2f, 0f, 3f));
			EngineHost.Run(2f);
			Assert.True(Vector3.Distance(erica.transform.position, new Vector3(-2f, 0f, 3f)) < 0.2f);
		}

		[Fact]
		public void ASecondClickTakesOverTheWalk()
		{
			GameObject erica = EnterLevel();
			ClickWorld(new Vector3(-3f, 0f, 1f));
			// 0.3 s into the first walk the second click must replace its target, not queue after
			// it.
			EngineHost.Run(0.3f);
			ClickWorld(new Vector3(3f, 0f, -2f));
			EngineHost.Run(5f);

			Assert.True(Vector3.Distance(erica.transform.position, new Vector3(3f, 0f, -2f)) < 0.2f);
		}

		[Fact]
		public void ClicksAreIgnoredWhileBusyOrWalkingIsDisabled()
		{
			GameObject erica = EnterLevel();
			// Both blocks are undone before Run, so a walk would only start if one of the clicks
			// had been accepted when made.
			PosGuiLayers.NoWalking = true;
			ClickWorld(new Vector3(2f, 0f, 2f));
			PosGuiLayers.NoWalking = false;
			PosGuiLayers.IncrementBusySequenceCounter();
			ClickWorld(new Vector3(2f, 0f, 2f));
			PosGuiLayers.DecrementBusySequenceCounter();
			EngineHost.Run(1f);

			Assert.Equal(new Vector3(-2f, 0f, 0f), erica.transform.position);
		}

		/// <summary>
		/// Builds a bare character: tagged, with MotionGroup1 and MotionGroup2 clips and
		/// CharacterProperties, but no nav controller or move component.
		/// </summary>
		static GameObject Walker(string name, string tag, Vector3 position)
		{
			GameObject walker = new GameObject(name);
			walker.tag = tag;
			walker.transform.position = position;
			Animation animation = walker.AddComponent<Animation>();
			foreach (string group in new[] { "MotionGroup1", "MotionGroup2" })
			{
				AnimationClip clip = new AnimationClip();
				clip.name = group;
				animation.AddClip(clip, group);
			}
			walker.AddComponent<CharacterProperties>();
			return walker;
		}

		static GameObject Marker(string name, Vector3 position)
		{
			GameObject marker = new GameObject(name);
			marker.transform.position = position;
			// Markers face 90 degrees about y, so a walker placed on one must turn to match.
			marker.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
			return marker;
		}

		[Fact]
		public void WalkLookAtAndAutoWalkEventsEndWithoutNavControllerMoveComponentOrMarker()
		{
			Sequence stroll = SequenceTests.Level("Stroll", 1);
			TimeSpan start = TimeSpan.Zero, shortly = TimeSpan.FromSeconds(0.3);
			// Shared end counter: each sequence's callback adds one and the asserts expect 1, 2
			// and 3 after each block, so every sequence must end exactly once.
			int ended = 0;

			// A running walk of a character without a nav controller snaps it onto its marker and sets it back to walking.
			GameObject guest = Walker("Guest", "NPC", new Vector3(5f, 0f, 0f));
			GameObject porch = Marker("Porch", new Vector3(5f, 0f, 2f));
			stroll.AddWalkEvent(0, "WalkEvent", "ToPorch", start, shortly, guest, porch).id.GetComponent<WalkEvent>().running = true;
			// An auto-walk whose context marker is missing takes its own marker; with no move component the timeout places the walker.
			GameObject visitor = Walker("Visitor", "NPC", new Vector3(-5f, 0f, -3f));
			GameObject gate = Marker("Gate", new Vector3(-5f, 0f, 0f));
			// The global names no existing marker, so the auto-walk's marker variable finds
			// nothing.
			PosScript.GlobalContext.Set("AutoWalkMarker", "NoSuchMarker");
			AutoWalkEvent toGate = stroll.AddAutoWalkEvent(1, "AutoWalkEvent", "ToGate", start, shortly, visitor, gate).id.GetComponent<AutoWalkEvent>();
			toGate.useMarkerVariable = true;
			toGate.timeoutDuration = 0.5f;
			stroll.Play((sender, args) => ended++);
			EngineHost.Run(3f);
			Assert.Equal(1, ended);
			Assert.Equal(porch.transform.position, guest.transform.position);
			Assert.Equal("MotionGroup1", guest.GetComponent<CharacterProperties>().currentLocomotionGroup);
			Assert.Equal(gate.transform.position, visitor.transform.position);

			// Skipping an auto-walk of a character without move component or nav controller places and turns it on its marker.
			GameObject courier = Walker("Courier", "NPC", new Vector3(0f, 0f, -6f));
			GameObject door = Marker("BackDoor", new Vector3(3f, 0f, -6f));
			Sequence skipped = Sequence.AddSequence("Skipped", 2, TimeSpan.FromSeconds(1));
			skipped.AddAutoWalkEvent(0, "AutoWalkEvent", "ToDoor", start, TimeSpan.FromSeconds(1), courier, door);
			skipped.Play((sender, args) => ended++);
			EngineHost.Run(0.3f);
			// Stopping at 0.3 s of its 1 s length counts as an end for the callback and places the
			// courier.
			skipped.Stop();
			Assert.Equal(2, ended);
			Assert.Equal(door.transform.position, courier.transform.position);
			Assert.True(Quaternion.Angle(door.transform.rotation, courier.transform.rotation) < 1f);

			// An auto-walk whose marker name finds nothing at its end, and a look at a character without parent, end their sequence.
			GameObject caller = Walker("Caller", "NPC", new Vector3(6f, 0f, -6f));
			Sequence glance = Sequence.AddSequence("Glance", 2, TimeSpan.FromSeconds(1));
			// destinationName points the auto-walk at a name with no object; the Step marker sits
			// on the caller's own position.
			glance.AddAutoWalkEvent(0, "AutoWalkEvent", "Stay", start, shortly, caller, Marker("Step", caller.transform.position)).id.GetComponent<AutoWalkEvent>().destinationName = "Shed";
			glance.AddLookAtEvent(1, "LookAtEvent", "LookAtCaller", start, shortly, GameObject.FindWithTag("Player"), caller);
			glance.Play((sender, args) => ended++);
			EngineHost.Run(1.5f);
			Assert.Equal(3, ended);
		}

		[Fact]
		public void CharacterIsPresented()
		{
			GameObject erica = EnterLevel();
			Animation animation = erica.animation;
			Transform cube = GameObject.Find("EricaLookAtCube").transform;
			Transform eye = GameObject.Find("player:RightEyeAuto").transform;

			// The eye's rotation must point at the look-at cube to within one degree.
			Assert.True(Quaternion.Angle(eye.rotation, Quaternion.LookRotation(cube.position - eye.position)) < 1f);
			Assert.Equal(-1, animation["FacialBaseline"].layer);
			Assert.Equal(-2, animation["IdleBacker"].layer);
			Assert.Equal(AnimationBlendMode.Additive, animation["LipsyncMouthOpen"].blendMode);
			Assert.Equal(50, animation["Facial_EyesClosed"].layer);
			// The ghost sits 3 units ahead along z: with the start (-2,0,0) it is at (-2,0,3).
			Assert.Equal(erica.transform.position + new Vector3(0f, 0f, 3f), GameObject.Find("Erica_Ghost").transform.position);
		}

		[Fact]
		public void DoubleClickRunsAndSingleClickWalks()
		{
			GameObject erica = EnterLevel();
			XaitMoveComponent move = erica.GetComponent<XaitMoveComponent>();
			ClickWorld(new Vector3(2f, 0f, 2f));
			// Two clicks on the same point make a double click: run speed 3 and MotionGroup2.
			ClickWorld(new Vector3(2f, 0f, 2f));
			Assert.Equal(3f, move.MaxSpeed);
			Assert.Equal("MotionGroup2", erica.GetComponent<CharacterProperties>().currentLocomotionGroup);

			// 0.6 s later a click counts as single again and drops the speed to 2.
			EngineHost.Run(0.6f);
			ClickWorld(new Vector3(-2f, 0f, 2f));
			Assert.Equal(2f, move.MaxSpeed);
		}

		[Fact]
		public void DebugKeysToggleFpsCounterAndClearBusy()
		{
			EnterLevel();
			EngineHost.Key("F");
			Assert.NotNull(GameObject.Find("FPSCounter"));
			EngineHost.Key("F");
			Assert.Null(GameObject.Find("FPSCounter"));

			PosGuiLayers.IncrementBusySequenceCounter();
			// B clears the whole busy count, not one step of it.
			EngineHost.Key("B");
			Assert.False(PosGuiLayers.IsBusy);
			Assert.Equal(0, PosGuiLayers.CurrentBusySequences);
		}

		[Fact]
		public void CheatKeyGivesItemsSetsFlagsAndLoadsTheLevelBehindTheLoadScreen()
		{
			EnterLevel();
			// Console is captured only around the cheat key and the level load, and restored in
			// finally so a failing assert leaves the real writer in place.
			StringWriter log = new StringWriter();
			TextWriter console = Console.Out;
			Console.SetOut(log);
			try
			{
				EngineHost.Key("C");
				Assert.Equal(InventoryItemStatus.Own, PosScript.GlobalContext.Get<InventoryItem>(LevelObjects.CheatItem).Status);
				Assert.True(PosScript.GlobalContext.Get<bool>(LevelObjects.CheatFlag));
				// The load screen takes 1.5 s before the second level is reported as loaded.
				EngineHost.Run(1.5f);
			}
			finally
			{
				Console.SetOut(console);
			}

			Assert.Equal(LevelObjects.SecondLevel, Application.loadedLevelName);
			Assert.DoesNotContain("Exception", log.ToString());
			EngineHost.Click(1830, 100);
			EngineHost.Run(1f);
			// The cheat item survives the level change and shows in the inventory as InventoryKey.
			Assert.Contains("InventoryKey", EngineHost.DescribeScreen());
		}

		[Fact]
		public void CamerasLetterboxAndLookAtTheCharacter()
		{
			GameObject erica = EnterLevel();
			// The size is set back before any frame runs, so the rect checked is the one computed
			// for 1024x768: a 16:9 picture there is 576 px of 768, 0.75 of the height, leaving
			// 0.125 above and below.
			Screen.HostSetSize(1024, 768);
			EngineHost.Run(0.5f);
			Screen.HostSetSize(1920, 1080);
			Transform dialogCamera = GameObject.Find("DialogCamera").transform;

			Assert.Equal(new Rect(0f, 0.125f, 1f, 0.75f), Camera.main.rect);
			Assert.Equal(53.13f, Camera.main.GetComponent<FOVCalculator>().FOV, 2);
			// The dialog camera aims at one unit above the character's position, to within 5
			// degrees.
			Assert.True(Quaternion.Angle(dialogCamera.rotation, Quaternion.LookRotation(erica.transform.position + Vector3.up - dialogCamera.position)) < 5f);
		}

		[Fact]
		public void TextsTypeOverTheirSecondsAndButtonSwapsTextureOnHover()
		{
			EnterLevel();
			Assert.Contains("\"Old South\"", EngineHost.DescribeScreen());
			Assert.DoesNotContain("\"Walk to the door.\"", EngineHost.DescribeScreen());
			EngineHost.Click(1720, 970);
			Assert.Contains("HintButton_Hover", EngineHost.DescribeScreen());
			EngineHost.Click(1000, 700);
			EngineHost.Run(2f);
			Assert.Contains("HintButton_Normal", EngineHost.DescribeScreen());

			// Shown again, the hint types anew and takes its seconds, however many GUI passes a frame has.
			GameObject hint = GameObject.Find("LevelHint");
			// Disabling for one frame and enabling again restarts the typing.
			hint.guiTexture.enabled = false;
			EngineHost.Frame();
			hint.guiTexture.enabled = true;
			float typed = 0f;
			// Frame time is summed until the full text shows, capped at 6 s; with
			// animateTextSeconds of 2 the text must appear between 1.95 and 2.1 s.
			while (!EngineHost.DescribeScreen().Contains("\"Walk to the door.\"") && typed < 6f)
			{
				EngineHost.Frame();
				typed += Time.deltaTime;
			}
			float seconds = hint.GetComponent<GUITextAreaSetter>().animateTextSeconds;
			Assert.InRange(typed, seconds - 0.05f, seconds + 0.1f);
		}

		[Fact]
		public void EnteringTheExitPlaysItsSequenceAndSetsItsFlag()
		{
			EnterLevel();
			ClickWorld(new Vector3(-4f, 0f, 4f));
			EngineHost.Run(3f);
			Sequence exit = GameObject.Find("ExitSequence").GetComponent<Sequence>();

			// Either state is accepted, since the sequence may have finished within the three
			// seconds.
			Assert.True(exit.IsPlaying || exit.isStopped);
			Assert.True(PosScript.GlobalContext.Get<bool>(LevelObjects.ExitFlag));
		}

		[Fact]
		public void ChildrenMeshesAreCombined()
		{
			EnterLevel();
			GameObject props = GameObject.Find("Props");

			// The children's meshes end up in one mesh on Props, drawn by its own renderer, while
			// a child's renderer is switched off.
			Assert.Equal(6, props.GetComponent<MeshFilter>().mesh.vertices.Length);
			Assert.True(props.renderer.enabled);
			Assert.False(GameObject.Find("Crate0").renderer.enabled);
		}

		[Fact]
		public void LowMemoryFreesCursorsThatLoadAgainOnUse()
		{
			EnterLevel();
			// The low-memory message is sent through Program.Run; a busy frame then needs the wait
			// pointer, which must be drawn even though cursors were freed.
			Program.Run("message PosMemoryManager OnMemoryLow");
			PosGuiLayers.IncrementBusySequenceCounter();
			EngineHost.Frame();
			PosGuiLayers.DecrementBusySequenceCounter();

			Assert.Contains("PointerWait", EngineHost.DescribeScreen());
		}
	}
}
