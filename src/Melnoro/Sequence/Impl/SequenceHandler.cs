/*
 * Adapts the global Sequence type to ISequenceHandler. AddSequence delegates creation and then
 * stamps the caller's identifier on any non-null result, while name filtering passes straight
 * through.
 */
using Melnoro.Sequence;
using Melnoro.Sequence.Impl;
using System;

namespace Melnoro.Sequence.Impl
{
    public class SequenceHandler : ISequenceHandler
    {
        public ISequence AddSequence(Guid identifier, string name, int numTrack, TimeSpan duration) {

            ISequence sequence = global::Sequence.AddSequence(name, numTrack, duration);

            if (sequence != null) {
                sequence.SequenceIdentifier = identifier;
            }
            return sequence;
        }

        public string FilterSequenceName(string name) {

            return global::Sequence.FilterSequenceName(name);
        }
    }
}
