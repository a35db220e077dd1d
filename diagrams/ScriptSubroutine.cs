// Compiled visual scripts: the action a Subroutine node registers with the interface manager; calling the subroutine runs the chain wired to the node's output.
using System;
using Melnoro.Gameplay;

namespace Melnoro.Script.Generated
{
	public class ScriptSubroutine : IAction
	{
		private readonly EventHandler chain;

		public ScriptSubroutine(string name, EventHandler chain)
		{
			Name = name;
			this.chain = chain;
		}

		public string Name { get; private set; }

		public string ScriptName
		{
			get { return Name; }
		}

		public void Trigger()
		{
			chain(this, EventArgs.Empty);
		}
	}
}
