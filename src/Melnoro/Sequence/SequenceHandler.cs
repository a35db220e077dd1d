/*
 * Lazily creates the sequence handler through GameSetup. The setter can replace it, and setting
 * null makes the next read create a new one.
 */
using Melnoro.Config;

namespace Melnoro.Sequence
{
	public class SequenceHandler
	{
		protected static ISequenceHandler instance;
		
		public static ISequenceHandler Instance {
			get {
				if (instance == null)
					instance = GameSetup.Instance.CreateSequenceHandler ();
				return instance;
			}
			set { instance = value; }
		}
	}
}
