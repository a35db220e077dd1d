/*
 * Creates sequences from an identifier, name, track count and duration, and filters sequence
 * names.
 */
using System;

namespace Melnoro.Sequence
{
	public interface ISequenceHandler
	{
		ISequence AddSequence(Guid identifier, String name, int numTracks, TimeSpan duration);
        String FilterSequenceName(String name);
	}
}
