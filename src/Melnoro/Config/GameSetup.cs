using System.Collections.Generic;
using Melnoro.Sequence;
using Melnoro.Ui;
using UnityEngine;

namespace Melnoro.Config
{
	/// <summary>
	/// The Rue game's setup. Instance exists from the start, but hands out no interface manager
	/// until Create has built it, which the "Loading Script" node does.
	/// </summary>
	public class GameSetup : IGameSetup
	{
		private static GameSetup instance = new GameSetup();

		private IInterfaceManager interfaceManager;

		public static IGameSetup Instance
		{
			get { return instance; }
		}

		public static void Create()
		{
			Melnoro.Ui.Rue.InterfaceManager manager = Melnoro.Ui.Rue.InterfaceManager.Create();
			instance.interfaceManager = manager;
			object[] layers = { manager.CursorManager, manager.MainMenu, manager.MenuBar, manager.Caption, manager.InventoryWindow, manager.TopicWindow,
				manager.ScreenFader, manager.CustomSaveElements, manager.SerialKeyReader, manager.ActionWheel, manager.CognitionBar, manager.Cellphone };
			List<string> names = new List<string>();
			foreach (object layer in layers)
			{
				names.Add(layer.GetType().Name);
			}
			Debug.Log(string.Format("Game set up: the Rue interface manager created its {0} layers: {1}.", names.Count, string.Join(", ", names.ToArray())));
		}

		public IInterfaceManager CreateInterfaceManager()
		{
			return interfaceManager;
		}

		public ISequenceHandler CreateSequenceHandler()
		{
			return new Melnoro.Sequence.Impl.SequenceHandler();
		}
	}
}
