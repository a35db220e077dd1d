using System.Collections.Generic;
using Melnoro.Gameplay;
using UnityEngine;

namespace Melnoro.Ui.Impl
{
	/// <summary>
	/// Shared part of every interface manager: Init creates the interface parts through the
	/// Create methods a game overrides, and the subroutine table lives here.
	/// </summary>
	public abstract class InterfaceManager : MonoBehaviour, IInterfaceManager
	{
		private Dictionary<string, IAction> subroutines = new Dictionary<string, IAction>();

		private Dictionary<string, IAction> returnActions = new Dictionary<string, IAction>();

		public virtual void Init()
		{
			CreateCursorManager();
			CreateMainMenu();
			CreateMenuBar();
			CreateCaption();
			CreateInventoryWindow();
			CreateTopicWindow();
			CreateScreenFader();
			CreateCustomSaveElements();
			CreateSerialKeyReader();
		}

		protected abstract void CreateMainMenu();

		protected abstract void CreateMenuBar();

		protected abstract void CreateCursorManager();

		protected abstract void CreateCaption();

		protected abstract void CreateInventoryWindow();

		protected abstract void CreateTopicWindow();

		protected abstract void CreateScreenFader();

		protected abstract void CreateCustomSaveElements();

		protected abstract void CreateSerialKeyReader();

		public abstract IMainMenu MainMenu { get; }

		public abstract IMenuBar MenuBar { get; }

		public abstract ICursorManager CursorManager { get; }

		public abstract ICaption Caption { get; }

		public abstract IInventoryWindow InventoryWindow { get; }

		public abstract ITopicWindow TopicWindow { get; }

		public abstract IScreenFader ScreenFader { get; }

		public abstract ICustomSaveElements CustomSaveElements { get; }

		public abstract ISerialKeyReader SerialKeyReader { get; }

		/// <summary>
		/// A later registration under the same name replaces the earlier one.
		/// </summary>
		public virtual void AddSubroutine(string subroutineName, IAction subroutine)
		{
			subroutines[subroutineName] = subroutine;
		}

		/// <summary>
		/// The return action waits under the subroutine's name until ReturnFromSubroutine. A name
		/// with no subroutine returns at once, so the caller is not left waiting.
		/// </summary>
		public virtual void CallSubroutine(string subroutineName, IAction returnAction)
		{
			IAction subroutine;
			if (subroutineName == null || !subroutines.TryGetValue(subroutineName, out subroutine) || subroutine == null)
			{
				Debug.LogWarning("No subroutine named " + subroutineName);
				if (returnAction != null)
				{
					returnAction.Trigger();
				}
				return;
			}

			if (returnAction != null)
			{
				returnActions[subroutineName] = returnAction;
			}
			else
			{
				returnActions.Remove(subroutineName);
			}
			subroutine.Trigger();
		}

		/// <summary>
		/// The waiting return action is removed before it is triggered, so it may call the same
		/// subroutine again.
		/// </summary>
		public virtual void ReturnFromSubroutine(string subroutineName)
		{
			IAction returnAction;
			if (subroutineName != null && returnActions.TryGetValue(subroutineName, out returnAction))
			{
				returnActions.Remove(subroutineName);
				returnAction.Trigger();
			}
		}

		public virtual void ClearSubroutines()
		{
			subroutines.Clear();
			returnActions.Clear();
		}
	}
}
