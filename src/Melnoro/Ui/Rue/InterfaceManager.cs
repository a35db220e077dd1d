/*
 * Builds the Rue set of interface components and keeps them in one GUI layer that is shared as a
 * single instance. Create makes that layer and loads the stored preferences only on the first
 * call, but it runs Init on every call. Init runs the base initialization and then creates the
 * action wheel, cognition bar and cellphone. Each overridden or virtual Create* hook stores a
 * component from its factory in a protected field, and the matching property returns that field.
 * ClearSubroutines adds the cognition bar and cellphone to the base clearing.
 */
using Melnoro;
using Melnoro.Ui;
using UnityEngine;

namespace Melnoro.Ui.Rue
{
	public class InterfaceManager : Melnoro.Ui.Impl.InterfaceManager, IInterfaceManager, IRueInterfaceManager
	{
		/// <summary>
		/// Holds the one layer instance; it is set on the first Create and returned by every later
		/// call.
		/// </summary>
		private static InterfaceManager manager;

		protected IMainMenu mainMenu;

		protected IMenuBar menuBar;

		protected ICursorManager cursorManager;

		protected ICaption caption;

		protected IActionWheel actionWheel;

		protected ICognitionBar cognitionBar;

		protected ICellphone cellphone;

		protected IInventoryWindow inventoryWindow;

		protected ITopicWindow topicWindow;

		protected IScreenFader screenFader;

		protected ICustomSaveElements customSaveElements;

		protected ISerialKeyReader serialKeyReader;

		public static InterfaceManager Create()
		{
			if (manager == null)
			{
				manager = PosGuiLayers.CreateGUILayer<InterfaceManager>("Rue Interface");
				PosPrefsManager.LoadAtStartup();
			}
			// This runs on every Create call, not only the first, so the component fields are
			// assigned again from their factories each time.
			manager.Init();
			return manager;
		}

		/// <summary>
		/// The Rue-only components are created after base.Init has returned.
		/// </summary>
		public override void Init()
		{
			base.Init();
			CreateActionWheel();
			CreateCognitionBar();
			CreateCellphone();
		}

		protected override void CreateMainMenu()
		{
			mainMenu = PosRueMainMenu.Create();
		}

		protected override void CreateMenuBar()
		{
			menuBar = PosRueMenuBar.Create();
		}

		protected override void CreateCursorManager()
		{
			cursorManager = PosRueCursorManager.Create();
		}

		protected override void CreateCaption()
		{
			caption = PosRueCaption.Create();
		}

		protected override void CreateInventoryWindow()
		{
			inventoryWindow = PosRueInventoryWindow.Create();
		}

		protected override void CreateTopicWindow()
		{
			topicWindow = PosUiTopicWindow.Create();
		}

		protected override void CreateScreenFader()
		{
			screenFader = PosUiScreenFader.Create();
		}

		protected override void CreateCustomSaveElements()
		{
			customSaveElements = PosRueSaveElements.Create();
		}

		protected override void CreateSerialKeyReader()
		{
			serialKeyReader = PosRueSerialKeyReader.Create();
		}

		/// <summary>
		/// These are virtual, unlike the base overrides above, so a subclass can swap in its own
		/// Rue component.
		/// </summary>
		protected virtual void CreateActionWheel()
		{
			actionWheel = PosRueActionWheel.Create();
		}

		protected virtual void CreateCognitionBar()
		{
			cognitionBar = PosRueCognitionBar.Create();
		}

		protected virtual void CreateCellphone()
		{
			cellphone = PosRueCellphone.Create();
		}

		public override IMainMenu MainMenu => mainMenu;

		public override IMenuBar MenuBar => menuBar;

		public override ICursorManager CursorManager => cursorManager;

		public override ICaption Caption => caption;

		public override IInventoryWindow InventoryWindow => inventoryWindow;

		public override ITopicWindow TopicWindow => topicWindow;

		public override IScreenFader ScreenFader => screenFader;

		public override ICustomSaveElements CustomSaveElements => customSaveElements;

		public override ISerialKeyReader SerialKeyReader => serialKeyReader;

		/// <summary>
		/// The menu bar reaches these three members by casting the interface manager to
		/// IRueInterfaceManager.
		/// </summary>
		public IActionWheel ActionWheel => actionWheel;

		public ICognitionBar CognitionBar => cognitionBar;

		public ICellphone Cellphone => cellphone;

		/// <summary>
		/// This calls Clear through the properties, so it relies on Init having filled cognitionBar
		/// and cellphone.
		/// </summary>
		public override void ClearSubroutines()
		{
			base.ClearSubroutines();
			CognitionBar.Clear();
			Cellphone.Clear();
		}
	}
}
