/*
 * Creates the interface manager through GameSetup on first access and returns that same cached
 * instance afterwards.
 */
using Melnoro.Ui;
using Melnoro.Config;

using UnityEngine;

namespace Melnoro.LogicManager
{
	public class LogicManager
	{
	    private static IInterfaceManager ui;
	
		public static IInterfaceManager InterfaceManager {
			get {
			    if (ui == null)
			        ui = GameSetup.Instance.CreateInterfaceManager ();
				return ui;
			}
		}
	}
}
