/*
 * Pairs a variable's owning context, type and name; the setters are protected, and ToString prints
 * the type then the name.
 */
namespace Melnoro.Script
{
	using System;
	
	public class ContextVariable
	{
		public ContextVariable(Context c, Type t, string n)
		{
			Context = c;
			Type = t;
			Name = n;
		}
		
		public Context Context { get; protected set; }
		public Type Type { get; protected set; }
		public string Name { get; protected set; }
		
		public override string ToString()
		{
			return Type.ToString() + " " + Name; 
		}
	}
}
