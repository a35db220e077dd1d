// Compiled visual scripts: an action node (or the action a Subroutine node registers), whose Trigger runs the nodes wired to its output.
using System;
using Melnoro.Gameplay;

namespace Melnoro.Script.Generated
{
	public class ScriptAction : IAction
	{
		private readonly Action output;

		public ScriptAction(string name, Action output)
		{
			Name = name;
			this.output = output;
		}

		public string Name { get; private set; }

		public string ScriptName
		{
			get { return Name; }
		}

		public void Trigger()
		{
			output();
		}
	}
}
