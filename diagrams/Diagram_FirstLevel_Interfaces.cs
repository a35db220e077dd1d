// Compiled visual script of "FirstLevel", its interface nodes: the items and their combination, the subroutines the
// interface calls (the Front_Door's plays its cut-scene), the Door's action wheel, the Painting's topics and the Footprints' post-cognition.
using System;
using Melnoro.Gameplay;
using Melnoro.Ui.Rue;
using UnityEngine;

namespace Melnoro.Script.Generated
{
	public partial class Diagram_7c2e4a9f1b3d4c5e8f6a0b1c2d3e4f51
	{
		/// <summary>
		/// Read anew on every use, so it follows whatever InterfaceManager the LogicManager holds
		/// at that moment; the as cast gives null when that manager is not an IRueInterfaceManager.
		/// </summary>
		private IRueInterfaceManager Interfaces
		{
			get { return Melnoro.LogicManager.LogicManager.InterfaceManager as IRueInterfaceManager; }
		}

		/// <summary>
		/// Reads the inventory item held in the global variable of that name; Coin, String and
		/// Pendulum are declared that way in GlobalVariableContext, and GlobalVariables is the
		/// context handed to SetGlobalVariables.
		/// </summary>
		private InventoryItem Item(string name)
		{
			return GlobalVariables.Get<InventoryItem>(name);
		}

		private void Subroutine(string name, Action output)
		{
			// The registered action runs output and then returns from the subroutine of the same
			// name, so output must finish its work synchronously; the Front_Door and Window
			// subroutines below wait on a sequence and so register their actions by hand.
			Interfaces.AddSubroutine(name, new ScriptAction(name, () =>
			{
				output();
				Interfaces.ReturnFromSubroutine(name);
			}));
		}

		private static ScriptAction Say(string name, string text)
		{
			// Reactions built with this only log the speaker name and the line.
			return new ScriptAction(name, () => Debug.Log(name + ": " + text));
		}

		private void SetUpInterfaces(GameObject go)
		{
			// Both items are handed out only while neither is owned, so running this setup again
			// after the player has either one, or has combined them, adds nothing.
			if (Item("Coin").Status == InventoryItemStatus.NotOwned && Item("String").Status == InventoryItemStatus.NotOwned)
			{
				new PosScriptInv_AddItem().In(Item("Coin"));
				new PosScriptInv_AddItem().In(Item("String"));
			}
			PosScriptInv_SetCombineAction combine = new PosScriptInv_SetCombineAction();
			combine.Combine += (sender, e) => Debug.Log("Combined Coin and String into Pendulum");
			// Coin and String combine into Pendulum; the Combine handler only logs.
			combine.In(Item("Coin"), Item("String"), Item("Pendulum"));
			Interfaces.InventoryWindow.SetItemActions(Item("Coin"), Say("Coin_Look", "An old coin with a hole."), Say("Coin_Hand", "You flip the coin."));

			Subroutine("Inventory_CantUseItem", () => Debug.Log("Inventory_CantUseItem: That doesn't work."));
			Subroutine("Door_Click", () =>
			{
				Interfaces.ActionWheel.Display(false);
				Interfaces.ActionWheel.AddAction(Say("Look", "A locked door."));
				Interfaces.ActionWheel.AddUseItem(Item("Coin"), Say("Use Coin", "The coin doesn't fit the lock."));
			});

			// ReturnFromSubroutine is called from the sequence's end callback rather than after
			// Play returns, so the interface stays in the subroutine until FrontDoor_Arrive has
			// finished. The global:: prefix is needed because, inside the Melnoro namespaces,
			// Sequence resolves to the Melnoro.Sequence namespace, not to the Sequence type.
			Interfaces.AddSubroutine("Front_Door_Click", new ScriptAction("Front_Door_Click", () =>
				FindSceneBehaviorObject<global::Sequence>("FrontDoor_Arrive").Play((sender, e) =>
				{
					Debug.Log("Front_Door_Click: FrontDoor_Arrive ended");
					Interfaces.ReturnFromSubroutine("Front_Door_Click");
				})));
			// Same pattern as Front_Door_Click, but through a SequenceProxy, which LevelSequences
			// backs with the Window_Look prefab.
			Interfaces.AddSubroutine("Window_Click", new ScriptAction("Window_Click", () =>
				FindSceneBehaviorObject<SequenceProxy>("Window_Look").Play((sender, e) =>
				{
					Debug.Log("Window_Click: Window_Look ended");
					Interfaces.ReturnFromSubroutine("Window_Click");
				})));

			PosScriptEvent_HoverGameObject painting = AddComponent<PosScriptEvent_HoverGameObject>(go, FindSceneObject("Painting"));
			// On each Out event the topic list is cleared and rebuilt, so the two topics never
			// pile up across hovers.
			painting.Out += (sender, e) =>
			{
				Interfaces.TopicWindow.ClearTopics(true, 0, true);
				Interfaces.TopicWindow.AddAndShowTopic(new ScriptAction("Topic_Painting_Artist", () =>
				{
					Debug.Log("Topic_Painting_Artist: It is signed 'M.' Something about it lingers.");
					// This flag is what Cognition_Started checks before choosing post-cognition.
					GlobalVariables.Set("Unlocked_Post_Cognition", true);
				}), true, true);
				Interfaces.TopicWindow.AddAndShowTopic(Say("Topic_Painting_Bye", "Goodbye."), false, true);
				Interfaces.TopicWindow.Show();
			};

			GameObject footprints = FindSceneObject("Footprints");
			AddComponent<PosScriptCognition_PostCognitionListener>(go, footprints);
			// The listener on the footprints and this action together make them react to
			// post-cognition.
			Interfaces.CognitionBar.SetPostCognitionAction(footprints, Say("Footprints_Seen", "Someone ran to the door."));
			Interfaces.CognitionBar.TagSynergyItem("Clock", Item("Coin"));
			Interfaces.CognitionBar.TagSynergyItem("Clock", Item("String"));
			Interfaces.CognitionBar.SetSynergyAction("Clock", 2, Say("Synergy_Clock", "A pendulum: it was about time."));
			Interfaces.CognitionBar.ToggleSynergyAction("Clock", true);
			Subroutine("Cognition_Started", () =>
			{
				// The power this scene offers.
				if (PosScript.GetGlobalBool("Unlocked_Post_Cognition") && Interfaces.CognitionBar.CurrentCognitionMode == CognitionMode.NoPowerSelected)
				{
					// The mode is forced to PostCognition only when the artist topic has set
					// Unlocked_Post_Cognition and the player has picked no power; a power already
					// chosen is kept. With the flag still false, NoPowerSelected stays and is what
					// gets logged.
					Interfaces.CognitionBar.CurrentCognitionMode = CognitionMode.PostCognition;
				}
				Debug.Log("Cognition_Started: " + Interfaces.CognitionBar.CurrentCognitionMode);
			});
			// These two only log, but going through Subroutine still returns control to the
			// interface.
			Subroutine("Cognition_Finished", () => Debug.Log("Cognition_Finished"));
			Subroutine("Cognition_Canceled", () => Debug.Log("Cognition_Canceled"));
		}
	}
}
