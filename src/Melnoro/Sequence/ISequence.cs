using System;
using UnityEngine;

namespace Melnoro.Sequence
{
	/// <summary>
	/// Same sender/EventArgs shape as standard .NET event handler delegates.
	/// </summary>
	public delegate void SequenceEnded(object sender, EventArgs args);
	
	public interface ISequence
	{
		/// <summary>
		/// endDelegate is passed per call rather than stored through a property.
		/// </summary>
		void Play(SequenceEnded endDelegate);
		void AddTrack(String name);
		
		// Adds switching to a specific camera as an event of a certain track (which 
	    // must already have been added with AddTrack()).
		IEvent AddSwitchToCameraEvent(int trackIndex, Camera camera, String eventName, TimeSpan time,
							  	  	  TimeSpan duration);
	    // Adds a dialog to a specific track (which must already have been added with
		// AddTrack()).
		IEvent AddDialogEvent(int trackIndex, Guid lineUuid, String lineID, String text, String eventName, TimeSpan time, 
							  TimeSpan duration, String speaker);

        /// <summary>
        /// Settable Guid, the same kind of value ISequenceHandler.AddSequence receives as
        /// identifier.
        /// </summary>
        Guid SequenceIdentifier
        {
            get;
            set;
        }
	}
}
